/*
 * Forwards Unity's joint-break message to the dog, returning it to idle.
 */
using UnityEngine;

namespace ElmeLor.Doggone
{
    public class JointAttachPoint : MonoBehaviour
    {
        public DogCycle dog;
        private void OnJointBreak(float breakForce)
        {
            dog.OnJointBreak();
        }
    }
}
