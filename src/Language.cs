/*
 * Language store shared by the whole process. The first getInstance call builds the single
 * Language: it reads the chosen language from PlayerPrefs and parses four JSON files under
 * Resources/Language into static dictionaries, each keyed first by the language name. The static
 * getters look up text for the current language. On any failure they log an error and return a
 * fallback instead of throwing. Setting Current fires Change and stores the choice in PlayerPrefs.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using UnityEngine;

public class Language
{
    /// <summary>
    /// LanguageUIElement components add their refresh method here, and the Current setter invokes
    /// it.
    /// </summary>
    public ChangeLanguage Change;
    //            language      type        elementTitle  
    private static Dictionary<string, Dictionary<string, Dictionary<string, string>>> jsonData;
    /// <summary>
    /// Same layout as jsonData, but each entry is an array of lines.
    /// </summary>
    private static Dictionary<string, Dictionary<string, Dictionary<string, string[]>>> jsonNarrativeData;
    /// <summary>
    /// Subtitles and notes have one level fewer: language, then title.
    /// </summary>
    private static Dictionary<string, Dictionary<string, string>> jsonSubtitlesData;
    private static Dictionary<string, Dictionary<string, string>> jsonNoteData;

    public static Language getInstance()
    {
        if (instance == null)
        {
            instance = new Language();
        }

        return instance;
    }

    public static string getLanguageData(string path)
    {
        try
        {
            string lan = getInstance().Current.ToString();

            string[] paths = path.Split("/");

            // lan is the enum member's name, so the JSON keys must match the Languages names. For
            // example, "general/accept" reads jsonData[lan]["general"]["accept"]. A path with no
            // slash throws on paths[1] and falls through to the catch.
            return jsonData[lan][paths[0]][paths[1]];

        }
        catch (Exception e)
        {
            Debug.LogError("Language Data Error" + path);
            // Returning the path shows the key on screen instead of an empty label.
            return path;
        }

    }

    public static string[] getLanguageNarrativeData(string path)
    {
        try
        {
            string lan = getInstance().Current.ToString();

            string[] paths = path.Split("/");

            return jsonNarrativeData[lan][paths[0]][paths[1]];

        }
        catch (Exception e)
        {
            Debug.LogError("Language Data Error" + path);
            return new string[] { "Could not load any data" };
        }

    }

    public static string getLanguageSubtitlesData(string title)
    {
        try
        {
            string lan = getInstance().Current.ToString();

            return jsonSubtitlesData[lan][title];
        }
        catch
        {
            Debug.LogError("Language Data Error" + title);
            return title;
        }
    }

    public static string getLanguageNoteData(string title)
    {
        try
        {
            string lan = getInstance().Current.ToString();

            return jsonNoteData[lan][title];
        }
        catch
        {
            Debug.LogError("Language Data Error" + title);
            return title;
        }
    }

    private Language()
    {
        // An unset key reads as 0, so the Languages member with value 0 is the default.
        _current = (Languages)PlayerPrefs.GetInt("language");

        jsonData = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, Dictionary<string, string>>>>(Resources.Load<TextAsset>("Language/languages").text);
        jsonNarrativeData = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, Dictionary<string, string[]>>>>(Resources.Load<TextAsset>("Language/languages_narrative").text);
        jsonSubtitlesData = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(Resources.Load<TextAsset>("Language/languages_subtitles").text);
        jsonNoteData = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(Resources.Load<TextAsset>("Language/languages_note").text);
        
    }

    private Languages _current;

    public Languages Current
    {
        get
        {
            return _current;
        }

        set
        {
            _current = value;
            // _current is already set, so listeners read the new language through Current. They
            // run before PlayerPrefs is written.
            if (Change != null)
            {
                Change();
            }
            PlayerPrefs.SetInt("language", (int)_current);
            PlayerPrefs.Save();
        }
    }
    private static Language instance;

}
