using UnityEngine;
using VRTK.Prefabs.CameraRig.TrackedAlias;
using Zinnia.Action;

namespace ElmeLor.Doggone
{
    /// <summary>
    /// Singleton waist height that scales a calibrated hand-to-head offset with the current head
    /// height.
    /// </summary>
    [RequireComponent(typeof(TrackedAliasFacade))]
    public class DynamicWaistCalc : MonoBehaviour
    {
        // Singleton
        private static DynamicWaistCalc instance;
        
        // Instance callable function to share readonly value globally
        public static float GetWaistHeight() => instance.waistTransform.position.y;
        
        /// <summary>
        /// Fraction of current head height added to the waist; at 1.6 m head height 0.17 adds 0.272
        /// m.
        /// </summary>
        public float waistHeightDivisior = 0.17f; // Tweak this however you want
        public Transform waistTransform;
        
        public Transform headAlias;
        public Transform leftHandAlias;
        public Transform rightHandAlias;
        
        public BooleanAction leftTrigger;
        public BooleanAction rightTrigger;
        
        private float leftHandHeight = 0;
        private float rightHandHeight = 0;
        private float averageHandHeight = 0;
        private float standingHeadHeight = 0;
        
        
        // Make sure this is awoken before this object is asked for waist height
        private void Awake()
        {
            instance = this;
            leftTrigger.Activated.AddListener(OnActivateLeft);
            rightTrigger.Activated.AddListener(OnActivateRight);
        }
        

        private void Update()
        {
            // Zero means not calibrated; nothing moves until both triggers have been pressed once.
            if (standingHeadHeight == 0 || averageHandHeight == 0) return;
            float currentHeadHeight = (headAlias.position - transform.position).y;
            
            // First slimline
            float normalizedHandHeight = averageHandHeight * (currentHeadHeight / standingHeadHeight);
            // With the example numbers, 1.36 minus 0.72 gives 0.64.
            float offsetFirst = (currentHeadHeight - normalizedHandHeight);

            // Add a second slimline based on our pure, non-camera offsetted head height
            float offsetSecond = (currentHeadHeight * waistHeightDivisior);

            // Add up our offsets to have that raw collider height
            float waistHeight = offsetFirst + offsetSecond;
            
            // Set our height and our new offset based on our normal standing height
            waistTransform.position = new Vector3(waistTransform.position.x, waistHeight, waistTransform.position.z);
        }
        
        
        // Called by Oculus controller triggers
        private void OnActivateLeft(bool trigger)
        {
            OnActivate(false);
        }
        
        
        // Called by Oculus controller triggers
        private void OnActivateRight(bool trigger)
        {
            OnActivate(true);
        }
        
        
        private void OnActivate(bool rightController)
        {
            // Get both controller trigger heights the first time pressed
            if (rightController && rightHandHeight == 0)
            {
                rightHandHeight = (rightHandAlias.position - transform.position).y;
            }
            else if (!rightController && leftHandHeight == 0)
            {
                leftHandHeight = (leftHandAlias.position - transform.position).y;
            }
            
            // Only use standing height when both hands are valid/calibrated
            if (rightHandHeight > 0 && leftHandHeight > 0)
            {
                averageHandHeight = (leftHandHeight + rightHandHeight) / 2;
                // Head height is taken on every press once both hands are set, so recalibration
                // follows the latest press.
                standingHeadHeight = (headAlias.position - transform.position).y;
            }
        }
    }
}
