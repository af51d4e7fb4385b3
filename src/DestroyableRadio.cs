/*
 * A breakable radio that on a hit stops its sound and its looping, plays a break clip, greys its
 * sprite and bursts particles, then removes only this component.
 */
using UnityEngine;

public class DestroyableRadio : MonoBehaviour, IDestroyable {
    public AudioClip audioClip_destroy;
    public void OnDestroyObject(float damage, Weapon weapon) {
        AudioSource source = GetComponent<AudioSource>();
        source.Stop();
        source.volume = 1;
        source.pitch = 1.15f;
        source.PlayOneShot(audioClip_destroy);
        source.loop = false;
        GetComponent<SpriteRenderer>().color = new Color(0.75f, 0.75f, 0.75f, 1f);
        GetComponent<ParticleSystem>().Emit(Random.Range(15, 25));
        Destroy(this);
    }
}
