/*
 * Drives the start menu through its StartUI component and checks what each menu action does to
 * panels, sounds, settings, saved preferences and the loaded scene. Each test calls a menu method
 * directly, advances simulated time with Engine.Run or Engine.Frame, and then inspects object
 * state, so the assertions rely on timings such as the half-second panel scale-in. The settings
 * tests read back shared state on Settings.Instance. Toggles change it at once, ApplySettings
 * writes it to PlayerPrefs, and CancelSettings restores the values last written.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// Evaluated on every access rather than cached, so a test that restarts the scene gets
    /// whichever StartUI exists at that moment.
    /// </summary>
    private static StartUI Menu => One<StartUI>();

    [Fact]
    public void NavigationScalesPanelsInAndOutAndIgnoresClicksWhileAPanelGrows()
    {
        // ShowSettings activates the panel at zero scale. The ShowControls and ShowCredits calls
        // made while it grows must leave their panels inactive.
        Menu.ShowSettings();
        Assert.True(Menu.PanelSettings.activeSelf);
        Assert.Equal(Vector3.zero, Menu.PanelSettings.transform.localScale);
        Menu.ShowControls();
        Menu.ShowCredits();
        Assert.False(Menu.PanelControls.activeSelf);
        Assert.False(Menu.PanelCredits.activeSelf);
        Assert.True(Menu.SelectSFX.isPlaying);

        // After half a second the settings panel is at full scale and the main menu panel is off,
        // so navigation accepts the next click.
        Engine.Run(0.5f);
        Assert.Equal(Vector3.one, Menu.PanelSettings.transform.localScale);
        Assert.False(Menu.PanelMainMenu.activeSelf);
        Menu.ShowControls();
        Engine.Run(0.5f);
        Assert.True(Menu.PanelControls.activeSelf);
        Assert.False(Menu.PanelSettings.activeSelf);

        // Returning to main reactivates the main panel and plays the close sound rather than the
        // select sound.
        Menu.ReturnToMain();
        Engine.Run(0.5f);
        Assert.True(Menu.PanelMainMenu.activeSelf);
        Assert.True(Menu.CloseSFX.isPlaying);
    }

    [Fact]
    public void CreditsOpenTheSignPivotsInTurnAndCloseThemWhenHidden()
    {
        var sign = One<SignPivot>();
        Menu.ShowCredits();
        // At 0.8 s the first pivot is well into its turn, the second has only just begun and the
        // third has not moved, so the pivots open one after another.
        Engine.Run(0.8f);
        Assert.InRange(sign.Pivot1.transform.localEulerAngles.y, 130f, 150f);
        Assert.InRange(sign.Pivot2.transform.localEulerAngles.y, 1f, 15f);
        Assert.Equal(0f, sign.Pivot3.transform.localEulerAngles.y);
        // Three more seconds let all three settle at 180 degrees, compared to one decimal place.
        Engine.Run(3f);
        Assert.All(new[] { sign.Pivot1, sign.Pivot2, sign.Pivot3 }, p => Assert.Equal(180f, p.transform.localEulerAngles.y, 1));

        // Hiding credits turns every pivot back to 0 and deactivates the panel within two seconds.
        Menu.ReturnToMain();
        Engine.Run(2f);
        Assert.False(Menu.PanelCredits.activeSelf);
        Assert.All(new[] { sign.Pivot1, sign.Pivot2, sign.Pivot3 }, p => Assert.Equal(0f, p.transform.localEulerAngles.y, 1));
    }

    [Fact]
    public void StartGameClearsFirstPlaySavesAndLoadsTheYard()
    {
        // A fresh run starts with FirstPlay set. Starting the game loads scene 1, where the dog
        // exists, clears the flag and stores the string "False".
        Assert.True(Settings.Instance.FirstPlay);
        ToYard();
        Assert.Equal(1, Engine.SceneIndex);
        Assert.False(Settings.Instance.FirstPlay);
        Assert.Equal("False", PlayerPrefs.GetString("FirstPlay"));
        Assert.NotNull(Dog);
    }

    [Fact]
    public void SandboxShowsOnlyAfterAStartAndItsYardNeverEnds()
    {
        // Before any game has been started, only the struck-out form of the sandbox option is
        // visible.
        Assert.True(Menu.SandboxStrikeOut.activeSelf);
        Assert.False(Menu.SandboxNormal.activeSelf);
        Assert.False(Menu.SandboxObj.activeSelf);

        ToYard();
        // Ending a game from the in-yard menu returns to scene 0 after one frame. From then on the
        // sandbox button shows in its normal form.
        One<PointerToggle>().MenuUI.GetComponent<GameMenuUI>().EndGame();
        Engine.Frame();
        Assert.Equal(0, Engine.SceneIndex);
        Assert.False(Menu.SandboxStrikeOut.activeSelf);
        Assert.True(Menu.SandboxNormal.activeSelf);
        Assert.True(Menu.SandboxObj.activeSelf);

        Menu.Sandbox();
        Engine.Frame();
        Assert.Equal(1, Engine.SceneIndex);
        Assert.True(Settings.Instance.IsSandbox);
        // In sandbox mode, pressing R and waiting twenty seconds must not start the ending, and
        // the yard fence stays up.
        Engine.PressKey(KeyCode.R);
        Engine.Run(20f);
        Assert.DoesNotContain("Dog animation state request: ending", Logs);
        Assert.True(Find("YardFence").activeSelf);
    }

    [Fact]
    public void QuitShowsCreditsAndQuits()
    {
        // Quit shows the credits panel in the same call that requests the application quit.
        Menu.Quit();
        Assert.True(Menu.PanelCredits.activeSelf);
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void SettingTogglesPreviewAudioAndRefreshEveryButtonsMarks()
    {
        Menu.ShowSettings();
        // Music on and music off are separate buttons, so toggling one must also refresh the marks
        // on its counterpart.
        var musicOn = Button(Menu.PanelSettings, Enums.DataTypes.MusicOn);
        var musicOff = Button(Menu.PanelSettings, Enums.DataTypes.MusicOff);
        Assert.True(musicOn.ToggleOn.activeSelf);

        musicOff.ToggleSetting();
        Button(Menu.PanelSettings, Enums.DataTypes.SoundOff).ToggleSetting();
        Button(Menu.PanelSettings, Enums.DataTypes.SnapOn).ToggleSetting();
        Assert.False(Settings.Instance.MusicOn);
        Assert.False(Settings.Instance.SoundOn);
        Assert.True(Settings.Instance.SnapTurn);
        // Switching music or sound off sets the matching mixer parameter to -80, and switching
        // music back on returns it to 0.
        Assert.True(Settings.Instance.Mixer.GetFloat("Music", out float music) && music == -80);
        Assert.True(Settings.Instance.Mixer.GetFloat("SFX", out float sfx) && sfx == -80);
        Assert.False(musicOn.ToggleOn.activeSelf);
        Assert.True(musicOn.ToggleOff.activeSelf);
        Assert.True(musicOff.ToggleOn.activeSelf);

        Button(Menu.PanelSettings, Enums.DataTypes.MusicOn).ToggleSetting();
        Assert.True(Settings.Instance.Mixer.GetFloat("Music", out music) && music == 0);
    }

    [Fact]
    public void EveryDisplayTypeReachesEveryVolume()
    {
        Menu.ShowSettings();
        // A second volume is created after the scene loads, so the test proves a display choice
        // reaches every PostProcessVolume present, not only the first.
        var volumes = new[] { One<PostProcessVolume>(), new GameObject("Second camera").AddComponent<PostProcessVolume>() };
        var types = new[] { Enums.DataTypes.Display1, Enums.DataTypes.Display2, Enums.DataTypes.Display3, Enums.DataTypes.Display4 };
        var profiles = new[] { Settings.Instance.Normal, Settings.Instance.Dueteranopia, Settings.Instance.Protanopia, Settings.Instance.Tritanopia };
        // Counting down from Display4 makes every step a change from the previous choice. Display
        // type i maps to profiles[i], so Display3 gives index 2 and the Protanopia profile.
        for (int i = 3; i >= 0; i--)
        {
            Button(Menu.PanelSettings, types[i]).ToggleSetting();
            Assert.Equal(i, Settings.Instance.DisplayType);
            Assert.All(volumes, v => Assert.Same(profiles[i], v.profile));
        }
    }

    [Fact]
    public void ApplySavesAcrossARestartAndCancelBringsBackTheSavedValues()
    {
        Menu.ShowSettings();
        Engine.Run(0.5f);
        Button(Menu.PanelSettings, Enums.DataTypes.MusicOff).ToggleSetting();
        Button(Menu.PanelSettings, Enums.DataTypes.Display3).ToggleSetting();
        Menu.ApplySettings();
        Engine.Run(0.5f);

        // Engine.Start(0) restarts the menu scene, so these values can only come from what
        // ApplySettings saved.
        Engine.Start(0);
        Assert.False(Settings.Instance.MusicOn);
        Assert.Equal(2, Settings.Instance.DisplayType);
        Assert.Same(Settings.Instance.Protanopia, One<PostProcessVolume>().profile);

        Menu.ShowSettings();
        Button(Menu.PanelSettings, Enums.DataTypes.MusicOn).ToggleSetting();
        // Cancel discards the unsaved music-on toggle and also puts the mixer back to -80.
        Menu.CancelSettings();
        Assert.False(Settings.Instance.MusicOn);
        Assert.True(Settings.Instance.Mixer.GetFloat("Music", out float music) && music == -80);
    }

    [Fact]
    public void InGameMenuAppliesAndCancelsLikeTheStartMenu()
    {
        ToYard();
        var menu = One<PointerToggle>().MenuUI.GetComponent<GameMenuUI>();
        // The in-game menu is activated directly, without going through the menu button.
        menu.gameObject.SetActive(true);
        menu.ShowSettings();
        Button(menu.PanelSettings, Enums.DataTypes.SoundOff).ToggleSetting();
        menu.ApplySettings();
        Assert.Equal("False", PlayerPrefs.GetString("SoundOn"));
        // A toggle after applying plays the select sound as a preview, even though sound was
        // applied as off.
        Button(menu.PanelSettings, Enums.DataTypes.SoundOn).ToggleSetting();
        Assert.True(menu.SelectSFX.isPlaying);
        // Cancel returns to the applied state, so SoundOn is false again.
        menu.CancelSettings();
        Assert.False(Settings.Instance.SoundOn);
    }

    [Fact]
    public void VersionTextShowsTheVersion()
    {
        // One frame runs first so the version text is filled in before it is read.
        Engine.Frame();
        Assert.Equal("V: 1.32", Find("Version").GetComponent<UnityEngine.UI.Text>().text);
    }
}
