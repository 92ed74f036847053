// Stand-in for Zinnia: a boolean action raised by the host's input, and the object pointer's
// activation and event data.
using UnityEngine;
using UnityEngine.Events;

namespace Zinnia.Action
{
    public class BooleanAction : MonoBehaviour
    {
        public UnityEvent<bool> Activated = new UnityEvent<bool>();
        public bool Value { get; private set; }

        /// <summary>The host's input: Activated is raised when the action turns on.</summary>
        public void Receive(bool value)
        {
            if (Value == value) return;
            Value = value;
            if (value) Activated.Invoke(value);
        }
    }
}

namespace Zinnia.Pointer
{
    public class ObjectPointer : MonoBehaviour
    {
        public bool IsActivated { get; private set; }
        public void Activate() => IsActivated = true;

        public class EventData
        {
            public RaycastHit CollisionData;
            public bool IsValid;
        }
    }
}
