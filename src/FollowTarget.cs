using UnityEngine;


/// <summary>
/// Utility class that allows this object to move to follow the target position, without inheriting it's rotation.
/// </summary>
public class FollowTarget : MonoBehaviour
{
    [Tooltip("If left null will default to parent")]
    public Transform followTarget;

    public bool copyRotation = false;

    private void Awake()
    {
        if(this.followTarget == null)
        {
            this.followTarget = this.transform.parent;
        }
        // Moves up one level in the hierarchy so the parent's rotation no longer applies;
        // followTarget must be captured before this.
        if(this.transform.parent != null)
        {
            this.transform.SetParent(this.transform.parent.parent);
        }
    }

    private void Update()
    {
        this.transform.position = this.followTarget.position;
        if(this.copyRotation)
        {
            this.transform.rotation = this.followTarget.rotation;
        }
    }
}
