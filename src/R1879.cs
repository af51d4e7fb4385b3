/*
 * Gun with its own reload and post-shot timing. A reload loads one round per call through a
 * four-sound sequence, and after each trigger pull CockTimer holds isReloading so FirearmWeapon
 * blocks firing and reloading until it ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class R1879 : FirearmWeapon
{
    public override IEnumerator ReloadSound()
    {
        isReloading = true;
        audioSource.pitch = 1;
        yield return new WaitForSeconds(0.1f);
        audioSource.volume = 0.3f;
        audioSource.PlayOneShot(audioClips_reload[0]);

        yield return new WaitForSeconds(0.2f);
        audioSource.volume = 0.3f;
        audioSource.PlayOneShot(audioClips_reload[1]);
        yield return new WaitForSeconds(0.4f);
        audioSource.volume = 0.4f;
        audioSource.PlayOneShot(audioClips_reload[2]);

        // The round is added 0.7 s in, after the third sound, while isReloading stays set until
        // 1.3 s.
        ammo++;
        inv.ammo_amount--;

        yield return new WaitForSeconds(0.4f);
        audioSource.volume = 0.3f;
        audioSource.pitch = 1.5f;
        audioSource.PlayOneShot(audioClips_reload[3]);

        yield return new WaitForSeconds(0.2f);
        isReloading = false;
    }

    public override IEnumerator CockTimer()
    {
        isReloading = true;

        // The lockout lasts 0.7 × baseFireRate × fireRate factor. With values of 1 and 0.8 that is
        // 0.56 s, and the pitch is 1 / 0.8 = 1.25.
        yield return new WaitForSeconds(0.3f*baseFireRate * statFactors[BenchElement.KindOfStat.fireRate]);
        
        audioSource.volume = 0.25f;
        audioSource.pitch = 1f/baseFireRate / statFactors[BenchElement.KindOfStat.fireRate];
        audioSource.PlayOneShot(audioClips_fire[2]);
        yield return new WaitForSeconds(0.4f*baseFireRate * statFactors[BenchElement.KindOfStat.fireRate]);

        isReloading = false;
    }
}
