/*
 * Tracks player health and drives its feedback: below lowHp each frame tints the vignette, adds
 * film grain and speeds the heart animation, otherwise it resets them, and the HUD slider eases
 * toward health/maxHealth. OnHit subtracts damage, cancels pending regeneration, flashes the color
 * filter, shakes the camera and starts Death at zero. Death flags the level transfer and reloads
 * the current scene through the loading screen. StartRegeneration raises health gradually toward a
 * shared target, hpToRegen_global.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;

public class Health : MonoBehaviour
{
    public float health;
    public float maxHealth = 100f;
    public float regenCoolDown;
    public float regenSpeed = 2f;
    private bool canRegen = true;
    public float hpToRegen_global;
    [Header("Regeneration")]
    List<Coroutine> regenMethods = new List<Coroutine>();

    [Header("Audio")]  
    public AudioSource audioSource;
    public AudioSource audioSource_hit;
    public AudioClip heartbeat_first;
    public AudioClip heartbeat_second;
    public AudioClip[] hitSounds;
    public AudioClip[] deathSounds;

    [Header("Postprocess")] 
    public float lowHp;
    public float heart_upSpeed;
    public float heart_downSpeed;
    public bool isHeartBeating;
    public float onHitShakeDuration = 0.2f;
    public float onHitShakeSpeed;
    protected float effect;
    protected Volume volume;
    protected ColorAdjustments colorAdjustments;
    protected FilmGrain filmGrain;
    protected Vignette vignette;
    protected LensDistortion lensDistortion;

    [Header("HUD")] 
    public HealthBar healthBar;
    public Animator animator_heart;
    public RectTransform slider;
    public float sliderSpeed;

    [Header("Other")]
    protected Fade fade;
    protected LoadingScreen loadingScreen;
    protected DemoLevelTransfer demoLevelTransfer;

    private void Awake() 
    {
        // Zero is treated as unset, so a new object starts at maxHealth.
        if(health == 0) health = maxHealth;
        volume = FindAnyObjectByType<Volume>();
        if(volume) 
        {
            volume.profile.TryGet<FilmGrain>(out filmGrain);
            volume.profile.TryGet<Vignette>(out vignette);
            volume.profile.TryGet<LensDistortion>(out lensDistortion);
            volume.profile.TryGet<ColorAdjustments>(out colorAdjustments);
        }
        healthBar = FindAnyObjectByType<HealthBar>();
        if(healthBar) 
        {
            animator_heart = healthBar.heartAnimator;
            slider = healthBar.sliderTransform;
        }
        fade = FindAnyObjectByType<Fade>();
        demoLevelTransfer = FindAnyObjectByType<DemoLevelTransfer>();
    }

    private void Update() 
    { 
        if(health < lowHp) LowHealth();
        else DefaultHealth();
        SliderValue();
    } 

    public void OnHit(float damage)
    {
        // Hits after health has reached zero are ignored, so hits start Death only once.
        if(health > 0) 
        {
            health -= damage;
            // Pending regeneration stops on a hit and the target is reset to zero, so the next
            // StartRegeneration measures from current health.
            foreach(Coroutine c in regenMethods)
                StopCoroutine(c);
            hpToRegen_global = 0;
            regenMethods.Clear();

            StartCoroutine(PostProcessHit());
            audioSource_hit.PlayOneShot(hitSounds[UnityEngine.Random.Range(0, hitSounds.Length)]);
            if(health <= 0) StartCoroutine(Death());
            MainCam mc = FindAnyObjectByType<MainCam>();
            // Shake speed is given in thousandths, so an onHitShakeSpeed of 50 is passed as 0.05.
            if(mc) mc.ShakeCamera(onHitShakeDuration, 0.2f, 1, onHitShakeSpeed/1000);
        }
    }
    private IEnumerator PostProcessHit()
    {
        if(!volume) volume = FindAnyObjectByType<Volume>();
        if(!colorAdjustments) volume.profile.TryGet<ColorAdjustments>(out colorAdjustments);
        // A bluish filter for 0.2 seconds, then back to (0.9, 1, 1.33).
        colorAdjustments.colorFilter.value = new Color(1f, 1f, 1.33f);

        yield return new WaitForSeconds(0.2f);
        colorAdjustments.colorFilter.value = new Color(0.9f, 1f, 1.33f);
    }

    IEnumerator Death()
    {
        if(!demoLevelTransfer) demoLevelTransfer = FindAnyObjectByType<DemoLevelTransfer>();
        // With hadDied set, the transfer restores its last snapshot after the reload instead of
        // gathering.
        demoLevelTransfer.hadDied = true;
        AudioClip clip = deathSounds[UnityEngine.Random.Range(0, deathSounds.Length)];
        audioSource.PlayOneShot(clip);
        yield return new WaitForSeconds(0.5f);
        fade.FadeOut(2f);
        // The reload waits 0.5 seconds plus the length of the death clip; the fade starts after
        // the first wait.
        yield return new WaitForSeconds(clip.length);
        DefaultHealth();
        int buildIndex = SceneManager.GetActiveScene().buildIndex;
        LoadingScreen ls = FindAnyObjectByType<LoadingScreen>();
        ls.hasDied = true;
        ls.StartCoroutine(ls.LoadScene(buildIndex));
    }

    [ContextMenu("DIE")]
    public void DieTest()
    {
        StartCoroutine(Death());
    }

    public void StartRegeneration(float hpToRegen)
    {
        // Caps the gain so the target never passes maxHealth: health 90, hpToRegen 20 and
        // maxHealth 100 trim the gain to 10.
        if(health + hpToRegen >= maxHealth) 
            hpToRegen -= health + hpToRegen - maxHealth;
        // hpToRegen_global is a target health, not an amount: a zero target starts at health plus
        // the gain, later calls add their gain to it, and the result is clamped to 0..maxHealth.
        if(hpToRegen_global == 0)
            hpToRegen_global = health + hpToRegen;
        else
            hpToRegen_global += hpToRegen;
        hpToRegen_global = Mathf.Clamp(hpToRegen_global, 0, maxHealth);
        // The target value is what the new coroutine receives as its hpToRegen.
        regenMethods.Add(StartCoroutine(Regeneration(hpToRegen_global)));
    }
    public IEnumerator Regeneration(float hpToRegen)
    {
        // Reaching the target ends regeneration and clears the shared state.
        if(health >= hpToRegen_global)
        {
            hpToRegen_global = 0;
            regenMethods.Clear();
            yield break;
        }
        if(hpToRegen > 0)
        {
            // Each step adds the frame delta times regenSpeed, so 0.02 and 2 give 0.04 per step,
            // then waits regenCoolDown before starting the next step as a new coroutine.
            float currentRegen = Time.deltaTime * regenSpeed;
            hpToRegen -= currentRegen;
            health += currentRegen;
            yield return new WaitForSeconds(regenCoolDown);
            StartCoroutine(Regeneration(hpToRegen));
        }
    }
    void LowHealth()
    {
        if(!volume) volume = FindAnyObjectByType<Volume>();
        if(!filmGrain) volume.profile.TryGet<FilmGrain>(out filmGrain);
        if(!vignette) volume.profile.TryGet<Vignette>(out vignette);
        // effect grows as health falls: with lowHp 30 and health 15 it is (37.5 - 15) / 30 = 0.75,
        // giving grain 0.75, a red vignette of 0.5 and heart speed 2.25; just under lowHp it is
        // about 0.25.
        effect = ((lowHp*1.25f) - health) / lowHp;
        filmGrain.intensity.value = effect;
        vignette.color.value = new Color(effect/1.5f, 0, 0, 1f);
        // Vignette intensity changes only when effect exceeds 0.5; otherwise it keeps its last
        // value.
        if(effect/2 > 0.25f) vignette.intensity.value = effect/1.5f;
        animator_heart.speed = Mathf.Clamp(effect*3, 1f, 4f);
    }

    void DefaultHealth()
    {
        if(!volume) volume = FindAnyObjectByType<Volume>();
        if(!filmGrain) volume.profile.TryGet<FilmGrain>(out filmGrain);
        if(!vignette) volume.profile.TryGet<Vignette>(out vignette);
        vignette.color.value = Color.black;
        vignette.intensity.value = 0.125f;
        filmGrain.intensity.value = 0;
        animator_heart.speed = 1;
        
    }
    public IEnumerator HeartBeatFirst()
    {
        if(!volume) volume = FindAnyObjectByType<Volume>();
        if(!lensDistortion) volume.profile.TryGet<LensDistortion>(out lensDistortion);
        // Volume and lens pulse scale with the last effect computed in LowHealth: effect 0.75
        // gives volume 0.5 and distortion 0.1875 for 0.1 seconds.
        audioSource.volume = effect/1.5f;
        lensDistortion.intensity.value = effect/4;
        audioSource.PlayOneShot(heartbeat_first);
        yield return new WaitForSeconds(0.1f);
        lensDistortion.intensity.value = 0;
        yield return new WaitForSeconds(0.1f);
    }

    public IEnumerator HeartBeatSecond()
    {
        if(!volume) volume = FindAnyObjectByType<Volume>();
        if(!lensDistortion) volume.profile.TryGet<LensDistortion>(out lensDistortion);
        audioSource.volume = effect/1.5f;
        lensDistortion.intensity.value = effect/4;
        audioSource.PlayOneShot(heartbeat_second);
        yield return new WaitForSeconds(0.1f);
        lensDistortion.intensity.value = 0;
    }

    private void SliderValue()
    {
        // Lerps by sliderSpeed each frame: with sliderSpeed 0.1 the bar closes a tenth of the
        // remaining gap per frame.
        slider.localScale = new Vector2(1, Mathf.Lerp(slider.localScale.y, health/maxHealth, sliderSpeed));
    }
}
