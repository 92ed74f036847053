/*
 * Catches a tagged toy entering this trigger, returns it to teleportPos at rest, and forces the
 * dog idle.
 */
using UnityEngine;

namespace ElmeLor.Doggone
{
    public class ToyCatcher : MonoBehaviour
    {
        [SerializeField] private Transform teleportPos;
        [SerializeField] private DogCycle dog;
        [SerializeField] private string tagToCatch = "Toy";
        
        private void OnTriggerEnter(Collider other)
        {
            // The tag is checked on the attached rigidbody's object, so child colliders of a toy
            // count.
            if (!other.attachedRigidbody.gameObject.CompareTag(tagToCatch))
                return;
            
            other.attachedRigidbody.gameObject.transform.position = teleportPos.position;
            other.attachedRigidbody.velocity = other.attachedRigidbody.angularVelocity = Vector3.zero;
            
            dog.ForceIdle();
        }
    }
}
