/*
 * Returns ActiveObjects that leave this trigger to the Target pose; OuterBounds also calls this
 * when something enters its trigger. Each reset runs as a coroutine. It teleports the object,
 * zeroes its listed children and freezes every child rigidbody. It then waits 0.2 s, teleports
 * again and unfreezes. _resetObjects holds objects mid-reset, so a second exit in that window
 * starts no second reset.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// First example only (River Run)
/// On the exit of the bounds region, start a reset running instantly.  A temp reserve is kept we make sure not to reset the object twice.
/// </summary>
public class InnerBounds : MonoBehaviour
{
    private List<ActiveObject> _resetObjects = new List<ActiveObject>();
    public Transform Target;

    public void OnTriggerExit(Collider other)
    {
        // Searching parents lets a collider on any child part resolve to its ActiveObject root.
        ActiveObject active = other.GetComponentInParent<ActiveObject>();
        if(active != null)
        {
            Debug.Log("ActiveObject out of bounds: " + active.name + " - resetting location.", active.gameObject);
            if(!this._resetObjects.Contains(active))
            {
                this.StartCoroutine(this.ResetObject(active));
            }
        }
        else
        {
            Debug.Log("InactiveObject out of bounds: " + other.name + " (ignoring)", other.gameObject);
        }
    }

    private IEnumerator ResetObject(ActiveObject active)
    {
        // Added before the wait so a repeat exit during it is ignored.
        this._resetObjects.Add(active);
        active.transform.position = this.Target.position;
        active.transform.rotation = this.Target.rotation;
        foreach(Transform child in active.ResetChildren)
        {
            child.transform.localPosition = Vector3.zero;
            child.transform.localEulerAngles = Vector3.zero;
        }
        Rigidbody[] rigids = active.GetComponentsInChildren<Rigidbody>();
        foreach(Rigidbody rigid in rigids)
        {
            rigid.velocity = Vector3.zero;
            rigid.angularVelocity = Vector3.zero;
            // Kinematic during the wait so physics cannot move the object off the Target.
            rigid.isKinematic = true;
        }

        yield return new WaitForSeconds(.2f);

        // The pose is set again after the wait, so the object starts from the Target when physics
        // resumes.
        active.transform.position = this.Target.position;
        active.transform.rotation = this.Target.rotation;
        foreach(Rigidbody rigid in rigids)
        {
            rigid.velocity = Vector3.zero;
            rigid.angularVelocity = Vector3.zero;
            rigid.isKinematic = false;
        }

        this._resetObjects.Remove(active);
    }
}
