/*
 * A persistent scene switcher. LoadScene fades the screen out through Fade, fades in the loading
 * overlay, subscribes OnLoadScene and starts an async load. OnLoadScene clears kept objects
 * through DemoLevelTransfer for build indices 0 and 3, hides the overlay, restores the time scale
 * and locks the cursor. WaitForFade then reveals the new scene half a second later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.Audio;

public class LoadingScreen : MonoBehaviour
{
    public Fade fade;
    public bool hasDied;
    public CanvasGroup loadingScreen;

    public float fadeOutSpeed;
    public float fadeInSpeed;
    public float loadingScreenFadeSpeed;

    public AudioMixer audioMixer;

    AsyncOperation loadingOperation;

    DemoLevelTransfer demoLevelTransfer;

    void Awake(){
        if (FindObjectsOfType<LoadingScreen>().Length > 1)
        {
            Destroy(gameObject);
        }
        else
        {
            DontDestroyOnLoad(gameObject);
        }
        fade.FadeIn(fadeInSpeed);

        demoLevelTransfer = FindAnyObjectByType<DemoLevelTransfer>();
    }

    void Update(){
        // Holding LeftShift, Tab and keypad 0 while pressing 1 or 2 gathers DemoLevelTransfer data
        // and loads build index 1 or 2.
        if(Input.GetKey(KeyCode.LeftShift) && Input.GetKey(KeyCode.Tab) && Input.GetKey(KeyCode.Keypad0)){
            if(Input.GetKeyDown(KeyCode.Alpha1)){

                demoLevelTransfer.StartCoroutine(demoLevelTransfer.GatherData());
                
                StartCoroutine(LoadScene(1));
            }
            else if(Input.GetKeyDown(KeyCode.Alpha2)){

                demoLevelTransfer.StartCoroutine(demoLevelTransfer.GatherData());

                StartCoroutine(LoadScene(2));
            }
        }
    }

    public IEnumerator LoadScene(int ind){

        fade.DOKill();

        if(!fade){
            fade = FindAnyObjectByType<Fade>();
        }
        fade.FadeOut(fadeOutSpeed);
        // Realtime waits and SetUpdate(true) let the transition run even at timeScale 0.
        yield return new WaitForSecondsRealtime(fadeOutSpeed);
        loadingScreen.DOFade(1, loadingScreenFadeSpeed).SetUpdate(true);
        yield return new WaitForSecondsRealtime(loadingScreenFadeSpeed);
        // Subscribing just before the load ties OnLoadScene to the scene that this call loads.
        SceneManager.sceneLoaded += OnLoadScene;
        loadingOperation = SceneManager.LoadSceneAsync(ind);
    }
    void OnLoadScene(Scene scene, LoadSceneMode loadSceneMode){
        // Once per LoadScene call: the next call subscribes again.
        SceneManager.sceneLoaded -= OnLoadScene;
        // The menu's loading screen, the one kept, woke before any DemoLevelTransfer existed.
        if(!demoLevelTransfer) demoLevelTransfer = FindAnyObjectByType<DemoLevelTransfer>();

        if(scene.buildIndex == 0 || scene.buildIndex == 3){
            demoLevelTransfer.StartCoroutine(demoLevelTransfer.DestroyAllDontDestroy());
        }

        loadingScreen.DOFade(0, loadingScreenFadeSpeed);
        // Restored so that scaled waits, such as the one in WaitForFade, advance again.
        Time.timeScale = 1;

        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        StartCoroutine(WaitForFade());
    }

    IEnumerator WaitForFade(){
        yield return new WaitForSeconds(0.5f);
        if(!fade){
            fade = FindAnyObjectByType<Fade>();
        }
        fade.FadeIn(fadeInSpeed);
    }
}
