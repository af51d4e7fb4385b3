/*
 * Types localized narrative lines one character at a time, with a sound per character, and runs an
 * optional end callback when the sequence finishes. StartTextPrint loads the lines and starts
 * TextPrint, which chains line to line and finishes with StopTextPrinting. In Update, a Space tap
 * cuts the current line short and a hold longer than timeToSkip ends the whole sequence.
 * Subclasses hook in through TextEnding.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class TextPrinter : MonoBehaviour
{
    public TextMeshProUGUI textInScene;
    public TextMeshProUGUI toSkipText;
    protected bool isSkipped = true;
    protected float timer_space;
    public float timeToSkip;
    public bool isTyping;
    public float speed = 1;
    public float timeBeforeNext = 1.5f;
    public float endTime = 0.5f;
    public float textFadeSpeed = 0.25f;

    protected Dictionary<string, AudioClip> lines_sounds = new Dictionary<string, AudioClip>();
    public string[] lines;
    public int ind;
    public AudioSource audioSource;
    public AudioSource audioSource_sounds;

    private Action endMethod;
    private Coroutine textPrintCoroutine;

    public event Action event_onTextEnding;


    // Update is called once per frame
    protected virtual void Update()
    {
        if(isTyping){
            if(Input.GetKeyUp(KeyCode.Space)){
                isSkipped = true;
                timer_space = 0;
            }

            if(Input.GetKey(KeyCode.Space)){
                timer_space += Time.deltaTime;
                float t = timer_space / timeToSkip;
                // The skip hint shifts from white toward dim yellow as the hold nears timeToSkip.
                toSkipText.color = Color.Lerp(Color.white, Color.yellow * 0.75f, t);
                if(timer_space > timeToSkip){
                    
                    // StopTextPrinting clears isTyping before its first yield, so it starts only
                    // once.
                    StartCoroutine(StopTextPrinting());
                }
            }
            else{
                timer_space = 0;
            }
        }
    }

    public void StartTextPrint(string path, Action _endMethod = null){
        isTyping = true;
        lines = Language.getLanguageNarrativeData(path);
        ind = 0;
        // The callback is stored and also added to the event; at the end it fires along with any
        // other subscribers and is then removed.
        event_onTextEnding += _endMethod;
        endMethod = _endMethod;
        toSkipText.color = new Color(1, 1, 1, 0);
        toSkipText.DOFade(1, 0.1f);
        // lines[0] is read directly, so the path must yield at least one line.
        textPrintCoroutine = StartCoroutine(TextPrint(lines[0]));
    }

    public IEnumerator StopTextPrinting(){
        isTyping = false;
        toSkipText.DOFade(0, textFadeSpeed);
        if (textPrintCoroutine != null)
        {
            StopCoroutine(textPrintCoroutine);
        }
        if (!isSkipped){
            yield return new WaitForSeconds(endTime * 0.65f);
        }
        textInScene.DOFade(0, textFadeSpeed);
        yield return new WaitForSeconds(endTime * 0.35f);
        textInScene.text = "";
        lines = new string[0];
        // Subscribers to event_onTextEnding are invoked only when the sequence was started with an
        // end method.
        if(endMethod != null){
            event_onTextEnding?.Invoke();
            event_onTextEnding -= endMethod;
            endMethod = null;
        }
        TextEnding();   
    }

    public IEnumerator TextPrint(string text)
    {
        textInScene.text = String.Empty;
        isSkipped = false;
        textInScene.DOKill();
        textInScene.DOFade(1, 0.1f);
        foreach (char ch in text.ToCharArray())
        {
            if(isSkipped)
                break;
            textInScene.text += ch;
            audioSource.PlayOneShot(audioSource.clip);
            // Each character takes 0.05 s at speed 1; speed 2 halves that to 0.025 s.
            yield return new WaitForSeconds(0.05f / speed);
        }
        ind++;
        if (ind <= lines.Length - 1)
        {
            if(!isSkipped){
                // A line that finished normally holds for 65% of timeBeforeNext and then fades and
                // clears during the remaining 35%, so 1.5 gives about 0.98 s and 0.53 s. A tapped
                // line skips the hold.
                yield return new WaitForSeconds(timeBeforeNext * 0.65f);
            }
            textInScene.DOFade(0, textFadeSpeed);
            yield return new WaitForSeconds(timeBeforeNext * 0.35f);
            textInScene.text = "";
            textPrintCoroutine = StartCoroutine(TextPrint(lines[ind]));
        }
        else
        {
            StartCoroutine(StopTextPrinting());

        }
    }

    protected virtual void TextEnding(){

    }

}
