using UnityEngine;

/// <summary>
/// Forces the frisbee to stay flat perpendicular to it's flight path, as frisbees without spin usually are in the real world
/// </summary>
public class FlyStraight : MonoBehaviour
{
    private Rigidbody _rigid;
    public float MinVelocity = .01f;
    public float SnapSpeed = .1f;
    public float PowerMultiplier = 3;

    private void Awake()
    {
        this._rigid = this.GetComponent<Rigidbody>();
    }

    public void AddForce()
    {
        // Scales the current velocity rather than adding a force, so a frisbee at rest stays at
        // rest.
        this._rigid.velocity = this._rigid.velocity * PowerMultiplier;
    }
    
    private void Update()
    {
        if (this._rigid.velocity.magnitude > MinVelocity)
        {
            // Faster flight levels out harder; at speed 10 with SnapSpeed .1 the step is 1, and
            // Lerp jumps straight to level.
            float step = this._rigid.velocity.magnitude * SnapSpeed;
            Quaternion ideal = Quaternion.Euler(Vector3.zero);
            Quaternion output = Quaternion.Lerp(this.transform.rotation, ideal, step);
            this.transform.rotation = output;
        }
    }

}
