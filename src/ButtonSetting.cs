/*
 * Ties one settings button to a field of the shared Settings instance. Pressing it writes the
 * value chosen by DataType and applies it without saving. It then broadcasts Events.SettingsLoaded
 * and plays the select sound of whichever menu encloses it. Every ButtonSetting listens for that
 * broadcast and shows its ToggleOn or ToggleOff object to match the current value, so pressing one
 * button also updates its paired opposite.
 */
using UnityEngine;


/// <summary>
/// Handles the individual settings
/// </summary>
public class ButtonSetting : MonoBehaviour
{
    /// <summary>
    /// RefreshData only updates the toggle visuals while this stays None; any other value leaves
    /// ToggleOn and ToggleOff untouched.
    /// </summary>
    public Enums.ButtonTypes ButtonType = Enums.ButtonTypes.None;

    public StartUI BaseUI;
    public GameMenuUI GameUI;

    public Enums.DataTypes DataType;

    public GameObject ToggleOff;
    public GameObject ToggleOn;


    private void Awake()
    {
        Events.SettingsLoaded += this.OnSettingsLoaded;
        // Reads Settings.Instance at once, so the Settings component must already have run its
        // Awake.
        this.RefreshData();
    }

    private void OnDestroy()
    {
        // Unsubscribing keeps the static delegate from calling back into a destroyed component.
        Events.SettingsLoaded -= this.OnSettingsLoaded;
    }

    private void OnSettingsLoaded()
    {
        this.RefreshData();
    }

    private void RefreshData()
    {
        if(ButtonType == Enums.ButtonTypes.None)
        {
            // Display values have no case here, so display buttons never change their toggle
            // objects.
            switch(this.DataType)
            {
                // An Off button shows its ToggleOn when the setting is off: with MusicOn false,
                // ToggleOff is hidden and ToggleOn is shown, the inverse of a MusicOn button.
                case Enums.DataTypes.MusicOff:
                    this.ToggleOff.SetActive(Settings.Instance.MusicOn);
                    this.ToggleOn.SetActive(!Settings.Instance.MusicOn);
                    break;
                case Enums.DataTypes.MusicOn:
                    this.ToggleOff.SetActive(!Settings.Instance.MusicOn);
                    this.ToggleOn.SetActive(Settings.Instance.MusicOn);
                    break;

                case Enums.DataTypes.SoundOff:
                    this.ToggleOff.SetActive(Settings.Instance.SoundOn);
                    this.ToggleOn.SetActive(!Settings.Instance.SoundOn);
                    break;
                case Enums.DataTypes.SoundOn:
                    this.ToggleOff.SetActive(!Settings.Instance.SoundOn);
                    this.ToggleOn.SetActive(Settings.Instance.SoundOn);
                    break;

                case Enums.DataTypes.SnapOff:
                    this.ToggleOff.SetActive(Settings.Instance.SnapTurn);
                    this.ToggleOn.SetActive(!Settings.Instance.SnapTurn);
                    break;
                case Enums.DataTypes.SnapOn:
                    this.ToggleOff.SetActive(!Settings.Instance.SnapTurn);
                    this.ToggleOn.SetActive(Settings.Instance.SnapTurn);
                    break;
            }
        }

    }


    public void ToggleSetting()
    {
        // Display1 to Display4 map to DisplayType 0 to 3, which Settings.CheckDisplay turns into a
        // post-process profile.
        switch(this.DataType)
            {
                case Enums.DataTypes.MusicOff:
                    Settings.Instance.MusicOn = false;
                    break;
                case Enums.DataTypes.MusicOn:
                    Settings.Instance.MusicOn = true;
                    break;

                case Enums.DataTypes.SoundOff:
                    Settings.Instance.SoundOn = false;
                    break;
                case Enums.DataTypes.SoundOn:
                    Settings.Instance.SoundOn = true;
                    break;

                case Enums.DataTypes.SnapOff:
                    Settings.Instance.SnapTurn = false;
                    break;
                case Enums.DataTypes.SnapOn:
                    Settings.Instance.SnapTurn = true;
                    break;

                case Enums.DataTypes.Display1:
                    Settings.Instance.DisplayType = 0;
                    break;
                case Enums.DataTypes.Display2:
                    Settings.Instance.DisplayType = 1;
                    break;
                case Enums.DataTypes.Display3:
                    Settings.Instance.DisplayType = 2;
                    break;
                case Enums.DataTypes.Display4:
                    Settings.Instance.DisplayType = 3;
                    break;
            }
            
            // Applies the change to the mixer and volumes at once; it reaches PlayerPrefs only
            // when GameMenuUI.ApplySettings or EndGame saves.
            Settings.Instance.PreviewSettings();

            // The broadcast makes every subscribed ButtonSetting, including the paired opposite
            // button, run RefreshData.
            Events.InvokeSettingsLoaded();

            this.RefreshData();

            // The menu references are found lazily from the parents; if neither menu is found, no
            // sound plays.
            if(this.BaseUI == null)
            {
                this.BaseUI = this.gameObject.GetComponentInParent<StartUI>();
            }
            if(this.GameUI == null)
            {
                this.GameUI = this.gameObject.GetComponentInParent<GameMenuUI>();
            }
            if(this.BaseUI != null)
            {
                this.BaseUI.SelectSFX.Play();
            }
            if(this.GameUI != null)
            {
                this.GameUI.SelectSFX.Play();
            }


    }
}
