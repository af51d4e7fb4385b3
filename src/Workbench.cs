/*
 * Interacting opens the crafting bench through BenchManager.CallBench.
 */
using UnityEngine;

public class Workbench : Interactable
{
   public override void OnInteract()
   {
      FindAnyObjectByType<BenchManager>().CallBench();
   }
}
