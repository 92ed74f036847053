using UnityEngine;
using Zinnia.Pointer;

/// <summary>
/// When attached to the RiverRun (first example) environment, will automatically activate and receive input
/// with high priority.
/// </summary>
public class PointerFacadeAutoActivation : MonoBehaviour
{
    public GameObject ObjHolder;

    private void OnEnable()
    {
        this.AutoActivate();
    }

    /// <summary>
    /// Both Awake and OnEnable activate, so the pointer activates twice on the first enable and
    /// again on each re-enable.
    /// </summary>
    private void Awake()
    {
        this.AutoActivate();
    }

    private void AutoActivate()
    {
        this.ObjHolder.SetActive(true);
        this.ObjHolder.GetComponent<ObjectPointer>().Activate();
    }
}
