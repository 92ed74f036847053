/*
 * Animates three sign panels flipping about their local Y axis; CreditsOnEnable opens them when
 * enabled and closes them when disabled. Opening snaps all panels to 0 degrees and turns them to
 * 180 one after another, 0.75 s apart over 1 s each. Closing snaps them to 180 and returns them to
 * 0, 0.25 s apart over 0.5 s each. _animating drops, rather than queues, any open or close that
 * arrives during a sequence.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Animate the sign to rotate into place.  Wait until the viewer is facing the sign until it starts
/// the animation.  Play animation forward or backwards based on enable or disable.
/// </summary>
public class SignPivot : MonoBehaviour
{
    public GameObject Pivot1;
    public GameObject Pivot2;
    public GameObject Pivot3;

    private bool _animating = false;

    /// <summary>
    /// The flag clears as the last tween ends: 2.5 s after an open starts and 1.0 s after a close
    /// starts.
    /// </summary>
    public void CloseCredits()
    {
        if(this._animating)
        {
            return;
        }
        this._animating = true;
        this.StartCoroutine(this.SlowClose());
    }

    public void OpenCredits()
    {
        if(this._animating)
        {
            return;
        }
        this._animating = true;
        this.StartCoroutine(this.SlowOpen());
    }

    private IEnumerator SlowOpen()
    {
        // Snapping first makes each tween start from a known pose whatever state the panels were
        // left in.
        this.Pivot1.transform.localEulerAngles = new Vector3(0, 0, 0);
        this.Pivot2.transform.localEulerAngles = new Vector3(0, 0, 0);
        this.Pivot3.transform.localEulerAngles = new Vector3(0, 0, 0);
        LeanTween.rotateLocal(this.Pivot1, new Vector3(0, 180, 0), 1f);
        yield return new WaitForSeconds(.75f);
        LeanTween.rotateLocal(this.Pivot2, new Vector3(0, 180, 0), 1f);
        yield return new WaitForSeconds(.75f);
        LeanTween.rotateLocal(this.Pivot3, new Vector3(0, 180f, 0), 1f);
        yield return new WaitForSeconds(1f);
        this._animating = false;
    }

    private IEnumerator SlowClose()
    {
        // Closing assumes the open pose, so the panels jump to 180 even if they never fully
        // opened.
        this.Pivot1.transform.localEulerAngles = new Vector3(0, 180, 0);
        this.Pivot2.transform.localEulerAngles = new Vector3(0, 180, 0);
        this.Pivot3.transform.localEulerAngles = new Vector3(0, 180, 0);
        LeanTween.rotateLocal(this.Pivot1, new Vector3(0, 0, 0), .5f);
        yield return new WaitForSeconds(.25f);
        LeanTween.rotateLocal(this.Pivot2, new Vector3(0, 0, 0), .5f);

        yield return new WaitForSeconds(.25f);
        LeanTween.rotateLocal(this.Pivot3, new Vector3(0, 0, 0), .5f);
        yield return new WaitForSeconds(.5f);
        this._animating = false;
    }
}
