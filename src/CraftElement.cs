/*
 * Asset type that holds a craftable weapon's display data, its price, its object in the scene and
 * its weapon slot category.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New CraftElement", menuName = "Stats/CraftElement")]
public class CraftElement : ScriptableObject
{
    public Sprite icon;
    public string title;
    public string description;
    public int price;
    public GameObject weaponInScene;

    public TypeOfWeapon typeOfWeapon;

    public enum TypeOfWeapon
    {
        mainWeapon, sideWeapon, melee
    }

}
