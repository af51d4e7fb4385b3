/*
 * Interactable whose OnInteract override has an empty body, so interacting changes nothing.
 */
using UnityEngine;

public class Trigger_medkitPickUp : Interactable
{
    public override void OnInteract()
    {
    }
}
