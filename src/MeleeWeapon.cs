/*
 * Melee weapon driven by animation: Fire triggers the swing animation. Between OnStartHit and
 * OnStopHit, every overlapping trigger collider is damaged or broken at most once per swing, with
 * camera shake. Its upgrade factors cover only fire rate, damage and aim speed, and its aim
 * distance is reset to the defaults every frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class MeleeWeapon : Weapon
{
    [Header("Fire")]
    public float rangeOfAttack = 1;
    public float baseAttackSpeed=1;
    public float baseAimSpeed=1;


    public float onHitShakeDuration=0.1f;
    public float onHitShakeSpeed = 1;
    public float onAttackShakeDuration = 0.1f;
    public float onAttackShakeSpeed = 5f;

    protected List<IDamageable> damageables = new List<IDamageable>();
    protected List<IDestroyable> destroyables = new List<IDestroyable>();

    [Header("Audio")]
    public float minPitch_hit;
    public float maxPitch_hit;

    [Header("Other")]
    public Transform raySpawner;
    public LayerMask layerMask;
    protected Ray2D ray;
    protected RaycastHit2D hit;
    public bool isAttack;
    protected bool onHit;
    protected override void Start()
    {
        base.Start();

        statFactors = new Dictionary<BenchElement.KindOfStat, float>() {
            { BenchElement.KindOfStat.fireRate, 1 },
                { BenchElement.KindOfStat.damage, 1 },
                { BenchElement.KindOfStat.aimSpeed, 1 },

            };
    }
    protected override void Update()
    {
        base.Update();

        if (Input.GetButtonDown("Fire1") && canFire)
        {
            Fire();
        }

        maxAimDistance = defaultMaxAimDistance;
        aimDistanceFactor = defaultAimDistanceFactor;

        // While attacking, animation speed follows the fire rate factor; otherwise it follows the
        // aim speed factor. A factor of 0.5 doubles the speed.
        if (isAttack)
        {
            anim.speed = baseAttackSpeed / statFactors[BenchElement.KindOfStat.fireRate];
        }
        else
        {
            anim.speed = baseAimSpeed / statFactors[BenchElement.KindOfStat.aimSpeed];
        }
    }

    

    protected virtual void OnTriggerStay2D(Collider2D hit)
    {
        // onHit is true only inside the swing window opened by OnStartHit, so contacts outside it
        // deal nothing.
        if(onHit)
        {
            IDamageable damageable = hit.GetComponent<IDamageable>();
            IDestroyable destroyable = hit.GetComponent<IDestroyable>();


            // The lists make each target count once per swing. A collider carrying both interfaces
            // is treated only as damageable.
            if (damageable != null && !damageables.Contains(damageable))
            {
                damageables.Add(damageable);
                damageable.OnHit(damage/statFactors[BenchElement.KindOfStat.damage]);
                mainCam.ShakeCamera(onHitShakeDuration, 0.2f, 1, 0.001f);
                audioSource.pitch = Random.Range(minPitch_hit, maxPitch_hit);
                audioSource.PlayOneShot(audioClips_fire[0]);

            }
            else if(destroyable != null && !destroyables.Contains(destroyable))
            {
                destroyables.Add(destroyable);
                destroyable.OnDestroyObject(damage/statFactors[BenchElement.KindOfStat.damage], this);
                // The shake speed is onHitShakeSpeed / 1000, so the default of 1 gives 0.001, the
                // same value passed for damageables.
                mainCam.ShakeCamera(onHitShakeDuration, 0.2f, 1, onHitShakeSpeed / 1000);
            }

            
            
        }
    }

    public override void Fire()
    {
        anim.speed = statFactors[BenchElement.KindOfStat.damage];
        anim.SetTrigger("isHit");
    }

    

    public void OnStartHit()
    {
        onHit = true;
    }

    public void OnStopHit()
    {
        onHit = false;
        // Clearing the lists lets the next swing hit the same targets again.
        damageables.Clear();
        destroyables.Clear();
    }

    public override void Aim()
    {
        base.Aim();
    }
}
