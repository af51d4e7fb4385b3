/*
 * Animator state behaviours that drive a zombie's navigation and sound as its animator moves
 * between idle, walk, attack, hit and death. On entering a state each looks up the Zombie on the
 * animated object and the NavMeshAgent on its parent. Idle watches for the player, walk chases and
 * may give up, attack stops the agent and retriggers while the player stays close, hit freezes
 * movement, and death disables the zombie and removes it later. They share state only through the
 * Zombie's fields, such as distance, canAttack and hp.
 */
using UnityEngine;
using UnityEngine.AI;

public class Zombie_attack : StateMachineBehaviour {
    Zombie zombieScript;
    NavMeshAgent agent;
    Transform player;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        agent = animator.transform.parent.GetComponent<NavMeshAgent>();
        zombieScript = animator.GetComponent<Zombie>();
        player = FindAnyObjectByType<Controller>().transform;

        // Attack speed rises as health falls: base 1 at half health gives 2, capped at
        // maxAttackSpeed; at zero hp the division gives infinity and the clamp returns the cap,
        // while negative hp drops it to the base.
        animator.speed = Mathf.Clamp(zombieScript.baseAttackSpeed / zombieScript.damagedFactor, 
                                     zombieScript.baseAttackSpeed, zombieScript.maxAttackSpeed);
        agent.speed = 0;
        agent.velocity = Vector2.zero;
        // The agent stays off for the whole attack and is turned back on in OnStateExit.
        agent.enabled = false;
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        // Stored on the zombie so Attack can check range.
        zombieScript.distance = Vector2.Distance(player.position, animator.transform.position);
        if (zombieScript.distance < zombieScript.attackDistance && zombieScript.canAttack && zombieScript.hp > 0) {
            // Repeats while the player stays in range, the zombie can attack and it is alive.
            animator.SetTrigger("isAttack");
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        agent = animator.transform.parent.GetComponent<NavMeshAgent>();
        zombieScript = animator.GetComponent<Zombie>();
        animator.speed = zombieScript.baseAnimSpeed;
        // Restores movement at the zombie's current speed factor.
        agent.speed = zombieScript.speed_factor;
        agent.enabled = true;
    }
}

public class Zombie_death : StateMachineBehaviour {
    Zombie zombieScript;
    NavMeshAgent agent;
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        agent = animator.transform.parent.GetComponent<NavMeshAgent>();
        zombieScript = animator.GetComponent<Zombie>();
        agent.speed = 0;
        agent.velocity = Vector2.zero;
        agent.enabled = false;

        // The corpse no longer collides once this collider is off.
        animator.GetComponent<Collider2D>().enabled = false;
        animator.speed = zombieScript.baseAnimSpeed;
        // A StateMachineBehaviour cannot run coroutines, so the Zombie component runs this one.
        zombieScript.StartCoroutine(ToDestroy(animator.transform.parent.gameObject));

        zombieScript.audioSource.Stop();
        zombieScript.audioSource.pitch = Random.Range(zombieScript.minPitch, zombieScript.maxPitch);
        AudioClip clip = zombieScript.audioClips_hit[Random.Range(0, zombieScript.audioClips_hit.Length)];
        zombieScript.audioSource.PlayOneShot(clip);
    }

    /// <summary>
    /// With timeToDestroy 10 the fade starts at 10 s and ends at 12 s, and the parent object is
    /// destroyed at 16 s.
    /// </summary>
    System.Collections.IEnumerator ToDestroy(GameObject obj) {
        yield return new WaitForSeconds(zombieScript.timeToDestroy);
        zombieScript.FadeBeforeDestroy();
        yield return new WaitForSeconds(6);
        Destroy(obj);
    }
}

