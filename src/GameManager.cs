/*
 * Turns the current scene into serializable data and rebuilds the scene from it. GameData holds
 * the date and time of the save, the active scene's build index, one PlayerData and lists of
 * EnemyData and ItemData, all plain fields that JsonUtility can write. The GameManager singleton
 * survives scene loads. SaveGame reads the player, the first Inventory and Matches it finds, and
 * every object tagged Zombie or Item, then hands the data to SaveSystem. LoadGame reads the data
 * back, restores the player's values and replaces the tagged enemies and items with new prefab
 * instances.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

[System.Serializable]
public class GameData
{
    public List<string> info;
    public int sceneIndex;

    public PlayerData player;
    public List<EnemyData> enemies;
    public List<ItemData> items;
}

[System.Serializable]
public class PlayerData
{
    public float x;
    public float y;
    public float hp;
    public int ammo;
    public int matches;
}

[System.Serializable]
public class EnemyData
{
    public float x;
    public float y;
    public float hp;
}

[System.Serializable]
public class ItemData
{
    public float x;
    public float y;
    public int amount;
    public string typeOfItem;
}

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first GameManager to wake; any later copy destroys its own GameObject in Awake.
    /// </summary>
    public static GameManager Instance { get; private set; }

    /// <summary>
    /// Assigned in the Inspector. SaveGame reads this object's own position, while LoadGame moves
    /// its parent; both use its Health component.
    /// </summary>
    public Controller player;
    /// <summary>
    /// LoadGame clears this list and refills it with the spawned Zombie components, while SaveGame
    /// finds enemies by tag instead.
    /// </summary>
    public List<Zombie> enemies;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void SaveGame(string savePath, string date, string time)
    {
        GameData data = new GameData
        {
            player = new PlayerData
            {
                x = player.transform.position.x,
                y = player.transform.position.y,
                hp = player.GetComponent<Health>().health,
                ammo = FindAnyObjectByType<Inventory>().ammo_amount,
                matches = FindAnyObjectByType<Matches>().matches_amount,
            },
            enemies = new List<EnemyData>(),
            items = new List<ItemData>()
        };
        data.info = new List<string>() { date, time };

        data.sceneIndex = SceneManager.GetActiveScene().buildIndex;

        // Each tagged root must carry its Zombie on its first child, the same layout that LoadGame
        // spawns. Only x and y of the position are kept.
        foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("Zombie"))
        {
            if (enemy != null)
            {
                data.enemies.Add(new EnemyData
                {
                    x = enemy.transform.position.x,
                    y = enemy.transform.position.y,
                    hp = enemy.transform.GetChild(0).GetComponent<Zombie>().hp,

                });
            }
        }

        foreach (GameObject item in GameObject.FindGameObjectsWithTag("Item"))
        {
            if (item != null)
            {
                // typeOfItem stores the Item object's name, without the "(Clone)" an instantiated
                // item carries, which LoadGame uses as a prefab name under Resources/Prefabs.
                data.items.Add(new ItemData
                {
                    x = item.transform.position.x,
                    y = item.transform.position.y,
                    typeOfItem = item.GetComponent<Item>().name.Replace("(Clone)", ""),
                    amount = item.GetComponent<Item>().amount

                });
            }
        }

        // SaveSystem writes indented JSON to save.json inside savePath. File.WriteAllText throws
        // if that folder does not already exist.
        SaveSystem.SaveGame(data, savePath);
    }

    public void LoadGame(string savePath)
    {
        // This only logs the path when the shared save folder is missing; loading still goes on.
        if (!SaveSystem.SaveExists()) { Debug.Log(savePath); }

        // SaveSystem.LoadGame returns null when savePath is not an existing folder, and then
        // nothing is loaded.
        GameData data = SaveSystem.LoadGame(savePath);
        if (data == null) return;

        // The player root (the Controller's parent) moves, so the body stays on it.
        player.transform.parent.position = new Vector2(data.player.x, data.player.y);
        player.GetComponent<Health>().health = data.player.hp;

        FindAnyObjectByType<Inventory>().ammo_amount = data.player.ammo;
        FindAnyObjectByType<Matches>().matches_amount = data.player.matches;

        // Destroy takes effect at the end of the frame, so the old enemies still exist while the
        // new ones are spawned.
        foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("Zombie"))
        {
            Destroy(enemy);
        }
        enemies.Clear();

        foreach (var enemy in data.enemies)
        {
            // Each saved enemy is spawned from the Resources prefab EnemyPrefab, whose Zombie sits
            // on the first child of the root, and appended to the enemies list. Zombie.Start sets
            // hp to baseHp.
            var zombie = Instantiate(Resources.Load<GameObject>("EnemyPrefab")).transform.GetChild(0).GetComponent<Zombie>();
            zombie.transform.parent.position = new Vector2(enemy.x, enemy.y);
            // A value written to hp would be overwritten at Start, so the saved hp goes into
            // baseHp.
            zombie.baseHp = enemy.hp;

            enemies.Add(zombie);
        }

        foreach (GameObject item in GameObject.FindGameObjectsWithTag("Item"))
        {
            Destroy(item);
        }

        foreach (var item in data.items)
        {
            // typeOfItem must name a prefab under Resources/Prefabs that has an Item component;
            // otherwise Load returns null and Instantiate fails.
            var itemSpawn = Instantiate(Resources.Load<Item>("Prefabs/" + item.typeOfItem));
            itemSpawn.transform.position = new Vector2(item.x, item.y);
            itemSpawn.amount = item.amount;
        }
    }
}
