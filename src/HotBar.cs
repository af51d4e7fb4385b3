/*
 * Holds three weapon slots, indexed 0 to 2 as main, side and melee, and swaps the held weapon on
 * hotkeys, the scroll wheel or a pickup through GetWeapon. Switches go through CallSlot, which
 * holsters the current weapon, waits the length of the first clip and then unholsters the next
 * one. Holster and Unholster toggle the weapon object, the bare-hand objects and the HUD fade, and
 * keep weaponInHands in step.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HotBar : MonoBehaviour
{
   //Audio
   public AudioClip[] audioClips;
   protected AudioSource audioSource;

   //HandsObjects
   public GameObject[] handsObjects;
   public Transform Hands;

   //WeaponsInHands
   public Weapon weaponInHands;
   public List<Weapon> slots;

   //PlayerHUD
   protected CanvasGroup canvasGroupHud;
   protected CanvasGroup canvasGroupAmmoCounter;
   public float fadeSpeed;

   //Showing weapon
   protected bool isHolstering;
   protected WeaponHUD weaponHUD;
   protected Image weaponIcon;
   protected TextMeshProUGUI magAmmoCounter;

   protected Inventory inventory;
   protected Controller player;

   void Start()
   {
      audioSource = GetComponent<AudioSource>();
      inventory = FindAnyObjectByType<Inventory>();
      player = FindAnyObjectByType<Controller>();
      Hands = GameObject.FindWithTag("HandsWeapons").transform;
   }
   protected virtual void Awake()
   {
      weaponHUD = FindAnyObjectByType<WeaponHUD>();
      if (weaponHUD)
      {
         weaponIcon = weaponHUD.icon;
         magAmmoCounter = weaponHUD.magAmmoCounter;
         canvasGroupHud = weaponHUD.GetComponent<CanvasGroup>();
         canvasGroupAmmoCounter = weaponHUD.ammoCounter_group;
      }
   }
   /// <summary>
   /// The hotkeys form an else chain, so at most one slot is called per frame, with Slot1 checked
   /// first, and the key of an empty slot is skipped.
   /// </summary>
   void Update()
   {
      //HotKeys
      if (Input.GetButtonDown("Slot1") && slots[0] != null)
      {
         StartCoroutine(CallSlot(slots[0]));
      }
      else if (Input.GetButtonDown("Slot2") && slots[1] != null)
      {
         StartCoroutine(CallSlot(slots[1]));
      }
      else if (Input.GetButtonDown("Slot3") && slots[2] != null)
      {
         StartCoroutine(CallSlot(slots[2]));
      }

      //ScrollWheel
      float scrollSpeed = Input.GetAxis("Mouse ScrollWheel") * 10f;
      // scrollSpeed is cast to int below, so a reading of 0.1 moves one slot, while smaller
      // readings truncate to zero steps.
      if (scrollSpeed != 0)
      {
         if (weaponInHands)
         {
            // The index steps twice, wrapping above 2 to 0 and below 0 to 2, and calls CallSlot on
            // each filled slot it reaches. For example, from slot 0 with scrollSpeed -1 it tries
            // slot 1 and then slot 2. A call made while isHolstering is set does nothing.
            int currentIndex = slots.IndexOf(weaponInHands);
            for (int i = 0; i < 2; i++)
            {
               currentIndex -= (int)scrollSpeed;
               if (currentIndex > 2)
               {
                  currentIndex = 0;
               }
               else if (currentIndex < 0)
               {
                  currentIndex = 2;
               }
               if (slots[currentIndex])
               {
                  StartCoroutine(CallSlot(slots[currentIndex]));
               }
            }
         }
         else if (slots.Count > 0)
         {
            foreach (Weapon slot in slots)
            {
               if (slot != null) StartCoroutine(CallSlot(slot));
            }
         }
      }

      // The ammo text is rewritten every frame as ammo|capacity, for example "4|6", or left blank
      // for weapons without a FirearmWeapon component.
      if (weaponInHands)
      {
         if (weaponInHands.GetComponent<FirearmWeapon>())
         {
            magAmmoCounter.text = string.Format("{0}|{1}", weaponInHands.ammo, weaponInHands.capacity);
         }
         else
         {
            magAmmoCounter.text = "";
         }
      }
   }

   /// <summary>
   /// Does nothing while the target weapon aims or reloads or while a swap is pending. Calling the
   /// held weapon holsters it. Calling another weapon, if the held one isn't aiming, holsters the
   /// held one, keeps isHolstering set for the length of audioClips[0] and then unholsters the new
   /// one. With empty hands the weapon is unholstered at once.
   /// </summary>
   public IEnumerator CallSlot(Weapon weapon)
   {
      if (!weapon.isAim && !weapon.isReloading && !isHolstering)
      {
         if (weaponInHands == weapon)
         {
            if (!weaponInHands.isAim) Holster(weapon, true);
         }
         else if (weaponInHands)
         {
            if (!weaponInHands.isAim)
            {
               Holster(weaponInHands, true);
               isHolstering = true;
               yield return new WaitForSeconds(audioClips[0].length);
               isHolstering = false;
               Unholster(weapon, true);
            }
         }
         else
         {
            Unholster(weapon, true);
         }
      }
   }
   /// <summary>
   /// weapon.isHolstering stays true after this; within this class only Unholster resets it.
   /// </summary>
   public void Holster(Weapon weapon, bool sound)
   {
      weapon.isHolstering = true;
      weapon.isAim = false;

      weapon.gameObject.SetActive(false);
      foreach (GameObject obj in handsObjects) obj.SetActive(true);
      canvasGroupHud.DOFade(0f, fadeSpeed);
      weapon.isReloading = false;
      if (sound) audioSource.PlayOneShot(audioClips[0]);
      weaponInHands = null;
   }
   public void Unholster(Weapon weapon, bool sound)
   {
      weapon.isHolstering = true;
      weapon.isAim = true;
      weapon.gameObject.SetActive(true);

      // Two-handed weapons hide every hand object; other weapons hide only the right hand.
      if (weapon.twoHanded)
      {
         foreach (GameObject obj in handsObjects) obj.SetActive(false);
      }
      else
      {
         player.hands_r.gameObject.SetActive(false);
         player.hands_l.gameObject.SetActive(true);
      }

      if (!weapon.GetComponent<MeleeWeapon>())
      {
         canvasGroupAmmoCounter.alpha = 1f;
      }
      else
      {
         magAmmoCounter.text = "";
         canvasGroupAmmoCounter.alpha = 0f;
      }

      weaponIcon.sprite = weapon.iconInHud;

      canvasGroupHud.DOFade(1f, fadeSpeed);

      // Sorting one above the player's order draws the weapon in front of the body.
      weapon.GetComponent<SpriteRenderer>().sortingOrder = FindAnyObjectByType<Controller>().GetComponent<SpriteRenderer>().sortingOrder + 1;

      if (sound) audioSource.PlayOneShot(audioClips[0]);
      weapon.isHolstering = false;
      weaponInHands = weapon;
   }
   /// <summary>
   /// Only the Weapon components are toggled; their GameObjects stay active or inactive as they
   /// were.
   /// </summary>
   public void SetActiveAll(bool state)
   {
      foreach (Weapon slot in slots)
      {
         if (slot) slot.enabled = state;
      }
   }
   /// <summary>
   /// Puts the weapon in a slot by its type, overwriting any previous reference there without
   /// destroying it. It then holsters the held weapon silently and equips the new one with sound.
   /// </summary>
   public void GetWeapon(Weapon weapon)
   {
      switch (weapon.typeOfWeapon)
      {
         case Weapon.TypeOfWeapon.main:
            slots[0] = weapon;
            break;
         case Weapon.TypeOfWeapon.side:
            slots[1] = weapon;
            break;
         case Weapon.TypeOfWeapon.melee:
            slots[2] = weapon;
            break;
      }
      weapon.gameObject.SetActive(false);
      if (weaponInHands) Holster(weaponInHands, false);
      Unholster(weapon, true);
   }
}
