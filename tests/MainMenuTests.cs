/*
 * Drives the main menu scene to check the fade-in, the options panel, the audio mixer levels in
 * decibels, saved preferences, language switching, the typed intro, Continue and Exit. Db reads an
 * exposed mixer parameter through the shared Scenes.Mixer. The tests that check persistence use
 * Play.Restart, which keeps the data folder.
 */
using System.IO;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MainMenuTests
{
    static float Db(string name)
    {
        // The bool returned by GetFloat is discarded; only the out value is used.
        Scenes.Mixer.GetFloat(name, out float value);
        return value;
    }

    [Fact]
    public void J1_menu_opens_faded_in_with_labels_version_and_free_cursor()
    {
        Play.Start();
        Image fade = Play.Find<Image>("Fade");
        Assert.True(fade.color.a > 0.9f);
        // Puts the mouse at the right edge of the 1920-wide screen; the background's negative x
        // below is read after that.
        string shown = Play.Do("mouse 1920 540", "wait 1.5", "show");
        // The fade is fully clear, to three decimals, 1.5 seconds after start.
        Assert.Equal(0, fade.color.a, 3);
        Assert.Contains("text NewGameLabel: Новая игра", shown);
        Assert.Contains("text VersionText: Program 0.1", shown);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.True(Cursor.visible);
        Assert.True(Play.Find<Background_follow>().transform.position.x < 0);
        Play.Do("click Options");
        // The button click plays the clip named "click" through the menu's button audio source.
        Assert.Equal("click", Play.Find<MainMenu_Manager>().audioSource_buttons.lastPlayed.name);
    }

    [Fact]
    public void J2_options_slide_in_set_the_mixer_screen_and_sensitivity_and_escape_closes_them()
    {
        Play.Start();
        Transform panel = Play.Find<Transform>("OptionsElements");
        // The panel starts off screen at -1600 and slides in to a local y of 60 within a second.
        Assert.Equal(-1600, panel.position.y);
        Play.Do("click Options", "wait 1");
        Assert.Equal(60, panel.localPosition.y, 3);
        // Resolution entry 0 gives a width of 1280, which is also stored under "width".
        Play.Do("set MasterVolume 0.5", "set Sensitivity 6", "set Resolution 0");
        // A 0.5 slider value gives 20·log10(0.5) ≈ -6.02 dB; the linear value itself is what is
        // stored in PlayerPrefs.
        Assert.Equal(-6.02f, Db("masterVolume"), 2);
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("masterVolume"));
        Assert.Equal(6, SettingsManager.CurrentSensitivity);
        Assert.Equal(1280, Screen.width);
        Assert.Equal(1280, PlayerPrefs.GetInt("width"));
        Play.Do("key Escape", "wait 1");
        Assert.Equal(-1600, panel.localPosition.y, 3);
    }

    [Fact]
    public void Volumes_are_decibels_and_a_mute_sets_minus_sixty_until_the_volume_moves()
    {
        Play.Start();
        Play.Do("set MusicVolume 0.1");
        // 0.1 gives 20·log10(0.1) = -20 dB.
        Assert.Equal(-20, Db("musicVolume"), 3);
        // Turning the toggle off means muted, so the channel drops to -60 dB and the mute flag is
        // stored as 1.
        Play.Do("set MuteMusic off");
        Assert.Equal(-60, Db("musicVolume"), 3);
        Assert.Equal(1, PlayerPrefs.GetInt("muteMusicVolume"));
        // Moving the slider clears the mute: the toggle is on again and the flag is 0.
        Play.Do("set MusicVolume 1");
        Assert.Equal(0, Db("musicVolume"), 3);
        Assert.True(Play.Find<Toggle>("MuteMusic").isOn);
        Assert.Equal(0, PlayerPrefs.GetInt("muteMusicVolume"));
    }

    [Fact]
    public void Volumes_and_mutes_are_kept_across_a_restart()
    {
        string[] muted = { "Master", "SFX", "Music", "Interface" };
        Play.Start();
        foreach (string name in muted) Play.Do($"set {name}Volume 0.5", $"set Mute{name} off");
        // Moving another channel keeps the master mute.
        Play.Do("set AmbientVolume 0.5");
        Assert.Equal(-60, Db("masterVolume"), 3);
        Play.Restart();
        Assert.Equal(0.5f, Play.Find<Slider>("AmbientVolume").value);
        Assert.Equal(-6.02f, Db("ambientVolume"), 2);
        foreach (string name in muted)
        {
            string key = name.ToLower() + "Volume";
            Assert.Equal((0.5f, 0.5f, false, 1), (Play.Find<Slider>(name + "Volume").value, PlayerPrefs.GetFloat(key), Play.Find<Toggle>("Mute" + name).isOn, PlayerPrefs.GetInt("mute" + name + "Volume")));
            Assert.Equal(-60, Db(key), 3);
        }
    }

    [Fact]
    public void The_language_switch_relabels_at_once_and_survives_a_restart()
    {
        Play.Start();
        Play.Do("set Language English");
        Assert.Contains("text NewGameLabel: New game", Play.Do("show"));
        Play.Restart();
        // Dropdown index 1 is English after the restart.
        Assert.Equal(1, Play.Find<TMP_Dropdown>("Language").value);
        Assert.Contains("text ExitLabel: Exit", Play.Do("show"));
    }

    [Fact]
    public void Reset_brings_sliders_and_toggles_back_but_keeps_the_language()
    {
        Play.Start();
        // Changes several settings and then resets; the language stays English, so the reset label
        // reads in English.
        Play.Do("set Language English", "set SFXVolume 0.2", "set MuteMaster off", "set Sensitivity 8", "click Options", "click Reset", "wait 1");
        Assert.All(Play.Find<SettingsManager>().sliders, s => Assert.Equal(1, s.value));
        Assert.All(Play.Find<SettingsManager>().toggles, t => Assert.True(t.isOn));
        Assert.Equal(0, Db("masterVolume"), 3);
        Assert.Equal(Languages.English, Language.getInstance().Current);
        Assert.Equal("Reset", Play.Find<TextMeshProUGUI>("ResetLabel").text);
    }

    [Fact]
    public void J3_new_game_types_the_intro_then_loads_scene_1()
    {
        Play.Start();
        Play.Do("click NewGame", "wait 2.1");
        TextMeshProUGUI text = Play.Find<TextMeshProUGUI>("NarrativeText");
        Assert.False(Play.Find<NarrativeManager_MainMenu>().menuElements.activeSelf);
        int typed = text.text.Length;
        // Only the first few characters are typed after 2.1 seconds.
        Assert.InRange(typed, 1, 5);
        Play.Do("wait 0.5");
        // Another 0.5 seconds adds 8 to 12 characters, about 20 per second.
        Assert.InRange(text.text.Length, typed + 8, typed + 12);
        bool loadingShown = false;
        // Polls in 0.1-second steps, 60 seconds at most, while the menu is still active.
        for (int i = 0; i < 600 && SceneManager.GetActiveScene().buildIndex == 0; i++)
            loadingShown |= Play.Do("wait 0.1", "show").Contains("text LoadingText: Загрузка.");
        Assert.True(loadingShown);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void A_space_tap_ends_the_line_and_the_next_one_follows()
    {
        Play.Start();
        Play.Do("click NewGame", "wait 2.5");
        NarrativeManager_MainMenu printer = Play.Find<NarrativeManager_MainMenu>();
        // A Space tap completes the current line at once; the text then holds still until the next
        // line starts.
        Play.Do("key Space");
        string cut = printer.textInScene.text;
        Play.Do("wait 0.3");
        Assert.Equal(cut, printer.textInScene.text);
        Play.Do("wait 0.6");
        Assert.Equal(1, printer.ind);
        // The shown text is a prefix of the second line, so its typing has begun.
        Assert.StartsWith(printer.textInScene.text, printer.lines[1]);
        Assert.NotEmpty(printer.textInScene.text);
    }

    [Fact]
    public void Holding_space_skips_the_whole_intro()
    {
        Play.Start();
        // 60 presses are not enough to get through the intro; another 100 reach scene 1.
        Play.Do("click NewGame", "wait 2.5", "key Space 60");
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Assert.True(Play.Find<NarrativeManager_MainMenu>().isTyping);
        Play.Do("key Space 100", "wait 3");
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void J4_continue_loads_the_game_when_a_save_exists()
    {
        Play.Start();
        // A "save" folder in the data path is enough for Continue to load the game scene.
        Directory.CreateDirectory(Path.Combine(Play.Data, "save"));
        Play.Do("click Continue");
        Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void Continue_does_nothing_without_a_save()
    {
        Play.Start();
        // As on a fresh install, the data folder is there and holds no save.
        Directory.CreateDirectory(Play.Data);
        Play.Do("click Continue", "wait 1");
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void J6_exit_ends_the_program_and_the_channel_button_hands_its_address_on()
    {
        Play.Start();
        // The channel button's address reaches Application.OpenURL, which shows up in the captured
        // log.
        Play.Do("click Telegram");
        Assert.Contains("OpenURL: https://t.me/example_channel", Play.Log);
        Play.Do("click Exit");
        Assert.True(Engine.QuitRequested);
    }
}
