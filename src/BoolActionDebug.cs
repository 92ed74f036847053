using UnityEngine;

/// <summary>
/// Receives boolean and float action values emitted in the editor.
/// </summary>
public class BoolActionDebug : MonoBehaviour
{

    /// <summary>
    /// Wire these to action events in the editor to log the values they emit.
    /// </summary>
    public void BoolDebug(bool state)
    {
        Debug.Log("Bool action: " + state);
    }

    public void FloatDebug(float value)
    {
        Debug.Log("Float action: " + value);
    }
}
