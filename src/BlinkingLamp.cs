/*
 * Makes the inherited light2D flicker. Every cd seconds there is an even chance of a burst of
 * Blink coroutines, and each one darkens the light and then restores a random brightness.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BlinkingLamp : DestroyableLight
{
    public float cd;
    public float timer;

    void Update()
    {
        if (timer < cd)
        {
            timer += Time.deltaTime;
        }
        else if(timer >= cd)
        {
            if (Random.Range(0, 100) < 50)
            {
                // The integer Random.Range excludes its upper bound, so a burst has 0 to 9 blinks.
                // Whichever blink finishes last sets the final brightness, somewhere from 0.1 to
                // 1.2.
                int amount = Random.Range(0, 10);

                for (int i = 0; i < amount; i++)
                {
                    StartCoroutine(Blink());
                }

                light2D.intensity = 0;
            }

            timer = 0;
        }
    }

    public IEnumerator Blink()
    {
        light2D.intensity = 0;
        yield return new WaitForSeconds(Random.Range(0.1f, 1f));
        light2D.intensity = Random.Range(0.1f, 1.2f);
    }
}
