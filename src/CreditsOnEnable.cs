using UnityEngine;

/// <summary>
/// Sends an event to the Sign Pivot when the credits are turned on
/// </summary>
public class CreditsOnEnable : MonoBehaviour
{
    public SignPivot Pivot;

    /// <summary>
    /// SignPivot ignores these calls while its previous animation is still running.
    /// </summary>
    private void OnEnable()
    {
        this.Pivot.OpenCredits();
    }

    private void OnDisable()
    {
        this.Pivot.CloseCredits();
    }
}
