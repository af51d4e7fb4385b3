/*
 * One-shot health tutorial trigger. On the first Player contact it stops and disables the
 * Controller, drains the Health it finds down toward 35, fades the health bar in and starts the
 * monologue at healthPath. When the lines end, the camera points at medkitTarget for two seconds,
 * and then camera follow and player control return.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Trigger_health : MonoBehaviour
{
    private Health health;
    private Controller controller;
    private NarrativeTutorial narrativeTutorial;
    private MainCam mainCam;
    public GameObject medkitTarget;

    public string healthPath = "monologue/health";

    private bool hasWorked;

    private void OnTriggerEnter2D(Collider2D hit)
    {
        if (!hasWorked)
        {
            if (hit.tag == "Player")
            {
                hasWorked = true;
                controller = FindAnyObjectByType<Controller>();
                controller.FullStop();
                controller.enabled = false;

                health = FindAnyObjectByType<Health>();
                StartCoroutine(HealthSlide());

                mainCam = FindAnyObjectByType<MainCam>();

                CanvasGroup healthCanvasGroup = FindAnyObjectByType<HealthBar>().canvasGroup;
                healthCanvasGroup.alpha = 0;
                healthCanvasGroup.DOFade(1, 0.5f);

                narrativeTutorial = FindAnyObjectByType<NarrativeTutorial>();
                narrativeTutorial.subtitlesTimer = narrativeTutorial.subtitlesTimeToHide+1;
                narrativeTutorial.StartTextPrint(healthPath, OnEndOfLines);
            }
        }
    }

    private void OnEndOfLines()
    {
        StartCoroutine(CameraMoveOnEnd());
    }

    private IEnumerator CameraMoveOnEnd()
    {
        mainCam.target = medkitTarget.transform.position;
        mainCam.isFollowingPlayer = false;
        yield return new WaitForSeconds(2f);

        mainCam.isFollowingPlayer = true;
        controller.enabled = true;
    }

    private IEnumerator HealthSlide()
    {
        // Each frame removes 65 per second of frame time until health is 35 or less; at 60 fps
        // that is about 1.08 per frame. The last step can end slightly below 35. Each step starts
        // a fresh coroutine instead of looping.
        if (health.health > 35)
        {
            health.health -= Time.deltaTime*65;
            yield return new WaitForEndOfFrame();
            StartCoroutine(HealthSlide());
        }
    }
}
