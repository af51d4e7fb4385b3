using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// The pause menu's canvas: its SettingsManager, and MenuPause whose children (hidden until Escape) are the
    /// buttons, the options and bug-report panels, and the saves panel with the list viewport and the load menu.
    /// The screenshots of the saves are taken by the level's camera with the HUD hidden, both kept across loads, so
    /// the ScreenshotHandler sits on the camera and still holds live parts in a later level.
    /// </summary>
    static void PauseMenu(Camera cam, Transform hud)
    {
        ScreenshotHandler screenshots = cam.gameObject.AddComponent<ScreenshotHandler>();
        screenshots.screenshotCamera = cam;
        screenshots.uiCanvases = new[] { hud.GetComponent<Canvas>() };

        Transform canvas = Add<Canvas>("PauseCanvas").transform;
        SettingsManager settings = Add<SettingsManager>("SettingsManager", canvas);
        MenuPause menu = Add<CanvasGroup>("MenuPause", canvas).gameObject.AddComponent<MenuPause>();
        Source(menu.gameObject);
        menu.audioClips = new[] { Clip("hover", 0.1f), Clip("click", 0.1f) };
        menu.optionsElements_speed = 0.5f;

        Transform buttons = Obj("PauseElements", menu.transform).transform;
        Label("PauseTitle", buttons, "pause/title").transform.localPosition = new Vector3(0, 300, 0);
        string[] names = { "Save", "Saves", "Options", "BugReport", "QuitToMenu" };
        string[] paths = { "save", "load", "options", "bugreport", "menu" };
        string[] methods = { "SaveGame", "LoadAllSaves", "OpenOptions", "OpenBugReport", "QuitToMenu" };
        for (int i = 0; i < names.Length; i++)
        {
            Button button = Button(names[i], buttons, "pause/" + paths[i], menu, methods[i]);
            button.transform.localPosition = new Vector3(-700, 200 - 100 * i, 0);
            button.onClick.AddPersistentListener(menu, "Click");
        }

        menu.optionsElements = OptionsPanel(menu.transform, settings, menu, "OptionsBack");
        menu.bugReportElements = BugReportPanel(menu.transform, menu);

        Transform saves = Obj("SavesElements", menu.transform, 400, 0).transform;
        Label("SavesTitle", saves, "loadmenu/title").transform.localPosition = new Vector3(0, 400, 0);
        menu.viewportContent = Obj("SavesContent", Obj("SavesViewport", saves).transform);
        menu.loadSave_prefab = Engine.Asset(null, LoadSaveEntry);

        LoadMenu loadMenu = Add<LoadMenu>("LoadMenu", saves, -400, 0);
        loadMenu.icon = Add<Image>("LoadIcon", loadMenu.transform, 0, 200);
        loadMenu.nameText = Label("LoadName", loadMenu.transform);
        loadMenu.dateText = Label("LoadDate", loadMenu.transform);
        loadMenu.dateText.transform.localPosition = new Vector3(0, -40, 0);
        loadMenu.timeText = Label("LoadTime", loadMenu.transform);
        loadMenu.timeText.transform.localPosition = new Vector3(0, -80, 0);
        Button("LoadGame", loadMenu.transform, "loadmenu/load", loadMenu, "LoadSave").transform.localPosition = new Vector3(-100, -200, 0);
        Button("DeleteSave", loadMenu.transform, "loadmenu/delete", loadMenu, "DeleteSave").transform.localPosition = new Vector3(0, -200, 0);
        Button("CloseLoadMenu", loadMenu.transform, "loadmenu/close", menu, "CloseLoadMenu").transform.localPosition = new Vector3(100, -200, 0);
        loadMenu.gameObject.SetActive(false);
        menu.loadMenu = loadMenu.gameObject;
    }

    /// <summary>One row of the saves list: name, date and time; a click opens it in the load menu.</summary>
    static GameObject LoadSaveEntry()
    {
        Button button = Add<Image>("LoadSave").gameObject.AddComponent<Button>();
        Source(button.gameObject);
        LoadSave entry = button.gameObject.AddComponent<LoadSave>();
        entry.nameText = Label("SaveName", button.transform);
        entry.dataText = Label("SaveDate", button.transform);
        entry.dataText.transform.localPosition = new Vector3(200, 0, 0);
        entry.timeText = Label("SaveTime", button.transform);
        entry.timeText.transform.localPosition = new Vector3(300, 0, 0);
        entry.audioClips = new[] { Clip("hover", 0.1f), Clip("click", 0.1f) };
        button.onClick.AddPersistentListener(entry, "OpenLoadMenu");
        button.onClick.AddPersistentListener(entry, "Click");
        return button.gameObject;
    }
}
