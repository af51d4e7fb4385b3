/*
 * Shows the "matches" subtitle for seven seconds the first time a Player-tagged collider enters
 * this trigger; hasWorked ignores later entries.
 */
using UnityEngine;

public class Trigger_matches : MonoBehaviour
{
    bool hasWorked;
    private void OnTriggerEnter2D(Collider2D hit)
    {
        if(!hasWorked && hit.tag=="Player")
        {
            NarrativeTutorial narrativeTutorial = FindAnyObjectByType<NarrativeTutorial>();
            StartCoroutine(narrativeTutorial.SubtitlesShow("matches", 7f));
            hasWorked=true;
        }
    }
}
