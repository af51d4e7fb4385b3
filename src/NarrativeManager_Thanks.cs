/*
 * Credits scene. One second after Start it prints the file at thanksPath, then fades in the
 * to-menu hint. After that, Space fades the hint out and has the LoadingScreen load scene 0.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class NarrativeManager_Thanks : TextPrinter
{
    bool toMenu = false;

    public GameObject toMenu_text;
    public GameObject skip_text;
    public string thanksPath;
    string[] lines_thanks;
    
    private void Start()
    {
        audioSource = GetComponent<AudioSource>();
        StartCoroutine(StartNarrative());
        Cursor.lockState = CursorLockMode.None;
    }

    protected override void Update()
    {
        base.Update();

        // Space is ignored until TextEnding sets toMenu.
        if (Input.GetKeyDown(KeyCode.Space) && toMenu)
        {
            LoadMenu();
        }
    }

    IEnumerator StartNarrative()
    {
        yield return new WaitForSeconds(1);

        StartTextPrint(thanksPath);
    }

    protected override void TextEnding()
    {
        toMenu = true;
        toMenu_text.GetComponent<TextMeshProUGUI>().DOFade(1, 0.25f);
    }

    void LoadMenu()
    {
        toMenu_text.GetComponent<TextMeshProUGUI>().DOFade(0, 0.25f);

        LoadingScreen loadingScreen = FindAnyObjectByType<LoadingScreen>();
        // The coroutine runs on the LoadingScreen object, so it depends on that object rather than
        // on this one.
        loadingScreen.StartCoroutine(loadingScreen.LoadScene(0));
    }
}
