/*
 * Medkit pickup capped by medkit_max. At the cap it only flashes the counter yellow. If it won't
 * fit, it gives the room left and keeps the rest, so with a max of 3, 2 held and an amount of 2,
 * it gives 1 and keeps 1. Otherwise it gives everything and is destroyed.
 */
using UnityEngine;
using TMPro;

public class Medkit_item : Item
{
   protected override void Start()
   {
      base.Start();
      if (amount == 0)
      {
         // The int overload of Range excludes its max, so this always sets the amount to 1.
         amount = Random.Range(1, 2);
      }
   }
   public override void OnInteract()
   {
      Inventory player_inventory = FindAnyObjectByType<Inventory>();

      if (player_inventory.medkit_amount >= player_inventory.medkit_max)
      {
         StartCoroutine(player_inventory.MaxMedkit());
         return;
      }
      if (player_inventory.medkit_amount + amount > player_inventory.medkit_max)
      {
         int canBeTaken = player_inventory.medkit_max - player_inventory.medkit_amount;
         amount -= canBeTaken;
         player_inventory.medkit_amount += canBeTaken;
         AdderShow(canBeTaken, player_inventory.medkit_amount);
         player_inventory.GetComponent<AudioSource>().PlayOneShot(takeSound);
         return;
      }
      player_inventory.medkit_amount += amount;
      player_inventory.GetComponent<AudioSource>().PlayOneShot(takeSound);
      AdderShow(amount, player_inventory.medkit_amount);
      Destroy(gameObject);
   }
}
