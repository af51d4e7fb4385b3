/*
 * A short-lived pickup label. SetAmount writes text such as "+5(30)" and starts StartFade, which
 * fades the label in over speed seconds, fades it out over the same time and then destroys the
 * object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using DG.Tweening;

public class Adder : MonoBehaviour
{
    CanvasGroup canvasGroup;

    public TextMeshProUGUI text;

    public float speed = 0.5f;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void SetAmount(string amount, string totalAmount)
    {
        // The label text must be on the object's second child.
        text = transform.GetChild(1).GetComponent<TextMeshProUGUI>();
        text.text = "+" + amount + "(" + totalAmount + ")";
        canvasGroup = GetComponent<CanvasGroup>();
        canvasGroup.alpha = 0.0f;
        StartCoroutine(StartFade());
    }

    IEnumerator StartFade()
    {
        canvasGroup.DOFade(1, speed);
        yield return new WaitForSeconds(speed);
        canvasGroup.DOFade(0, speed);
        yield return new WaitForSeconds(speed);
        Destroy(gameObject);
    }
}
