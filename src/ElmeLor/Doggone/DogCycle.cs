/*
 * Drives a fetch-playing dog as a state machine in which every state change goes through
 * SetAnimatorStates, which records the new state, sets the matching animator parameters and
 * ignores all requests once the ending state is set. Public methods move the dog from chasing to
 * pickup, then returning, then idle or tug of war. FixedUpdate walks the dog toward chaseTarget,
 * and OnTriggerEnter advances the state when the right collider is touched. A toy is held by a
 * FixedJoint on ToyAttachPoint, which is swapped for a SpringJoint during tug. The shared
 * ignoredCols list records suppressed toy-to-dog collisions until BreakJointsAndReset restores
 * them. Outside sandbox mode, Update's timers start the fence-breaking ending after 300 seconds
 * and later reload scene 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ElmeLor.Doggone
{
    public class DogCycle : MonoBehaviour
    {
        /// <summary>
        /// Animator parameter names used by the SetBool, SetFloat and SetTrigger calls below; each
        /// must match a parameter on dogAnimator's controller.
        /// </summary>
        public static class Params
        {
            public static readonly string randomIdle = "RandomIdle";
            public static readonly string idle = "Idle";
            public static readonly string running = "Running";
            public static readonly string playing = "Playing";
            public static readonly string toyGrabbed = "ToyGrabbed";
            public static readonly string jumpAtToy = "JumpAtToy";
            public static readonly string petting = "Petting";
            public static readonly string pettingStrength = "PettingStrength";
        }

        /// <summary>
        /// Serializable so both colliders can be assigned in the Inspector. Awake disables both.
        /// pickupTrigger is switched on when a chase begins and in the ending; returnTrigger is
        /// switched on once a toy is picked up.
        /// </summary>
        [System.Serializable]
        public class TriggerContainer
        {
            public Collider pickupTrigger;
            public Collider returnTrigger;
        }
        
        /// <summary>
        /// preTugPlay waits for the player to grab the toy after a return. ending is final because
        /// SetAnimatorStates refuses every later request.
        /// </summary>
        private enum DogState
        {
            idle, chasing, returning, tug, petting, pickup, preTugPlay, ending
        }

        /// <summary>
        /// Written only by SetAnimatorStates. It starts as idle, the enum's first value, without
        /// any animator parameter being set.
        /// </summary>
        private DogState _state;
        
        // Accessor for current dog state
        private DogState State { get => _state; }
        
        
        /// <summary>
        /// speed is in units per second for MoveTowards; the spring values below are copied onto
        /// the SpringJoint created when a tug begins.
        /// </summary>
        [Header(">>> Physics:")]
        public float speed = 1f;
        public float breakForce = 1000f;
        public float springForce = 300f;
        public float springMaxDistance = 0.5f;
        public float springDamper = 0.6f;
        public float springTolerance = 0.0025f;
        /// <summary>
        /// Each toy collider is added once per main collider. BreakJointsAndReset re-enables every
        /// recorded pair and then empties the list.
        /// </summary>
        private List<Collider> ignoredCols = new List<Collider>();
        
        
        [Header(">>> Trigger Points:")]
        public TriggerContainer triggers;
        
        
        [Header(">>> References:")] 
        [SerializeField] private Animator dogAnimator;
        private AudioSource audioSource;
        /// <summary>
        /// Every joint that holds a toy is added to this body's GameObject and later destroyed by
        /// DropToy or BreakJointsAndReset.
        /// </summary>
        [SerializeField] private Rigidbody ToyAttachPoint;
        [SerializeField] private Collider[] mainColliders;
        /// <summary>
        /// Becomes chaseTarget after a pickup, so the returning dog walks toward the player's head.
        /// </summary>
        [SerializeField] private Transform playerHeadAlias;
        /// <summary>
        /// In the ending, only a trigger contact with this exact object breaks the fence: it is
        /// swapped for brokenYardFence and bounds is hidden.
        /// </summary>
        public GameObject yardFence;
        public GameObject brokenYardFence;
        public GameObject bounds;
        
        
        [Header(">>> Animations:")]
        public float PetStrength = 0; // 0 - 1
        public Transform chaseTarget;
        /// <summary>
        /// Indexed by currentEndingTarget during the ending walk.
        /// </summary>
        public Transform[] endingTargets;
        /// <summary>
        /// Overwritten in Awake, so it is false in sandbox mode.
        /// </summary>
        private bool _useEndingTimer = true;
        private bool _useReturnMenuTimer;
        /// <summary>
        /// The ending starts after 300 seconds. The menu timer counts its 30 seconds only once
        /// ending target 2 is selected.
        /// </summary>
        private float _endingTimer = 300f;
        private float _menuTimer = 30f;
        /// <summary>
        /// Set at pickup from the toy's name and cleared after every return.
        /// </summary>
        private bool canTugOWar;
        /// <summary>
        /// A value of -1 halts the ending walk.
        /// </summary>
        private int currentEndingTarget = 0;


        private void Awake()
        {
            if (audioSource == null)
            {
                audioSource = GetComponent<AudioSource>();
            }
            
            // With collision detection off, the toy-holding body plays no part in collisions. Both
            // triggers start disabled, so nothing is picked up before BeginChase.
            ToyAttachPoint.detectCollisions = false;
            triggers.pickupTrigger.enabled = false;
            triggers.returnTrigger.enabled = false;
            // Reads the Settings singleton, so that singleton must exist before this Awake runs.
            _useEndingTimer = !Settings.Instance.IsSandbox;
        }


        private void Update()
        {
            // Pressing R cuts the ending countdown to one second. This only matters while
            // _useEndingTimer is still set.
            if (Input.GetKeyDown(KeyCode.R)) _endingTimer = 1f;
            CheckTimers();
        }


        // Note: For trigger detection
        private void FixedUpdate()
        {
            // Inside FixedUpdate, Time.deltaTime returns the fixed timestep. Each physics step
            // therefore moves speed times that step, for example 1 × 0.02 = 0.02 units.
            CheckChasingStates();
        }


        // Note: For trigger detection
        private void OnTriggerEnter(Collider other)
        {
            // The reaction depends on State, not on which of the two triggers was entered.
            DogTriggerHandler(other);
        }


        
        
        // PUBLIC /////////////////////////////////////////////////////////////
        public void ForceIdle()
        {
            // Clearing chaseTarget and both triggers stops movement and trigger handling. Joints
            // on ToyAttachPoint and ignored collisions are left as they are.
            chaseTarget = null;
            SetAnimatorStates(DogState.idle);
            triggers.pickupTrigger.enabled = false;
            triggers.returnTrigger.enabled = false;
        }
        
        public void GrabbingToy(GameObject target)
        {
            // In preTugPlay the grab starts a tug. In any other state the dog goes idle, stops
            // chasing, and the grabbed object's colliders stop colliding with the dog.
            switch (State)
            {
                case DogState.preTugPlay:
                    SetAnimatorStates(DogState.tug);
                    
                    //----------
                    // Create spring
                    SpringJoint joint = ToyAttachPoint.gameObject.AddComponent<SpringJoint>();
                    joint.enableCollision = false;

                    // The connected anchor is computed from where the toy sits relative to the
                    // attach point when the joint is created.
                    joint.autoConfigureConnectedAnchor = true;
                    joint.anchor = Vector3.zero;
                    joint.connectedBody = target.GetComponent<Rigidbody>();

                    // Spring configuration
                    joint.maxDistance = springMaxDistance;
                    joint.spring = springForce;
                    joint.breakForce = breakForce;
                    joint.damper = springDamper;
                    joint.tolerance = springTolerance;

                    // Destroy takes effect at the end of the frame. For that frame both joints
                    // hold the toy; afterwards only the spring does, so pulling stretches it up to
                    // springMaxDistance until breakForce snaps it.
                    Destroy(ToyAttachPoint.GetComponent<FixedJoint>());
                    break;
                default:
                    SetAnimatorStates(DogState.idle);
                    chaseTarget = null;
                    triggers.returnTrigger.enabled = false;
                    DisableDogCollisionsWithToy(target);
                    break;
            }
        }
        
        public void BeginChase(GameObject target)
        {
            switch (State)
            {
                // During tug or preTugPlay no chase starts. Instead the toy is moved onto the
                // attach point and fixed there, and the dog goes idle.
                case DogState.tug:
                case DogState.preTugPlay:
                    //----------
                    // Simulate pickup and return
                    SetAnimatorStates(DogState.idle);
                    var targetRigidBody = target.GetComponent<Rigidbody>();
                    targetRigidBody.transform.position = ToyAttachPoint.position;
                    FixedJoint joint = ToyAttachPoint.gameObject.AddComponent<FixedJoint>();
                    joint.enableCollision = false;

                    joint.autoConfigureConnectedAnchor = true;
                    joint.anchor = Vector3.zero;
                    joint.connectedBody = targetRigidBody;
            
                    break;
                default:
                    //----------
                    // Cache target
                    chaseTarget = target.transform;

                    //----------
                    // Begin chase sequence
                    SetAnimatorStates(DogState.chasing);
                    // With only the pickup trigger enabled, the next trigger contact while chasing
                    // is compared against chaseTarget.
                    triggers.pickupTrigger.enabled = true;
                    triggers.returnTrigger.enabled = false;
                    
                    // Last dropped toy was thrown while on fixed joint,
                    // break joint and let spring catch new target
                    BreakJointsAndReset();
                    break;
            }

        }
        
        public void OnEndIdleToConsume()
        {
            switch (State)
            {
                // Acts only in pickup, after DogTriggerHandler has stopped the toy. The toy is
                // fixed to ToyAttachPoint, its colliders stop colliding with the dog, and the
                // target switches to the player's head. The dog does not move until
                // OnEndConsumeToIdle sets returning.
                case DogState.pickup: 
                    // Grab chase target, set position, and attach toy to fixed joint
                    var targetRigidBody = chaseTarget.gameObject.GetComponent<Rigidbody>();
                    // Moving the toy before creating the joint makes the auto-configured anchor
                    // hold it at the attach point.
                    targetRigidBody.transform.position = ToyAttachPoint.position;
                    FixedJoint joint = ToyAttachPoint.gameObject.AddComponent<FixedJoint>();
                    joint.enableCollision = false;

                    joint.autoConfigureConnectedAnchor = true;
                    joint.anchor = Vector3.zero;
                    joint.connectedBody = targetRigidBody;
                    
                    //----------
                    // Ignore collisions with player and dog
                    var cols = chaseTarget.gameObject.GetComponentsInChildren<Collider>();
                    foreach (var c in cols)
                    {
                        foreach (var mC in mainColliders)
                        {
                            Physics.IgnoreCollision(c, mC);
                            ignoredCols.Add(c);
                        }
                    }
                    
                    
                    //----------
                    // Change chase to player head alias
                    chaseTarget = playerHeadAlias;

                    break;
            }
            
        }
        
        public void OnEndConsumeToIdle()
        {
            switch (State)
            {
                // Returning makes CheckChasingStates walk the dog toward playerHeadAlias.
                case DogState.pickup:
                    SetAnimatorStates(DogState.returning);
                    break;
                default:
                    break;
            }
        }
    
        
        
        
        // COLLISIONS /////////////////////////////////////////////////////////
        private void DogTriggerHandler(Collider other)
        {
            switch (State)
            {
                case DogState.chasing:
                    // Checking true object, not attached child object
                    if(chaseTarget == null || other.attachedRigidbody == null) return;
                    // Comparing the attached rigidbody's GameObject lets a hit on any child
                    // collider of the toy count, provided that body belongs to the chaseTarget
                    // object itself.
                    if(chaseTarget.gameObject != other.attachedRigidbody.gameObject) return;
                    
                    SetAnimatorStates(DogState.pickup);
                    // Zeroing both velocities keeps the toy from rolling away before
                    // OnEndIdleToConsume attaches it.
                    other.attachedRigidbody.velocity = other.attachedRigidbody.angularVelocity = Vector3.zero;
                    
                    triggers.pickupTrigger.enabled = false;
                    triggers.returnTrigger.enabled = true;

                    var objName = other.attachedRigidbody.gameObject.name;
                    // Only toys whose GameObject is named exactly Bone or Stick can lead to a tug
                    // of war.
                    canTugOWar = (objName == "Bone" || objName == "Stick");
                    break;
                case DogState.returning:
                    // Counts only a Player-tagged collider, and only while the dog is heading for
                    // playerHeadAlias.
                    if (chaseTarget != playerHeadAlias || !other.CompareTag("Player")) return;
                    
                    chaseTarget = null;

                    //----------
                    // Random chance to start a tug of war
                    if (Random.value > 0.3f && canTugOWar)
                    {
                        // Random.value lies in 0..1, so a tug-capable toy starts preTugPlay about
                        // 70 percent of the time. In that case the toy stays on its fixed joint
                        // for the player to grab; the idle branch releases it instead.
                        SetAnimatorStates(DogState.preTugPlay);
                    }
                    else
                    {
                        SetAnimatorStates(DogState.idle);
                        
                        // Last dropped toy was thrown while on fixed joint,
                        // break joint and let spring catch new target
                        BreakJointsAndReset();   
                    }

                    canTugOWar = false;
                    triggers.returnTrigger.enabled = false;
                    break;
                case DogState.ending:
                    if(other.gameObject != yardFence) return;
                    yardFence.SetActive(false);
                    brokenYardFence.SetActive(true);
                    bounds.SetActive(false);
                    // DogSounds is looked up on this same GameObject.
                    var ds = GetComponent<DogSounds>();
                    ds.PlayBreak();
                    ds.PlayRunBark();
                    break;
            }
        }
        
        
        
        
        // TARGET CHASING /////////////////////////////////////////////////////
        private void CheckChasingStates()
        {
            switch (State)
            {
                case DogState.chasing:
                case DogState.returning:
                    if (chaseTarget != null)
                    {
                        var targetPos = chaseTarget.position;
                        // Flattening the target to the dog's own height stops LookAt from tilting
                        // the dog and stops MoveTowards from lifting it toward the head alias.
                        targetPos.y = transform.position.y;
                        transform.LookAt(targetPos);
                        transform.position = Vector3.MoveTowards(transform.position, targetPos, speed * Time.deltaTime);
                    }
                    break;
                case DogState.ending:
                    if (currentEndingTarget > -1)
                    {
                        // Ending targets are not flattened, so the dog also rises or drops toward
                        // them. Within 0.1 units of a target, the EndingJump bool is set.
                        var target = endingTargets[currentEndingTarget].position;
                        transform.LookAt(target);
                        transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);

                        if (Vector3.Distance(transform.position, target) < 0.1f)
                        {
                            dogAnimator.SetBool("EndingJump", true);
                        }

                        // The menu timer starts as soon as index 2 is selected, not when the dog
                        // arrives there.
                        if (currentEndingTarget == 2) _useReturnMenuTimer = true;
                    }
                    break;
            }
        }

        private void SetEndingTarget(int target) => currentEndingTarget = target;
        
        
        
        // EVENTS /////////////////////////////////////////////////////////////
        public void OnJointBreak()
        {
            // Reached through JointAttachPoint when the tug spring exceeds breakForce. Unity
            // removes the broken joint itself.
            SetAnimatorStates(DogState.idle);
        }
        
        
        public void DropToy()
        {
            // Release any toy from joints
            var joints = ToyAttachPoint.GetComponents<Joint>();
            // Every joint on the attach point is destroyed, but ignored collisions stay in place
            // until BreakJointsAndReset runs.
            foreach (var j in joints)
                Destroy(j);
            
            SetAnimatorStates(DogState.idle);
        }


        // PETTING
        public void OnTouchPettingInteractable()
        {
            Debug.Log($"HEH?! {State}");
            switch (State)
            {
                case DogState.idle:
                    // A strength chosen earlier is kept. OnStopPetting zeroes it, so the next
                    // touch rolls a new value in 0..1.
                    if (PetStrength <= 0) PetStrength = Random.Range(0f, 1f);
                    SetAnimatorStates(DogState.petting);
                    break;
                default:
                    break;
            }
        }
        
        public void OnStopPetting()
        {
            switch (State)
            {
                case DogState.petting:
                    PetStrength = 0;
                    SetAnimatorStates(DogState.idle);
                    break;
                default:
                    break;
            }
        }
        
        
        // ANIMATION //////////////////////////////////////////////////////////
        private void SetAnimatorStates(DogState state)
        {
            //----------
            // Prevent overriding the dog running into the fence
            if (State == DogState.ending) return;
            
            //----------
            // Set animations states
            Debug.Log($"Dog animation state request: {state}");
            // The state is stored before the animator calls, so State already reflects the
            // request. The tug case only fires ToyGrabbed and leaves the bools unchanged.
            _state = state;
            switch (state)
            {
                case DogState.idle:
                    dogAnimator.SetBool(Params.running, false);
                    dogAnimator.SetBool(Params.idle, true);
                    dogAnimator.SetBool(Params.playing, false);
                    dogAnimator.SetBool(Params.petting, false);
                    break;
                case DogState.chasing:
                case DogState.returning:
                    // Play jumps straight to the named animator state instead of waiting for a
                    // transition.
                    dogAnimator.Play("BeagleWalk");
                    dogAnimator.SetBool(Params.running, true);
                    dogAnimator.SetBool(Params.idle, false);
                    dogAnimator.SetBool(Params.playing, false);
                    dogAnimator.SetBool(Params.petting, false);
                    break;
                case DogState.petting:
                    dogAnimator.SetFloat(Params.pettingStrength, PetStrength);
                    dogAnimator.SetBool(Params.petting, true);
                    dogAnimator.SetBool(Params.running, false);
                    dogAnimator.SetBool(Params.idle, false);
                    dogAnimator.SetBool(Params.playing, false);
                    break;
                case DogState.tug:
                    dogAnimator.SetTrigger(Params.toyGrabbed);
                    break;
                case DogState.pickup:
                    dogAnimator.Play("BeagleIdleToConsume");
                    dogAnimator.SetBool(Params.running, false);
                    dogAnimator.SetBool(Params.idle, false);
                    dogAnimator.SetBool(Params.playing, false);
                    dogAnimator.SetBool(Params.petting, false);
                    break;
                case DogState.preTugPlay:
                    dogAnimator.Play("StartPlay");
                    dogAnimator.SetBool(Params.running, false);
                    dogAnimator.SetBool(Params.idle, false);
                    dogAnimator.SetBool(Params.playing, true);
                    dogAnimator.SetBool(Params.petting, false);
                    break;
                case DogState.ending:
                    // Turning off gravity stops the ending walk from being pulled down. All
                    // colliders on this object and its children are disabled, then pickupTrigger
                    // is re-enabled so it is the one collider that can reach the fence check in
                    // DogTriggerHandler.
                    GetComponent<Rigidbody>().useGravity = false;
                    foreach (var c in GetComponentsInChildren<Collider>()) c.enabled = false;
                    triggers.pickupTrigger.enabled = true;
                    // The Ending animation starts after the default 2.5-second delay.
                    StartCoroutine(ProccessAnimationStep("Ending"));
                    dogAnimator.SetBool(Params.running, false);
                    dogAnimator.SetBool(Params.idle, false);
                    dogAnimator.SetBool(Params.playing, false);
                    dogAnimator.SetBool(Params.petting, false);
                    break;
                default:
                    break;
            }
        }


        private IEnumerator ProccessAnimationStep(string anim, float delay = 2.5f)
        {
            // As a coroutine, this stops if the GameObject is deactivated before the delay ends.
            yield return new WaitForSeconds(delay);
            dogAnimator.Play(anim);
        }
        
        
        // TIMERS /////////////////////////////////////////////////////////////
        private void CheckTimers()
        {
            // Ending sequence
            if (_useEndingTimer)
            {
                // At 60 frames per second, 300 seconds is about 18,000 frames. Clearing the flag
                // makes the ending fire once.
                _endingTimer -= Time.deltaTime;
                if (_endingTimer <= 0)
                {
                    SetAnimatorStates(DogState.ending);
                    _useEndingTimer = false;
                }
            }
            
            // Reset scene
            if (_useReturnMenuTimer)
            {
                // Counts down from 30 seconds after ending target 2 is selected, then loads build
                // index 0.
                _menuTimer -= Time.deltaTime;
                if (_menuTimer <= 0)
                {
                    SceneManager.LoadScene(0);
                }
            }
        }
        
        
        
        // PHYSICS ////////////////////////////////////////////////////////////
        private void BreakJointsAndReset()
        {
            // Release any toy from joints
            var joints = ToyAttachPoint.GetComponents<Joint>();
            // Destroy is deferred, so the joints are still present until the end of this frame.
            foreach (var j in joints)
                Destroy(j);
                    
            // Re-enable collisions with player and dog
            foreach (var c in ignoredCols)
            {
                foreach (var mC in mainColliders)
                {
                    // Passing false restores contact for each pair that was suppressed on pickup
                    // or on a failed grab.
                    Physics.IgnoreCollision(c, mC, false);
                }
            }
            // The list is cleared so those pairs are not restored twice.
            ignoredCols.Clear();
        }
        
        
        private void DisableDogCollisionsWithToy(GameObject target)
        {
            // Includes colliders on the target's children. Each pair is recorded so
            // BreakJointsAndReset can undo it.
            var cols = target.GetComponentsInChildren<Collider>();
            foreach (var c in cols)
            {
                foreach (var mC in mainColliders)
                {
                    Physics.IgnoreCollision(c, mC);
                    ignoredCols.Add(c);
                }
            }
        }
    }
}
