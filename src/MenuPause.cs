/*
 * Runs the in-game pause menu. Escape raises action_backButtonPressed, and SetMethodOnBack keeps a
 * single handler on it: OpenMenuPause by default, or OpenOptions or OpenBugReport while that panel
 * is up, so Escape closes the innermost panel first. Toggling the menu shows or hides its
 * children, freezes time and disables gameplay components found in the scene. Saves are
 * timestamp-named folders under persistentDataPath/save; SaveGame writes one and adds a row, and
 * LoadAllSaves rebuilds the rows from disk.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class MenuPause : MonoBehaviour
{
    public GameObject loadMenu;

    AudioSource audioSource;
    public AudioClip[] audioClips;

    public CanvasGroup canvasGroup;

    [Header("SaveObjects")]
    public GameObject loadSave_prefab;
    public GameObject viewportContent;

    [Header("Fade")]
    protected Fade fade;

    [Header("Options")]
    public Transform optionsElements;
    public float optionsElements_speed;
    bool optionsAreOpened = false;

    [Header("BugReport")]
    public Transform bugReportElements;
    bool bugReportIsOpened = false;

    [Header("Other")]
    protected bool isOpened = false;
    protected ScreenshotHandler screenshotHandler;
    protected HotBar hotBar;
    protected Controller controller;
    protected BenchManager benchManager;
    protected Cursor_GamePlay cursor;
    protected Inventory inventory;
    protected NarrativeTutorial narrativeTutorial;
    public event Action action_backButtonPressed;
    /// <summary>
    /// The handler currently subscribed to action_backButtonPressed; SetMethodOnBack swaps it.
    /// </summary>
    protected Action methodOnBack;

    // Use this for initialization
    void Start()
    {
        screenshotHandler = FindAnyObjectByType<ScreenshotHandler>();

        audioSource = GetComponent<AudioSource>();
        canvasGroup = GetComponent<CanvasGroup>();

        // Both sliding panels start at y -1600, the same off-screen spot their close tweens return
        // to.
        optionsElements.transform.localPosition = new Vector2(0, -1600);
        bugReportElements.transform.localPosition = new Vector2(0, -1600);

        // All children start hidden until OpenMenuPause shows them.
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }

        SetMethodOnBack(OpenMenuPause);

        Cursor.lockState = CursorLockMode.Confined;
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            action_backButtonPressed?.Invoke();
        }
    }

    #region SaveLoad
    public void SaveGame()
    {
        string saveFolder = Path.Combine(Application.persistentDataPath, "save");

        if (!Directory.Exists(saveFolder))
        {
            Directory.CreateDirectory(saveFolder);
        }

        // A fixed dd.MM.yyyy date, whatever the culture: the folder-name parsing below expects the
        // same 10-character date prefix that LoadSave reads.
        string dateTime = DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
        // The colons become dashes, giving a folder name like dd.MM.yyyy HH-mm-ss, because Windows
        // does not allow colons in folder names.
        saveFolder = Path.Combine(saveFolder, dateTime.Replace(':', '-'));

        // Two saves in the same second get the same folder name, so the second one is skipped.
        if (!Directory.Exists(saveFolder))
        {
            string date = dateTime.Substring(0, 10);
            string time = dateTime.Substring(11);

            // The row is added before the folder exists; its icon is read only later, when the row
            // is opened.
            CreateLoadSave(dateTime, date, time, saveFolder);
            
            Directory.CreateDirectory(saveFolder);

            #region SAVE GAME
            GameManager.Instance.SaveGame(saveFolder, date, time);
            #endregion
            
            // Game state is written into the new folder first, and then a screenshot named icon is
            // taken into it.
            screenshotHandler.TakeScreenshot("icon", saveFolder);
        }
    }

    public void LoadAllSaves()
    {
        // The rows already listed go first, so each save folder is listed once.
        foreach (Transform row in viewportContent.transform)
        {
            Destroy(row.gameObject);
        }

        // Before the first save there is no save folder, and the list stays empty.
        string saveFolder = Path.Combine(Application.persistentDataPath, "save");
        string[] saveFolders = Directory.Exists(saveFolder) ? Directory.GetDirectories(saveFolder) : new string[0];

        foreach (string savePath in saveFolders)
        {
            string fileName = Path.GetFileName(savePath);

            // Splits the name the same way SaveGame does: characters 0–9 are the date and index 11
            // onward is the time. A folder name shorter than 11 characters makes Substring throw.
            string date = fileName.Substring(0, 10);
            string time = fileName.Substring(11);

            CreateLoadSave(fileName, date, time, savePath);
        }
    }

    /// <summary>
    /// Instantiates a row under viewportContent and gives it the display strings and the folder
    /// path.
    /// </summary>
    void CreateLoadSave(string name, string date, string time, string savePath)
    {
        GameObject saveObj = Instantiate(loadSave_prefab, viewportContent.transform);
        saveObj.GetComponent<LoadSave>().SetInfo(name, date, time, savePath);
    }
    #endregion

    #region MenuPause   
    public void OpenMenuPause()
    {
        // Each call flips isOpened, so the same method both opens and closes the menu.
        isOpened = !isOpened;

        if (isOpened)
        {
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
        }
        else
        {
            Cursor.lockState = CursorLockMode.Confined;
            Cursor.visible = false;
        }

        #region Cursor_GamePlay
        if (!cursor)
        {
            cursor = FindAnyObjectByType<Cursor_GamePlay>();
        }

        cursor.gameObject.SetActive(!isOpened);
        #endregion
        
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(isOpened);
        }

        // Converting the negated flag gives timeScale 0 while the menu is open and 1 while it is
        // closed.
        Time.timeScale = Convert.ToInt64(!isOpened);

        // Resets the back handler, so Escape toggles the menu again whichever panel set the
        // handler before.
        SetMethodOnBack(OpenMenuPause);

        // An open options panel slides away on every toggle, and that OpenOptions call sets the
        // back handler to OpenMenuPause again.
        if (optionsAreOpened)
        {
            OpenOptions();
        }

        #region NarrativeManager
        // Found objects are kept in fields, so each scene search runs only while the field is
        // empty or holds a destroyed object.
        if (!narrativeTutorial)
        {
            narrativeTutorial = FindAnyObjectByType<NarrativeTutorial>();
        }
        #endregion

        // While NarrativeTutorial.inNarrative is set, the gameplay components are left untouched,
        // so closing the menu does not enable them in the middle of a narrative.
        if (!narrativeTutorial.inNarrative)
        {
            #region HotBar
            if (!hotBar)
            {
                hotBar = FindAnyObjectByType<HotBar>();
            }

            if (hotBar.weaponInHands)
            {
                hotBar.weaponInHands.enabled = !isOpened;
            }

            hotBar.enabled = !isOpened;
            #endregion

            #region Controller
            if (!controller)
            {
                controller = FindAnyObjectByType<Controller>();
            }

            controller.enabled = !isOpened;
            #endregion

            #region BenchManager
            if (!benchManager)
            {
                benchManager = FindAnyObjectByType<BenchManager>();
            }

            benchManager.enabled = !isOpened;
            #endregion

            #region Inventory
            if (!inventory)
            {
                inventory = FindAnyObjectByType<Inventory>();
            }

            inventory.enabled = !isOpened;
            #endregion
        }
    }

    #region Options
    /// <summary>
    /// Options and bug report are exclusive: opening one first closes the other through that
    /// panel's own toggle.
    /// </summary>
    public void OpenOptions()
    {
        if(bugReportIsOpened)
        {
            OpenBugReport();
        }

        optionsAreOpened = !optionsAreOpened;

        if (optionsAreOpened)
        {
            // SetUpdate(true) runs the tween on unscaled time, so it still moves while timeScale
            // is 0.
            optionsElements.DOLocalMoveY(60, optionsElements_speed).SetUpdate(true);

            SetMethodOnBack(OpenOptions);
        }
        else
        {
            optionsElements.DOLocalMoveY(-1600, optionsElements_speed).SetUpdate(true);

            SetMethodOnBack(OpenMenuPause);
        }
    }
    #endregion 

    #region BugReport
    public void OpenBugReport()
    {
        if (optionsAreOpened)
        {
            OpenOptions();
        }

        bugReportIsOpened = !bugReportIsOpened;

        if (bugReportIsOpened)
        {
            bugReportElements.DOLocalMoveY(-140, optionsElements_speed).SetUpdate(true);

            SetMethodOnBack(OpenBugReport);
        }
        else
        {
            bugReportElements.DOLocalMoveY(-1600, optionsElements_speed).SetUpdate(true);

            SetMethodOnBack(OpenMenuPause);
        }
    }
    #endregion

    #region LoadSave
    public void CloseLoadMenu()
    {
        loadMenu.SetActive(false);
    }
    #endregion
    
    #region QuitToMenu
    public void QuitToMenu()
    {
        // Uses the cursor stored by an earlier OpenMenuPause call.
        cursor.gameObject.SetActive(true);

        LoadingScreen loadingScreen = FindAnyObjectByType<LoadingScreen>();
        // The menu fades out on unscaled time while the LoadingScreen, which runs the coroutine on
        // itself, loads scene 0.
        canvasGroup.DOFade(0, loadingScreen.fadeOutSpeed).SetUpdate(true);
        loadingScreen.StartCoroutine(loadingScreen.LoadScene(0));
    }
    #endregion
    #endregion

    /// <summary>
    /// Removes the previous handler before adding the new one, so handlers set here never pile up.
    /// Removing the initial null does nothing.
    /// </summary>
    public void SetMethodOnBack(Action newMethod)
    {
        action_backButtonPressed -= methodOnBack;

        methodOnBack = newMethod;

        action_backButtonPressed += methodOnBack;
    }

    public void Hover()
    {
        audioSource.PlayOneShot(audioClips[0]);
    }

    public void Click()
    {
        audioSource.PlayOneShot(audioClips[1]);
    }
}
