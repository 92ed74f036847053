/*
 * Holds the sound, music, snap-turn and colour-vision display options in a static Instance,
 * persists them to PlayerPrefs and applies them. LoadSettings reads stored values, broadcasts
 * Events.SettingsLoaded and applies them. SaveSettings only writes. PreviewSettings applies the
 * current fields to the audio mixer and to scene post-process volumes without saving. Settings are
 * reapplied on each level load, so volumes in the new scene get the chosen profile.
 */
using UnityEngine;
using UnityEngine.Audio;


using UnityEngine.Rendering.PostProcessing;

/// <summary>
/// System settings
/// </summary>
public class Settings : MonoBehaviour
{
    public static Settings Instance;
    
    public readonly string Version = "1.32";
    public bool IsSandbox;
    public bool SoundOn = true;
    public bool MusicOn = true;
    public bool FirstPlay = true;
    public bool SnapTurn = false;
    public int DisplayType;

    public AudioMixer Mixer;

    public PostProcessProfile Normal;
    public PostProcessProfile Dueteranopia;
    public PostProcessProfile Protanopia;
    public PostProcessProfile Tritanopia;

    private void Awake()
    {
        // The last Awake wins, and Instance is set before LoadSettings so broadcast listeners
        // reading it see this object.
        Instance = this;
        this.LoadSettings();
    }

    public void OnLevelWasLoaded(int level)
    {
        this.PreviewSettings();
    }

    public void LoadSettings()
    {
        // A missing key keeps the inspector default. Bools are stored as "True"/"False" by
        // ToString, which bool.Parse reads back.
        this.SoundOn = PlayerPrefs.HasKey("SoundOn") ? bool.Parse(PlayerPrefs.GetString("SoundOn")) : this.SoundOn;
        this.MusicOn = PlayerPrefs.HasKey("MusicOn") ? bool.Parse(PlayerPrefs.GetString("MusicOn")) : this.MusicOn;
        this.FirstPlay = PlayerPrefs.HasKey("FirstPlay") ? bool.Parse(PlayerPrefs.GetString("FirstPlay")) : this.FirstPlay;
        this.SnapTurn = PlayerPrefs.HasKey("SnapTurn") ? bool.Parse(PlayerPrefs.GetString("SnapTurn")) : this.SnapTurn;
        this.DisplayType = PlayerPrefs.HasKey("DisplayType") ? PlayerPrefs.GetInt("DisplayType") : this.DisplayType;

        Events.InvokeSettingsLoaded();
        this.PreviewSettings();
    }

    public void SaveSettings()
    {
        PlayerPrefs.SetString("SoundOn", this.SoundOn.ToString());
        PlayerPrefs.SetString("MusicOn", this.MusicOn.ToString());
        PlayerPrefs.SetString("FirstPlay", this.FirstPlay.ToString());
        PlayerPrefs.SetString("SnapTurn", this.SnapTurn.ToString());
        PlayerPrefs.SetInt("DisplayType", this.DisplayType);

        // Flushes the values to disk rather than waiting for a clean exit.
        PlayerPrefs.Save();
    }

    public void PreviewSettings()
    {
        this.CheckAudio();
        this.CheckDisplay();
    }

    public void CheckAudio()
    {
        if(this.SoundOn)
        {
            // 0 dB is full volume and -80 dB is silence; these only take effect if the mixer
            // exposes parameters named SFX and Music.
            this.Mixer.SetFloat("SFX", 0);
        }
        else
        {
            this.Mixer.SetFloat("SFX", -80);
        }
        if(this.MusicOn)
        {
            this.Mixer.SetFloat("Music", 0);
        }
        else
        {
            this.Mixer.SetFloat("Music", -80);
        }
    }

    public void CheckDisplay()
    {
        


        //Set Display
        PostProcessVolume[] volumes = GameObject.FindObjectsOfType<PostProcessVolume>();
        // FindObjectsOfType skips inactive objects, so volumes enabled later keep their old
        // profile until the next call.
        foreach(PostProcessVolume volume in volumes)
        {
            // A DisplayType outside 0 to 3 falls back to Normal.
            PostProcessProfile pf = this.Normal;
            switch(this.DisplayType)
            {
                case 0:
                    pf = this.Normal;
                    break;
                case 1:
                    pf = this.Dueteranopia;
                    break;
                case 2:
                    pf = this.Protanopia;
                    break;
                case 3:
                    pf = this.Tritanopia;
                    break;
            }
            volume.profile = pf;
        }
    }
}
