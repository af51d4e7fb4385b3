using UnityEngine;

public class Scrap_item : Item
{
   public override void OnInteract()
   {
      Inventory player = FindAnyObjectByType<Inventory>();

      // Scrap has no maximum, so the whole pickup is always taken.
      player.scrap_amount += amount;
      player.GetComponent<AudioSource>().PlayOneShot(takeSound);
      AdderShow(amount, player.scrap_amount);
      Destroy(gameObject);
   }
}
