/*
 * On the first collider tagged Player, starts the NarrativeTutorial subtitle coroutine for
 * "interaction" with time 7, then does nothing on later contacts.
 */
using UnityEngine;

public class Trigger_door : MonoBehaviour
{
    private bool hasWorked;

    private void OnTriggerEnter2D(Collider2D hit)
    {
        if (!hasWorked)
        {
            if (hit.tag == "Player")
            {
                var narrativeTutorial = FindAnyObjectByType<NarrativeTutorial>();
                StartCoroutine(narrativeTutorial.SubtitlesShow("interaction", 7));
                hasWorked = true;
            }
        }
    }
}
