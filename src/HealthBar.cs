/*
 * Connects the heart animator to Health. Start finds Health and the bar's own references, and each
 * CallHeartBeat method starts a Health heartbeat coroutine only while health is below lowHp.
 */
using UnityEngine;

public class HealthBar : MonoBehaviour
{
    public Health health;
    public RectTransform sliderTransform;
    public Animator heartAnimator;
    public CanvasGroup canvasGroup;

    private void Start()
    {
        health = FindAnyObjectByType<Health>();
        heartAnimator = GetComponent<Animator>();
        sliderTransform = transform.parent.GetChild(0).GetComponent<RectTransform>();

    }

    public void CallHeartBeatFirst()
    {
        if (health.health < health.lowHp)
        {
            // The coroutine runs on this component, so disabling or destroying the bar stops it.
            StartCoroutine(health.HeartBeatFirst());
        }
    }

    public void CallHeartBeatSecond()
    {
        if (health.health < health.lowHp)
        {
            StartCoroutine(health.HeartBeatSecond());
        }
    }
}
