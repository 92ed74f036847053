/*
 * Each frame, eases the rotation toward the current Euler angles with the selected axes zeroed. By
 * default this levels pitch and roll while keeping heading.
 */
using UnityEngine;


/// <summary>
/// Gradual rotation reset for objects.
/// </summary>

public class GradualRotationReset : MonoBehaviour
{

    public bool ResetX = true;
    public bool ResetY = false;
    public bool ResetZ = true;

    public float Multiplier = 2f;

    private void Update()
    {
        Vector3 targetRotation = this.transform.eulerAngles;
        if(this.ResetX)
        {
            targetRotation.x = 0;
        }
        if(this.ResetY)
        {
            targetRotation.y = 0;
        }
        if(this.ResetZ)
        {
            targetRotation.z = 0;
        }

        Quaternion ideal = Quaternion.Euler(targetRotation);
        // The fraction is deltaTime times Multiplier: at 60 fps with 2, about 3.3% of the
        // remaining gap is closed per frame.
        Quaternion actual = Quaternion.Lerp(this.transform.rotation, ideal, Time.deltaTime * this.Multiplier);
        this.transform.rotation = actual;
    }
}
