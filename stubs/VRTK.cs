// Stand-in for VRTK's facades: markers for the rig's aliases and interactors, and the
// interactable's Touched event.
using UnityEngine;
using UnityEngine.Events;

namespace VRTK.Prefabs.CameraRig.TrackedAlias
{
    public class TrackedAliasFacade : MonoBehaviour { }
}

namespace VRTK.Prefabs.Interactions.Interactors
{
    public class InteractorFacade : MonoBehaviour { }
}

namespace VRTK.Prefabs.Interactions.Interactables
{
    public class InteractableFacade : MonoBehaviour
    {
        public UnityEvent<Interactors.InteractorFacade> Touched = new UnityEvent<Interactors.InteractorFacade>();
    }
}
