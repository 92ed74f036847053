/*
 * Switches between menu mode and teleport mode from either hand's menu button. Menu mode shows
 * MenuUI and the UI selector and hides teleport, and teleport mode does the reverse. The scene
 * starts in teleport mode, and GameMenuUI calls DisableMenu to return there.
 */
using UnityEngine;
using UnityEngine.Events;
using Zinnia.Action;

/// <summary>
/// Toggles the system tools for the River Run (first example) environment
/// </summary>
public class PointerToggle : MonoBehaviour
{
    public GameObject MenuUI;
    public GameObject Teleport;
    public GameObject UISelect;
    
    public BooleanAction LeftMenu, RightMenu;

    void Awake()
    {
        // Both buttons share one handler, removed again in OnDestroy.
        LeftMenu.Activated.AddListener(this.ToggleTools);
        RightMenu.Activated.AddListener(this.ToggleTools);

        this.MenuUI.SetActive(false);
        this.Teleport.SetActive(true);
        this.UISelect.SetActive(false);
    }

    void OnDestroy()
    {
        LeftMenu.Activated.RemoveListener(ToggleTools);
        RightMenu.Activated.RemoveListener(ToggleTools);
    }

    public void DisableMenu()
    {
        this.MenuUI.SetActive(false);
        this.Teleport.SetActive(true);
        this.UISelect.SetActive(false);
    }

    public void ToggleTools(bool status)
    {
        // Only presses (true) toggle; the release event arrives as false and is ignored, so one
        // press gives one switch.
        if(status)
        {
            if (this.MenuUI.activeInHierarchy)
            {
                MenuUI.SetActive(false);
                Teleport.SetActive(true);
                UISelect.SetActive(false);
            }
            else
            {
                MenuUI.SetActive(true);
                Teleport.SetActive(false);
                UISelect.SetActive(true);

            }
        }
    }
}
