using UnityEngine;

/// <summary>
/// Spatializer settings asset, loaded from the resources or created with default values.
/// </summary>
public sealed class ONSPSettings : ScriptableObject
{
    private static ONSPSettings instance;

    public static ONSPSettings Instance
    {
        get
        {
            // Loaded once from Resources; if no asset exists, an in-memory default is created and
            // never saved.
            if(instance == null)
            {
                instance = Resources.Load<ONSPSettings>("ONSPSettings");
                if(instance == null)
                {
                    instance = ScriptableObject.CreateInstance<ONSPSettings>();
                }
            }
            return instance;
        }
    }

    [SerializeField]
    public int voiceLimit = 64;
}
