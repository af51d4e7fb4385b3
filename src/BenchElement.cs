/*
 * Asset type that holds a bench upgrade's display data, its price and the stat changes it makes.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New BenchElement", menuName = "Stats/BenchElement")]
public class BenchElement : ScriptableObject
{
    public Sprite icon;
    public string title;
    public string description;
    public int price;

    public KindOfStat[] kindsOfStat;
    /// <summary>
    /// Paired by index with kindsOfStat; nothing here checks that the two arrays have the same
    /// length.
    /// </summary>
    public float[] amounts;

    public enum KindOfStat
    {
        fireRate, damage, spread,
        aimSpeed, aimDistance, health, armor, speed
    }
}
