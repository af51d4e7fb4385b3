/*
 * Declares a TestEnemies component with health and a boss flag, and a TestLinq class whose private
 * TEST method runs five LINQ queries over an array of them.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using static TestLinq;
using Random = UnityEngine.Random;

public class TestEnemies : MonoBehaviour
{
    public float health;
    public bool boss;
}
internal class TestLinq
{

    private TestEnemies[] testEnemies;

    private void TEST()
    {
        //test 1
        var validEnemies = testEnemies.Where(enemy => enemy.health == 100).ToList();

        //test 2
        var enemyNames = testEnemies.Select(enemy => enemy.name).ToList();

        //test 3
        var sortedEnemies = testEnemies.OrderByDescending(enemy => enemy.health);

        //test 4
        bool hasBoss = testEnemies.Any(enemy => enemy.boss);

        //test 5
        int countDead = testEnemies.Count(enemy => enemy.health <= 0);
    }
}
