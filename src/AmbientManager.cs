/*
 * Plays occasional ambient sounds on two independent channels, wind and distant noise, each with
 * its own audio source, clip list, cooldown timer and volume range. Every frame CoolDowns checks
 * each channel: once its source is silent and its timer has reached the cooldown, a random roll
 * decides whether PlayAmbient starts a random clip.
 */
using System.Collections.Generic;
using UnityEngine;

public class AmbientManager : MonoBehaviour {

    public List<AudioClip> AMBIENT_WIND;
    public List<AudioClip> AMBIENT_DISTANTNOISE;
    public AudioSource audioSource_wind;
    public AudioSource audioSource_distantNoise;

    public float timer_wind;
    public float timer_distantNoise;
    public float cd_wind;
    public float cd_distantNoise;
    public float windChance;
    public float noiceChance;

    public float minWindVolume;
    public float maxWindVolume;
    public float minNoiceVolume;
    public float maxNoiceVolume;

    void Start() {
    }

    void Update() {
        CoolDowns();
    }

    /// <summary>
    /// Needs at least one clip, because the integer Range excludes its upper bound and picks an
    /// index from 0 to Count - 1.
    /// </summary>
    private void PlayAmbient(List<AudioClip> audioClips, AudioSource audioSource, float minVol, float maxVol) {
        int rnd = Random.Range(0, audioClips.Count);
        audioSource.clip = audioClips[rnd];
        audioSource.volume = Random.Range(minVol, maxVol);
        audioSource.Play();
    }

    private void CoolDowns() {
        if (!audioSource_wind.isPlaying && timer_wind >= cd_wind) {
            // Range(0, 100) yields 0 to 99, so this passes one time in ten; with a 5-second
            // cooldown a clip starts roughly every 50 seconds of silence.
            if (Random.Range(0, 100) < 10) {
                PlayAmbient(AMBIENT_WIND, audioSource_wind, minWindVolume, maxWindVolume);
            }
            // Reset whether or not the roll succeeded, so a failed roll waits a full cooldown
            // before the next try.
            timer_wind = 0;
        }
        else {
            timer_wind += Time.deltaTime;
        }
        if (!audioSource_distantNoise.isPlaying && timer_distantNoise >= cd_distantNoise) {
            if (Random.Range(0, 100) < 10) {
                PlayAmbient(AMBIENT_DISTANTNOISE, audioSource_distantNoise, minNoiceVolume, maxNoiceVolume);
            }
            timer_distantNoise = 0;
        }
        else {
            timer_distantNoise += Time.deltaTime;
        }
    }
}
