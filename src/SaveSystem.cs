using System.IO;
using UnityEngine;

public static class SaveSystem
{
    /// <summary>
    /// Captured once, when the class is first used. SaveExists checks the save folder in it, which
    /// the first save creates, not the per-save folder.
    /// </summary>
    private static string path = Application.persistentDataPath;
    public static void SaveGame(GameData data, string savePath)
    {
        Debug.Log("JSON ------ " + savePath);

        // savePath is a folder and the file is always save.json inside it, e.g. Saves/Slot1
        // becomes Saves/Slot1/save.json.
        savePath =  Path.Combine(savePath, "save.json");

        string json = JsonUtility.ToJson(data, true);
        File.WriteAllText(savePath, json);
    }

    public static GameData LoadGame(string savePath)
    {
        // Returns null when the folder is missing; a missing save.json inside an existing folder
        // throws.
        if(Directory.Exists(savePath))
        {
            string json = File.ReadAllText(savePath + "/save.json");
            return JsonUtility.FromJson<GameData>(json);
        }
        else
        {
            return null;
        }
    }

    public static bool SaveExists()
    {
        return Directory.Exists(Path.Combine(path, "save"));
    }
}
