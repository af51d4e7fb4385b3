/*
 * On the player's first entry, it spawns a zombie at every spawner with its walk flag set, plays a
 * howl and dims a 2D light.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering.Universal;

public class Trigger_monstersBehind : MonoBehaviour
{
    bool hasWorked=false;

    public Transform[] spawners;
    public AudioClip howl;

    public GameObject zombiePrefab;

    public float speedOfLight;
    public Light2D light2D;

    private void OnTriggerEnter2D(Collider2D hit)
    {
        if(!hasWorked && hit.tag=="Player")
        {
            foreach(Transform t in spawners)
            {
                GameObject zombie = Instantiate(zombiePrefab, t.position, t.rotation);
                zombie.transform.GetChild(0).GetComponent<Animator>().SetBool("isWalk",true);
            }

            GetComponent<AudioSource>().PlayOneShot(howl);

            StartCoroutine(LightOff());

            hasWorked = true;
        }
    }

    private IEnumerator LightOff()
    {
        // Each frame the intensity falls by speedOfLight per second, and the coroutine restarts
        // itself until the intensity reaches 0 or less. With a speedOfLight of 2, a light at 1
        // reaches 0 in about half a second.
        yield return new WaitForEndOfFrame();

        if (light2D.intensity > 0)
        {
            light2D.intensity -= Time.deltaTime * speedOfLight;
            StartCoroutine(LightOff());
        }
    }
}
