/*
 * Drives the in-game menu. It trails a target transform and swaps between main, settings and
 * controls panels with LeanTween scale animations. It also saves or reverts Settings. A shared
 * _animating flag, set when a panel starts growing and cleared when it finishes, makes navigation
 * presses mid-animation do nothing. Closing the menu hands control back to PointerToggle, which
 * restores teleporting.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Handles buttons and menus for the River Run (first example) environment.
/// </summary>
public class GameMenuUI : MonoBehaviour
{
    public AudioSource SelectSFX;
    public AudioSource CloseSFX;

    public GameObject PanelMainMenu;
    public GameObject PanelSettings;
    public GameObject PanelControls;

    public Transform TargetFollow;
    public PointerToggle PointerToggleSystem;

    private bool _animating;

    /// <summary>
    /// Each time the menu opens, it starts on the main panel with the others hidden.
    /// </summary>
    private void OnEnable()
    {
        this.PanelMainMenu.SetActive(true);
        // Scale is restored because HideObject may have shrunk this panel to zero.
        this.PanelMainMenu.transform.localScale = new Vector3(1, 1, 1);
        this.PanelSettings.SetActive(false);
        this.PanelControls.SetActive(false);
    }

    private void Update()
    {
        this.SlowFollow();
    }

    private void SlowFollow()
    {
        // Moves a quarter of the remaining gap each frame, so speed depends on frame rate: 4 units
        // away becomes 3 after one frame.
        Vector3 targetPoint = Vector3.Lerp(this.transform.position, this.TargetFollow.position, .25f);
        this.transform.position = targetPoint;
        this.transform.rotation = this.TargetFollow.rotation;
    }

    public void ShowSettings()
    {
        if(this._animating)
        {
            return;
        }
        this.HideObject(this.PanelControls);
        this.HideObject(this.PanelMainMenu);
        this.ShowObject(this.PanelSettings);
        this.SelectSFX.Play();
    }
    public void ShowControls()
    {
        if(this._animating)
        {
            return;
        }
        this.HideObject(this.PanelSettings);
        this.ShowObject(this.PanelControls);
        this.SelectSFX.Play();
    }

    public void EndGame()
    {
        if(this._animating)
        {
            return;
        }
        Debug.Log("<color=green><b>END!</b></color>");
        this.SelectSFX.Play();
        Settings.Instance.SaveSettings();

        // Settings are saved before scene 0 replaces this scene.
        SceneManager.LoadScene(0);
        
    }

    public void ReturnToMain()
    {
        if(this._animating)
        {
            return;
        }
        this.HideObject(this.PanelSettings);
        this.ShowObject(this.PanelMainMenu);
        this.CloseSFX.Play();
    }
    public void HideMenu()
    {
        if(this._animating)
        {
            return;
        }
        this.gameObject.SetActive(false);
        this.PointerToggleSystem.DisableMenu();
        this.CloseSFX.Play();

    }

    public void CancelSettings()
    {
        // Reverts to the stored PlayerPrefs values, discarding changes previewed by ButtonSetting;
        // the return to the main panel is skipped while a panel is still animating.
        Settings.Instance.LoadSettings();
        Settings.Instance.PreviewSettings();
        this.ReturnToMain();
    }

    public void ApplySettings()
    {
        Settings.Instance.SaveSettings();
        Settings.Instance.PreviewSettings();
        this.ReturnToMain();
    }

    private void HideObject(GameObject objectToHide)
    {
        // Inactive panels are left alone, and an active one is deactivated only after its 0.25 s
        // shrink ends.
        if(objectToHide.activeInHierarchy)
        {
        LeanTween.scale(objectToHide, new Vector3(0, 0, 0), .25f).setOnComplete(
                () =>
                    {
                        objectToHide.SetActive(false);
                    });
    }
    }
    private void ShowObject(GameObject objectToShow)
    {
        // The flag is cleared only in the completion callback, after the 0.3 s grow, which
        // outlasts the 0.25 s hide.
        this._animating = true;
        objectToShow.SetActive(true);
        objectToShow.transform.localScale = Vector3.zero;
        LeanTween.scale(objectToShow, new Vector3(1, 1, 1), .3f).setOnComplete(
            () =>
            {
                this._animating = false;
            });
    }




}
