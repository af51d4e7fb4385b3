/*
 * Scrap pickup with no upper limit: it adds its whole amount to the inventory, plays its sound and
 * disappears.
 */
using UnityEngine;

public class Scrap_item : Item
{
   public override void OnInteract()
   {
      Inventory inventory = FindAnyObjectByType<Inventory>();

      inventory.scrap_amount += amount;
      inventory.GetComponent<AudioSource>().PlayOneShot(takeSound);
      AdderShow(amount, inventory.scrap_amount);
      Destroy(gameObject);
   }
}
