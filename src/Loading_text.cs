/*
 * Animates the localized loading text. Three dots are added, one every timeBeforeNextLine seconds.
 * After half of timeBeforeNewCycle the text resets, and the other half passes before the next
 * cycle starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class Loading_text : MonoBehaviour
{
    public float timeBeforeNextLine;
    public float timeBeforeNewCycle;

    string defaultText;
    int ind;
    TextMeshProUGUI text;

    void Start()
    {
        defaultText = Language.getLanguageData("narrative/loadingtext");
        text = GetComponent<TextMeshProUGUI>();
        text.text = defaultText;
        StartCoroutine(Write());
    }

    IEnumerator Write()
    {
        if (ind < 3)
        {
            text.text = text.text + ".";
            ind++;
            yield return new WaitForSecondsRealtime(timeBeforeNextLine);
        }
        else
        {
            yield return new WaitForSecondsRealtime(timeBeforeNewCycle / 2);
            ind = 0;
            text.text = defaultText;
            yield return new WaitForSecondsRealtime(timeBeforeNewCycle / 2);
        }
        // Each step starts a new coroutine, and the realtime waits keep the animation running at
        // timeScale 0.
        StartCoroutine(Write());
    }
}
