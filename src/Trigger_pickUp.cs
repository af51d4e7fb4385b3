/*
 * On the player's first entry, shows the "pickup" subtitle for ten seconds and uses DOTween to
 * fade the counters HUD and the scrap counter to full opacity over half a second.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Trigger_pickUp : MonoBehaviour
{
    bool hasWorked;
    CanvasGroup counters;
    CanvasGroup scrapGroup;
    private void OnTriggerEnter2D(Collider2D hit)
    {
        if (!hasWorked && hit.tag == "Player")
        {
            NarrativeTutorial narrativeTutorial = FindAnyObjectByType<NarrativeTutorial>();
            StartCoroutine(narrativeTutorial.SubtitlesShow("pickup", 10f));

            counters = FindAnyObjectByType<CountersHUD>().canvasGroup;
            counters.DOFade(1, 0.5f);

            scrapGroup = GameObject.FindWithTag("ScrapCounter").GetComponent<CanvasGroup>();
            scrapGroup.DOFade(1, 0.5f);

            hasWorked = true;
        }

    }
}
