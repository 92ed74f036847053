using UnityEngine;
using Zinnia.Pointer;
using VRTK.Prefabs.Interactions.Interactors;
using VRTK.Prefabs.Interactions.Interactables;


/// <summary>
/// Interactor facade knows how to simulate the grabbing of the frisbee, but the pointer system does not.
/// Pointers will still be used to aim and direct where to throw the frisbee, so we need a pointer to pick up the frisbee.
/// </summary>
public class PointerTouch : MonoBehaviour
{
    public InteractorFacade Interactor;

    public void Grab(ObjectPointer.EventData ev)
    {
        // Events without a hit transform are dropped before anything is logged.
        if(ev == null || ev.CollisionData.transform == null)
        {
            return;
        }
        Debug.Log("Grab request: " + ev.CollisionData.transform.name);

        if(ev.IsValid)
        {
            InteractableFacade interactable = ev.CollisionData.transform.GetComponent<InteractableFacade>();
            if(interactable != null)
            {
                // Raising Touched with this interactor makes the interactable behave as if the
                // interactor touched it directly, so the grab logic can take it.
                interactable.Touched.Invoke(this.Interactor);
            }
        }
    }
}
