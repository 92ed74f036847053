/*
 * Runs the start menu. Buttons switch between the main, settings, controls and credits panels
 * using LeanTween scale tweens, and start the game or sandbox by loading scene 1. _animating is
 * set while a panel scales in, and most button handlers return early until that tween ends.
 * Settings are read from and saved through the Settings singleton. Its FirstPlay flag keeps
 * sandbox mode hidden until the game has been started once.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StartUI : MonoBehaviour
{
    public AudioSource SelectSFX;
    public AudioSource CloseSFX;
    
    public GameObject PanelMainMenu;
    public GameObject PanelSettings;
    public GameObject PanelCredits;
    public GameObject PanelControls;
    
    public GameObject SandboxStrikeOut;
    public GameObject SandboxNormal;
    public GameObject SandboxObj;
    
    /// <summary>
    /// Set only by ShowObject. It stays true from the start of a show tween until that tween
    /// completes.
    /// </summary>
    private bool _animating = false;
    
    
    
    
    
    // ON AWAKE
    private void Awake()
    {
        // Setup Panels
        PanelMainMenu.SetActive(true);
        // The settings, credits and controls panels all start hidden, so only the main menu is
        // visible.
        PanelSettings.SetActive(false);
        PanelCredits.SetActive(false);
        PanelControls.SetActive(false);
        
        // Sandbox Mode unavailable on first play
        if (!Settings.Instance.FirstPlay)
        {
            // When FirstPlay is true, these objects keep their scene state.
            SandboxStrikeOut.SetActive(false);
            SandboxNormal.SetActive(true);
            SandboxObj.SetActive(true);
        }
    }
    
    
    
    
    // ON START
    public void StartGame()
    {
        if (_animating) return;
        
        Debug.Log("<color=green><b>START!</b></color>");
        SelectSFX.Play();
        // FirstPlay is cleared and saved before loading, so sandbox mode is offered the next time
        // the menu opens.
        Settings.Instance.FirstPlay = false;
        Settings.Instance.SaveSettings();
        SceneManager.LoadScene(1);
    }
    
    
    
    
    
    // ON SANDBOX
    public void Sandbox()
    {
        if (_animating) return;
        
        // DogCycle.Awake reads this flag in the loaded scene to turn off the ending timer.
        Settings.Instance.IsSandbox = true;
        SceneManager.LoadScene(1);
        SelectSFX.Play();
    }
    
    
    
    
    
    // ON SETTINGS
    public void ShowSettings()
    {
        if (_animating) return;
        
        HideObject(PanelControls);
        HideObject(PanelMainMenu);
        ShowObject(PanelSettings);
        SelectSFX.Play();
    }
    
    
    
    
    
    // ON CONTROLS
    public void ShowControls()
    {
        if (_animating) return;
        
        HideObject(PanelSettings);
        ShowObject(PanelControls);
        SelectSFX.Play();
    }
    
    
    
    
    
    // ON CREDITS
    public void ShowCredits()
    {
        if (_animating) return;
        
        HideObject(PanelMainMenu);
        ShowObject(PanelCredits);
        SelectSFX.Play();
    }
    
    
    
    
    
    // ON EXIT
    public void Quit()
    {
        if (_animating) return;
        
        HideObject(PanelMainMenu);
        ShowObject(PanelCredits);
        SelectSFX.Play();
        Application.Quit();
    }
    
    
    
    
    
    // ON BACK FROM SETTINGS
    public void CancelSettings()
    {
        // Reloading the saved settings discards any unsaved edits before they are previewed.
        Settings.Instance.LoadSettings();
        Settings.Instance.PreviewSettings();
        ReturnToMain();
    }
    
    
    
    
    
    // ON APPLY SETTINGS BUTTON
    public void ApplySettings()
    {
        // Saves first, so a later CancelSettings reloads these values.
        Settings.Instance.SaveSettings();
        Settings.Instance.PreviewSettings();
        ReturnToMain();
    }
    
    
    
    
    
    // ON RETURN TO MAIN MENU
    public void ReturnToMain()
    {
        if (_animating) return;
        
        HideObject(PanelCredits);
        HideObject(PanelSettings);
        ShowObject(PanelMainMenu);
        CloseSFX.Play();
    }
    
    
    
    
    // Helpers
    private void HideObject(GameObject objectToHide)
    {
        // Inactive objects are skipped. Active ones shrink to zero over 0.25 seconds and are
        // deactivated when the tween finishes, without touching _animating.
        if (objectToHide.activeInHierarchy)
        {
            LeanTween.scale(objectToHide, new Vector3(0, 0, 0), 0.25f).setOnComplete((() =>
            {
                objectToHide.SetActive(false);
            }));
        }
    }

    
    // Helpers
    private void ShowObject(GameObject objectToShow)
    {
        // The scale is reset to zero so the panel grows to full size over 0.3 seconds, blocking
        // other buttons until then.
        _animating = true;
        objectToShow.SetActive(true);
        objectToShow.transform.localScale = Vector3.zero;
        LeanTween.scale(objectToShow, new Vector3(1, 1, 1), 0.3f).setOnComplete((() =>
        {
            _animating = false;
        }));
    }
}
