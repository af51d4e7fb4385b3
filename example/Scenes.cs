/*
 * Registers the build-indexed scenes and the assets shared across them, and supplies the small
 * object factories that every scene builder uses. Register runs first: it names the application,
 * creates the one AudioMixer, builds the item and weapon prefabs, then maps indices 0 to 4 to
 * their builder methods. Obj, Add, Label, Button, Clip and Source produce parented UI objects,
 * labels, inspector-style click wiring and blank clips. MainMenu assembles scene 0 around one
 * options panel whose slider and toggle arrays the SettingsManager and the menu manager share.
 * GameScene composes scene 1 from level pieces in a fixed order.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The scenes, prefabs and assets that the Unity editor would hold: each scene method builds the objects,
/// tags, inspector values and UI wiring that its scripts look up. Art and sound are blank placeholders.
/// </summary>
public static partial class Scenes
{
    /// <summary>
    /// The single mixer that LoadingScreen, the main menu manager and every SettingsManager filled
    /// by OptionsPanel receive, so Register must create it before any scene builder runs.
    /// </summary>
    public static AudioMixer Mixer;

    public static void Register()
    {
        Application.productName = "Program";
        Application.version = "0.1";
        Mixer = new AudioMixer("MainMixer");
        // Each of the five volume parameters starts at 0 before any settings are applied.
        foreach (string volume in new[] { "masterVolume", "sfxVolume", "musicVolume", "ambientVolume", "interfaceVolume" })
            Mixer.SetFloat(volume, 0);
        // The prefabs the scripts load through Resources exist from the start, as a project's assets do.
        ItemPrefab("Ammo_pack");
        // WeaponAssets returns at once when its prefabs already exist, so this call and the one in
        // WeaponsAndZombies build them only once per run.
        WeaponAssets();
        // The first argument is the build index; Program passes the command-line number to
        // Host.Start and falls back to 0, so MainMenu is the default start.
        Engine.AddScene(0, "MainMenu", MainMenu);
        Engine.AddScene(1, "GameScene", GameScene);
        Engine.AddScene(2, "Level2", Level2);
        Engine.AddScene(3, "Thanks", Thanks);
        Engine.AddScene(4, "Ending", Ending);
    }

    // ---- building blocks ----
    static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0)
    {
        // Every object carries a RectTransform, including world objects such as the camera and the
        // zombies, so one helper serves both UI and scene objects.
        var go = new GameObject(name, typeof(RectTransform));
        // With worldPositionStays false, the position set on the next line is relative to the
        // parent rather than the world.
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    /// <summary>
    /// Each component gets its own new GameObject; callers that need more components on it add them
    /// through .gameObject.
    /// </summary>
    static T Add<T>(string name, Transform parent = null, float x = 0, float y = 0) where T : Component =>
        Obj(name, parent, x, y).AddComponent<T>();

    /// <summary>
    /// A label without a language path keeps its given text (empty by default) and is stored in a
    /// script field, as the save names, dates and scrap counter are.
    /// </summary>
    static TextMeshProUGUI Label(string name, Transform parent, string languagePath = null, string text = "")
    {
        TextMeshProUGUI label = Add<TextMeshProUGUI>(name, parent);
        label.text = text;
        if (languagePath != null) label.gameObject.AddComponent<LanguageUIElement>().path = languagePath;
        return label;
    }

    /// <summary>A button wired in the inspector to target.method, with a child label read from the language tables.</summary>
    static Button Button(string name, Transform parent, string languagePath, UnityEngine.Object target, string method, params object[] arguments)
    {
        // The Image gives the button a graphic to sit on; the label, if any, is a child, so
        // button.transform positions both.
        Button button = Add<Image>(name, parent).gameObject.AddComponent<Button>();
        // A null target leaves the click event without this listener, while the label is still
        // built.
        if (target != null) button.onClick.AddPersistentListener(target, method, arguments);
        // The child is named after the button, for example "Save" gets a child "SaveLabel".
        if (languagePath != null) Label(name + "Label", button.transform, languagePath);
        return button;
    }

    /// <summary>
    /// The sample count is the duration times 44100, truncated: 0.1 s gives 4410 samples and 0.05 s
    /// gives 2205, mono and not streamed.
    /// </summary>
    static AudioClip Clip(string name, float seconds = 1) => AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);

    /// <summary>
    /// A null clip leaves the source empty; scripts that play several sounds keep their clips in
    /// their own fields.
    /// </summary>
    static AudioSource Source(GameObject on, AudioClip clip = null)
    {
        AudioSource source = on.AddComponent<AudioSource>();
        source.clip = clip;
        return source;
    }

    /// <summary>
    /// The MainCamera tag lets tag-based lookups find it, and z = -10 puts it in front of objects
    /// placed at z = 0.
    /// </summary>
    static Camera MainCamera()
    {
        Camera cam = Add<Camera>("Main Camera");
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -10);
        return cam;
    }

    /// <summary>The persistent scene switcher with its fade, loading panel and loading text; every scene holds one.</summary>
    static LoadingScreen LoadingScreen()
    {
        GameObject root = Obj("LoadingScreen");
        root.AddComponent<Canvas>();
        Image black = Add<Image>("Fade", root.transform);
        black.color = Color.black;
        // The fade lasts 1 on a black full-canvas Image; the LoadingScreen reads it through the
        // field set below.
        black.gameObject.AddComponent<Fade>().length = 1;
        CanvasGroup panel = Add<CanvasGroup>("LoadingPanel", root.transform);
        // The loading panel starts fully transparent, so only the fade is visible until loading
        // shows it.
        panel.alpha = 0;
        Loading_text dots = Label("LoadingText", panel.transform).gameObject.AddComponent<Loading_text>();
        dots.timeBeforeNextLine = 0.3f;
        dots.timeBeforeNewCycle = 1;
        LoadingScreen screen = root.AddComponent<LoadingScreen>();
        screen.fade = black.GetComponent<Fade>();
        screen.loadingScreen = panel;
        screen.fadeOutSpeed = 1;
        screen.fadeInSpeed = 1;
        screen.loadingScreenFadeSpeed = 0.5f;
        screen.audioMixer = Mixer;
        return screen;
    }

    // ---- scene 0 ----
    static void MainMenu()
    {
        Camera cam = MainCamera();
        // The loading screen is built with no parent and is not stored; its own script is what the
        // scene relies on.
        LoadingScreen();
        Transform canvas = Add<Canvas>("Canvas").transform;

        Background_follow background = Add<SpriteRenderer>("Background").gameObject.AddComponent<Background_follow>();
        background.mainCamera = cam;
        background.speed = 2;

        MainMenu_Manager manager = Add<MainMenu_Manager>("MainMenu_Manager", canvas);
        manager.audioSource_buttons = Source(Obj("ButtonsAudio", manager.transform));
        // The menu music is a 60-second clip, set to loop on the next line.
        manager.audioSource_music = Source(Obj("MusicAudio", manager.transform), Clip("menu_music", 60));
        manager.audioSource_music.loop = true;
        manager.audioClips = new[] { Clip("hover", 0.1f), Clip("click", 0.1f) };
        manager.audioMixer = Mixer;
        manager.optionsElements_speed = 0.5f;

        TelegramURL telegram = Add<TelegramURL>("TelegramURL", canvas);
        MenuController menuController = Add<MenuController>("MenuController", canvas);
        // The AudioSource is added before NarrativeManager_MainMenu on the same object, so
        // GetComponent on the next line finds it.
        NarrativeManager_MainMenu narrative = Add<AudioSource>("Narrative", canvas).gameObject.AddComponent<NarrativeManager_MainMenu>();
        narrative.GetComponent<AudioSource>().clip = Clip("typing", 0.05f);
        SettingsManager settings = Add<SettingsManager>("SettingsManager", canvas);

        // Menu buttons: each plays the click sound and calls its method, as wired in the inspector.
        GameObject menu = Obj("MenuElements", canvas);
        // Every menu button gets its own target method and then a second listener to
        // manager.Click, placed in a column under MenuElements at x = 0.
        Button MenuButton(string name, string path, UnityEngine.Object target, string method, float y)
        {
            Button button = Button(name, menu.transform, path, target, method);
            button.transform.localPosition = new Vector3(0, y, 0);
            button.onClick.AddPersistentListener(manager, "Click");
            return button;
        }
        MenuButton("NewGame", "menu/newgame", narrative, "StartNewGame", 200);
        // Only the Continue button is stored, on MenuController.
        menuController.continueButton = MenuButton("Continue", "menu/continue", menuController, "ContinueGame", 100);
        MenuButton("Options", "menu/options", manager, "OpenOptions", 0);
        MenuButton("BugReport", "menu/bugreport", manager, "OpenBugReport", -100);
        MenuButton("Exit", "menu/exit", manager, "ExitGame", -200);
        MenuButton("Telegram", "menu/telegram", telegram, "OpenTelegramChannel", -300);

        GameObject narrElements = Obj("NarrativeElements", canvas);
        narrative.textInScene = Label("NarrativeText", narrElements.transform);
        narrative.toSkipText = Label("SkipText", narrElements.transform, "general/skip");
        // The narrative group starts hidden; the narrative script holds both it and the menu
        // group.
        narrElements.SetActive(false);
        narrative.menuElements = menu;
        narrative.narrElemenets = narrElements;
        narrative.background = background.gameObject;
        narrative.introPath = "intro/start";
        narrative.timeToSkip = 1.5f;
        narrative.audioSource_sounds = Source(Obj("NarrativeSounds", narrative.transform));

        // One options panel serves the whole scene: the narrative gets its GameObject, the manager
        // its Transform.
        Transform options = OptionsPanel(canvas, settings, manager, "OptionsBack");
        narrative.optionsElements = options.gameObject;
        manager.optionsElements = options;
        // The slider and toggle arrays exist only after OptionsPanel has run, so these copies must
        // follow the call above.
        manager.sliders = settings.sliders;
        manager.toggles = settings.toggles;
        settings.background = background;
        settings.mainMenu_Manager = manager;
        // A null closer is passed, unlike the pause menu, which passes its MenuPause.
        manager.bugReportElements = BugReportPanel(canvas, null);

        TextMeshProUGUI version = Label("VersionText", null);
        version.gameObject.AddComponent<VersionText>().versionText = version;
    }

    /// <summary>
    /// The options panel: six sliders (master, sfx, music, ambient, interface, sensitivity), five mute
    /// toggles, the resolution and language dropdowns and Reset, wired to the SettingsManager.
    /// </summary>
    static Transform OptionsPanel(Transform canvas, SettingsManager settings, UnityEngine.Object closer, string backName)
    {
        Transform panel = Obj("OptionsElements", canvas).transform;
        Label("OptionsTitle", panel, "options/title");
        string[] names = { "Master", "SFX", "Music", "Ambient", "Interface" };
        string[] paths = { "master", "sfx", "music", "ambient", "interface" };
        // Fixed sizes: five volume sliders plus one sensitivity slider, and one mute toggle for
        // each volume slider only.
        settings.sliders = new Slider[6];
        settings.toggles = new Toggle[5];
        // Worked case: i = 2 gives "MusicVolume" at y = -120, label path "options/music", listener
        // "SetMusicVolume" and toggle "MuteMusic" 300 to the slider's right; i = 5 gives
        // "Sensitivity" at y = -300 with no toggle.
        for (int i = 0; i < 6; i++)
        {
            string name = i < 5 ? names[i] + "Volume" : "Sensitivity";
            Slider slider = Add<Slider>(name, panel, 0, -60 * i);
            Label(name + "Label", slider.transform, "options/" + (i < 5 ? paths[i] : "sensitivity"));
            if (i < 5)
            {
                slider.minValue = 0.0001f;
                slider.value = 1;
                slider.onValueChanged.AddPersistentListener(settings, "Set" + names[i] + "Volume");
                Toggle toggle = Add<Toggle>("Mute" + names[i], slider.transform, 300);
                // The toggle listener uses the dynamic variant, while the sliders and dropdowns
                // use the plain one.
                toggle.onValueChanged.AddDynamicPersistentListener(settings, "SetMute" + names[i] + "Volume");
                settings.toggles[i] = toggle;
            }
            else
            {
                // Sensitivity ranges from 0.1 to 10 and starts at 3.
                slider.minValue = 0.1f;
                slider.maxValue = 10;
                slider.value = 3;
                slider.onValueChanged.AddPersistentListener(settings, "SetSensitivity");
            }
            settings.sliders[i] = slider;
        }
        // The dropdowns sit at -400 and -460, below the last slider at -300.
        settings.dropdownResolution = Add<TMP_Dropdown>("Resolution", panel, 0, -400);
        settings.dropdownResolution.captionText = Label("ResolutionCaption", settings.dropdownResolution.transform);
        settings.dropdownResolution.onValueChanged.AddPersistentListener(settings, "SetResolution");
        settings.dropdownLanguage = Add<TMP_Dropdown>("Language", panel, 0, -460);
        settings.dropdownLanguage.captionText = Label("LanguageCaption", settings.dropdownLanguage.transform);
        settings.dropdownLanguage.onValueChanged.AddPersistentListener(settings, "SetLanguage");
        Button("Reset", panel, "options/reset", settings, "ResetOptions");
        // The back button calls OpenOptions on the closer (MainMenu_Manager or MenuPause); its
        // name comes from the caller.
        Button(backName, panel, "options/back", closer, "OpenOptions");
        settings.audioMixer = Mixer;
        return panel;
    }

    // ---- scene 1 ----
    static void GameScene()
    {
        LevelBasics(0, 0);
        TutorialWorld();
        WeaponsAndZombies();
        LevelExit("Trigger_levelExit", 2, 38, 0);
    }
}
