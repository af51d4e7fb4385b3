/*
 * Tracks the player's matches and lights one when F is pressed. Lighting plays a strike sequence,
 * then keeps a Light2D lit for a random time, with random flickers while it burns. Once Health
 * drops below zero, the light is cut and every coroutine is stopped. The counter text is refreshed
 * every frame.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;

public class Matches : MonoBehaviour
{
   [Header("Count")]
   public int matches_amount;
   public int matches_max;

   [Header("Light")]
   public Light2D matchLight;

   [Header("HUD")]
   public TextMeshProUGUI matches_counter;

   [Header("Audio")]
   public AudioSource audioSource;
   [Header("Audio")]
   public AudioSource audioSource_take;
   public AudioClip tryLightUp;
   public AudioClip lightUp;
   public AudioClip take;

   [Header("Other")]
   private bool isLighted;
   [Header("Other")]
   private bool inTry;
   private Coroutine blink;
   private Inventory inventory;
   void Start()
   {

      inventory = FindAnyObjectByType<Inventory>();
   }
   void Awake()
   {
      CountersHUD countersHud = FindAnyObjectByType<CountersHUD>();
      if (countersHud)
      {
         matches_counter = countersHud.matchesCounter;
      }
   }
   void Update()
   {
      //Matches
      if (Input.GetKeyDown(KeyCode.F))
      {
         // F does nothing while a match burns or is being struck; with zero matches the counter
         // flashes red.
         if (matches_amount > 0 && !isLighted && !inTry)
         {
            StartCoroutine(LightUpMatch());
         }
         else if (matches_amount == 0)
         {
            StartCoroutine(NoMatches());
         }
      }

      //Die
      if (FindAnyObjectByType<Health>().health < 0f)
      {
         isLighted = false;
         StopAllCoroutines();
         matchLight.intensity = 0f;
      }
      //Blink
      else if (isLighted && !inTry && Random.Range(0, 100) < 1)
      {
         // This is checked every frame with about a 1 in 100 chance, so at 60 frames per second it
         // flickers about 0.6 times a second.
         blink = StartCoroutine(Blink());
      }

      matches_counter.text = matches_amount.ToString();
   }
   /// <summary>
   /// Adds the matches without checking matches_max.
   /// </summary>
   public void AddMatches(int amount)
   {
      matches_amount += amount;
      audioSource_take.PlayOneShot(take);
   }
   private IEnumerator LightUpMatch()
   {
      // The match is spent before striking. Range(1, 3) gives 1 or 2 strike sounds, each followed
      // by a 0.5–0.65 s wait.
      matches_amount--;
      inTry = true;
      int times = Random.Range(1, 3);
      for (int i = 0; i < times; i++)
      {
         audioSource.PlayOneShot(tryLightUp);
         yield return new WaitForSeconds(Random.Range(0.5f, 0.65f));
      }
      audioSource.PlayOneShot(lightUp);
      inTry = false;
      isLighted = true;
      matchLight.enabled = true;
      matchLight.intensity = 0.3f;
      yield return new WaitForSeconds(Random.Range(7f, 11f));
      // Stopping the last Blink keeps it from setting the intensity back to 0.3 after the light is
      // put out.
      if (blink != null) StopCoroutine(blink);
      matchLight.intensity = 0f;
      matchLight.enabled = false;
      isLighted = false;
   }
   public IEnumerator Blink()
   {
      matchLight.intensity = 0.2f;
      yield return new WaitForSeconds(Random.Range(0.1f, 0.3f));
      matchLight.intensity = 0.3f;
   }
   public IEnumerator NoMatches()
   {
      matches_counter.DOColor(Color.red, 0.3f);
      yield return new WaitForSeconds(0.25f);
      matches_counter.DOColor(Color.white, 0.3f);
   }
   public IEnumerator MaxMatches()
   {
      matches_counter.DOColor(Color.yellow, 0.3f);
      yield return new WaitForSeconds(0.25f);
      matches_counter.DOColor(Color.white, 0.3f);
   }
}
