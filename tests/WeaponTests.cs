/*
 * Exercises weapons, zombies and the crafting bench in play mode through the Play helper. Give
 * instantiates the in-scene weapon of a craft asset's first element under the player's first child
 * and hands it to the hot bar. ZombieNear picks the zombie closest to an x position, and Stand
 * teleports the player. Tests cover weapons drawn after their scenes, revolver ammo and reload,
 * slot switching, bullet and melee damage, zombie behaviour, and buying and upgrading at the
 * bench.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;
using Xunit;

public class WeaponTests
{
    /// <summary>
    /// Both properties search again on every access, so a reloaded scene never leaves a stale
    /// reference.
    /// </summary>
    static HotBar HotBar => Play.Find<HotBar>();
    static BenchManager Bench => Play.Find<BenchManager>();

    /// <summary>
    /// First throws when no zombie exists. Ties are settled by the order FindObjectsOfType returns.
    /// </summary>
    static Zombie ZombieNear(float x) => Object.FindObjectsOfType<Zombie>().OrderBy(z => Mathf.Abs(z.transform.position.x - x)).First();

    static void Stand(float x, float y)
    {
        Play.Player.position = new Vector3(x, y, 0);
        Play.Do("wait 0.1");
    }

    /// <summary>The weapon a craft asset makes, put in the hands and drawn as a pickup does, without its scene.</summary>
    static T Give<T>(CraftElement[] craft) where T : Weapon
    {
        // Only the first craft element is used. GetComponent gives null when that prefab's weapon
        // is not a T.
        T weapon = Object.Instantiate(craft[0].weaponInScene, Play.Find<Controller>().transform.GetChild(0)).GetComponent<T>();
        HotBar.GetWeapon(weapon);
        Play.Do("wait 0.1");
        return weapon;
    }

    [Fact]
    public void J12_weapons_are_drawn_after_their_scenes_and_the_revolver_shoots_the_zombie_it_lets_in()
    {
        Play.Playing();
        Controller controller = Play.Find<Controller>();
        // Interacting here starts a weapon scene that takes control away for several seconds, then
        // leaves the melee weapon in hand.
        Play.Do("key A 60", "wait 0.2", "button Interact", "wait 1");
        Assert.False(controller.enabled);
        Play.Do("wait 9");
        Assert.True(controller.enabled);
        Assert.IsType<MeleeWeapon>(HotBar.weaponInHands);

        Play.Do("key A 140", "wait 0.2", "button Interact", "wait 1");
        Assert.False(controller.enabled);
        Play.Do("wait 3");
        Assert.True(controller.enabled);
        Assert.IsType<R1879>(HotBar.weaponInHands);
        Zombie zombie = ZombieNear(-15);
        float hp = zombie.hp;
        Play.Do("button Fire1", "wait 0.5");
        // One shot leaves 5 of 6 in the magazine and takes 35 off the zombie.
        Assert.Contains("text MagAmmoCounter: 5|6", Play.Do("show"));
        Assert.Equal(hp - 35, zombie.hp, 3);
        Play.Do("wait 0.3", "button Slot3", "wait 0.5");
        Assert.IsType<MeleeWeapon>(HotBar.weaponInHands);
    }

    [Fact]
    public void An_empty_magazine_clicks_an_empty_reserve_flashes_red_and_a_reload_takes_one_round()
    {
        Play.Playing();
        R1879 revolver = Give<R1879>(Bench.craftElements_sideWeapon);
        Inventory inventory = Play.Find<Inventory>();
        revolver.ammo = 0;
        Play.Do("button Fire1");
        // An empty magazine plays the second fire clip and spawns no bullet.
        Assert.Same(revolver.audioClips_fire[1], revolver.GetComponent<AudioSource>().lastPlayed);
        Assert.Null(Object.FindAnyObjectByType<Bullet>());
        Assert.Contains("text MagAmmoCounter: 0|6", Play.Do("wait 1", "button Reload", "wait 0.2", "show"));
        // Reloading with an empty reserve leaves the magazine at 0 and flashes the ammo counter
        // red.
        Assert.True(inventory.ammo_counter.color.g < 0.5f);

        inventory.ammo_amount = 3;
        Play.Do("wait 0.5", "button Reload", "wait 1.4");
        Assert.Equal(1, revolver.ammo);
        // One reload step moves a single round, 3 in reserve becoming 1 loaded and 2 left.
        Assert.Equal(2, inventory.ammo_amount);
    }

    [Fact]
    public void A_switch_draws_after_the_holster_sound_and_the_wheel_wraps_past_the_ends()
    {
        Play.Playing();
        MeleeWeapon club = Give<MeleeWeapon>(Bench.craftElements_melee);
        R1879 revolver = Give<R1879>(Bench.craftElements_sideWeapon);
        Play.Do("button Slot3");
        Assert.Null(HotBar.weaponInHands);
        // Right after a switch, nothing is in the hands and the old weapon is hidden.
        Assert.False(revolver.gameObject.activeSelf);
        Play.Do("button Slot2", "wait 0.2");
        Assert.Null(HotBar.weaponInHands);
        // Hands are still empty at 0.2 s and hold the club by 0.5 s, so the draw waits for the
        // holster sound.
        Play.Do("wait 0.3");
        Assert.Same(club, HotBar.weaponInHands);

        // From the melee slot (2) the wheel down steps past the end to the empty main slot (0), then to 1.
        Play.Do("axis Mouse_ScrollWheel -0.1", "wait 0.5");
        Assert.Same(revolver, HotBar.weaponInHands);
        Play.Do("axis Mouse_ScrollWheel 0.1", "wait 0.5");
        // Scrolling up steps back from the revolver to the club.
        Assert.Same(club, HotBar.weaponInHands);
    }

    [Fact]
    public void A_bullet_takes_its_damage_off_a_zombie_half_off_a_box_and_two_damage_upgrades_compound()
    {
        Play.Playing();
        R1879 revolver = Give<R1879>(Bench.craftElements_sideWeapon);
        DestroyableBox box = Object.FindObjectsOfType<DestroyableBox>().First(b => b.transform.position.x == -7);
        float health = box.health;
        Stand(-10, 1.5f);
        Play.Do("button Fire1", "wait 0.8");
        // The box takes half of the 35 a round does to a zombie, so 17.5.
        Assert.Equal(health - 17.5f, box.health, 3);

        Zombie zombie = ZombieNear(-33);
        float hp = zombie.hp;
        Stand(-37, 1.5f);
        Play.Do("button Fire1", "wait 0.5");
        Assert.Equal(hp - 35, zombie.hp, 3);

        // Each 20 % upgrade leaves 0.8 of the factor: 0.64 after two, so a round takes 35 / 0.64.
        BenchElement damage = Bench.benchElements_sideWeapon.First(e => e.kindsOfStat[0] == BenchElement.KindOfStat.damage);
        revolver.ModifyWeapon(damage);
        revolver.ModifyWeapon(damage);
        Play.Do("wait 0.3", "button Fire1", "wait 0.3");
        Assert.Equal(hp - 35 - 35 / 0.64f, zombie.hp, 3);
    }

    [Fact]
    public void A_swing_hits_each_target_in_reach_once()
    {
        Play.Playing();
        Give<MeleeWeapon>(Bench.craftElements_melee);
        DestroyableBox box = Object.FindObjectsOfType<DestroyableBox>().First(b => b.transform.position.x == -7);
        // A zombie is spawned beside the box so that both are within one swing's reach.
        Zombie zombie = Object.Instantiate(Resources.Load<GameObject>("EnemyPrefab"), new Vector3(-7.2f, 1.5f, 0), Quaternion.identity)
            .GetComponentInChildren<Zombie>();
        Stand(-7.8f, 1.5f);
        float health = box.health, hp = zombie.hp;
        Play.Do("button Fire1", "wait 0.6");
        Assert.Equal(health - 20, box.health, 3);
        // One swing takes 20 off each target.
        Assert.Equal(hp - 20, zombie.hp, 3);
        Play.Do("button Fire1", "wait 0.6");
        // A second swing takes another 20, so each swing hits a target only once however long they
        // overlap.
        Assert.Equal(hp - 40, zombie.hp, 3);
    }

    [Fact]
    public void J13_monsters_come_from_behind_walk_to_the_player_and_hit_and_an_idle_zombie_notices_in_range()
    {
        Play.Playing();
        Play.Do("key A 560");
        // Walking far enough left brings four zombies in and dims the monsters' light.
        Assert.Equal(4, Object.FindObjectsOfType<Zombie>().Length);
        Assert.True(Play.Find<Light2D>("MonstersLight").intensity < 1);
        Play.Do("wait 6");
        Assert.True(Play.Find<Health>().health < 100);
        Zombie idle = ZombieNear(-33);
        Assert.False(idle.GetComponent<Animator>().GetBool("isWalk"));
        Play.Do("key A 140");
        // The idle zombie starts walking only once the player comes within its range.
        Assert.True(idle.GetComponent<Animator>().GetBool("isWalk"));
    }

    [Fact]
    public void A_hit_zombie_flinches_red_and_below_zero_hp_it_dies_and_is_removed()
    {
        Play.Playing();
        Zombie zombie = ZombieNear(-33);
        zombie.OnHit(10);
        Play.Do("wait 0.05");
        Assert.Equal(Color.red, zombie.GetComponent<SpriteRenderer>().color);
        // A hit makes the zombie flash red and start walking toward the player.
        Assert.True(zombie.GetComponent<Animator>().GetBool("isWalk"));
        zombie.OnHit(zombie.hp);
        Play.Do("wait 0.1");
        // Hp exactly at zero keeps the zombie alive. Only going below zero kills it.
        Assert.True(zombie.GetComponent<Collider2D>().enabled);
        zombie.OnHit(1);
        Play.Do("wait 0.1");
        Assert.False(zombie.GetComponent<Collider2D>().enabled);
        Play.Do("wait 8.5");
        // Unity's bool conversion is false for a destroyed object, so this checks that the dead
        // zombie was removed.
        Assert.False(zombie);
    }

    [Fact]
    public void A_zombie_far_from_the_player_loses_it_but_the_tutorial_zombie_does_not()
    {
        Play.Playing();
        Zombie idle = ZombieNear(-33);
        GameObject door = Play.Find<Trigger_revolver>().zombie;
        // The revolver trigger's zombie is inactive until activated, so the test switches it on
        // directly.
        door.SetActive(true);
        Zombie tutorial = door.GetComponentInChildren<Zombie>();
        idle.SpotPlayer();
        tutorial.SpotPlayer();
        Play.Do("wait 4");
        Assert.True(idle.GetComponent<Animator>().GetBool("isWalk"));
        Play.Do("wait 2");
        // After about six seconds the ordinary zombie gives up, while the tutorial one keeps
        // walking.
        Assert.False(idle.GetComponent<Animator>().GetBool("isWalk"));
        Assert.True(tutorial.GetComponent<Animator>().GetBool("isWalk"));
        // Spotted again, it gives up only after the whole time once more.
        idle.SpotPlayer();
        Play.Do("wait 1");
        Assert.True(idle.GetComponent<Animator>().GetBool("isWalk"));
    }

    [Fact]
    public void J15_the_bench_crafts_a_weapon_for_scrap_and_an_upgrade_changes_it()
    {
        Play.Playing();
        // The debug chord gives the 100 scrap the rifle needs before the player walks to the
        // bench.
        Play.Do("key LeftShift+Tab+CapsLock+X", "key A 480", "wait 0.2", "button Interact", "wait 1");
        Assert.True(Bench.isOpened);
        Assert.Equal(1, Play.Find<MainCam>().sizeToZoom);
        Assert.Equal(0, GameObject.FindWithTag("GameplayHUD").GetComponent<CanvasGroup>().alpha);
        // An open bench zooms the camera, hides the gameplay HUD and shows the cursor.
        Assert.True(Cursor.visible);
        string shown = Play.Do("show");
        Assert.Contains("text CardTitle: Винтовка G1898", shown);
        Assert.Contains("text CardPrice: 50", shown);

        Play.Do("click Винтовка G1898", "wait 0.3", "key Return", "wait 0.3");
        // Confirming with Return spends 50 of the 100 scrap, puts the rifle in hand and disables
        // its card.
        Assert.Equal("50", Bench.scrapCounter.text);
        G1898 rifle = Assert.IsType<G1898>(HotBar.weaponInHands);
        Assert.False(Play.Find<Button>("Винтовка G1898").interactable);

        Play.Do("key Tab", "wait 0.3", "click Самодельный прицел", "wait 0.3", "key Return", "wait 0.3");
        Assert.Equal("35", Bench.scrapCounter.text);
        // The scope upgrade costs 15 (50 down to 35) and sets the rifle's maximum aim distance to
        // 2.5.
        Assert.Equal(2.5f, rifle.maxAimDistance, 3);
        Play.Do("click BenchBack", "wait 0.3");
        Assert.False(Bench.isOpened);
        Assert.Equal(1, GameObject.FindWithTag("GameplayHUD").GetComponent<CanvasGroup>().alpha);
    }

    [Fact]
    public void Too_little_scrap_flashes_red_and_the_confirm_dialog_is_dropped_by_escape_or_discard()
    {
        Play.Playing();
        Stand(-24, 0.5f);
        Play.Do("button Interact", "wait 0.3");
        AcceptWindow dialog = Play.Find<AcceptWindow>();
        Play.Do("click Винтовка G1898", "wait 0.2");
        Assert.True(Bench.scrapCounter.color.g < 0.5f);
        // Without enough scrap, clicking a card only flashes the counter red and sets no confirm
        // action.
        Assert.Null(dialog.methodOnAccept);

        Play.Find<Inventory>().scrap_amount = 100;
        foreach (string drop in new[] { "key Escape", "click Discard" })
        {
            Play.Do("wait 0.5", "click Винтовка G1898", "wait 0.3");
            Assert.NotNull(dialog.methodOnAccept);
            Assert.Equal(1, dialog.canvasGroup.alpha);
            // While the dialog is open, its close button is hidden.
            Assert.False(dialog.closeButton.activeSelf);
            Play.Do(drop, "wait 0.3");
            Assert.Null(dialog.methodOnAccept);
            Assert.Equal(0, dialog.canvasGroup.alpha);
            Assert.True(dialog.closeButton.activeSelf);
            Assert.Equal(100, Play.Find<Inventory>().scrap_amount);
            // Either way of dismissing spends no scrap and fills no slot.
            Assert.Null(HotBar.slots[0]);
        }
        // With no dialog open, Escape closes the bench itself.
        Play.Do("key Escape");
        Assert.False(Bench.isOpened);
    }
}
