using UnityEngine;

/// <summary>
/// Receives boolean and float action values emitted in the editor.
/// </summary>
public class BoolActionDebug : MonoBehaviour
{

    public void BoolDebug(bool state)
    {
    }

    public void FloatDebug(float value)
    {
    }
}
