/*
 * Shared behaviour for guns: it reads the fire and reload buttons each frame, spawns a Bullet with
 * random spread and upgraded damage, and plays fire or empty sounds. Timing is left to two
 * coroutines, CockTimer after every trigger pull and ReloadSound for reloading, which the
 * subclasses shown override and use to set isReloading, blocking further input. The upgrade
 * factors in statFactors are turned into animation speed, aim distance, damage and spread here.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering.Universal;

public class FirearmWeapon : Weapon
{
    [Header("Fire")]
    public float bulletSpeed;
    public float weaponSpreadAngles;
    public float baseFireRate;

    [Header("Reload")]
    protected TextMeshProUGUI ammoText;
    protected Inventory inv;

    [Header("Modify")]
    public float fireRateFactor;

    [Header("Audio")]
    public float fireSoundPitch = 1;
    public AudioClip[] audioClips_reload;

    [Header("Other")]
    public Transform spawner;
    public GameObject bulletPrefab;
    public Light2D flash;
    protected override void Start()
    {
        inv = FindAnyObjectByType<Inventory>();
        ammoText = GameObject.FindWithTag("AmmoCount").GetComponent<TextMeshProUGUI>();

        ammo = capacity;

        // A factor of 1 means unmodified; Weapon.ModifyWeapon scales the factors down per upgrade.
        statFactors = new Dictionary<BenchElement.KindOfStat, float>() {
            { BenchElement.KindOfStat.fireRate, 1 },
                { BenchElement.KindOfStat.damage, 1 },
                { BenchElement.KindOfStat.aimSpeed, 1 },
                { BenchElement.KindOfStat.spread, 1 },
                { BenchElement.KindOfStat.aimDistance, 1 },

            };


        base.Start();
    }

    protected override void Update()
    {
        base.Update();

        if (Input.GetButtonDown("Fire1") && canFire && !isReloading)
        {
            Fire();
        }
        // Holding the button repeats Reload each time the previous coroutine clears isReloading,
        // so in subclasses that add one round per reload, holding loads round after round.
        if (Input.GetButton("Reload") && !isReloading)
        {
            Reload();
        }

        // A factor below 1 raises these stats: with an aimSpeed factor of 0.8 the animation speed
        // is aimSpeed / 0.8. The aim distance factor both lengthens the camera's reach and shrinks
        // the divisor that Weapon.Aim applies to the cursor offset.
        anim.speed = aimSpeed / statFactors[BenchElement.KindOfStat.aimSpeed];

        maxAimDistance = defaultMaxAimDistance / statFactors[BenchElement.KindOfStat.aimDistance];
        aimDistanceFactor = defaultAimDistanceFactor * statFactors[BenchElement.KindOfStat.aimDistance];
    }

    public override void Fire()
    {
        if (ammo > 0)
        {
            Bullet bullet = Instantiate(bulletPrefab, spawner.transform.position, spawner.transform.rotation).GetComponent<Bullet>();

            // Damage is divided by its factor, so 50 / 0.8 = 62.5. The player's horizontal scale
            // divided by 1.3 sets the bullet's direction, so a scale of -1.3 gives -1.
            bullet.SetChars(damage / statFactors[BenchElement.KindOfStat.damage], bulletSpeed, player.localScale.x / 1.3f, this);

            Transform bulletTransform = bullet.transform;

            // The random angle lies within ±weaponSpreadAngles degrees and is scaled by the spread
            // factor, so a factor of 0.5 halves the cone.
            float randZ = bulletTransform.rotation.eulerAngles.z + Random.Range(-weaponSpreadAngles, weaponSpreadAngles) * statFactors[BenchElement.KindOfStat.spread];

            bulletTransform.rotation = Quaternion.Euler(0, 0, randZ);

            audioSource.volume = 0.75f;
            audioSource.pitch = fireSoundPitch;
            audioSource.PlayOneShot(audioClips_fire[0]);

            ammo--;
            StartCoroutine(FlashTimer());

            StartCoroutine(CockTimer());
        }
        else if(!isReloading && ammo == 0)
        {
            // With an empty magazine, a quieter and lower click from clip 1 plays, and CockTimer
            // still runs, so subclass lockouts follow dry fire too.
            audioSource.volume = 0.3f;
            audioSource.pitch = 0.7f;
            audioSource.PlayOneShot(audioClips_fire[1]);

            StartCoroutine(CockTimer());
        }
    }

    /// <summary>
    /// The base version only waits a frame; subclasses override it to set the delay after each
    /// trigger pull.
    /// </summary>
    public virtual IEnumerator CockTimer()
    { yield return new WaitForEndOfFrame(); }

    protected IEnumerator FlashTimer()
    {
        flash.intensity = 1;
        yield return new WaitForSeconds(0.05f);
        flash.intensity = 0;
    }

    public virtual void Reload()
    {
        // A reload is only started when the magazine isn't full and reserve ammo remains. An empty
        // reserve with a non-full magazine shows NoAmmo instead, once per press.
        if(!isReloading && ammo<capacity && inv.ammo_amount>0)
        {
            StartCoroutine(ReloadSound());
        }
        else if(inv.ammo_amount <= 0 && ammo<capacity && Input.GetButtonDown("Reload"))
        {
            StartCoroutine(inv.NoAmmo());
        }
    }

    /// <summary>
    /// The base version only waits a frame; the subclasses shown override it to add a round while
    /// holding isReloading.
    /// </summary>
    public virtual IEnumerator ReloadSound()
    { yield return new WaitForEndOfFrame(); }
}
