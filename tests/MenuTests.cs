/*
 * Drives the game headless from boot to check the welcome screen, the main menu, key and pad
 * input, and music and sound. Each test calls Boot, mostly without play, so it stops at the
 * welcome screen. It then steps frames with named inputs through Frames, Click or Engine.Step. Its
 * asserts read scene objects, saved settings and private audio fields fetched by reflection.
 * Engine state is static, so every test boots afresh, and one test boots twice.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 1 to 4: the welcome screen, the main menu, input and sound.
/// </summary>
public class MenuTests : GameTest
{
    /// <summary>
    /// Takes the element of the private musicSources array at the private activeMusicSourceIndex,
    /// so a change of track can be seen as a different source.
    /// </summary>
    static AudioSource Music => Get<AudioSource[]>(_AC.Instance, "musicSources")[Get<int>(_AC.Instance, "activeMusicSourceIndex")];

    [Fact]
    public void WelcomeShowsTheTextPlaysTitleMusicAndAnyKeyOpensTheMenu()
    {
        Boot(false);
        // One frame after Boot(false) the welcome text and title music are up. The fresh settings
        // file Boot points to gives a saved volume of 7.
        Frames(1);
        Assert.Equal("Press any key", Text("WelcomeText"));
        Assert.Equal("TitleMusic", Music.clip.name);
        Assert.Equal(7, PlayerPrefs.GetInt("Volume"));
        // A mouse button counts as any key. The result is checked one frame after the press.
        Frames(1, "Mouse0");
        Frames(1);
        Assert.Null(Find("WelcomeText"));
        Assert.True(Loaded("MainMenu"));
    }

    [Fact]
    public void DevSkipMenuGoesStraightToGameplay()
    {
        Boot(false);
        // Set before the first frame runs, so the welcome screen goes straight on to Gameplay
        // without a key.
        Find("Global").GetComponent<Global>().DEVSkipMenu = true;
        Frames(2);
        Assert.Null(Find("WelcomeText"));
        Assert.True(Loaded("Gameplay"));
        Assert.False(Loaded("MainMenu"));
    }

    [Fact]
    public void MenuCursorStopsAtTheEndsAndAudioFlipsTheSavedVolume()
    {
        Boot(false);
        // Space and two frames open the menu, as in Boot's play sequence.
        Frames(1, "Space");
        Frames(2);
        Transform cursor = Find("Cursor").transform, logo = Find("Logo").transform;
        float tilt = logo.rotation.z;
        // Each press is followed by an empty frame, so it counts as a new press and not as a held
        // key. Five moves are more than the four items from -0.35 to -3.33 need, so the cursor
        // must stop at the last one.
        for (int i = 0; i < 5; i++) { Frames(1, "S"); Frames(1); }
        Assert.Equal(-3.33f, cursor.position.y, 3);
        Assert.NotEqual(tilt, logo.rotation.z);
        for (int i = 0; i < 5; i++) { Frames(1, "W"); Frames(1); }
        Assert.Equal(-0.35f, cursor.position.y, 3);
        // One step down from the top lands on the audio item at -1.26, where E flips the saved
        // volume from 7 to 0.
        Frames(1, "S");
        Frames(1, "E");
        Frames(1);
        Assert.Equal(0, PlayerPrefs.GetInt("Volume"));
        Assert.Equal(Color.gray, Find("Menu_AudioBTN").GetComponent<TextMesh>().color);
        Assert.Equal(0, _AC.Instance.MusicVolume);
        // Clicking the same item by mouse sets it back to 7, with a sound volume of 0.49.
        Click(-5.5f, -1.26f);
        Assert.Equal(7, PlayerPrefs.GetInt("Volume"));
        Assert.Equal(0.49f, _AC.Instance.SFXVolume, 3);
        Assert.Equal(Color.white, Find("Menu_AudioBTN").GetComponent<TextMesh>().color);
    }

    [Fact]
    public void CreditsStayHalfASecondThenAKeyClosesThem()
    {
        Boot(false);
        Frames(1, "Space");
        Frames(2);
        Click(-5.5f, -2.42f);
        // Presses during the first ten frames must not close the credits. After twenty more frames
        // a single press does.
        Frames(10, "A");
        Assert.NotNull(Find("Credits"));
        Frames(20);
        Frames(1, "A");
        Assert.Null(Find("Credits"));
    }

    [Fact]
    public void StartByClickLoadsGameplayAndQuitEndsTheProgram()
    {
        Boot(false);
        Frames(1, "Space");
        Frames(2);
        int loads = 0;
        // Counts only events that load Gameplay, so a second start from the same frame's E would
        // show as 2.
        Engine.SceneChanged += (name, loaded) => loads += name == "Gameplay" && loaded ? 1 : 0;
        // A confirm in the same frame as the click starts no second game.
        Mouse(-5.5f, -0.35f);
        Frames(1, "Mouse0", "E");
        Frames(1);
        Assert.Equal(1, loads);
        Assert.True(Loaded("Gameplay"));
        Assert.False(Loaded("MainMenu"));

        // Boots again within the test to reach a fresh menu and click the bottom item at -3.33.
        Boot(false);
        Frames(1, "Space");
        Frames(2);
        Click(-5.5f, -3.33f);
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void KeysGiveHeldAndPressAndAPadTakesOverForThreeSeconds()
    {
        Boot(false);
        Frames(1);
        // Pad bindings depend on the platform, so it is set before any pad input.
        Application.platform = RuntimePlatform.WindowsPlayer;
        // Input.SetKey holds D until it is set false at the end. Engine.Step runs one frame with
        // no other input.
        Input.SetKey(KeyCode.D, true);
        Engine.Step();
        Assert.True(_IN.InputPress["RIGHT"] && _IN.InputDown["RIGHT"]);
        Engine.Step();
        Assert.False(_IN.InputPress["RIGHT"]);
        Assert.True(_IN.InputDown["RIGHT"]);
        // The stick pushes left while D is still held, and the pad wins. Aim axes of 1 and -1 come
        // out as (1, 1), with the y axis turned over.
        Frames(1, "AnalogX=-1", "AimXWin=1", "AimYWin=-1");
        Assert.True(_IN.GamepadActive);
        Assert.True(_IN.InputDown["LEFT"]);
        Assert.False(_IN.InputDown["RIGHT"]);
        Assert.Equal(new Vector2(1, 1), _IN.AimDirection);
        // After 140 more frames the pad still holds. By 160 frames the held D is read again.
        Frames(140);
        Assert.False(_IN.InputDown["RIGHT"]);
        Frames(20);
        Assert.False(_IN.GamepadActive);
        Assert.True(_IN.InputDown["RIGHT"]);
        Input.SetKey(KeyCode.D, false);
    }

    [Theory]
    [InlineData(RuntimePlatform.WindowsPlayer, "ThrowAxeWin=1", "Joystick1Button7")]
    [InlineData(RuntimePlatform.LinuxPlayer, "Joystick1Button5", "Joystick1Button7")]
    [InlineData(RuntimePlatform.OSXPlayer, "Joystick1Button14", "Joystick1Button9")]
    public void PadThrowThrowsAnAxeAndPadPausePauses(RuntimePlatform platform, string throwInput, string pauseInput)
    {
        // Each row names its platform's throw and pause inputs. One throw leaves one of the two
        // axe icons black.
        Boot();
        Calm();
        Application.platform = platform;
        Frames(1, throwInput);
        Frames(1);
        Assert.Equal(new[] { Color.white, Color.black }, AxeIcons);
        Assert.Contains("Axe(Clone)", Names("ShotPool"));
        Frames(1, pauseInput);
        Assert.NotNull(Find("PauseUI"));
        Assert.True(GameControl.Instance.GameplayPause);
    }

    [Fact]
    public void MacPadButtonsActAsTheDPadAndConfirm()
    {
        Boot(false);
        Frames(1, "Space");
        Frames(2);
        Application.platform = RuntimePlatform.OSXPlayer;
        // Button 6 moves the cursor one step down, from -0.35 to -1.26. Button 16 confirms there
        // and flips the volume to 0 in that same frame.
        Frames(1, "Joystick1Button6");
        Frames(1);
        Assert.Equal(-1.26f, Find("Cursor").transform.position.y, 3);
        Frames(1, "Joystick1Button16");
        Assert.Equal(0, PlayerPrefs.GetInt("Volume"));
    }

    [Fact]
    public void NewTrackCrossfadesFromTheOldPositionAndSoundsUseTheSoundVolume()
    {
        Boot(false);
        // Sixty frames let the title music reach a volume of 0.49.
        Frames(60);
        AudioSource title = Music;
        Assert.Equal(0.49f, title.volume, 3);
        Frames(1, "Space");
        Frames(2);
        Frames(1, "E");
        Frames(1);
        // After starting from the menu, a second source plays GameplayMusic, started within 100
        // samples of the title's position.
        AudioSource game = Music;
        Assert.NotSame(title, game);
        Assert.Equal("GameplayMusic", game.clip.name);
        Assert.InRange(game.timeSamples - title.timeSamples, -100, 100);
        Assert.True(game.isPlaying);
        Frames(60);
        Assert.Equal(0.49f, game.volume, 3);
        Assert.Equal(0, title.volume, 3);
        // Asking for the track that is already playing keeps the same source.
        _AC.Instance.PlayMusic(_AC.Instance.GameplayMusic);
        Assert.Same(game, Music);

        AudioSource sfx = Get<AudioSource>(_AC.Instance, "sfxSource");
        // The clip goes to the sfx source as a one-shot at volume 0.49. The pitch is only checked
        // to lie between 0.9 and 1.1.
        _AC.Instance.PlaySound(new AudioClip { name = "Ping" });
        Assert.Equal("Ping", sfx.lastOneShot.name);
        Assert.Equal(0.49f, sfx.lastOneShotVolume, 3);
        Assert.InRange(sfx.pitch, 0.9f, 1.1f);
    }
}
