using UnityEngine;
using ElmeLor.Doggone;

using VRTK.Prefabs.Interactions.Interactors;


/// <summary>
/// Sends an event to the cycle to start/stop petting/grooming the dog if a valid VRTK element touches.
/// In this scene the scale of dog variable is misleading.  The dog actually refers to the head, who touches.
/// </summary>
public class CaptureInteractorTouch : MonoBehaviour
{
    public DogCycle dog;

    private void OnTriggerEnter(Collider other)
    {
        // Only colliders whose attached rigidbody carries an InteractorFacade count; anything else
        // entering the trigger is ignored.
        if(other != null && other.attachedRigidbody != null && other.attachedRigidbody.GetComponent<InteractorFacade>() != null)
        {
            this.dog.OnTouchPettingInteractable();
        }
    }

    private void OnTriggerExit(Collider other)
    {
        // Each exiting interactor stops petting, even if another one is still inside the trigger.
        if(other != null && other.attachedRigidbody != null && other.attachedRigidbody.GetComponent<InteractorFacade>() != null)
        {
            this.dog.OnStopPetting();
        }
    }
}
