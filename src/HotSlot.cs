/*
 * Starts the hot bar's CallSlot for its weapon when its named button is pressed and a weapon is
 * set.
 */
using UnityEngine;

public class HotSlot : MonoBehaviour
{
   public Weapon weaponInSlot;
   public string buttonName;
   public HotBar hotBar;
   void Update()
   {
      if (Input.GetButtonDown(buttonName) && weaponInSlot)
      {
         StartCoroutine(hotBar.CallSlot(weaponInSlot));
      }
   }
}
