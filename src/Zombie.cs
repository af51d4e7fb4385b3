/*
 * Holds one zombie's stats and sound effects and the actions its animator states use. Start fills
 * any stat left at zero with a random value from its range, Update recomputes the health ratio,
 * depth sorting and speed factor, and OnHit drives the animator's hit and death triggers. The
 * state behaviours read these fields, write distance for Attack and call SpotPlayer.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

public class Zombie : MonoBehaviour, IDamageable {
    [Header("RealCharacteristics")]
    public float baseHp;
    public float hp;
    public float damage_factor;
    public float baseSpeed_factor;
    public float speed_factor;

    [Header("Min/Max Characteristics")]
    public float minHp;
    public float maxHp;
    public float minDamage_factor;
    public float maxDamage_factor;
    public float minDamage;
    public float maxDamage;
    public float minSpeed_factor;
    public float maxSpeed_factor;

    [Header("Characteristics")]
    public float timeToLoseTarget;
    public float distanceToLoseTarget;
    public float distanceToSpotTarget;
    public float attackDistance;
    public float baseAnimSpeed;
    public float baseAttackSpeed;
    public float damagedFactor;
    public float maxAttackSpeed;
    public float maxAnimSpeed;

    [Header("Audio")]
    public AudioSource audioSource;
    public AudioClip[] audioClips_spot;
    public AudioClip[] audioClips_hit;
    public AudioClip[] audioClips_idle;
    public float minIdleSound;
    public float maxIdleSound;
    public float minPitch;
    public float maxPitch;

    [Header("Other")]
    public bool isTutorial;
    public float timeToDestroy;
    public float distance;
    bool onHit;

    NavMeshAgent agent;
    SpriteRenderer sr;
    Animator anim;
    public bool canAttack = true;

    void Start() {
        sr = GetComponent<SpriteRenderer>();
        // The NavMeshAgent lives on the parent, whose position also drives sorting.
        agent = transform.parent.GetComponent<NavMeshAgent>();
        anim = GetComponent<Animator>();
        audioSource = GetComponent<AudioSource>();

        // A nonzero value set beforehand is kept; only zero triggers a random roll.
        if (baseSpeed_factor == 0) {
            baseSpeed_factor = Random.Range(minSpeed_factor, maxSpeed_factor);
        }
        speed_factor = baseSpeed_factor;

        if (damage_factor == 0) {
            damage_factor = Random.Range(minDamage_factor, maxDamage_factor);
        }

        if (baseHp == 0) {
            baseHp = Random.Range(minHp, maxHp);
        }
        hp = baseHp;

        anim.speed = baseAnimSpeed;

        StartCoroutine(IdleSound());
    }

    void Update() {
        // 1 at full health, 0.5 at half; the walk and attack states divide by it to speed up
        // wounded zombies.
        damagedFactor = hp / baseHp;
        // Lower on screen draws in front: at y = 2.35 the order is -235, at y = -1 it is 100.
        sr.sortingOrder = Mathf.RoundToInt(-transform.parent.position.y * 100);
        // With base 1.2 and damage factor 0.8 this gives 1.5, then is clamped between
        // minSpeed_factor and one and a half times maxSpeed_factor.
        speed_factor = Mathf.Clamp(baseSpeed_factor / damage_factor, minSpeed_factor, maxSpeed_factor * 1.5f);
    }

    public void OnHit(float damage) {
        hp -= damage;
        if (!anim.GetBool("isWalk"))
            SpotPlayer();
        StartCoroutine(VisualHit());
        // Death needs hp below zero; landing exactly on zero plays the hit animation.
        if (hp < 0) {
            // Stops the walk and attack states from firing isAttack again.
            canAttack = false;
            anim.SetTrigger("isDead");
            
        }
        else {
            anim.SetTrigger("isHit");
        }
        onHit = true;
    }

    public void SpotPlayer() {
        // Fetches the Animator here too, so the call works even before Start has assigned it.
        if (!anim)
            anim = GetComponent<Animator>();
        anim.SetBool("isWalk", true);
        audioSource.pitch = Random.Range(minPitch, maxPitch);
        AudioClip clip = audioClips_spot[Random.Range(0, audioClips_spot.Length)];
        audioSource.PlayOneShot(clip);
    }

    IEnumerator VisualHit() {
        sr.color = Color.red;
        yield return new WaitForSeconds(0.2f);
        sr.color = Color.white;
    }

    IEnumerator IdleSound() {
        yield return new WaitForSeconds(Random.Range(minIdleSound, maxIdleSound));
        // Retries after another random wait only while the source is busy; once an idle clip
        // plays, or hp is no longer above zero, the coroutine ends.
        if (!audioSource.isPlaying && hp > 0) {
            audioSource.pitch = Random.Range(minPitch, maxPitch);
            audioSource.PlayOneShot(audioClips_idle[Random.Range(0, audioClips_idle.Length)]);
        }
        else if (hp > 0) {
            StartCoroutine(IdleSound());
        }
    }

    public void SetSpeed(float speed) {
        // The given speed is scaled by this zombie's factor, e.g. 2 × 1.5 gives 3.
        agent.speed = speed_factor * speed;
    }

    public void Attack() {
        // distance is written by the walk and attack states, so this uses the last measured gap to
        // the player.
        if (distance < attackDistance) {
            // With damage 10 to 20 and damage factor 1.2 this deals 12 to 24, to the first Health
            // found in the scene.
            float damage = Random.Range(minDamage, maxDamage) * damage_factor;
            FindAnyObjectByType<Health>().OnHit(damage);
        }
    }

    public void FadeBeforeDestroy() {
        // DOTween fades the sprite's alpha to zero over two seconds.
        GetComponent<SpriteRenderer>().DOFade(0f, 2f);
    }
}
