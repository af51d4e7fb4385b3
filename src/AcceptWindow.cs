/*
 * A fading confirmation dialog that holds one pending callback with the ScriptableObject and
 * Button it will receive. CallWindow fades it in, stores all three and points MenuPause's back
 * action at Discard. Accept runs the callback and Discard drops it; both then fade the dialog out,
 * give the back action to BenchManager.CallBench and show the close button again.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;
using System;

public class AcceptWindow : MonoBehaviour
{
    public CanvasGroup canvasGroup;

    public float fadeSpeed;

    public GameObject closeButton;

    MenuPause menuPause;
    BenchManager benchManager;

    /// <summary>
    /// Non-null only between CallWindow and Accept or Discard, and Update treats it as the flag
    /// that the dialog is open.
    /// </summary>
    public Action<ScriptableObject, UnityEngine.UI.Button> methodOnAccept;
    ScriptableObject scriptableObject;
    UnityEngine.UI.Button button;

    private void Awake()
    {
        benchManager = FindAnyObjectByType<BenchManager>();
        menuPause = FindAnyObjectByType<MenuPause>();
    }

    private void Update()
    {
        if (methodOnAccept != null)
        {
            // Return accepts. Escape only calls BenchManager.Click and leaves the dialog and its
            // callback in place.
            if (Input.GetKeyDown(KeyCode.Return))
            {
                Accept();
                benchManager.Click();
            }
            else
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                benchManager.Click();
            }
        }
    }

    public void Accept()
    {
        methodOnAccept?.Invoke(scriptableObject, button);
        // Cleared right after the call so that a second Return press or Accept click cannot run
        // the callback again.
        methodOnAccept = null;
        if (!menuPause)
        {
            menuPause = FindAnyObjectByType<MenuPause>();
        }
        if (!benchManager)
        {
            benchManager = FindAnyObjectByType<BenchManager>();
        }
        menuPause.SetMethodOnBack(benchManager.CallBench);
        canvasGroup.DOFade(0, fadeSpeed);
        canvasGroup.blocksRaycasts = false;
        canvasGroup.interactable = false;
        closeButton.SetActive(true);
    }

    public void Discard()
    {
        methodOnAccept = null;
        if (!menuPause)
        {
            menuPause = FindAnyObjectByType<MenuPause>();
        }
        if (!benchManager)
        {
            benchManager = FindAnyObjectByType<BenchManager>();
        }
        menuPause.SetMethodOnBack(benchManager.CallBench);
        canvasGroup.DOFade(0, fadeSpeed);
        canvasGroup.blocksRaycasts = false;
        canvasGroup.interactable = false;
        closeButton.SetActive(true);

        benchManager.Click();
    }

    public void CallWindow(Action<ScriptableObject, UnityEngine.UI.Button> method, ScriptableObject _scriptableObject, UnityEngine.UI.Button _button)
    {
        canvasGroup.DOFade(1, fadeSpeed);
        canvasGroup.blocksRaycasts = true;
        canvasGroup.interactable = true;

        methodOnAccept = method;
        scriptableObject = _scriptableObject;
        button = _button;

        if (!menuPause)
        {
            menuPause = FindAnyObjectByType<MenuPause>();
        }
        // While the dialog is open, the back action discards it instead of calling the bench.
        menuPause.SetMethodOnBack(Discard);
        closeButton.SetActive(false);
    }
}
