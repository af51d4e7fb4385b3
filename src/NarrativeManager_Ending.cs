/*
 * Ending scene. One second after Start it prints the death lines through the inherited
 * TextPrinter. When printing ends, it swaps the skip hint for the to-menu hint, and Space then
 * fades out and loads scene 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class NarrativeManager_Ending : TextPrinter
{
    bool toMenu = false;

    public GameObject toMenu_text;
    public GameObject skip_text;

    Fade fade;
    public string[] lines_virus;
    public string[] lines_death;
    public string[] lines_win;

    private void Start()
    {
        audioSource = GetComponent<AudioSource>();
        fade = FindAnyObjectByType<Fade>();
        StartCoroutine(StartNarrative());
        Cursor.visible = true;
    }

    protected override void Update()
    {
        base.Update();

        // toMenu is set only by TextEnding, so Space does nothing while text is still printing.
        if (Input.GetKeyDown(KeyCode.Space) && toMenu)
        {
            StartCoroutine(LoadMenu());
        }
    }

    IEnumerator StartNarrative()
    {
        yield return new WaitForSeconds(1);

        // Only the death branch starts here; StartNarrative_Virus and StartNarrative_Win are not
        // called from this class.
        StartNarrative_Death();
    }

    public void StartNarrative_Virus()
    {
        lines = lines_virus;

        StartCoroutine(TextPrint(lines[0]));
    }

    public void StartNarrative_Death()
    {
        lines = lines_death;

        StartCoroutine(TextPrint(lines[0]));
    }

    public void StartNarrative_Win()
    {
        lines = lines_win;

        StartCoroutine(TextPrint(lines[0]));
    }

    protected override void TextEnding()
    {
        toMenu = true;

        skip_text.SetActive(false);

        toMenu_text.SetActive(true);
    }

    IEnumerator LoadMenu()
    {
        fade.FadeOut();

        yield return new WaitForSeconds(0.5f);

        SceneManager.LoadScene(0);
    }
}
