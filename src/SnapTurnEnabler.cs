using UnityEngine;

// Component responsible for changing player turn method between
// smooth turn (controller axis) and snap turn. 
public class SnapTurnEnabler : MonoBehaviour
{
    /// <summary>
    /// Shown only in smooth-turn mode, hidden when snap turn is on.
    /// </summary>
    public GameObject RightTeleporterToDisable;
    /// <summary>
    /// Start is called when the object is initialized.
    /// </summary>
    public void Start()
    {
        // Also called from OnEnable; Start repeats it once after the first enable.
        UpdateSnapTurn();
    }

    /// <summary>
    /// OnEnable gets called as soon as the object is enabled. This is
    /// mostly used to begin listening to events.
    /// </summary>
    public void OnEnable()
    {
        // Reapplies the mode whenever settings are reloaded, such as after a cancel in the menu.
        Events.SettingsLoaded += OnSettingsLoaded;
        UpdateSnapTurn();
    }

    /// <summary>
    /// OnDisable gets called as soon as the object is disabled. This is
    /// mostly used to stop listening to events.
    /// </summary>
    public void OnDisable()
    {
        Events.SettingsLoaded -= OnSettingsLoaded;
    }

    /// <summary>
    /// Called when a settings loaded event is sent.
    /// </summary>
    private void OnSettingsLoaded()
    {
        UpdateSnapTurn();
    }
    
    
    /// <summary>
    /// Handles the rotation of this object
    /// which translates to smooth/snap turn. <see cref="SnapTurn "/>
    /// </summary>
    private void UpdateSnapTurn()
    {
        // Requires a SnapTurn on this same object; without one this throws.
        var snapTurn = GetComponent<SnapTurn>();
        if (Settings.Instance.SnapTurn)
        {
            snapTurn.enabled = true;
            if (RightTeleporterToDisable != null)
            {
                RightTeleporterToDisable.SetActive(false);
            }
        }
        else
        {
            snapTurn.enabled = false;
            if (RightTeleporterToDisable != null)
            {
                RightTeleporterToDisable.SetActive(true);
            }
        }
    }
}
