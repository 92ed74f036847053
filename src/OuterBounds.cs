using UnityEngine;

/// <summary>
/// Annoying labeling, but for original demonstration only (River Run).  If the channel manager is not in the main area, 
/// in the river or in one of the platforms, it will trip this trigger if the character is in it.
/// </summary>
public class OuterBounds : MonoBehaviour
{
    public InnerBounds InnerBoundsReference;

    public void OnTriggerEnter(Collider other)
    {
        // Entering the outer zone is treated as leaving the inner bounds and triggers the same
        // reset.
        InnerBoundsReference.OnTriggerExit(other);    
    }
}
