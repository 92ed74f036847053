using UnityEngine;

/// <summary>
/// Propagation settings are a WIP experiment in setting environmental controls of the exterior audio
/// </summary>
public class ONSPPropagationSettings : MonoBehaviour
{

    public float quality = 100;

    void Update()
    {
        // Quality is a percentage, so 100 passes 1.0 to the spatializer every frame.
        ONSPPropagation.Interface.SetPropagationQuality(quality / 100);
    }

}
