/*
 * On start, requests an update notice for the current build and acts on it. The path is Path plus
 * the Settings version with dots turned into dashes. A reply of the form action:target:command
 * opens a browser at the target for open, opens it and quits for warn, and quits for close. Any
 * other reply, or an HTTP or network error, is only logged.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Network Manager to check for updated builds and notifications.
/// </summary>
public class NetworkManager : MonoBehaviour
{
    
    private void Start()
    {
        this.StartCoroutine(this.GetText());
    }
    
    public string Path = "http://updates.example/Beta/DogGone/Updates/action-";
    IEnumerator GetText()
    {

        // Version "1.32" gives the suffix "1-32"; Settings.Instance must already be set by Start.
        string newPath = this.Path + Settings.Instance.Version.Replace(".", "-");
        
        Debug.Log("Checking for updates...");
        using UnityWebRequest www = UnityWebRequest.Get(newPath);
        // The using declaration disposes the request when the coroutine finishes.
        yield return www.SendWebRequest();
        
        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log("Response error " + www.error + " checking for updates (this is normal when no updates are found)");
        }
        else
        {
            Debug.Log("Update response recieved.");

            // A reply "action:target:open" splits into three parts; fewer than three parts are
            // ignored, and rows[2] is trimmed so a trailing newline still matches.
            string[] rows = www.downloadHandler.text.Split(':');
            if(rows.Length > 2 && rows[0].ToLower() == "action")
            {
                if(rows[2].ToLower().Trim() == "open")
                {
                    Debug.Log("A recommended update is available!");
                    Application.OpenURL("http://" + rows[1]);
                }
                else if(rows[2].ToLower().Trim() == "warn")
                {
                    Debug.Log("An update is available, but a critical issue has been detected in the current version, and it will be terminated as a preventative measure");
                    Application.OpenURL("http://" + rows[1]);
                    // Application.Quit does nothing in the editor, so there only the browser
                    // opens.
                    Application.Quit();
                }
                else if(rows[2].ToLower().Trim() == "close")
                {
                    Debug.Log("A serious issue has been detected while verifying the build/update.  Application is force terminated and an update is currently unavailable.  Please contact support for more information.");
                    Application.Quit();
                }
            }
        }
    }
}
