/*
 * Holds the player's ammo, medkit and scrap counts, keeps their HUD counters current and handles
 * the Interact and Medkit inputs. The trigger callbacks keep a list of nearby Interactable objects
 * and pick the nearest one, whose prompt SetNewInteractable swaps in after a short delay. Interact
 * then calls that object's OnInteract. The colour-flash coroutines are public so pickups can
 * signal an empty or full count.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Inventory : MonoBehaviour
{
   [Header("Ammo")]
   public int ammo_amount;
   public int ammo_max;
   public TextMeshProUGUI ammo_counter;

   [Header("Medkit")]
   public int medkit_amount;
   public int medkit_max;
   public TextMeshProUGUI medkit_counter;
   public float medkit_regenAmount;
   public AudioClip[] audioClips_medkit;

   [Header("Scrap")]
   public int scrap_amount;
   public TextMeshProUGUI scrap_counter;

   public List<Interactable> interactablesNear;
   protected HotBar hotBar;
   protected Health health;
   protected Interactable minInteractable;
   protected AudioSource audioSource;
   void Start()
   {
      hotBar = GetComponent<HotBar>();
      audioSource = GetComponent<AudioSource>();
      health = FindAnyObjectByType<Health>();

   }

   /// <summary>
   /// When the HUD objects exist, the counter text references come from them and replace whatever
   /// the inspector set.
   /// </summary>
   void Awake()
   {
      CountersHUD countersHud = FindAnyObjectByType<CountersHUD>();
      if (countersHud)
      {
         medkit_counter = countersHud.medkitCounter;
         scrap_counter = countersHud.scrapCounter;
      }
      WeaponHUD weaponHUD = FindAnyObjectByType<WeaponHUD>();
      if (weaponHUD)
      {
         ammo_counter = weaponHUD.ammoCounter;
      }
   }
   void Update()
   {
      //Interact
      if (Input.GetButtonDown("Interact") && minInteractable)
      {
         minInteractable.OnInteract();
      }
      //Medkit
      if (Input.GetButtonDown("Medkit"))
      {
         // A medkit is used only while hpToRegen_global is below 100. With medkits left but that
         // value at 100 or more, the key does nothing; with none left, the counter flashes red.
         if (medkit_amount > 0 && health.hpToRegen_global < 100f)
         {
            health.StartRegeneration(medkit_regenAmount);
            AudioClip audio = audioClips_medkit[Random.Range(0, audioClips_medkit.Length)];
            audioSource.PlayOneShot(audio);
            medkit_amount--;
         }
         else if (medkit_amount == 0)
         {
            StartCoroutine(NoMedkit());
         }
      }
      //Counters
      medkit_counter.text = medkit_amount.ToString();
      scrap_counter.text = scrap_amount.ToString();
      ammo_counter.text = ammo_amount.ToString();

      // While Left Shift, Tab and Caps Lock are held, pressing Z, X, C or V adds 100 ammo, 100
      // scrap, 10 medkits or 32 matches, with no check against the max fields.
      if (Input.GetKey(KeyCode.LeftShift) && Input.GetKey(KeyCode.Tab) && Input.GetKey(KeyCode.CapsLock))
      {
         if (Input.GetKeyDown(KeyCode.Z))
         {
            ammo_amount += 100;
         }
         else if (Input.GetKeyDown(KeyCode.X))
         {
            scrap_amount += 100;
         }
         else if (Input.GetKeyDown(KeyCode.C))
         {
            medkit_amount += 10;
         }
         else if (Input.GetKeyDown(KeyCode.V))
         {
            FindAnyObjectByType<Matches>().matches_amount += 32;
         }
      }
   }
   /// <summary>
   /// Stay fires on every physics step, but work happens only the first time an interactable is
   /// seen, so the list holds each one once.
   /// </summary>
   void OnTriggerStay2D(Collider2D hit)
   {
      Interactable interactable;
      hit.TryGetComponent(out interactable);

      if (interactable != null && !interactablesNear.Contains(interactable))
      {
         interactablesNear.Add(interactable);

         // A minDistance of 0 means there is no candidate yet. For example, distances of 3, 1.5
         // and 2 select the object at 1.5.
         float minDistance = 0f;
         Interactable minInteractableNew = null;

         foreach (Interactable element in interactablesNear)
         {
            float distance = Vector2.Distance(element.transform.position, transform.position);

            if (distance < minDistance || minDistance == 0f)
            {
               minDistance = distance;
               minInteractableNew = element;
            }
         }
         StartCoroutine(SetNewInteractable(minInteractableNew));
      }
   }
   void OnTriggerExit2D(Collider2D hit)
   {
      Interactable interactable;
      hit.TryGetComponent(out interactable);

      if (interactable != null && interactablesNear.Contains(interactable))
      {
         // After the removal the nearest object is recomputed; an empty list yields null, which
         // hides the old prompt without showing a new one.
         interactablesNear.Remove(interactable);

         float minDistance = 0f;
         Interactable minInteractableNew = null;

         foreach (Interactable element in interactablesNear)
         {
            float distance = Vector2.Distance(element.transform.position, transform.position);

            if (distance < minDistance || minDistance == 0f)
            {
               minDistance = distance;
               minInteractableNew = element;
            }
         }
         StartCoroutine(SetNewInteractable(minInteractableNew));
      }
   }
   /// <summary>
   /// After 0.05 s this hides the previous prompt and shows the new one.
   /// </summary>
   private IEnumerator SetNewInteractable(Interactable minInteractable_new)
   {
      yield return new WaitForSeconds(0.05f);
      if (minInteractable) minInteractable.ShowText(false);
      minInteractable = minInteractable_new;
      if (minInteractable) minInteractable.ShowText(true);
   }

   /// <summary>
   /// Each flash tweens the text to a colour over 0.3 s and starts the tween back to white after
   /// 0.25 s; red signals none left and yellow signals full.
   /// </summary>
   public IEnumerator NoAmmo()
   {
      ammo_counter.DOColor(Color.red, 0.3f);
      yield return new WaitForSeconds(0.25f);
      ammo_counter.DOColor(Color.white, 0.3f);
   }
   public IEnumerator MaxAmmo()
   {
      ammo_counter.DOColor(Color.yellow, 0.3f);
      yield return new WaitForSeconds(0.25f);
      ammo_counter.DOColor(Color.white, 0.3f);
   }

   public IEnumerator NoMedkit()
   {
      medkit_counter.DOColor(Color.red, 0.3f);
      yield return new WaitForSeconds(0.25f);
      medkit_counter.DOColor(Color.white, 0.3f);
   }
   public IEnumerator MaxMedkit()
   {
      medkit_counter.DOColor(Color.yellow, 0.3f);
      yield return new WaitForSeconds(0.25f);
      medkit_counter.DOColor(Color.white, 0.3f);
   }
}
