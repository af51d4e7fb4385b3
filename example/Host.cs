using System;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part that Unity plays for the game: it registers the scenes, loads the first one, runs
/// frames and turns typed commands into input.
/// </summary>
public static class Host
{
    /// <summary>Registers every scene, prefab and asset, then loads the scene with that build index.</summary>
    public static void Start(int scene)
    {
        CultureInfo.CurrentCulture = CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("ru-RU");
        Engine.Reset();
        Scenes.Register();
        Engine.Start(scene);
        Engine.Frame();
    }

    /// <summary>Runs one typed command and returns what it prints.</summary>
    public static string Run(string line)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return "";
        int Frames(int at) => words.Length > at ? int.Parse(words[at]) : 1;
        switch (words[0])
        {
            case "key":
                // Keys joined with '+' all go down on the same frame (modifiers held while the last one is pressed).
                KeyCode[] keys = words[1].Split('+').Select(k => Enum.Parse<KeyCode>(k, true)).ToArray();
                foreach (KeyCode key in keys) Input.SetKey(key, true);
                Engine.Frames(Frames(2));
                foreach (KeyCode key in keys) Input.SetKey(key, false);
                break;
            case "button":
                Input.SetButton(words[1], true);
                Engine.Frames(Frames(2));
                Input.SetButton(words[1], false);
                break;
            case "axis":
                string axis = words[1].Replace('_', ' ');
                Input.SetAxis(axis, float.Parse(words[2], CultureInfo.InvariantCulture));
                Engine.Frames(Frames(3));
                Input.SetAxis(axis, 0);
                break;
            case "mouse":
                Input.SetMousePosition(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
                break;
            case "click":
                // The rest of the line is the name: the bench names its cards by their titles, spaces and all.
                string buttonName = string.Join(' ', words.Skip(1));
                Button button = Named<Button>(buttonName);
                if (button == null) return "no button " + buttonName;
                button.Press();
                break;
            case "set":
                return Set(words[1], string.Join(' ', words.Skip(2)));
            case "wait":
                Engine.Seconds(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "show":
                return Show();
            case "quit":
                Application.Quit();
                break;
            default:
                return "unknown command " + words[0];
        }
        Engine.Frame();
        return "";
    }

    static T Named<T>(string name) where T : Component =>
        UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(c => c.gameObject.name == name);

    static string Set(string name, string value)
    {
        try { SetValue(name, value); }
        catch (Exception e) { Debug.LogException(e); }
        Engine.Frame();
        return "";
    }

    static void SetValue(string name, string value)
    {
        if (Named<Slider>(name) is Slider slider) slider.value = float.Parse(value, CultureInfo.InvariantCulture);
        else if (Named<Toggle>(name) is Toggle toggle) toggle.isOn = value == "on" || value == "true" || value == "1";
        else if (Named<TMP_Dropdown>(name) is TMP_Dropdown dropdown)
            dropdown.value = int.TryParse(value, out int index) ? index : dropdown.options.FindIndex(o => o.text == value);
        else if (Named<TMP_InputField>(name) is TMP_InputField input) input.text = value;
        else Debug.LogError("nothing to set named " + name);
    }

    /// <summary>On screen (a panel slid away is not) and under no transparent canvas group.</summary>
    static bool OnScreen(Transform t) => Mathf.Abs(t.position.x) <= Screen.width / 2 && Mathf.Abs(t.position.y) <= Screen.height / 2;

    static bool Visible(Transform t) =>
        t == null || (!(t.GetComponent<CanvasGroup>() is CanvasGroup group) || group.alpha > 0.01f) && Visible(t.parent);

    /// <summary>The scene, every visible text, the player's and each zombie's position and health, and each placed room.</summary>
    public static string Show()
    {
        var scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();
        var text = new StringBuilder($"scene {scene.buildIndex} {scene.name}\n");
        foreach (TMP_Text label in UnityEngine.Object.FindObjectsOfType<TMP_Text>())
            if (!string.IsNullOrEmpty(label.text) && label.enabled && label.color.a > 0.01f && OnScreen(label.transform) && Visible(label.transform))
                text.Append($"text {label.gameObject.name}: {label.text.Replace("\n", " / ")}\n");
        if (UnityEngine.Object.FindAnyObjectByType<Health>() is Health health)
            text.Append($"player {health.transform.position} health {health.health:0.#}\n");
        foreach (Zombie zombie in UnityEngine.Object.FindObjectsOfType<Zombie>())
            text.Append($"zombie {zombie.transform.position} hp {zombie.hp:0.#}\n");
        foreach (RoomInstance room in UnityEngine.Object.FindObjectsOfType<RoomInstance>())
            text.Append($"room {room.gameObject.name} {room.transform.position}\n");
        return text.ToString();
    }
}
