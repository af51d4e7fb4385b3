/*
 * Scripted scare started by StartSpawn: it disables movement, inventory, health and the given
 * weapon, wakes a zombie and sends it toward the player, and triggers a door. It raises vignette
 * and lens distortion on the scene Volume and later eases them back. The camera then looks at the
 * zombie, control returns, and two subtitles follow, the second 20 s later. The fades step once
 * per frame by restarting themselves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

public class Trigger_revolver : MonoBehaviour
{
    public GameObject zombie;
    public AudioClip howl;
    public AudioClip surprise;
    public Door door;

    private MainCam mainCam;
    protected Volume volume;
    protected Vignette vignette;
    protected LensDistortion lensDistortion;
    protected FilmGrain filmGrain;
    protected NarrativeTutorial narrativeTutorial;

    public float speed_fadeIn;
    public float speed_fadeOut;
    public float speed_fadeIn_lens;
    public float speed_fadeOut_lens;
    void Start()
    {
        
    }

    public void StartSpawn(Weapon r1879)
    {
        StartCoroutine(ZombieSpawn(r1879));
    }

    private IEnumerator ZombieSpawn(Weapon r1879)
    {
        // Everything disabled here is re-enabled near the end, and inNarrative keeps Weapon from
        // steering the camera in between.
        Controller controller = FindAnyObjectByType<Controller>();
        controller.FullStop();
        controller.enabled = false;

        Inventory inventory = FindAnyObjectByType<Inventory>();
        inventory.enabled = false;

        Health health = FindAnyObjectByType<Health>();
        health.enabled = false;

        mainCam = FindAnyObjectByType<MainCam>();

        r1879.enabled = false;
        


        zombie.SetActive(true);
        zombie.transform.GetChild(0).GetComponent<Zombie>().SpotPlayer();
        door.OnInteract();

        narrativeTutorial = FindAnyObjectByType<NarrativeTutorial>();
        narrativeTutorial.inNarrative = true;

        yield return new WaitForSeconds(0.1f);
        GetComponent<AudioSource>().PlayOneShot(surprise);

        // The destination is the player's position at this moment and is not updated here.
        zombie.GetComponent<NavMeshAgent>().destination = FindAnyObjectByType<Controller>().transform.position;

        volume = FindAnyObjectByType<Volume>();

        // Each of these overrides must exist in the profile for the fades below to have something
        // to change.
        volume.profile.TryGet(out vignette);

        volume.profile.TryGet(out lensDistortion);

        volume.profile.TryGet(out filmGrain);

        StartCoroutine(VignetteFadeIn(0.7f, speed_fadeIn));

        StartCoroutine(LensFadeIn(0.3f, speed_fadeIn_lens));

        // Waits for the howl clip's length minus one second, 3 s for a 4 s clip, before easing the
        // effects back to 0.25 and 0.
        yield return new WaitForSeconds(howl.length - 1);

        StartCoroutine(VignetteFadeOut(0.25f, speed_fadeOut));
        StartCoroutine(LensFadeOut(0, speed_fadeOut_lens));


        yield return new WaitForSeconds(0.5f);

        mainCam.isFollowingPlayer = false;
        mainCam.target = zombie.transform.position;

        yield return new WaitForSeconds(2);

        // Control returns about the howl length plus 1.6 s after StartSpawn, so 5.6 s for a 4 s
        // clip.
        NarrativeTutorial tutorial = FindAnyObjectByType<NarrativeTutorial>();
        StartCoroutine(tutorial.SubtitlesShow("aimfire", 5f));


        mainCam.isFollowingPlayer = true;
        controller.enabled = true;
        inventory.enabled = true;
        r1879.enabled = true;
        health.enabled = true;

        narrativeTutorial.inNarrative = false;

        // The reload hint depends on this coroutine surviving the 20 s wait, so it shows only if
        // this object stays active.
        yield return new WaitForSeconds(20);

        StartCoroutine(tutorial.SubtitlesShow("reload", 10f));
    }

    private IEnumerator VignetteFadeIn(float intensity, float speed)
    {
        // Each step adds deltaTime × speed and starts a fresh copy until the target is reached, so
        // the value can overshoot by one step. At a speed of 1.4, going from 0 to 0.7 takes about
        // 0.5 s.
        vignette.intensity.value += Time.deltaTime * speed;

        yield return new WaitForEndOfFrame();

        if(vignette.intensity.value < intensity)
            StartCoroutine(VignetteFadeIn(intensity, speed));
    }

    private IEnumerator VignetteFadeOut(float intensity, float speed)
    {
        // The fade-outs subtract per frame until the value is at or below the target; the lens
        // pair works the same way.
        vignette.intensity.value -= Time.deltaTime * speed;

        yield return new WaitForEndOfFrame();

        if(vignette.intensity.value > intensity)
            StartCoroutine(VignetteFadeOut( intensity, speed));
    }

    private IEnumerator LensFadeIn(float intensity, float speed)
    {
        lensDistortion.intensity.value += Time.deltaTime * speed;

        yield return new WaitForEndOfFrame();

        if (lensDistortion.intensity.value < intensity)
            StartCoroutine(LensFadeIn(intensity, speed));
    }

    private IEnumerator LensFadeOut(float intensity, float speed)
    {
        lensDistortion.intensity.value -= Time.deltaTime * speed;

        yield return new WaitForEndOfFrame();

        if (lensDistortion.intensity.value > intensity)
            StartCoroutine(LensFadeOut(intensity, speed));
    }
}
