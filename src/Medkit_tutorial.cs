using UnityEngine;

public class Medkit_tutorial : Item
{
   public override void OnInteract()
   {
      Inventory player = FindAnyObjectByType<Inventory>();

      // Adds exactly one medkit without checking medkit_max, then shows the tutorial medkit
      // subtitle for 10 seconds.
      player.medkit_amount++;
      player.GetComponent<AudioSource>().PlayOneShot(takeSound);

      NarrativeTutorial player_narrative = FindAnyObjectByType<NarrativeTutorial>();
      player_narrative.StartCoroutine(player_narrative.SubtitlesShow("medkit", 10f));

      AdderShow(amount, player.medkit_amount);
      Destroy(gameObject);
   }
}
