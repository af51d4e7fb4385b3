/*
 * Main-menu intro. StartNewGame, guarded by isStarted so that repeat clicks do nothing, fades out,
 * swaps the menu and background for the narrative elements, fades back in and prints the file at
 * introPath. When printing ends, the LoadingScreen loads scene 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NarrativeManager_MainMenu : TextPrinter
{
    [Header("MenuElements")]
    public GameObject menuElements;
    public GameObject narrElemenets;
    public GameObject background;
    public GameObject optionsElements;

    Fade fade;
    LoadingScreen loadingScreen;
    bool isStarted = false;
    bool optionsAreOpened = false;

    string[] lines_intro;
    public string introPath;

    // Start is called before the first frame update
    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        fade = FindAnyObjectByType<Fade>();
        loadingScreen = FindAnyObjectByType<LoadingScreen>();
    }

    protected override void TextEnding()
    {
        StartCoroutine(loadingScreen.LoadScene(1));
    }

    IEnumerator StartNarrative()
    {
        isStarted = true;

        fade.FadeOut(1);
        yield return new WaitForSeconds(1);

        // Elements are switched between FadeOut and FadeIn, with a one-second wait on each side.
        menuElements.SetActive(false);
        background.SetActive(false);
        narrElemenets.SetActive(true);

        fade.FadeIn(1);
        yield return new WaitForSeconds(1);

        StartTextPrint(introPath);
    }

    public void StartNewGame()
    {
        if(!isStarted)
        {
            StartCoroutine(StartNarrative());
        }
    }
}
