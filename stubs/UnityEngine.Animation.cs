// Stand-in for Unity's Animator: parameters; states entered by Play, or when a bool that the host
// ties to a state turns true; each state's clip sends its animation events by name to the
// animator's object as the clip's time passes them; StateMachineBehaviours get OnStateEnter.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationEvent
    {
        public string functionName;
        public float time;
        public int intParameter;
    }

    public class AnimationClip : Object
    {
        public AnimationEvent[] events = new AnimationEvent[0];
    }

    public struct AnimatorStateInfo { }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        private readonly Dictionary<string, (AnimationClip, StateMachineBehaviour[])> states = new Dictionary<string, (AnimationClip, StateMachineBehaviour[])>();
        private readonly Dictionary<string, string> boolStates = new Dictionary<string, string>();
        private AnimationClip clip;
        private float time;

        /// <summary>The state last entered.</summary>
        public string state { get; private set; }

        /// <summary>The host's controller: a state, its clip and behaviours.</summary>
        public void AddState(string name, AnimationClip stateClip, params StateMachineBehaviour[] behaviours) => states[name] = (stateClip, behaviours);
        /// <summary>The host's controller: the state is entered when the bool turns true.</summary>
        public void AddTransition(string boolName, string stateName) => boolStates[boolName] = stateName;

        public void Play(string stateName)
        {
            state = stateName;
            time = 0;
            states.TryGetValue(stateName, out var found);
            clip = found.Item1;
            foreach (var behaviour in found.Item2 ?? new StateMachineBehaviour[0])
                behaviour.OnStateEnter(this, new AnimatorStateInfo(), 0);
        }

        internal void Tick(float dt)
        {
            AnimationClip playing = clip;
            if (playing == null) return;
            float from = time;
            time += dt;
            foreach (var e in playing.events)
            {
                if (clip != playing) break;
                if (e.time >= from && e.time < time) SendMessage(e.functionName, e.intParameter);
            }
        }

        public void SetBool(string name, bool value)
        {
            bool was = GetBool(name);
            parameters[name] = value;
            if (value && !was && boolStates.TryGetValue(name, out var stateName)) Play(stateName);
        }

        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && (bool)v;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public float GetFloat(string name) => parameters.TryGetValue(name, out var v) ? (float)v : 0f;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public int GetInteger(string name) => parameters.TryGetValue(name, out var v) ? (int)v : 0;
        public void SetTrigger(string name) => parameters[name] = true;
    }
}
