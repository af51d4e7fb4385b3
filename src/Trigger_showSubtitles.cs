/*
 * On the first collider tagged Player, runs the NarrativeTutorial subtitle coroutine for the
 * configured line and time on this object, then does nothing on later contacts.
 */
using UnityEngine;

public class Trigger_showSubtitles : MonoBehaviour
{
    private bool hasWorked;
    public string line;
    public float time;

    private void OnTriggerEnter2D(Collider2D hit)
    {
        if (!hasWorked)
        {
            if (hit.tag == "Player")
            {
                var narrativeTutorial = FindAnyObjectByType<NarrativeTutorial>();
                StartCoroutine(narrativeTutorial.SubtitlesShow(line, time));

                hasWorked = true;
            }
        }
    }
}