public class Zombie_hit : StateMachineBehaviour {
    NavMeshAgent agent;
    Zombie zombieScript;
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        zombieScript = animator.GetComponent<Zombie>();
        agent = animator.transform.parent.GetComponent<NavMeshAgent>();
        // The agent stays enabled but is held still on entry and on every update of this state.
        agent.speed = 0;
        agent.velocity = Vector2.zero;
        animator.speed = zombieScript.baseAnimSpeed;
        zombieScript.audioSource.Stop();
        zombieScript.audioSource.pitch = Random.Range(zombieScript.minPitch, zombieScript.maxPitch);
        AudioClip clip = zombieScript.audioClips_hit[Random.Range(0, zombieScript.audioClips_hit.Length)];
        zombieScript.audioSource.PlayOneShot(clip);
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        agent.speed = 0;
        agent.velocity = Vector2.zero;
    }
}

public class Zombie_idle : StateMachineBehaviour {
    Transform player;
    NavMeshAgent agent;
    Zombie zombieScript;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        player = GameObject.FindGameObjectWithTag("Player").transform;
        agent = animator.transform.parent.GetComponent<NavMeshAgent>();
        zombieScript = animator.GetComponent<Zombie>();
        animator.speed = zombieScript.baseAnimSpeed;
        // The agent must not rotate the object or reorient its up axis; any rotation already
        // applied is cleared.
        agent.updateRotation = false;
        agent.updateUpAxis = false;
        animator.transform.parent.rotation = Quaternion.identity;
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        // While the player is within spot range this calls SpotPlayer on each update the state
        // stays active, and each call plays a spot clip.
        if (Vector2.Distance(player.position, animator.transform.position) < zombieScript.distanceToSpotTarget)
            zombieScript.SpotPlayer();
    }
}

public class Zombie_walk : StateMachineBehaviour {
    Transform player;
    NavMeshAgent agent;
    SpriteRenderer sr;
    Zombie zombieScript;

    public bool isTutorial;
    public float timeToLoseTarget;
    protected float distance;
    /// <summary>
    /// Out-of-range time adds up across separate stretches of one chase, and is reset when the
    /// zombie gives up.
    /// </summary>
    protected float timer;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        player = GameObject.FindGameObjectWithTag("Player").transform;
        agent = animator.transform.parent.GetComponent<NavMeshAgent>();
        sr = animator.GetComponent<SpriteRenderer>();
        zombieScript = animator.GetComponent<Zombie>();

        agent.updateRotation = false;
        agent.updateUpAxis = false;
        // Walk animation speeds up as health falls, the same way attack speed does, between
        // baseAnimSpeed and maxAnimSpeed.
        animator.speed = Mathf.Clamp(zombieScript.baseAnimSpeed / zombieScript.damagedFactor, 
                                     zombieScript.baseAnimSpeed, zombieScript.maxAnimSpeed);
        // Tutorial zombies never lose their target.
        isTutorial = zombieScript.isTutorial;
        animator.transform.parent.rotation = Quaternion.identity;
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        // The agent is disabled during attack and death, so no destination is set then.
        if ((player != null) && agent.enabled)
            agent.SetDestination(player.position);
        zombieScript.distance = Vector2.Distance(player.position, animator.transform.position);
        // Only frames beyond distanceToLoseTarget add to the give-up timer.
        if (zombieScript.distance > zombieScript.distanceToLoseTarget && !isTutorial)
            DistanceTimer(animator);
        if (zombieScript.distance < zombieScript.attackDistance && zombieScript.canAttack && zombieScript.hp > 0) {
            animator.SetTrigger("isAttack");
        }
        // When the x positions are equal the sprite keeps its current facing.
        if (player.position.x > animator.transform.position.x)
            sr.flipX = false;
        else if (player.position.x < animator.transform.position.x)
            sr.flipX = true;
    }

    void DistanceTimer(Animator animator) {
        // With timeToLoseTarget 5 the timer fills over 5 s of out-of-range frames; on the next
        // such frame the zombie stops walking, its destination becomes where it stands and the
        // timer resets.
        if (timer < zombieScript.timeToLoseTarget) {
            timer += Time.deltaTime;
        }
        else {
            animator.SetBool("isWalk", false);
            agent.destination = animator.transform.position;
            timer = 0;
        }
    }
}
