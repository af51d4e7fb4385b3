/*
 * Asset that holds stat multipliers keyed by bench stat kind, plus the names of unlocked weapons.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "New StatsFile", menuName = "Stats/StatsFile")]
public class PlayerStats : ScriptableObject
{
    public Dictionary<BenchElement.KindOfStat, float> StatsDict;
    public List<string> WeaponsUnlocked;

    public PlayerStats()
    {
        // Five of the eight kinds start at 1. Spread, aimSpeed and aimDistance have no entry, so
        // indexing the dictionary with them throws KeyNotFoundException.
        StatsDict = new Dictionary<BenchElement.KindOfStat, float>()
            {
                { BenchElement.KindOfStat.fireRate, 1 },
                { BenchElement.KindOfStat.damage, 1 },
                { BenchElement.KindOfStat.health, 1 },
                { BenchElement.KindOfStat.armor, 1 },
                { BenchElement.KindOfStat.speed, 1 }
            };

        WeaponsUnlocked = new List<string>();
    }
}
