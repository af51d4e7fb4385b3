/*
 * Floor pickup for the club. On interaction it creates the club under the player's first child and
 * equips it through HotBar. It then records its craft element with BenchManager, starts the club
 * trigger's monologue and removes itself.
 */
using UnityEngine;

public class Club_floor : Interactable
{
   public GameObject club_prefab;
   public AudioClip takeSound;
   public CraftElement craftElement;
   private Trigger_club trigger_Club;
   new void Start()
   {
      anim = GetComponent<Animator>();
      trigger_Club = FindAnyObjectByType<Trigger_club>();
   }

   public override void OnInteract()
   {
      NarrativeTutorial narrative = FindAnyObjectByType<NarrativeTutorial>();
      // The sound plays on the trigger's AudioSource, so it is not cut off when this object is
      // destroyed below.
      trigger_Club.GetComponent<AudioSource>().PlayOneShot(takeSound);
      GameObject weaponPrefab = Instantiate(club_prefab, FindAnyObjectByType<Controller>().transform.GetChild(0));
      MeleeWeapon weapon = weaponPrefab.GetComponent<MeleeWeapon>();
      FindAnyObjectByType<HotBar>().GetWeapon(weapon);

      FindAnyObjectByType<BenchManager>().craftedWeapons.Add(craftElement);
      trigger_Club.StartMonologue(weapon);
      Destroy(gameObject);
   }
}
