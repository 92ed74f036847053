/*
 * Slowly spins the scene's skybox by updating its material's rotation every frame.
 */
using UnityEngine;

public class SkyboxRotate : MonoBehaviour
{
    private float _rotation = 0f;
    
    
    
    // Create a copy of the material
    private void Start()
    {
        // Works on a copy so the shared skybox material asset is not changed.
        RenderSettings.skybox = new Material(RenderSettings.skybox);
    }


    // Spin for ever
    private void Update()
    {
        // 0.4 degrees per second gives one full turn every 900 seconds.
        _rotation += Time.deltaTime * 0.4f;
        if (_rotation > 360)
        {
            _rotation -= 360f;
        }
        RenderSettings.skybox.SetFloat("_Rotation", _rotation);
    }
}
