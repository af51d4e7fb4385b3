using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// Scene 2 Level2 with its dungeon (room templates and room prefabs), scene 3 Thanks, scene 4 Ending, and the
/// level exits that lead from one scene to the next.
/// </summary>
public static partial class Scenes
{
    /// <summary>A trigger that loads the scene with that build index when the player walks into it.</summary>
    static void LevelExit(string name, int levelIndex, float x, float y)
    {
        BoxCollider2D area = Add<BoxCollider2D>(name, null, x, y);
        area.isTrigger = true;
        area.size = new Vector2(2, 2);
        area.gameObject.AddComponent<Trigger_levelExit>().levelIndex = levelIndex;
    }

    // ---- the dungeon's room templates ----
    /// <summary>A room template whose prefab carries RoomInstance pointing back at it; sides read "up", "down", "left", "right".</summary>
    static RoomData Room(string name, RoomType type, string entrances, string exits)
    {
        RoomData room = ScriptableObject.CreateInstance<RoomData>();
        room.name = name;
        room.roomType = type;
        room.size = new Vector2Int(12, 8);
        room.hasEntranceUp = entrances.Contains("up");
        room.hasEntranceDown = entrances.Contains("down");
        room.hasEntranceLeft = entrances.Contains("left");
        room.hasEntranceRight = entrances.Contains("right");
        room.hasExitUp = exits.Contains("up");
        room.hasExitDown = exits.Contains("down");
        room.hasExitLeft = exits.Contains("left");
        room.hasExitRight = exits.Contains("right");
        room.roomPrefab = Engine.Asset(null, () =>
        {
            GameObject prefab = Obj(name);
            prefab.AddComponent<SpriteRenderer>().sprite = Sprite.Create(name);
            prefab.AddComponent<RoomInstance>().roomData = room;
            return prefab;
        });
        return room;
    }

    /// <summary>The dungeon runs right and up from a start room that opens to the right, so it never meets itself.</summary>
    static DungeonGenerator Dungeon()
    {
        DungeonGenerator generator = Add<DungeonGenerator>("DungeonGenerator");
        generator.startRooms = new List<RoomData> { Room("Start_Right", RoomType.Start, "", "right") };
        generator.normalRooms = new List<RoomData>
        {
            Room("Corridor_LeftRight", RoomType.Normal, "left", "right"),
            Room("Hall_LeftUp", RoomType.Normal, "left", "up right"),
            Room("Stairs_DownUp", RoomType.Normal, "down", "up"),
            Room("Corner_DownRight", RoomType.Normal, "down", "right"),
        };
        generator.endRooms = new List<RoomData>
        {
            Room("End_Left", RoomType.End, "left", ""),
            Room("End_Down", RoomType.End, "down", ""),
        };
        generator.roomCount = 5;
        return generator;
    }

    // ---- scene 2 ----
    /// <summary>
    /// The dungeon level: the player spawns in the start room, below which lies the exit to Thanks and above
    /// it the exit to the Ending, both off the tutorial corridor (|y| &lt; 3), where the player arrives from
    /// before being moved to the spawn.
    /// </summary>
    static void Level2()
    {
        LevelBasics(0, 0);
        // No opening plays here: the level's player has control and health from the start.
        LevelPlayer.enabled = true;
        LevelPlayer.GetComponent<Health>().enabled = true;
        Dungeon();
        Workbench(-4, 1.5f);
        LevelExit("Trigger_levelExit_Thanks", 3, 0, -6);
        LevelExit("Trigger_levelExit_Ending", 4, 0, 6);
    }

    /// <summary>A closing scene: camera, loading screen and a narrator of type T with its texts and sounds.</summary>
    static T ClosingScene<T>(out TextMeshProUGUI toMenu) where T : TextPrinter
    {
        MainCamera();
        LoadingScreen();
        Transform canvas = Add<Canvas>("Canvas").transform;
        T narrative = Add<AudioSource>(typeof(T).Name, canvas).gameObject.AddComponent<T>();
        narrative.GetComponent<AudioSource>().clip = Clip("typing", 0.05f);
        narrative.textInScene = Label("NarrativeText", canvas);
        narrative.toSkipText = Label("SkipText", canvas, "general/skip");
        toMenu = Label("ToMenuText", canvas, "general/tomenu");
        narrative.timeToSkip = 1.5f;
        narrative.audioSource_sounds = Source(Obj("NarrativeSounds", narrative.transform));
        return narrative;
    }

    // ---- scene 3 ----
    static void Thanks()
    {
        NarrativeManager_Thanks narrative = ClosingScene<NarrativeManager_Thanks>(out TextMeshProUGUI toMenu);
        narrative.skip_text = narrative.toSkipText.gameObject;
        toMenu.color = new Color(1, 1, 1, 0);
        narrative.toMenu_text = toMenu.gameObject;
        narrative.thanksPath = "thanks/start";
    }

    // ---- scene 4 ----
    static void Ending()
    {
        NarrativeManager_Ending narrative = ClosingScene<NarrativeManager_Ending>(out TextMeshProUGUI toMenu);
        narrative.skip_text = narrative.toSkipText.gameObject;
        narrative.toMenu_text = toMenu.gameObject;
        narrative.toMenu_text.SetActive(false);
        narrative.lines_virus = new[] { "Вирус добрался и до меня.", "Я чувствую, как исчезаю." };
        narrative.lines_death = new[] { "Сил больше не осталось.", "Тьма забрала и меня." };
        narrative.lines_win = new[] { "Я выбрался.", "Но город остался во тьме." };
    }
}
