/*
 * A single persistent tutorial narrator. Awake pulls HUD text and post-processing overrides from
 * the scene. In scene 1 it fades nausea effects out frame by frame, then prints the opening
 * monologue. OnFirstMonologueEnding gives control back, shows the movement hint and fades the
 * vignette, and Health is enabled after that. SubtitlesShow displays a hint, and Update hides it
 * when its timer runs out.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;

public class NarrativeTutorial : TextPrinter
{
    #region Definition
    protected DemoLevelTransfer demoLevelTransfer;
    protected Controller controller;
    protected Health health;

    [Header("Text")]
    public TextMeshProUGUI subtitles;
    public int indTutorial = 0;
    public string tutorialPath = "monologue/start";

    #region Subtitles
    [Header("Subtitles")]
    public float subtitlesTimer;
    public float subtitlesTimeToHide;
    protected Dictionary<string, string> lines_subtitles = new()
    {
        {"movement", "<b>Используйте</b> <b><color=#f3ff66>WASD</color></b> для <b>передвижения</b>"},
        {"pickup", "<b>Используйте</b> <b><color=#f3ff66>E</color></b>, чтобы <b>подбирать</b> предметы"},
        {"medkit", "<b>Нажмите</b> <b><color=#f3ff66>H</color></b> для <b>использования</b> аптечки"},
        {"matches", "<b>Используйте</b> <b><color=#f3ff66>F</color></b>, чтобы подсветить темные места при помощи <b>спичек</b>"},
        {"interaction", "<b>Используйте</b> <b><color=#f3ff66>E</color></b> для <b>взаимодействия</b> с объектами"},
        {"aimfire", "<b>Используйте</b> <b><color=#f3ff66>Правую Клавишу Мыши</color></b> для <b>прицеливания</b>, <b><color=#f3ff66>Левую</color></b> для <b>стрельбы</b>"},
        {"reload", "<b>Зажмите</b> и  <b>удерживайте</b> <b><color=#f3ff66>R</color></b>, чтобы <b>заряжать патроны</b>"},
        {"switch", "<b>Используйте</b> <b><color=#f3ff66>1 2 3</color></b> или <b><color=#f3ff66>колесо мыши</color></b> для <b>смены</b> оружия"}
    };
    protected bool subtitlesShown = false;
    #endregion

    #region Volume
    [Header("Volume")]
    public float speed_vignetteFadeOut;
    [Header("Volume")]
    public float speed_lenseNausea;
    [Header("Volume")]
    public float speed_filmGrainNausea;
    protected Volume volume;
    protected LensDistortion lensDistortion;
    protected Vignette vignette;
    protected FilmGrain filmGrain;
    #endregion

    [Header("Other")]
    public bool inNarrative = false;
    #endregion

    #region FirstMonologue
    private void Awake()
    {
        // Only the first instance survives; any later one destroys itself and returns before
        // touching the scene.
        if (FindObjectsOfType<NarrativeTutorial>().Length > 1)
        {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);

        #region Volume
        volume = FindAnyObjectByType<Volume>();

        // TryGet leaves the field null if the profile has no such override.
        volume.profile.TryGet(out vignette);

        volume.profile.TryGet(out lensDistortion);

        volume.profile.TryGet(out filmGrain);
        #endregion

        #region NarrativeHUD
        NarrativeHUD narrativeHUD = FindAnyObjectByType<NarrativeHUD>();
        // Without a NarrativeHUD, the inherited toSkipText and subtitles keep the values they
        // already have.
        if (narrativeHUD)
        {
            toSkipText = narrativeHUD.toSkipText;
            subtitles = narrativeHUD.subtitles;
        }
        #endregion

        // The nausea intro, and with it the first monologue, runs only when this object wakes in
        // build scene 1.
        if (SceneManager.GetActiveScene().buildIndex == 1)
        {
            StartCoroutine(NauseaFadeOut());
        }

        #region Controller
        controller = FindAnyObjectByType<Controller>();
        health = controller.GetComponent<Health>();
        textInScene = controller.textInScene;
        #endregion
    }

    protected override void Update()
    {
        base.Update();
        #region Subtitles
        // Uses scaled time, so a hint shown with time 7 fades after about seven seconds of
        // unpaused play.
        if (subtitlesShown)
        {
            if (subtitlesTimer < subtitlesTimeToHide)
            {
                subtitlesTimer += Time.deltaTime;
            }
            else
            {
                subtitlesShown = false;
                subtitlesTimer = 0;

                subtitles.DOFade(0, 0.5f);
            }
        }
        #endregion
    }

    protected override void TextEnding()
    {
        isTyping = false;

        textInScene.text = "";
    }

    public void OnFirstMonologueEnding()
    {
        inNarrative = false;

        controller.enabled = true;

        StartCoroutine(SubtitlesShow("movement", 7));

        #region Volume

        volume.profile.TryGet(out vignette);

        StartCoroutine(VignetteFadeOut());
        #endregion

        // Removing itself from event_onTextEnding keeps later texts from running this again.
        event_onTextEnding -= OnFirstMonologueEnding;
    }

    public IEnumerator SubtitlesShow(string title, float time)
    {
        string line = Language.getLanguageSubtitlesData(title);
        
        // DOKill stops any fade in progress so the new one starts from the current alpha.
        subtitles.DOKill();

        // If a hint is showing, pushing the timer past its limit makes Update fade it out over 0.5
        // s. The 0.75 s wait covers that fade before the new text appears.
        if (subtitlesShown)
        {
            subtitlesTimer = subtitlesTimeToHide + 1;

            yield return new WaitForSeconds(.75f);
        }

        subtitles.text = line;
        subtitles.DOFade(1, 0.25f);
        subtitlesShown = true;
        subtitlesTimeToHide = time;
        subtitlesTimer = 0;
    }

    protected IEnumerator VignetteFadeOut()
    {
        // Each frame, intensity drops by speed times frame time until it is 0.25 or less. For
        // example, from 0.75 at speed 0.5 this takes about one second, and then Health is enabled.
        vignette.intensity.value -= Time.deltaTime * speed_vignetteFadeOut;
        yield return new WaitForEndOfFrame();

        if (vignette.intensity.value > 0.25f)
        {
            StartCoroutine(VignetteFadeOut());
        }
        else
        {
            health.enabled = true;
        }
    }

    protected IEnumerator NauseaFadeOut()
    {
        // Stays set until OnFirstMonologueEnding, so MenuPause leaves the gameplay components
        // alone meanwhile.
        inNarrative = true;

        lensDistortion.intensity.value -= Time.deltaTime * speed_lenseNausea;
        filmGrain.intensity.value -= Time.deltaTime * speed_filmGrainNausea;
        yield return new WaitForEndOfFrame();

        // Both effects must reach zero. The faster one keeps dropping below zero while the other
        // catches up.
        if (filmGrain.intensity.value <= 0 && lensDistortion.intensity.value <= 0)
        {
            StartTextPrint(tutorialPath, OnFirstMonologueEnding);
        }
        else
        {
            StartCoroutine(NauseaFadeOut());
        }
    }
    #endregion
}
