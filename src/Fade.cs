/*
 * Fades a full-screen Image: FadeOut tweens its alpha to 1 to cover the view, and FadeIn tweens it
 * to 0, over length seconds or the given time.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Fade : MonoBehaviour
{
    private Image image;
    public float length;
    public bool isFading;

    void Awake()
    {
        image = GetComponent<Image>();
    }

    public void FadeOut()
    {
        // Killing the running tween first makes the newest call win, and SetUpdate(true) keeps the
        // fade moving when Time.timeScale is 0.
        image.DOKill();
        image.DOFade(1.0f, length).SetUpdate(true);
    }

    public void FadeIn()
    {
        image.DOKill();
        image.DOFade(0.0f, length).SetUpdate(true);
    }

    public void FadeOut(float time)
    {
        image.DOKill();
        image.DOFade(1.0f, time).SetUpdate(true);
    }

    public void FadeIn(float time)
    {
        image.DOKill();
        image.DOFade(0.0f, time).SetUpdate(true);
    }
}
