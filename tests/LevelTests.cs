/*
 * Plays the level scenes through the Play command driver and checks the level-1 to level-2
 * transition, the two endings, and the dungeon generator in scene 2. The transition tests use
 * cheats and the crafting bench in scene 1, reach scene 2 by walking or by a debug key, and
 * compare the live inventory, health and bench state with the DemoLevelTransfer object that
 * carries them. The generator tests replace the generator's start, normal and end room lists with
 * chosen templates or altered copies, call Generate again, and inspect the RoomInstance children
 * it leaves under its transform. Rooms, Template, Variant and AssertChain are the helpers the
 * tests share.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LevelTests
{
    /// <summary>
    /// Reads the generator's direct children in transform order, so the tests take index 0 as the
    /// start room and the last entry as the end room; a child without a RoomInstance gives a null
    /// entry.
    /// </summary>
    static List<RoomInstance> Rooms(DungeonGenerator generator) =>
        generator.transform.Cast<Transform>().Select(t => t.GetComponent<RoomInstance>()).ToList();

    /// <summary>
    /// Searches the start list, then the normal list, then the end list, and returns the first
    /// asset with that name; First throws when nothing matches, which fails the test.
    /// </summary>
    static RoomData Template(DungeonGenerator generator, string name) =>
        generator.startRooms.Concat(generator.normalRooms).Concat(generator.endRooms).First(r => r.name == name);

    /// <summary>A copy of a template with other sides, placing the same prefab.</summary>
    static RoomData Variant(RoomData room, bool entranceLeft, bool exitLeft, bool exitUp, bool exitRight)
    {
        // Instantiate makes a separate copy, so the side flags set below never change the shared
        // template that other rooms use.
        RoomData variant = Object.Instantiate(room);
        variant.hasEntranceLeft = entranceLeft;
        variant.hasExitLeft = exitLeft;
        variant.hasExitUp = exitUp;
        variant.hasExitRight = exitRight;
        return variant;
    }

    /// <summary>Each room after the first stands one room size along an exit of the one before it and has the opposite entrance.</summary>
    static void AssertChain(List<RoomInstance> rooms)
    {
        // Starting at 1 checks each room against its predecessor; a list of zero or one room
        // passes without any assertion.
        for (int i = 1; i < rooms.Count; i++)
        {
            RoomData previous = rooms[i - 1].roomData, room = rooms[i].roomData;
            Vector3 step = rooms[i].transform.position - rooms[i - 1].transform.position;
            // Sign reduces the offset to a unit direction. For example, a step of (20, 0, 0) gives
            // (1, 0); with the previous room sized (20, 10), the expected step is (20, 0, 0).
            Vector2Int direction = new Vector2Int(System.Math.Sign(step.x), System.Math.Sign(step.y));
            // The step is scaled by the previous room's size, not the new room's.
            Assert.Equal(new Vector3(direction.x * previous.size.x, direction.y * previous.size.y, 0), step);
            // Any direction other than right, up or left falls to the last branch and is checked
            // as a step down; the message names both rooms.
            Assert.True(direction == Vector2Int.right ? previous.hasExitRight && room.hasEntranceLeft
                : direction == Vector2Int.up ? previous.hasExitUp && room.hasEntranceDown
                : direction == Vector2Int.left ? previous.hasExitLeft && room.hasEntranceRight
                : previous.hasExitDown && room.hasEntranceUp, previous.name + " -> " + room.name);
        }
    }

    /// <summary>
    /// The tests treat build index 0 as the menu, 1 and 2 as the levels, and 3 and 4 as the
    /// endings.
    /// </summary>
    static int Scene => SceneManager.GetActiveScene().buildIndex;

    /// <summary>Shift+Tab+CapsLock cheats: 100 ammo, 100 scrap, 10 medkits, 32 matches.</summary>
    static readonly string[] Cheats = { "key LeftShift+Tab+CapsLock+Z", "key LeftShift+Tab+CapsLock+X", "key LeftShift+Tab+CapsLock+C", "key LeftShift+Tab+CapsLock+V" };

    [Fact]
    public void J18_walking_out_of_level_1_brings_the_player_and_everything_carried_to_the_level_2_spawn()
    {
        Play.Playing();
        Play.Do(Cheats);
        // At the bench, the rifle is crafted (50 scrap) and its sight bought (15 scrap).
        Play.Player.position = new Vector3(-24, 0.5f, 0);
        // Teleports to the bench, opens it and crafts the rifle; Return confirms the purchase. The
        // cheat's 100 scrap minus 50 and then 15 leaves the 35 checked below.
        Play.Do("wait 0.1", "button Interact", "wait 0.3", "click Винтовка G1898", "wait 0.3", "key Return", "wait 0.3");
        // Tab moves to the second bench tab, where the sight is bought; BenchBack closes the
        // bench.
        Play.Do("key Tab", "wait 0.3", "click Самодельный прицел", "wait 0.3", "key Return", "wait 0.3", "click BenchBack");
        Play.Player.position = Vector3.zero;
        // Right along the corridor until the loading screen shows; the tutorial stops the player on the way.
        float health = 0;
        // Health doubles as the "loading not seen yet" flag. Each try holds right and then shows
        // the screen, for at most 100 tries, and health is read as soon as the loading text
        // appears, so later checks compare against the value carried into level 2.
        for (int i = 0; i < 100 && health == 0; i++)
            if (Play.Do("axis Horizontal 1 30", "show").Contains("text LoadingText: Загрузка"))
                health = Play.Find<Health>().health;
        // Found while level 1 is still loading; the Same check below shows this very Inventory
        // survives into scene 2.
        Inventory inventory = Play.Find<Inventory>();
        string shown = Play.Do("wait 2", "show");
        Assert.Equal(2, Scene);
        Assert.Contains("player (0.00, 0.00, 0.00)", shown);
        Assert.Contains("text MatchesCounter: 32", shown);
        // Vector2 drops the camera's z, so only x and y are compared with the spawn view at (0,
        // 0.5).
        Assert.True(Vector2.Distance(new Vector2(0, 0.5f), Play.Find<Camera>().transform.position) < 0.01f);
        Assert.Same(inventory, Play.Find<Inventory>());
        // Single shows the persistent objects were not duplicated by the new scene.
        Assert.Single(Object.FindObjectsOfType<Controller>());
        Assert.Single(Object.FindObjectsOfType<LoadingScreen>());
        Assert.Equal((100, 35, 10, 32, health), (inventory.ammo_amount, inventory.scrap_amount, inventory.medkit_amount, Play.Find<Matches>().matches_amount, Play.Find<Health>().health));
        DemoLevelTransfer transfer = Play.Find<DemoLevelTransfer>();
        // The transfer object holds the same numbers as the live components.
        Assert.Equal((100, 35, 10, 32, health), (transfer.ammo_amount, transfer.scrap_amount, transfer.medkit_amount, transfer.matches_amount, transfer.health));
        Assert.Equal((Play.Find<CountersHUD>().canvasGroup.alpha, Play.Find<HealthBar>().canvasGroup.alpha), (transfer.counters_alpha, transfer.healthbar_alpha));
        // The level-2 bench holds the crafted rifle and its sight, and refuses both again.
        BenchManager bench = Assert.Single(Object.FindObjectsOfType<BenchManager>());
        Assert.Equal(("g1898", "aimdistance"), (Assert.Single(bench.craftedWeapons).name, Assert.Single(bench.modifiedElements).name));
        Play.Player.position = new Vector3(-4, 1, 0);
        // Tries to craft the rifle and buy the sight again at the level-2 bench.
        Play.Do("wait 0.1", "button Interact", "wait 0.3", "click Винтовка G1898", "wait 0.3", "key Tab", "wait 0.3", "click Самодельный прицел", "wait 0.3");
        Assert.True(bench.isOpened);
        Assert.False(Play.Find<UnityEngine.UI.Button>("Самодельный прицел").interactable);
        // No purchase is pending, and the scrap count below stays at 35.
        Assert.Null(Play.Find<AcceptWindow>().methodOnAccept);
        Assert.Equal(35, inventory.scrap_amount);
    }

    [Fact]
    public void The_debug_jump_takes_the_snapshot_at_once_and_a_death_in_level_2_restores_the_level_2_entry()
    {
        // From the menu, whose loading screen is the one kept.
        Play.Start();
        // Starts a new game from the menu; holding Space skips the intro lines and the level-1
        // monologue.
        Play.Do("click NewGame", "wait 2.5", "key Space 100", "wait 3", "wait 1.2", "key Space 100", "wait 1");
        // The club, taken after its scene, in level 1.
        Play.Do("key A 60", "wait 0.2", "button Interact", "wait 10");
        // The ammo cheat and then the debug jump combination.
        Play.Do(Cheats[0], "key LeftShift+Tab+Keypad0+Alpha2");
        DemoLevelTransfer transfer = Play.Find<DemoLevelTransfer>();
        // Still scene 1, but the transfer already holds the cheated ammo: the snapshot is taken at
        // the key press, not on arrival.
        Assert.Equal(1, Scene);
        Assert.Equal(100, transfer.ammo_amount);
        Play.Do("wait 3");
        Assert.Equal(2, Scene);
        HotBar hotBar = Play.Find<HotBar>();
        Weapon club = hotBar.weaponInHands;
        // The club's slot index is kept so that the weapon rebuilt after the death can be checked
        // against it.
        int slot = hotBar.slots.IndexOf(club);
        // Cheats taken after entering level 2 should be dropped when the entry snapshot is
        // restored.
        Play.Do(Cheats[0], Cheats[1]);
        Play.Find<Health>().OnHit(1000);
        Play.Do("wait 6");
        Assert.Equal(2, Scene);
        // The restored entry is at the spawn with full health; the scrap reads 0 because the later
        // scrap cheat is lost.
        Assert.Contains("player (0.00, 0.00, 0.00) health 100", Play.Do("show"));
        Assert.Equal((100, 0), (Play.Find<Inventory>().ammo_amount, Play.Find<Inventory>().scrap_amount));
        Assert.Equal("club", Assert.Single(Assert.Single(Object.FindObjectsOfType<BenchManager>()).craftedWeapons).name);
        Assert.False(transfer.hadDied);
        // The weapons are made again from the snapshot, each in its slot, the one in hands drawn.
        Assert.False(club);
        Assert.IsType<MeleeWeapon>(hotBar.weaponInHands);
        Assert.Same(hotBar.weaponInHands, hotBar.slots[slot]);
    }

    [Fact]
    public void J20_thanks_and_the_ending_type_their_lines_and_space_goes_back_to_the_menu_after_the_last()
    {
        Play.Start(2);
        // Walking down leads to scene 3; walking up, further on, leads to scene 4.
        Play.Do("axis Vertical -1 120", "wait 4");
        Assert.Equal(3, Scene);
        Assert.Contains("text NarrativeText: Спасибо, что прошли демо-версию.", Play.Do("show"));
        Assert.Contains("text ToMenuText: Нажмите ПРОБЕЛ, чтобы вернуться в меню", Play.Do("wait 6", "show"));
        Play.Do("key Space", "wait 3");
        Assert.Equal(0, Scene);
        // The player's Controller is gone once the menu is back.
        Assert.Null(Object.FindAnyObjectByType<Controller>());

        Play.Start(2);
        Play.Do("axis Vertical 1 120", "wait 2");
        Assert.Equal(4, Scene);
        Assert.Contains("text NarrativeText: Сил больше не осталось.", Play.Do("wait 1.5", "show"));
        Assert.Contains("text ToMenuText: Нажмите ПРОБЕЛ, чтобы вернуться в меню", Play.Do("wait 4", "show"));
        Play.Do("key Space", "wait 1");
        Assert.Equal(0, Scene);
    }

    [Fact]
    public void Space_does_nothing_before_the_last_line()
    {
        // Each ending is started directly, and Space pressed early must neither change the scene
        // nor show the return prompt.
        foreach (int scene in new[] { 3, 4 })
        {
            Play.Start(scene);
            Play.Do("wait 2", "key Space", "wait 1");
            Assert.Equal(scene, Scene);
            Assert.DoesNotContain("ToMenuText", Play.Do("show"));
        }
    }

    [Fact]
    public void J19_the_level_builds_a_chain_from_a_start_room_to_an_end_room_and_a_second_generate_replaces_it()
    {
        Play.Start(2);
        DungeonGenerator generator = Play.Find<DungeonGenerator>();
        List<RoomInstance> rooms = Rooms(generator);
        // One start room, roomCount normal rooms and one end room.
        Assert.Equal(generator.roomCount + 2, rooms.Count);
        Assert.Equal(RoomType.Start, rooms[0].roomData.roomType);
        Assert.All(rooms.Skip(1).SkipLast(1), room => Assert.Equal(RoomType.Normal, room.roomData.roomType));
        Assert.Equal(RoomType.End, rooms[^1].roomData.roomType);
        AssertChain(rooms);
        generator.Generate();
        // The first chain's rooms are destroyed by the second Generate, so each one converts to
        // false.
        Assert.All(rooms, room => Assert.False(room));
        Assert.Equal(generator.roomCount + 2, Rooms(generator).Count);
    }

    [Fact]
    public void The_start_room_has_one_exit_and_no_room_exits_back_the_way_it_came()
    {
        Play.Start(2);
        DungeonGenerator generator = Play.Find<DungeonGenerator>();
        RoomData start = generator.startRooms[0];
        // Two exits, and none: neither may start the chain.
        generator.startRooms.Add(Variant(start, false, false, true, true));
        generator.startRooms.Add(Variant(start, false, false, false, false));
        // A room that could turn back into the room before it.
        generator.normalRooms.Add(Variant(Template(generator, "Hall_LeftUp"), true, true, true, false));
        // Twenty runs, since the choice of rooms varies between runs.
        for (int i = 0; i < 20; i++)
        {
            generator.Generate();
            List<RoomInstance> rooms = Rooms(generator);
            Assert.Equal(generator.roomCount + 2, rooms.Count);
            Assert.Same(start, rooms[0].roomData);
            // Distinct positions mean no room was placed on top of another.
            Assert.Equal(rooms.Count, rooms.Select(r => r.transform.position).Distinct().Count());
            AssertChain(rooms);
        }
    }

    [Fact]
    public void The_end_room_is_the_first_fitting_one()
    {
        Play.Start(2);
        DungeonGenerator generator = Play.Find<DungeonGenerator>();
        RoomData endLeft = Template(generator, "End_Left"), endDown = Template(generator, "End_Down");
        // With only a left-right corridor, the chain runs right, so the end room needs a left
        // entrance. End_Down does not fit. End_Left fits and comes before the copy of End_Down
        // that was given a left entrance, so End_Left must always be chosen.
        generator.normalRooms = new List<RoomData> { Template(generator, "Corridor_LeftRight") };
        generator.endRooms = new List<RoomData> { endDown, endLeft, Variant(endDown, true, false, false, false) };
        for (int i = 0; i < 5; i++)
        {
            generator.Generate();
            Assert.Equal("End_Left(Clone)", Rooms(generator)[^1].gameObject.name);
        }
    }

    [Fact]
    public void Generation_logs_an_error_and_stops_when_no_room_fits()
    {
        Play.Start(2);
        DungeonGenerator generator = Play.Find<DungeonGenerator>();
        List<RoomData> normalRooms = generator.normalRooms, endRooms = generator.endRooms;
        // A stairs room cannot follow the start room, so the chain stops after the start and an
        // error is logged.
        generator.normalRooms = new List<RoomData> { Template(generator, "Stairs_DownUp") };
        generator.Generate();
        Assert.Contains("Error: Не удалось найти подходящую промежуточную комнату", Play.Log);
        Assert.Single(Rooms(generator));
        generator.normalRooms = normalRooms;
        // With no end rooms, the start and all normal rooms remain, but the end room is missing.
        generator.endRooms = new List<RoomData>();
        generator.Generate();
        Assert.Contains("Error: Не удалось найти финальную комнату с нужным входом", Play.Log);
        Assert.Equal(generator.roomCount + 1, Rooms(generator).Count);
        // The saved end list becomes the start list; no end room serves as a start, so nothing is
        // placed.
        generator.startRooms = endRooms;
        generator.Generate();
        Assert.Contains("Error: Нет подходящей стартовой комнаты", Play.Log);
        Assert.Empty(Rooms(generator));
    }
}
