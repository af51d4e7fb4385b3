/*
 * Drives the first level in play mode through the Play helper and checks scene state,
 * post-processing values and the text a "show" command reports. Each test either starts the level
 * fresh or resumes it with control, then issues key, button and wait commands through Play.Do. The
 * static helpers find scene objects by type and move the player directly instead of walking. They
 * then wait briefly so per-frame logic such as reach, prompts and counters catches up before
 * anything is asserted. Where frame timing moves the exact result, the checks use ranges or
 * rounded comparisons.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using Xunit;

public class TutorialTests
{
    /// <summary>
    /// Reads one override from the scene's single Volume profile. TryGet leaves the result null
    /// when the profile lacks that component, so a missing effect shows up as a null reference in
    /// the caller, not as a clear assertion failure.
    /// </summary>
    static T Effect<T>() where T : VolumeComponent
    {
        Play.Find<Volume>().profile.TryGet(out T effect);
        return effect;
    }

    /// <summary>
    /// The Controller's own transform is the visible body: its scale flips with facing and its
    /// sorting order follows height. Stand, by contrast, moves its parent.
    /// </summary>
    static Transform Player => Play.Find<Controller>().transform;

    /// <summary>Puts the player root at a point and lets the inventory's reach settle.</summary>
    static void Stand(float x, float y)
    {
        // The parent is moved, not the body, so the body keeps its local offset within the rig and
        // the whole rig lands on the point at once.
        Player.parent.position = new Vector3(x, y, 0);
        Play.Do("wait 0.2");
    }

    static void Take(string kind)
    {
        // First throws when no Item carries exactly that name, so Take only works while such an
        // object remains. With duplicates, the order FindObjectsOfType returns decides which one
        // is taken.
        Transform item = Object.FindObjectsOfType<Item>().First(i => i.name == kind).transform;
        Stand(item.position.x, item.position.y);
        // The wait after Interact lets the pickup and the inventory counters update before the
        // caller asserts.
        Play.Do("button Interact", "wait 0.2");
    }

    /// <summary>Mid-flash, a counter is far nearer the flash colour than white.</summary>
    static void AssertFlashed(Color color, TMP_Text counter) =>
        Assert.True(Mathf.Abs(counter.color.r - color.r) + Mathf.Abs(counter.color.g - color.g) + Mathf.Abs(counter.color.b - color.b) < 0.5f);

    /// <summary>A bare Weapon (neither firearm nor melee) put in the hands and handed to the hot bar, as a picked-up weapon is.</summary>
    static Weapon GiveWeapon()
    {
        var go = new GameObject("TestWeapon");
        // Passing false keeps the local position, so the weapon sits at the origin of the
        // HandsWeapons holder rather than where it was created.
        go.transform.SetParent(GameObject.FindWithTag("HandsWeapons").transform, false);
        // These components are added before Weapon because AddComponent runs the new component's
        // Awake at once, and any sibling lookup made there would otherwise find nothing.
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<Animator>();
        go.AddComponent<AudioSource>();
        Weapon weapon = go.AddComponent<Weapon>();
        // J8 depends on these values: with the cursor 4 units to the right, the aimed camera
        // target is expected exactly 2 units ahead of the body.
        weapon.aimDistanceFactor = 2;
        weapon.maxAimDistance = 2;
        Play.Find<HotBar>().GetWeapon(weapon);
        Play.Do("wait 0.1");
        return weapon;
    }

    [Fact]
    public void J7_the_level_opens_easing_the_nausea_types_the_monologue_then_gives_control_and_its_objects_persist()
    {
        // Start loads the level fresh rather than resuming it, because this test checks the
        // opening sequence before control is handed over.
        Play.Start(1);
        Controller controller = Play.Find<Controller>();
        Assert.False(controller.enabled);
        // Distortion starts just under 0.5 and eases down. The lower bound leaves room for a frame
        // or so of easing already done.
        Assert.InRange(Effect<LensDistortion>().intensity.value, 0.45f, 0.499f);
        // Only the first two letters of the monologue are checked, since how much has been typed
        // depends on timing.
        Assert.Contains("text MonologueText: Го", Play.Do("wait 1.3", "show"));
        Assert.True(Effect<LensDistortion>().intensity.value <= 0 && Effect<FilmGrain>().intensity.value <= 0);
        Assert.Contains("text Subtitles: <b>Используйте</b> <b><color=#f3ff66>WASD</color></b>", Play.Do("key Space 100", "wait 0.8", "show"));
        Assert.True(controller.enabled);
        // Control returns first, while Health stays off until after the next two seconds, together
        // with the vignette falling to 0.25 or less.
        Assert.False(Play.Find<Health>().enabled);
        Play.Do("wait 2");
        Assert.True(Effect<Vignette>().intensity.value <= 0.25f);
        Assert.True(Play.Find<Health>().enabled);

        // Single throws if any of these objects was duplicated, so Kept catches duplicates as well
        // as replacements.
        Object[] Kept() => new Object[] { Object.FindObjectsOfType<Controller>().Single(), Object.FindObjectsOfType<MainCam>().Single(),
            Object.FindObjectsOfType<Cursor_GamePlay>().Single(), Object.FindObjectsOfType<HUDScript>().Single(),
            Object.FindObjectsOfType<Volume>().Single(), Object.FindObjectsOfType<NarrativeTutorial>().Single() };
        Object[] before = Kept();
        Play.Do("key LeftShift+Tab+Keypad0+Alpha1", "wait 3");
        // Arrays compare element by element, so every object must be the very same instance after
        // the debug chord and the wait.
        Assert.Equal(before, Kept());
    }

    [Fact]
    public void J8_wasd_moves_and_turns_the_player_the_camera_follows_and_aiming_slows_faces_and_leans()
    {
        Play.Playing();
        Transform body = Player;
        Play.Do("key D 60");
        Assert.InRange(body.position.x, 2.8f, 3.1f);
        // Facing right gives a positive scale of 1.3. Facing left gives -1.3.
        Assert.Equal(1.3f, body.localScale.x);
        Vector3 from = body.position;
        Play.Do("key S+A 60");
        // Holding S and A together for the same duration covers the same 2.8–3.1 as D alone, so
        // diagonal input does not move faster.
        Assert.InRange(Vector3.Distance(from, body.position), 2.8f, 3.1f);
        Assert.Equal(-1.3f, body.localScale.x);
        // The sorting order is minus y times 100, rounded. For example, y = -1.5 gives order 150,
        // so lower sprites draw in front.
        Assert.Equal(Mathf.RoundToInt(-body.position.y * 100), body.GetComponent<SpriteRenderer>().sortingOrder);
        Assert.StartsWith("step", body.GetComponent<AudioSource>().lastPlayed.name);
        Play.Do("wait 2");
        Assert.Equal(body.position.x, Camera.main.transform.position.x, 1);
        // After two seconds the camera has caught up: it matches x to one decimal and sits 0.5
        // above the body.
        Assert.Equal(body.position.y + 0.5f, Camera.main.transform.position.y, 1);

        GiveWeapon();
        Play.Find<Cursor_GamePlay>().transform.localPosition = new Vector3(4, 0, 10);
        from = body.position;
        // Fire2 is held as the aim button while the player walks left, away from the cursor.
        Input.SetButton("Fire2", true);
        Play.Do("key A 60");
        MainCam cam = Play.Find<MainCam>();
        Assert.False(cam.isFollowingPlayer);
        Assert.Equal(body.position.x + 2, cam.target.x, 1);
        Input.SetButton("Fire2", false);
        // While aiming, the body faces the cursor on the right even though it walked left.
        Assert.Equal(1.3f, body.localScale.x);
        // Aimed walking covers about 1.4–1.7 in the same time that covers about 3 unaimed.
        Assert.InRange(from.x - body.position.x, 1.4f, 1.7f);
        Play.Do("wait 0.1");
        // Once Fire2 is released and a short wait passes, the camera goes back to following the
        // player.
        Assert.True(cam.isFollowingPlayer);
    }

    [Fact]
    public void J9_a_near_item_is_outlined_and_prompted_interact_takes_it_and_the_debug_keys_add_stock()
    {
        Play.Playing();
        Assert.Contains("text Ammo_packPrompt: E", Play.Do("key D 100", "wait 0.2", "show"));
        // The nearby pack reports its outline through the animator's isOutlined flag.
        Assert.True(Play.Find<Ammo_pack>().anim.GetBool("isOutlined"));
        Assert.Contains("text AdderText: +10(10)", Play.Do("button Interact", "wait 0.4", "show"));
        Inventory inventory = Play.Find<Inventory>();
        Assert.Equal("10", inventory.ammo_counter.text);
        // A fully taken pack is removed from the scene.
        Assert.Empty(Object.FindObjectsOfType<Ammo_pack>());
        Assert.DoesNotContain("AdderText", Play.Do("wait 1", "show"));
        Play.Do("key LeftShift+Tab+CapsLock+Z", "key LeftShift+Tab+CapsLock+X", "key LeftShift+Tab+CapsLock+C", "key LeftShift+Tab+CapsLock+V");
        // Ammo is the 10 from the pack plus 100 from the first debug chord. The other three chords
        // set scrap, medkits and matches.
        Assert.Equal((110, 100, 10, 32), (inventory.ammo_amount, inventory.scrap_amount, inventory.medkit_amount, Play.Find<Matches>().matches_amount));
        Assert.Contains("text ScrapCount: 100", Play.Do("show"));
    }

    [Fact]
    public void Ammo_matches_and_medkits_stop_at_their_maximum_leaving_the_rest_and_scrap_has_none()
    {
        Play.Playing();
        Inventory inventory = Play.Find<Inventory>();
        Matches matches = Play.Find<Matches>();
        (inventory.ammo_amount, matches.matches_amount, inventory.medkit_amount, inventory.scrap_amount) = (25, 8, 2, 1000);
        // Starting stocks sit just under or above the limits, so each pickup runs into its cap,
        // except scrap.
        foreach (string kind in new[] { "Ammo_pack", "Matches_pack", "Medkit_item", "Scrap_item" }) Take(kind);
        // Ammo 25 + 5 reaches 30, matches 8 + 2 reach 10 and medkits 2 + 1 reach 3. Scrap 1000 +
        // 15 is not capped.
        Assert.Equal((30, 10, 3, 1015), (inventory.ammo_amount, matches.matches_amount, inventory.medkit_amount, inventory.scrap_amount));
        // What did not fit stays in the item: the ammo pack keeps 5 of 10, the matches pack 3 of 5
        // and the medkit 1 of 2.
        Assert.Equal((5, 3, 1), (Play.Find<Ammo_pack>().amount, Play.Find<Matches_pack>().amount, Play.Find<Medkit_item>().amount));
        Assert.Empty(Object.FindObjectsOfType<Scrap_item>());
        // At full ammo, taking the pack again moves nothing and flashes the counter yellow
        // instead.
        Take("Ammo_pack");
        Assert.Equal(5, Play.Find<Ammo_pack>().amount);
        AssertFlashed(Color.yellow, inventory.ammo_counter);
    }

    [Fact]
    public void The_nearest_interactable_is_prompted_and_the_next_one_takes_over_once_it_is_taken()
    {
        Play.Playing();
        // The scrap is placed 0.7 from where the player will stand, which makes it the nearest
        // interactable.
        Play.Find<Scrap_item>().transform.position = new Vector3(5.7f, 0, 0);
        Stand(5, 0);
        string shown = Play.Do("show");
        Assert.Contains("text Scrap_itemPrompt: E", shown);
        Assert.DoesNotContain("Ammo_packPrompt", shown);
        // Once the scrap is taken, the ammo pack's prompt takes over without the player moving.
        Assert.Contains("text Ammo_packPrompt: E", Play.Do("button Interact", "wait 0.2", "show"));
        Play.Do("button Interact");
        Inventory inventory = Play.Find<Inventory>();
        // Both pickups went through: scrap 15 came from the scrap item, ammo 10 from the pack.
        Assert.Equal((10, 15), (inventory.ammo_amount, inventory.scrap_amount));
    }

    [Fact]
    public void J10_the_health_tutorial_drains_health_a_medkit_regenerates_it_and_death_reloads_the_entry_state()
    {
        Play.Playing();
        Health health = Play.Find<Health>();
        Controller controller = Play.Find<Controller>();
        // Walking right enters the health tutorial, which takes control away and drains health to
        // about 34–35.
        Play.Do("key D 450", "wait 1");
        Assert.False(controller.enabled);
        float drained = health.health;
        Assert.InRange(drained, 33.9f, 35);
        // While health is below full, the health bar is fully visible.
        Assert.Equal(1, Play.Find<HealthBar>().canvasGroup.alpha);
        Play.Do("wait 1", "key Space 100", "wait 2.5");
        Assert.True(controller.enabled);
        // After control returns, the player picks up the tutorial medkit and the H hint appears.
        Assert.Contains("text Subtitles: <b>Нажмите</b> <b><color=#f3ff66>H</color></b>", Play.Do("key D 60", "key W 20", "button Interact", "wait 1", "show"));
        Inventory inventory = Play.Find<Inventory>();
        Assert.Equal(1, inventory.medkit_amount);
        Play.Do("button Medkit", "wait 6");
        // One medkit adds 50 over six seconds. The extra 0.7 allows for frame timing.
        Assert.InRange(health.health, drained + 50, drained + 50.7f);
        // The bar's vertical scale is health over 100, checked to two decimals.
        Assert.Equal(health.health / 100, Play.Find<HealthBar>().sliderTransform.localScale.y, 2);
        Play.Do("button Medkit", "wait 0.2");
        // With no medkits left, pressing the button flashes the counter red.
        AssertFlashed(Color.red, inventory.medkit_counter);

        float healed = health.health;
        health.OnHit(20);
        Assert.Equal(healed - 20, health.health);
        Assert.StartsWith("hit", health.audioSource_hit.lastPlayed.name);
        // A hit of 100 kills. The fade image is mostly opaque after 2.5 s, and by 5 s the entry
        // state has been reloaded.
        health.OnHit(100);
        Play.Do("wait 2.5");
        Assert.True(Play.Find<UnityEngine.UI.Image>("Fade").color.a > 0.8f);
        Play.Do("wait 2.5");
        Assert.Contains("SetData", Play.Log);
        // The reload restores full health, no medkits, the origin position and exactly one
        // tutorial medkit.
        Assert.Equal(100, health.health);
        Assert.Equal(0, inventory.medkit_amount);
        Assert.Equal(Vector3.zero, controller.transform.position);
        Assert.Single(Object.FindObjectsOfType<Medkit_tutorial>());
    }

    [Fact]
    public void Regeneration_heads_for_a_target_health_capped_at_the_maximum_and_a_hit_cancels_it()
    {
        Play.Playing();
        Health health = Play.Find<Health>();
        Inventory inventory = Play.Find<Inventory>();
        health.health = 40;
        health.StartRegeneration(20);
        // Targets stack on the current health: 40 + 20 + 10 gives 70.
        health.StartRegeneration(10);
        Assert.Equal(70, health.hpToRegen_global);
        Play.Do("wait 3");
        Assert.InRange(health.health, 70, 71);
        // On reaching the target, within one point, the target is cleared to 0.
        Assert.Equal(0, health.hpToRegen_global);
        (health.health, inventory.medkit_amount) = (90, 2);
        Play.Do("button Medkit");
        // From 90, a medkit's 50 would aim at 140, but the target is capped at the maximum of 100.
        Assert.Equal(100, health.hpToRegen_global);
        Play.Do("button Medkit");
        // A second press while regeneration runs uses no medkit, so the count only drops from 2 to
        // 1.
        Assert.Equal(1, inventory.medkit_amount);
        health.OnHit(10);
        // A hit clears the target, and health stays where the hit left it.
        Assert.Equal(0, health.hpToRegen_global);
        float hit = health.health;
        Play.Do("wait 1");
        Assert.Equal(hit, health.health);
    }

    [Fact]
    public void Low_health_darkens_the_vignette_adds_grain_and_speeds_the_heart_and_normal_health_resets_them()
    {
        Play.Playing();
        Health health = Play.Find<Health>();
        Vignette vignette = Effect<Vignette>();
        health.health = 25;
        Play.Do("wait 0.1");
        // lowHp 30: effect (37.5 - 25) / 30 = 0.417, too small to raise the vignette.
        Assert.Equal(0.417f, Effect<FilmGrain>().intensity.value, 3);
        // At 25 the vignette stays at its base 0.125 and the heart runs at 1.25.
        Assert.Equal(0.125f, vignette.intensity.value);
        Assert.Equal(1.25f, health.animator_heart.speed, 3);
        health.health = 15;
        Play.Do("wait 1");
        // At 15 the effect is (37.5 - 15) / 30 = 0.75, which the grain takes directly. The
        // vignette and its red channel reach 0.5.
        Assert.Equal(0.75f, Effect<FilmGrain>().intensity.value, 3);
        Assert.Equal(0.5f, vignette.intensity.value, 3);
        Assert.Equal(0.5f, vignette.color.value.r, 3);
        Assert.Equal(2.25f, health.animator_heart.speed, 3);
        Assert.StartsWith("heartbeat", health.audioSource.lastPlayed.name);
        health.health = 80;
        Play.Do("wait 0.1");
        // At 80, every effect returns to normal: vignette 0.125, no grain, heart speed 1 and a
        // black vignette.
        Assert.Equal((0.125f, 0f, 1f), (vignette.intensity.value, Effect<FilmGrain>().intensity.value, health.animator_heart.speed));
        Assert.Equal(Color.black, vignette.color.value);
    }

    [Fact]
    public void J11_f_strikes_a_match_that_burns_then_goes_out_and_with_none_the_counter_flashes_red()
    {
        Play.Playing();
        Matches matches = Play.Find<Matches>();
        Play.Do("key F", "wait 0.2");
        // F with no matches flashes the counter red.
        AssertFlashed(Color.red, matches.matches_counter);
        Play.Do("key LeftShift+Tab+CapsLock+V", "key F");
        // The debug chord gives the 32 seen in J9, and striking uses one. The light is not lit yet
        // right after the press.
        Assert.Equal(31, matches.matches_amount);
        Assert.False(matches.matchLight.enabled);
        Play.Do("wait 1.4", "key F");
        // A second F 1.4 s later finds the light on, and it costs no extra match.
        Assert.True(matches.matchLight.enabled);
        // The burning light takes one of two intensities.
        Assert.Contains(matches.matchLight.intensity, new[] { 0.2f, 0.3f });
        Assert.Equal("31", matches.matches_counter.text);
        Play.Do("wait 11");
        // After 11 more seconds the match has gone out.
        Assert.False(matches.matchLight.enabled);
    }

    [Fact]
    public void J14_props_change_layer_behind_triggers_show_their_subtitle_once_and_the_door_opens_and_closes()
    {
        Play.Playing();
        WorldObject shelf = Play.Find<WorldObject>();
        Stand(10, 0);
        // In front of the shelf, its sprites sit on Objects_up. Once the player walks behind it,
        // they move to Objects.
        Assert.All(shelf.srs, sr => Assert.Equal("Objects_up", sr.sortingLayerName));
        Play.Do("key D 100", "wait 1");
        Assert.All(shelf.srs, sr => Assert.Equal("Objects", sr.sortingLayerName));
        Assert.Contains("для <b>взаимодействия</b>", Play.Do("show"));
        // The trigger's subtitle is still shown after walking back across the trigger.
        Assert.Contains("для <b>взаимодействия</b>", Play.Do("key A 100", "wait 1", "show"));

        Door door = Play.Find<Door>();
        Stand(15.5f, 0);
        Play.Do("button Interact");
        Assert.Equal("Door_open", door.GetComponent<SpriteRenderer>().sprite.name);
        // An open door turns off both its collider and its NavMesh obstacle, so it blocks neither
        // physics nor pathing.
        Assert.False(door.GetComponent<BoxCollider2D>().enabled || door.navMeshObstacle.enabled);
        Assert.Equal("door_open", door.GetComponent<AudioSource>().lastPlayed.name);
        Play.Do("wait 0.2", "button Interact");
        // Interacting again after 0.2 s closes the door and turns both back on.
        Assert.True(door.GetComponent<BoxCollider2D>().enabled && door.navMeshObstacle.enabled);
        Assert.Equal("door_close", door.GetComponent<AudioSource>().lastPlayed.name);

        Stand(30, 0);
        // Standing at x 30 starts the next monologue within half a second.
        Assert.Contains("text MonologueText: Д", Play.Do("wait 0.5", "show"));
    }

    [Fact]
    public void A_note_opens_full_screen_freezing_the_player_and_holstering_the_weapon_and_space_gives_them_back()
    {
        Play.Playing();
        Weapon weapon = GiveWeapon();
        HotBar hotBar = Play.Find<HotBar>();
        Stand(18.5f, 0);
        string shown = Play.Do("button Interact", "wait 0.5", "show");
        Assert.Contains("text NoteText: Если ты это читаешь — уходи.", shown);
        Assert.Contains("text NoteClose: Нажмите ПРОБЕЛ, чтобы закрыть", shown);
        // An open note disables control and the hot bar and hides the weapon, and the hands are
        // emptied.
        Assert.False(Play.Find<Controller>().enabled || hotBar.enabled || weapon.gameObject.activeSelf);
        Assert.Null(hotBar.weaponInHands);
        Play.Do("button Interact");
        // Interact while the note is open does not close it. Only Space does.
        Assert.True(Play.Find<NoteHUD>().isOpened);
        Assert.DoesNotContain("NoteText", Play.Do("key Space", "wait 0.5", "show"));
        Assert.True(Play.Find<Controller>().enabled && hotBar.enabled && weapon.gameObject.activeSelf);
        // Closing the note puts the same weapon instance back in the hands.
        Assert.Same(weapon, hotBar.weaponInHands);
        // Put away after reading, the weapon stays away through the next note.
        Play.Do("button Slot1", "wait 0.5", "button Interact", "wait 0.5", "key Space", "wait 0.5");
        Assert.Null(hotBar.weaponInHands);
        Assert.False(weapon.gameObject.activeSelf);
    }

    [Fact]
    public void A_box_cracks_under_hits_then_breaks_into_remains_dropping_the_loot_its_roll_chose()
    {
        Play.Playing();
        Weapon weapon = GiveWeapon();
        DestroyableBox box = Play.Find<DestroyableBox>();
        // Thresholds above any roll give the first loot; thresholds below every roll give none.
        (box.lootInBox, box.chance_ammo, box.chance_matches, box.chance_medkit, box.chance_scrap) = (null, 2, 3, 4, 5);
        // Instantiate copies the field values at this moment, so this copy keeps the thresholds
        // 2–5 and a null loot, which it rolls on its own.
        DestroyableBox sure = Object.Instantiate(box.gameObject).GetComponent<DestroyableBox>();
        (box.chance_ammo, box.chance_matches, box.chance_medkit, box.chance_scrap) = (-1, -2, -3, -4);
        DestroyableBox empty = Object.Instantiate(box.gameObject).GetComponent<DestroyableBox>();
        // The wait lets both copies roll their loot before it is checked.
        Play.Do("wait 0.1");
        Assert.Same(Scenes.ItemPrefab("Ammo_pack"), sure.lootInBox);
        Assert.Null(empty.lootInBox);

        float health = sure.health;
        sure.OnDestroyObject(5, weapon);
        Assert.Equal(health - 5, sure.health);
        // Each crack draws one sorting step above the box body. A 5-point hit leaves two cracks.
        Assert.Equal(sure.sr_body.sortingOrder + 1, sure.cracksTransform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder);
        Assert.Equal(2, sure.cracks.Count);
        sure.OnDestroyObject(100, weapon);
        Play.Do("wait 0.1");
        // Breaking hides the body, shows the remains, turns off the collider and crack, and
        // removes the NavMesh obstacle.
        Assert.Equal((0f, 1f), (sure.sr_body.color.a, sure.sr_remains.color.a));
        Assert.False(sure.colliders[0].enabled || sure.cracksTransform.GetChild(0).GetComponent<SpriteRenderer>().enabled);
        Assert.Null(sure.GetComponent<NavMeshObstacle>());
        // The loot appears exactly at the remains' position, with its layer changer off.
        Ammo_pack loot = Object.FindObjectsOfType<Ammo_pack>().Single(a => a.transform.position == sure.sr_remains.transform.position);
        Assert.False(loot.GetComponent<LayerChanger>().enabled);
        int items = Object.FindObjectsOfType<Item>().Length;
        empty.OnDestroyObject(100, weapon);
        // A box whose roll chose nothing adds no items when broken.
        Assert.Equal(items, Object.FindObjectsOfType<Item>().Length);
    }

    [Fact]
    public void Lamps_break_once_the_blinking_one_flickers_the_radio_stops_props_sort_by_height_and_ambience_plays()
    {
        Play.Playing();
        Weapon weapon = GiveWeapon();
        DestroyableLight lamp = Play.Find<DestroyableLight>("Lamp");
        lamp.OnDestroyObject(10, weapon);
        Assert.False(lamp.light2D.enabled);
        AudioSource lampSource = lamp.GetComponent<AudioSource>();
        Assert.StartsWith("glass", lampSource.lastPlayed.name);
        // A pitch of 5 marks the source. It staying 5 after a second hit shows that a broken lamp
        // ignores further hits.
        lampSource.pitch = 5;
        lamp.OnDestroyObject(10, weapon);
        Assert.Equal(5, lampSource.pitch);

        BlinkingLamp blinking = Play.Find<BlinkingLamp>();
        // Zeroing the cooldown makes the lamp start blinking at once. Sixty samples over three
        // seconds must show more than three intensities.
        blinking.cd = 0;
        var intensities = new System.Collections.Generic.HashSet<float>();
        for (int i = 0; i < 60; i++) { Play.Do("wait 0.05"); intensities.Add(blinking.light2D.intensity); }
        Assert.True(intensities.Count > 3);

        DestroyableRadio radio = Play.Find<DestroyableRadio>();
        AudioSource broadcast = radio.GetComponent<AudioSource>();
        Assert.True(broadcast.isPlaying && broadcast.loop);
        // Even one point of damage breaks the radio. Its loop stops and the radio component is
        // removed within a second.
        radio.OnDestroyObject(1, weapon);
        Assert.Equal("radio_break", broadcast.lastPlayed.name);
        Play.Do("wait 1");
        Assert.False(broadcast.isPlaying);
        Assert.Null(broadcast.GetComponent<DestroyableRadio>());

        Transform barrel = Play.Find<LayerChanger>("Barrel").transform;
        // Both parts of the barrel sort by height, the body at -250 and its child at -200.
        Assert.Equal((-250, -200), (barrel.GetComponent<SpriteRenderer>().sortingOrder, barrel.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder));
        AmbientManager ambient = Play.Find<AmbientManager>();
        // A clip the level started may end at any frame, so it is stopped first; then the idle source rolls its
        // 10 % every frame until a clip plays (0.9^3600 that none does).
        ambient.audioSource_wind.Stop();
        ambient.cd_wind = 0;
        // The loop waits at most 60 s, checking every 0.1 s, and stops as soon as a wind clip
        // plays.
        for (int i = 0; i < 600 && !ambient.audioSource_wind.isPlaying; i++) Play.Do("wait 0.1");
        Assert.Contains(ambient.audioSource_wind.clip, ambient.AMBIENT_WIND);
        Assert.True(ambient.audioSource_wind.isPlaying);
    }
}
