/*
 * Base for every weapon: Start caches scene objects. Each frame, unless a bench is open, the
 * weapon aims at the gameplay cursor while Fire2 is held or returns to rest, and then the shot
 * cooldown advances. Aiming rotates the weapon toward the cursor and, outside narrative sequences,
 * leads the camera toward it within a clamped distance. Subclasses override Fire and Aim and read
 * statFactors, which ModifyWeapon scales down per bench upgrade.
 */
using System.Collections.Generic;
using UnityEngine;

public class Weapon : MonoBehaviour
{
    [Header("Fire")]
    public float damage;
    public float cd_shoot;
    public float aimSpeed;
    public int ammo;
    public int capacity;
    public bool isReloading;
    public bool isAim;
    public bool isHolstering;
    public bool canFire = true;
    protected float timer;

    [Header("Aim")]
    public float defaultMaxAimDistance;
    public float maxAimDistance;
    public float defaultAimDistanceFactor;
    public float aimDistanceFactor;



    /// <summary>
    /// Per-stat multipliers are created in each subclass's Start. A value of 1 means no upgrade,
    /// and subclasses turn smaller values into stronger stats.
    /// </summary>
    [Header("Modify")]
    protected Dictionary<BenchElement.KindOfStat, float> statFactors;

    [Header("Audio")]
    public AudioClip[] audioClips_fire;
    public AudioClip audioClip_holster;
    protected AudioSource audioSource;

    [Header("Info")]
    public bool twoHanded;
    public enum TypeOfWeapon
    {
        main,
        side,
        melee
    }

    public Sprite iconInHud;
    [Header("HUD")]
    private WeaponHUD weaponHUD;
    protected Cursor_GamePlay cursor;

    [Header("Type of Weapon")]
    public TypeOfWeapon typeOfWeapon;

    [Header("Other")]
    public GameObject weaponInScene;
    public PlayerStats playerStats;
    protected Camera cam;
    protected MainCam mainCam;
    protected Transform player;
    protected Animator anim;
    protected NarrativeTutorial narrativeTutorial;

    protected virtual void Start()
    {
        
        player = FindAnyObjectByType<Controller>().transform;

        cam = FindAnyObjectByType<Camera>();
        mainCam = cam.GetComponent<MainCam>();
        
        cursor = FindAnyObjectByType<Cursor_GamePlay>();
        anim = GetComponent<Animator>();

        audioSource = GetComponent<AudioSource>();

        narrativeTutorial = FindAnyObjectByType<NarrativeTutorial>();

        // The cooldown starts full, so nothing waits at spawn.
        timer = cd_shoot;
    }

    protected virtual void Update()
    {
        // Aiming and resting are skipped while a BenchManager exists and is open; the timer still
        // runs.
        if (!FindAnyObjectByType<BenchManager>() || !FindAnyObjectByType<BenchManager>().isOpened)
        {
            if (Input.GetButton("Fire2") && !isHolstering)
            {
                Aim();
            }
            else
            {
                DefaultPos();
            }
        }
        

        Timer();


    }

    public virtual void Aim()
    {
        if (!cursor)
        {
            cursor = FindAnyObjectByType<Cursor_GamePlay>();
        }

        Vector3 positionXY = transform.position;
        Vector3 diff = cursor.transform.position - positionXY;

        anim.SetBool("isAim", true);
        isAim = true;

        float angle = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;

        // When the player's x scale is negative, 180° is added to the angle; at exactly zero the
        // rotation is left as it was.
        if (player.localScale.x > 0)
            transform.rotation = Quaternion.Euler(0, 0, angle);
        else if (player.localScale.x < 0)
            transform.rotation = Quaternion.Euler(0, 0, angle + 180);

        if(!narrativeTutorial.inNarrative)
        {
            mainCam.isFollowingPlayer = false;
            mainCam.speed = mainCam.aimSpeed;
            Vector2 playerPos = player.transform.position + Vector3.up*0.5f;
            Vector2 cursorOffset = (Vector2)cursor.transform.position - playerPos;

            // Example: the cursor is 6 units right of a point half a unit above the player, with
            // aimDistanceFactor 2 and maxAimDistance 2. The offset becomes 3, is clamped to 2, and
            // the camera targets 2 units right of that point.
            cursorOffset /= aimDistanceFactor;

            cursorOffset = Vector2.ClampMagnitude(cursorOffset, maxAimDistance);

            mainCam.target = playerPos + cursorOffset;
        }

        cursor.FadeIn();
    }
    protected void DefaultPos()
    {

        transform.rotation = Quaternion.identity;
        anim.SetBool("isAim", false);
        isAim = false;
        player.GetComponent<Animator>().SetBool("isAim", false);


        // During narrative sequences the camera is left to whichever script is steering it.
        if(!narrativeTutorial.inNarrative)
        {
            mainCam.isFollowingPlayer = true;
            mainCam.speed = mainCam.defaultSpeed;
        }


        if (!cursor)
        {
            cursor = FindAnyObjectByType<Cursor_GamePlay>();
        }
        cursor.FadeOut();
    }

    public virtual void Fire()
    { }

    protected void Timer()
    {
        // Counts up until reaching cd_shoot and then stops.
        if (timer < cd_shoot)
        {
            timer += Time.deltaTime;
        }
    }

    public void ModifyWeapon(BenchElement benchElement)
    {
        // kindsOfStat and amounts are read in parallel, so amounts needs at least as many entries,
        // and every listed stat must already be a key in statFactors.
        for(int i=0; i< benchElement.kindsOfStat.Length; i++)
        {
            BenchElement.KindOfStat stat = benchElement.kindsOfStat[i];
            float amount = benchElement.amounts[i];

            // Percentages compound: 20 gives 1 × 0.8 = 0.8, and a second 20 gives 0.64.
            statFactors[stat] *= 1-amount/100;
            print(statFactors[stat]);
        }
    }
}
