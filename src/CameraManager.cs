/*
 * Keeps only the camera nearest the player active, checking on enable and then every three
 * seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Checks the closest camera to the player once every few seconds and disables all but that camera for optimization purposes.
/// (especially on mobile systems)
/// </summary>
public class CameraManager : MonoBehaviour
{
    public List<Transform> Cameras;
    public Transform ActiveCamera = null;
    public Transform Player;

    private void OnEnable()
    {
        this.CheckCameras();
        this.StartCoroutine(this.SlowCheck());
    }

    private IEnumerator SlowCheck()
    {
        while(Application.isPlaying)
        {
            yield return new WaitForSeconds(3f);
            this.CheckCameras();
        }
    }

    private void CheckCameras()
    {
        Transform candidate = this.ActiveCamera;
        // With no active camera this is the starting distance, so a camera 999 or more units away
        // is never picked.
        float currDist = 999f;
        if(candidate != null)
        {
            currDist = Vector3.Distance(candidate.position, this.Player.position);
        }

        foreach(Transform cam in this.Cameras)
        {
            float cd = Vector3.Distance(cam.position, this.Player.position);
            // Strict less-than keeps the current camera on ties: active at 5 units and another at
            // 5 gives no switch.
            if(cd < currDist)
            {
                currDist = cd;
                candidate = cam;
            }
        }

        // The old camera is deactivated before the new one is activated, and only when a different
        // camera wins.
        if(candidate != this.ActiveCamera)
        {
            if(this.ActiveCamera != null)
            {
                this.ActiveCamera.gameObject.SetActive(false);
            }
            this.ActiveCamera = candidate;

            if(this.ActiveCamera != null)
            {
                this.ActiveCamera.gameObject.SetActive(true);
            }

        }
    }

}
