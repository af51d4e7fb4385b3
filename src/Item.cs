/*
 * Pickups that add to the Inventory and report the gain with an Adder label. Item rolls an amount
 * in Start when none was set, and AdderShow spawns the label under the object tagged "AdderPanel".
 * Ammo_pack fills ammo up to ammo_max and keeps whatever does not fit.
 */
using UnityEngine;
using System;

public class Ammo_pack : Item
{
    public override void OnInteract()
    {
        Inventory inventory = FindAnyObjectByType<Inventory>();
        if (inventory.ammo_amount >= inventory.ammo_max)
        {
            StartCoroutine(inventory.MaxAmmo());
            return;
        }
        // Overflow example: with max 30, 25 held and a pack of 10, 5 rounds are taken and the pack
        // keeps 5 and stays in the world.
        if(inventory.ammo_amount + amount > inventory.ammo_max){
            int less = inventory.ammo_max - inventory.ammo_amount;
            amount -= less;
            inventory.ammo_amount += less;
            AdderShow(less, inventory.ammo_amount);
            inventory.GetComponent<AudioSource>().PlayOneShot(takeSound);
        }
        else{
            inventory.ammo_amount += amount;
            inventory.GetComponent<AudioSource>().PlayOneShot(takeSound);
            AdderShow(amount, inventory.ammo_amount);
            Destroy(gameObject);
        }
    }
}

public class Item : Interactable
{
    public int amount;
    public int minAmount;
    public int maxAmount;
    protected GameObject panel;
    public GameObject adderPrefab;

    public AudioClip takeSound;

    protected virtual void Start()
    {
        panel = GameObject.FindWithTag("AdderPanel");
        if(amount == 0){
            // The int overload excludes maxAmount, so a minimum of 2 and a maximum of 5 rolls 2 to
            // 4.
            amount = UnityEngine.Random.Range(minAmount, maxAmount);
        }
    }

    protected void AdderShow(int amountToAdd, int totalAmount){
        GameObject adder = Instantiate(adderPrefab, panel.transform);
        Adder adderLabel = adder.GetComponent<Adder>();
        adderLabel.SetAmount(amountToAdd.ToString(), totalAmount.ToString());
    }
}
