/*
 * A breakable light: on a hit while lit it plays a random break clip at a random pitch, bursts 15
 * to 24 particles and turns the Light2D off, while hits on an unlit light do nothing.
 */
using UnityEngine;
using UnityEngine.Rendering.Universal;

public class DestroyableLight : MonoBehaviour, IDestroyable {
    public Light2D light2D;
    public AudioClip[] audioClips_destroy;
    public float minPitch;
    public float maxPitch;

    public void OnDestroyObject(float damage, Weapon weapon) {
        if (light2D.enabled) {
            AudioSource source = GetComponent<AudioSource>();
            source.pitch = Random.Range(minPitch, maxPitch);
            AudioClip clip = audioClips_destroy[Random.Range(0, audioClips_destroy.Length)];
            source.PlayOneShot(clip);
            GetComponent<ParticleSystem>().Emit(Random.Range(15, 25));
            light2D.enabled = false;
        }
    }   
}
