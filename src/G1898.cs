/*
 * Gun whose shots are followed by a timed cycling sequence and whose reload loads one round per
 * call. Both coroutines hold isReloading true for their whole run, which FirearmWeapon reads to
 * block firing and reloading.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class G1898 : FirearmWeapon
{
    public AudioSource audioSource_cycle;

    public override void Aim()
    {
        base.Aim();

        // Also sets the player's Animator to aiming; Weapon.DefaultPos clears it again.
        player.GetComponent<Animator>().SetBool("isAim", true);
    }

    public override IEnumerator ReloadSound()
    {
        isReloading = true;
        yield return new WaitForSeconds(0.2f);

        audioSource.volume = 0.3f;
        audioSource.pitch = 1;
        audioSource.PlayOneShot(audioClips_reload[0]);

        yield return new WaitForSeconds(0.75f);

        // One round moves from the inventory reserve into the magazine 0.95 s after the call.
        ammo++;
        inv.ammo_amount--;
        isReloading = false;
    }

    public override IEnumerator CockTimer()
    {
        isReloading = true;

        // Each wait scales with baseFireRate × fireRate factor. With both at 1, input is blocked
        // for 0.5 + 0.6 + 0.2 + 0.2 = 1.5 s, and the cycle pitch of 1.2 / (baseFireRate × factor)
        // rises as the cycle shortens.
        yield return new WaitForSeconds(0.5f * baseFireRate * statFactors[BenchElement.KindOfStat.fireRate]);
        audioSource_cycle.pitch = 1.2f / baseFireRate / statFactors[BenchElement.KindOfStat.fireRate];
        audioSource_cycle.PlayOneShot(audioClips_fire[2]);

        yield return new WaitForSeconds(0.6f * baseFireRate * statFactors[BenchElement.KindOfStat.fireRate]);

        // The last sound plays only if a round remains.
        if(ammo > 0)
        {
            audioSource.volume = 0.6f;
            audioSource.pitch = Random.Range(0.75f, 1);
            audioSource.PlayOneShot(audioClips_fire[3]);
        }

        yield return new WaitForSeconds(0.2f * baseFireRate * statFactors[BenchElement.KindOfStat.fireRate]);
        yield return new WaitForSeconds(0.2f);
        isReloading = false;
    }
}
