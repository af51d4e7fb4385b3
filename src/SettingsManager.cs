/*
 * Applies and saves the options menu: five audio channels, sensitivity, resolution and language.
 * Start runs LoadAll. For each setting, LoadAll either restores the PlayerPrefs value into its
 * slider or toggle and applies it, or, when no key exists yet, applies the slider's current value
 * and stores it. The slider and toggle arrays are matched by index: 0 master, 1 SFX, 2 music, 3
 * ambient, 4 interface, and slider 5 is sensitivity. Each channel's AudioMixer parameter has the
 * same name as its PlayerPrefs key, and each channel has its own mute flag.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.Audio;
using UnityEngine.UI;

public class SettingsManager : MonoBehaviour
{   
    public AudioMixer audioMixer;
    /// <summary>
    /// Static so other scripts can read it; only LoadSensitivity and SetSensitivity set it.
    /// </summary>
    public static float CurrentSensitivity{get; private set;}

    public Slider[] sliders;
    public Toggle[] toggles;

    public TMP_Dropdown dropdownResolution;
    protected Resolution[] resolutionsToCheck;
    /// <summary>
    /// Filled by LoadResolution with one Resolution for each distinct width x height. SetResolution
    /// indexes it by the dropdown value.
    /// </summary>
    protected List<Resolution> resolutions = new List<Resolution>();

    //Languages
    public TMP_Dropdown dropdownLanguage;

    public Background_follow background;
    public MainMenu_Manager mainMenu_Manager;

    private void Start()
    {
        LoadAll();
    }

    /// <summary>
    /// Master is loaded first because every other channel's setter reapplies master from slider 0
    /// and toggle 0, so those must already hold the restored values.
    /// </summary>
    private void LoadAll()
    {
        //Load Sounds

        //Master sound
        if (PlayerPrefs.HasKey("masterVolume"))
        {
            LoadMasterVolume();
        }
        else
        {
            SetMasterVolume();
        }
        //SFX sound
        if (PlayerPrefs.HasKey("sfxVolume"))
        {
            LoadSFXVolume();
        }
        else
        {
            SetSFXVolume();
        }
        //Music sound
        if (PlayerPrefs.HasKey("musicVolume"))
        {
            LoadMusicVolume();
        }
        else
        {
            SetMusicVolume();
        }

        //Ambient sound
        if (PlayerPrefs.HasKey("ambientVolume"))
        {
            LoadAmbientVolume();
        }
        else
        {
            SetAmbientVolume();
        }

        //Interface sound
        if (PlayerPrefs.HasKey("interfaceVolume"))
        {
            LoadInterfaceVolume();
        }
        else
        {
            SetInterfaceVolume();
        }

        //Sensitivity
        if (PlayerPrefs.HasKey("sensitivity"))
        {
            LoadSensitivity();
        }
        else
        {
            SetSensitivity();
        }

        //Resolution
        LoadResolution();

        //Language
        LoadLanguageDropdown();

    }

    private void LoadMasterVolume()
    {
        // The stored flag is 1 for a mute, so there is sound when it is 0.
        bool sound = !System.Convert.ToBoolean(PlayerPrefs.GetInt("muteMasterVolume"));

        // The slider is set before the mute call, so the stored volume is the one applied and kept.
        sliders[0].value = PlayerPrefs.GetFloat("masterVolume");
        SetMuteMasterVolume(sound);

        // SetMuteMasterVolume leaves the toggle alone, so it is switched off here to match a
        // stored mute.
        if (!sound)
        {
            toggles[0].isOn = false;
        }
    }

    public void SetMasterVolume()
    {
        float volume = sliders[0].value;

        // The mixer takes decibels, 20*log10 of the linear slider value: 1 gives 0 dB and 0.5
        // gives about -6 dB, while 0 gives negative infinity.
        audioMixer.SetFloat("masterVolume", Mathf.Log10(volume) * 20);
        PlayerPrefs.SetFloat("masterVolume", volume);

        // Any volume change clears the mute flag and turns the toggle on again.
        PlayerPrefs.SetInt("muteMasterVolume", 0);
        toggles[0].isOn = true;
    }

    public void SetMuteMasterVolume(bool sound)
    {
        if (!sound)
        {
            // Muting sets -60 dB, which is 20*log10(0.001), and leaves the stored slider volume
            // unchanged.
            audioMixer.SetFloat("masterVolume", Mathf.Log10(0.001f) * 20);
            PlayerPrefs.SetInt("muteMasterVolume", 1);

            return;
        }

        // Unmuting reapplies the slider value through SetMasterVolume, which also clears the flag.
        SetMasterVolume();
    }

    private void LoadSFXVolume()
    {
        bool sound = !System.Convert.ToBoolean(PlayerPrefs.GetInt("muteSFXVolume"));

        sliders[1].value = PlayerPrefs.GetFloat("sfxVolume");
        SetMuteSFXVolume(sound);

        if (!sound)
        {
            toggles[1].isOn = false;
        }
    }

    public void SetSFXVolume()
    {
        float volume = sliders[1].value;

        audioMixer.SetFloat("sfxVolume", Mathf.Log10(volume) * 20);
        PlayerPrefs.SetFloat("sfxVolume", volume);

        PlayerPrefs.SetInt("muteSFXVolume", 0);
        toggles[1].isOn = true;
        // Every channel setter applies master again, keeping its mute.
        SetMuteMasterVolume(toggles[0].isOn);
    }

    public void SetMuteSFXVolume(bool sound)
    {
        if (!sound)
        {
            audioMixer.SetFloat("sfxVolume", Mathf.Log10(0.001f) * 20);
            PlayerPrefs.SetInt("muteSFXVolume", 1);

            return;
        }

        SetSFXVolume();
    }
    
    private void LoadMusicVolume()
    {
        bool sound = !System.Convert.ToBoolean(PlayerPrefs.GetInt("muteMusicVolume"));

        sliders[2].value = PlayerPrefs.GetFloat("musicVolume");
        SetMuteMusicVolume(sound);

        if (!sound)
        {
            toggles[2].isOn = false;
        }
    }

    public void SetMusicVolume()
    {
        float volume = sliders[2].value;

        audioMixer.SetFloat("musicVolume", Mathf.Log10(volume) * 20);
        PlayerPrefs.SetFloat("musicVolume", volume);

        PlayerPrefs.SetInt("muteMusicVolume", 0);
        toggles[2].isOn = true;
        SetMuteMasterVolume(toggles[0].isOn);
    }

    public void SetMuteMusicVolume(bool sound)
    {
        if (!sound)
        {
            audioMixer.SetFloat("musicVolume", Mathf.Log10(0.001f) * 20);
            PlayerPrefs.SetInt("muteMusicVolume", 1);

            return;
        }

        SetMusicVolume();
    }

    private void LoadAmbientVolume()
    {
        bool sound = !System.Convert.ToBoolean(PlayerPrefs.GetInt("muteAmbientVolume"));

        sliders[3].value = PlayerPrefs.GetFloat("ambientVolume");
        SetMuteAmbientVolume(sound);

        if (!sound)
        {
            toggles[3].isOn = false;
        }
    }
    public void SetAmbientVolume()
    {
        float volume = sliders[3].value;

        audioMixer.SetFloat("ambientVolume", Mathf.Log10(volume) * 20);
        PlayerPrefs.SetFloat("ambientVolume", volume);

        PlayerPrefs.SetInt("muteAmbientVolume", 0);
        toggles[3].isOn = true;
        SetMuteMasterVolume(toggles[0].isOn);
    }

    public void SetMuteAmbientVolume(bool sound)
    {
        if (!sound)
        {
            audioMixer.SetFloat("ambientVolume", Mathf.Log10(0.001f) * 20);
            PlayerPrefs.SetInt("muteAmbientVolume", 1);

            return;
        }

        SetAmbientVolume();
    }

    private void LoadInterfaceVolume()
    {
        bool sound = !System.Convert.ToBoolean(PlayerPrefs.GetInt("muteInterfaceVolume"));

        sliders[4].value = PlayerPrefs.GetFloat("interfaceVolume");
        SetMuteInterfaceVolume(sound);

        if (!sound)
        {
            toggles[4].isOn = false;
        }
    }
    public void SetInterfaceVolume()
    {
        float volume = sliders[4].value;

        audioMixer.SetFloat("interfaceVolume", Mathf.Log10(volume) * 20);
        PlayerPrefs.SetFloat("interfaceVolume", volume);

        PlayerPrefs.SetInt("muteInterfaceVolume", 0);
        toggles[4].isOn = true;
        SetMuteMasterVolume(toggles[0].isOn);
    }

    public void SetMuteInterfaceVolume(bool sound)
    {
        if (!sound)
        {
            audioMixer.SetFloat("interfaceVolume", Mathf.Log10(0.001f) * 20);
            PlayerPrefs.SetInt("muteInterfaceVolume", 1);

            return;
        }

        SetInterfaceVolume();
    }

    public void LoadSensitivity()
    {
        // When LoadAll calls this, the key exists, so the 0 default of GetFloat does not come into
        // play.
        float sensitivity = PlayerPrefs.GetFloat("sensitivity");

        sliders[5].value = sensitivity;
        CurrentSensitivity = sensitivity;
    }

    public void SetSensitivity()
    {
        float sensitivity = sliders[5].value;

        PlayerPrefs.SetFloat("sensitivity", sensitivity);
        CurrentSensitivity = sensitivity;

    }

    public void LoadResolution()
    {
        // Screen.resolutions can repeat a size with different refresh rates; only the first entry
        // of each size is kept.
        resolutionsToCheck = Screen.resolutions;
        List<string> resolutionOptions = new List<string>();
        int currentResolutionIndex = 0;

        foreach (Resolution resolution in resolutionsToCheck)
        {
            string resolutionOption = resolution.width.ToString() + "x" + resolution.height.ToString();

            if (!resolutionOptions.Contains(resolutionOption))
            {
                resolutionOptions.Add(resolutionOption);
                resolutions.Add(resolution);

                // Selection uses the saved width and height when both keys exist, otherwise the
                // monitor's native size from Display.main. With no match, index 0 stays selected.
                if ((PlayerPrefs.HasKey("width")) && (PlayerPrefs.HasKey("height")))
                {
                    if ((resolution.width == PlayerPrefs.GetInt("width")) && (resolution.height == PlayerPrefs.GetInt("height")))
                    {
                        // Count - 1 is the index of the option just added, which is also its index
                        // in resolutions.
                        currentResolutionIndex = resolutionOptions.Count - 1;
                    }
                }
                else
                {
                    if ((resolution.width == Display.main.systemWidth) && (resolution.height == Display.main.systemHeight))
                    {
                        currentResolutionIndex = resolutionOptions.Count - 1;
                    }
                }
            }
        }

        dropdownResolution.ClearOptions();
        dropdownResolution.AddOptions(resolutionOptions);
        dropdownResolution.value = currentResolutionIndex;
        dropdownResolution.RefreshShownValue();

        // Applying at once also writes width and height, so the next LoadResolution finds them
        // saved.
        SetResolution();
    }

    public void SetResolution()
    {
        int selectedResolutionIndex = dropdownResolution.value;
        // The dropdown value indexes resolutions, so the options and that list must both have been
        // built by LoadResolution.
        Resolution selectedResolution = resolutions[selectedResolutionIndex];

        // This method always sets exclusive fullscreen.
        Screen.SetResolution(selectedResolution.width, selectedResolution.height, FullScreenMode.ExclusiveFullScreen);

        PlayerPrefs.SetInt("width", selectedResolution.width);
        PlayerPrefs.SetInt("height", selectedResolution.height);

        if (background)
        {
            background.UpdateInitialPosition();
        }

        MainMenu_Manager mainMenu_Manager = FindAnyObjectByType<MainMenu_Manager>();
        // Calls OpenOptions again only when the menu manager reports that its options are open.
        if (mainMenu_Manager && mainMenu_Manager.optionsAreOpened)
        {
            mainMenu_Manager.OpenOptions();
        }

    }

    public void LoadLanguageDropdown()
    {
        dropdownLanguage.options.Clear();

        List<string> languageOptions = new List<string>();

        // Enum.GetValues lists members in value order. SetLanguage casts the dropdown index back
        // to Languages, which matches only while the values are numbered from 0 with no gaps.
        foreach (Languages language in System.Enum.GetValues(typeof(Languages)))
        {
            string option = language.ToString();
            languageOptions.Add(option);
        }

        dropdownLanguage.AddOptions(languageOptions);

        string currentLanguage = Language.getInstance().Current.ToString();

        dropdownLanguage.value = languageOptions.IndexOf(currentLanguage);

    }

    public void SetLanguage()
    {
        // The Current setter calls the subscribed labels and saves the choice to PlayerPrefs.
        Language.getInstance().Current = (Languages)dropdownLanguage.value;
    }

    public void ResetOptions()
    {
        // The language is read before DeleteAll wipes PlayerPrefs and is then written back, so a
        // reset keeps it.
        Languages currentLanguage = Language.getInstance().Current;

        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("language", (int)currentLanguage);

        // Every slider goes to 1 (0 dB; sensitivity also becomes 1) and every toggle goes on. With
        // the keys gone, LoadAll takes the Set branches and saves these defaults, and
        // LoadResolution falls back to the native size.
        foreach (var slider in sliders)
        {
            slider.value = 1;
        }

        foreach (var toggle in toggles)
        {
            toggle.isOn = true;
        }

        LoadAll();


    }
}
