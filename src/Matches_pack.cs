/*
 * Match pickup capped by matches_max. At the cap it only flashes the counter yellow. If the pack
 * won't fit, it gives the room left and keeps the rest, so with a max of 20, 15 held and a pack of
 * 8, it gives 5 and keeps 3. Otherwise it gives all its matches and is destroyed.
 */
using UnityEngine;

public class Matches_pack : Item
{
   public override void OnInteract()
   {
      Inventory inventory = FindAnyObjectByType<Inventory>();
      Matches player_matches = FindAnyObjectByType<Matches>();

      if (player_matches.matches_amount >= player_matches.matches_max)
      {
         StartCoroutine(player_matches.MaxMatches());
         return;
      }
      if (player_matches.matches_amount + amount > player_matches.matches_max)
      {
         int canBeTaken = player_matches.matches_max - player_matches.matches_amount;
         amount -= canBeTaken;
         player_matches.matches_amount += canBeTaken;
         AdderShow(canBeTaken, player_matches.matches_amount);
         inventory.GetComponent<AudioSource>().PlayOneShot(takeSound);
         return;
      }
      player_matches.matches_amount += amount;
      inventory.GetComponent<AudioSource>().PlayOneShot(takeSound);
      AdderShow(amount, player_matches.matches_amount);
      Destroy(gameObject);
   }
}
