/*
 * Tutorial medkit that adds exactly one medkit, ignoring amount and medkit_max, then shows the
 * "medkit" subtitle for 10 seconds and removes itself.
 */
using UnityEngine;

public class Medkit_tutorial : Item
{
   public override void OnInteract()
   {
      Inventory inventory = FindAnyObjectByType<Inventory>();

      inventory.medkit_amount++;
      inventory.GetComponent<AudioSource>().PlayOneShot(takeSound);

      NarrativeTutorial player_narrative = FindAnyObjectByType<NarrativeTutorial>();
      player_narrative.StartCoroutine(player_narrative.SubtitlesShow("medkit", 10f));

      AdderShow(amount, inventory.medkit_amount);
      Destroy(gameObject);
   }
}
