/*
 * Floor pickup for the revolver. It creates the revolver under the player's first child, equips it
 * through HotBar, records its craft element, starts the revolver trigger's spawn and removes
 * itself.
 */
using UnityEngine;

public class R1879_floor : Interactable
{
   public GameObject r1879_prefab;
   public AudioClip takeSound;
   public CraftElement craftElement;
   private Trigger_revolver trigger_Revolver;
   new void Start()
   {
      anim = GetComponent<Animator>();
      trigger_Revolver = FindAnyObjectByType<Trigger_revolver>();
   }

   public override void OnInteract()
   {
      // The sound plays on the Inventory's AudioSource, so it keeps playing after this object is
      // destroyed.
      FindAnyObjectByType<Inventory>().GetComponent<AudioSource>().PlayOneShot(takeSound);
      GameObject weaponPrefab = Instantiate(r1879_prefab, FindAnyObjectByType<Controller>().transform.GetChild(0));
      R1879 weapon = weaponPrefab.GetComponent<R1879>();
      FindAnyObjectByType<HotBar>().GetWeapon(weapon);

      FindAnyObjectByType<BenchManager>().craftedWeapons.Add(craftElement);
      trigger_Revolver.StartSpawn(weapon);
      Destroy(gameObject);
   }
}
