/*
 * Caps a rigidbody's linear and angular speed every frame, after Update has run.
 */
using UnityEngine;

public class VelocityLimitor : MonoBehaviour
{
    public float MaxMagnitude = 0.5f;
    public Rigidbody ReferenceRigidBody;
    
    private void LateUpdate()
    {
        // ClampMagnitude only rescales vectors that are too long: (3,4,0), with length 5, becomes
        // (0.3,0.4,0) at the default limit.
        ReferenceRigidBody.angularVelocity = Vector3.ClampMagnitude(ReferenceRigidBody.angularVelocity, MaxMagnitude);
        ReferenceRigidBody.velocity = Vector3.ClampMagnitude(ReferenceRigidBody.velocity, MaxMagnitude);
    }
}
