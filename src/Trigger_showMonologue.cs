/*
 * One-shot trigger that starts the monologue at narrLinesPath on the first Player contact.
 * Subclasses override the two virtual hooks for its start and its end.
 */
using UnityEngine;

public class Trigger_showMonologue : MonoBehaviour
{
    public string narrLinesPath;

    private bool hasWorked;
    private void OnTriggerEnter2D(Collider2D hit)
    {
        if (!hasWorked)
        {
            if (hit.tag == "Player")
            {
                FindAnyObjectByType<NarrativeTutorial>().StartTextPrint(narrLinesPath, OnEndMonologue);
                OnStartMonologue();
                hasWorked = true;
            }
        }
    }

    public virtual void OnStartMonologue()
    {

    }

    public virtual void OnEndMonologue()
    {
    }
}
