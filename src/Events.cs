using UnityEngine;
using VRTK;

/// <summary>
/// When a setting is updated, this will invoke the event to tell all other elements to update themselves.
/// </summary>
public static class Events
{
    public delegate void OnSettingsLoaded();

    public static OnSettingsLoaded SettingsLoaded;

    /// <summary>
    /// The null check matters: invoking a delegate with no subscribers throws a
    /// NullReferenceException.
    /// </summary>
    public static void InvokeSettingsLoaded()
    {
        if(SettingsLoaded != null)
        {
            SettingsLoaded();
        }
    }
} 
