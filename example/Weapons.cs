/*
 * Builds the weapon, zombie and workbench assets once per run, and lays out scene 1's corridor
 * with them. WeaponAssets fills the static prefab, craft and upgrade fields behind a guard on
 * zombiePrefab, so Register and WeaponsAndZombies can both call it and later scene loads reuse the
 * same objects. The two animator controllers are static and shared by every zombie and club.
 * WeaponsAndZombies places the triggers, pickups, door, workbench and zombies at falling x values,
 * then adds the hot-slot bindings under LevelPlayer's HotBar and LevelHud. Workbench hangs its
 * screen on LevelCamera and hides every part of it.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;

/// <summary>
/// The weapons, the zombies and the workbench: the prefabs and assets (the club, the R1879 and G1898 with their
/// bullets, the zombie registered as EnemyPrefab, the craft and upgrade assets, the zombie and swing
/// controllers) and scene 1's part built on them, laid out along a corridor running left from the spawn: the
/// club and the boxes it shows, the revolver with its door and zombie, the workbench, the monsters behind and
/// the idle zombies.
/// </summary>
public static partial class Scenes
{
    /// <summary>
    /// Each state takes a length, a loop flag and an optional behaviour. Death is reachable from
    /// any state ("*") on isDead. Hit is reachable from Idle, Walk, Attack and Hit itself on isHit.
    /// Idle and Walk switch on isWalk and its negation. Attack and Hit return to Walk on a null
    /// condition. SetSpeed fires with 1.5 at the start of Walk, and Attack fires 0.75 into the
    /// 1.5-long Attack state.
    /// </summary>
    static readonly AnimatorController zombieController = new AnimatorController("Zombie")
        .AddState("Idle", 1, true, ScriptableObject.CreateInstance<Zombie_idle>())
        .AddState("Walk", 0.8f, true, ScriptableObject.CreateInstance<Zombie_walk>())
        .AddEvent("Walk", 0, "SetSpeed", 1.5f)
        .AddState("Attack", 1.5f, false, ScriptableObject.CreateInstance<Zombie_attack>())
        .AddEvent("Attack", 0.75f, "Attack")
        .AddState("Hit", 0.3f, false, ScriptableObject.CreateInstance<Zombie_hit>())
        .AddState("Death", 1, false, ScriptableObject.CreateInstance<Zombie_death>())
        .AddTransition("*", "Death", "isDead")
        .AddTransition("Idle", "Hit", "isHit")
        .AddTransition("Walk", "Hit", "isHit")
        .AddTransition("Attack", "Hit", "isHit")
        .AddTransition("Hit", "Hit", "isHit")
        .AddTransition("Idle", "Walk", "isWalk")
        .AddTransition("Walk", "Idle", "!isWalk")
        .AddTransition("Walk", "Attack", "isAttack")
        .AddTransition("Attack", "Walk", null)
        .AddTransition("Hit", "Walk", null);

    /// <summary>
    /// The hit window opens at 0.1 and closes at 0.3 of the 0.4-long Swing, so the trigger deals
    /// hits only during that middle 0.2; Swing returns to Idle on a null condition.
    /// </summary>
    static readonly AnimatorController meleeSwing = new AnimatorController("MeleeSwing")
        .AddState("Idle", 1, true)
        .AddState("Swing", 0.4f, false)
        .AddEvent("Swing", 0.1f, "OnStartHit")
        .AddEvent("Swing", 0.3f, "OnStopHit")
        .AddTransition("Idle", "Swing", "isHit")
        .AddTransition("Swing", "Idle", null);

    // Built once a run, so a reloaded level's bench still knows the assets its purchases name.
    static GameObject clubPrefab, r1879Prefab, g1898Prefab, zombiePrefab, benchCardPrefab;
    static CraftElement craftClub, craftR1879, craftG1898;
    /// <summary>
    /// The two firearm arrays come from separate FirearmUpgrades calls, so they share keys and
    /// prices but are distinct instances.
    /// </summary>
    static BenchElement[] upgradesG1898, upgradesR1879, upgradesClub;

    static void WeaponAssets()
    {
        // zombiePrefab is assigned after the three weapon prefabs, so once it is set the weapon
        // prefabs exist as well.
        if (zombiePrefab) return;
        clubPrefab = Engine.Asset(null, Club);
        // R1879: a side weapon with damage 35, capacity 6, spread 5 and its muzzle 0.9 in front.
        r1879Prefab = Engine.Asset(null, () => Firearm<R1879>("R1879", Weapon.TypeOfWeapon.side, 35, 6, 5, 0.9f).gameObject);
        g1898Prefab = Engine.Asset(null, () =>
        {
            // G1898: a main weapon with damage 60, capacity 5, spread 2 and its muzzle at 1. It is
            // two-handed and gets an extra child audio source for the cycle sound.
            G1898 rifle = Firearm<G1898>("G1898", Weapon.TypeOfWeapon.main, 60, 5, 2, 1);
            rifle.twoHanded = true;
            rifle.audioSource_cycle = Source(Obj("Cycle", rifle.transform));
            return rifle.gameObject;
        });
        // The zombie is the only asset built here under a name, "EnemyPrefab"; the others pass
        // null.
        zombiePrefab = Engine.Asset("EnemyPrefab", () => ZombieObject("Zombie", 0, 0));
        benchCardPrefab = Engine.Asset(null, BenchCard);

        // Craft prices are 50 for the rifle, 30 for the revolver and 10 for the club, each with
        // the matching prefab and slot type.
        craftG1898 = Craft("g1898", 50, g1898Prefab, CraftElement.TypeOfWeapon.mainWeapon);
        craftR1879 = Craft("r1879", 30, r1879Prefab, CraftElement.TypeOfWeapon.sideWeapon);
        craftClub = Craft("club", 10, clubPrefab, CraftElement.TypeOfWeapon.melee);
        upgradesG1898 = FirearmUpgrades();
        upgradesR1879 = FirearmUpgrades();
        // The club has three upgrades (speed, damage, aim speed) and none for spread or aim
        // distance.
        upgradesClub = new[]
        {
            Upgrade("club_speed", 15, BenchElement.KindOfStat.fireRate),
            Upgrade("club_damage", 20, BenchElement.KindOfStat.damage),
            Upgrade("club_aimspeed", 10, BenchElement.KindOfStat.aimSpeed),
        };
    }

    /// <summary>The club: the swing's animation events open and close the hits of its trigger in front of the player.</summary>
    static GameObject Club()
    {
        GameObject go = Obj("Club");
        go.AddComponent<SpriteRenderer>().sprite = Sprite.Create("club");
        go.AddComponent<Animator>().controller = meleeSwing;
        Source(go);
        // The trigger box is 1 by 0.8, centred 0.6 ahead, at the same x as the RaySpawner below.
        BoxCollider2D reach = go.AddComponent<BoxCollider2D>();
        reach.isTrigger = true;
        reach.size = new Vector2(1, 0.8f);
        reach.offset = new Vector2(0.6f, 0);
        MeleeWeapon club = go.AddComponent<MeleeWeapon>();
        club.typeOfWeapon = Weapon.TypeOfWeapon.melee;
        club.iconInHud = Sprite.Create("club_icon");
        club.damage = 20;
        club.aimSpeed = 1;
        // The club's aim distance is 1 with factor 3, against 2 and 2 for the firearms.
        club.defaultMaxAimDistance = 1;
        club.defaultAimDistanceFactor = 3;
        club.audioClips_fire = new[] { Clip("club_hit", 0.3f) };
        club.audioClip_holster = Clip("club_holster", 0.3f);
        club.minPitch_hit = 0.9f;
        club.maxPitch_hit = 1.1f;
        club.raySpawner = Obj("RaySpawner", go.transform, 0.6f).transform;
        return go;
    }

    /// <summary>
    /// A firearm with its bullet prefab. The muzzle (spawner and flash) sits past the inventory's reach circle:
    /// any trigger a bullet touches ends it.
    /// </summary>
    static T Firearm<T>(string name, Weapon.TypeOfWeapon type, float damage, int capacity, float spread, float muzzle) where T : FirearmWeapon
    {
        GameObject go = Obj(name);
        go.AddComponent<SpriteRenderer>().sprite = Sprite.Create(name);
        // The animator is given no controller here, unlike the club's and the zombie's.
        go.AddComponent<Animator>();
        Source(go);
        T gun = go.AddComponent<T>();
        gun.typeOfWeapon = type;
        gun.iconInHud = Sprite.Create(name + "_icon");
        gun.damage = damage;
        gun.capacity = capacity;
        gun.weaponSpreadAngles = spread;
        gun.aimSpeed = 1;
        gun.cd_shoot = 0.5f;
        gun.defaultMaxAimDistance = 2;
        gun.defaultAimDistanceFactor = 2;
        gun.bulletSpeed = 1000;
        gun.baseFireRate = 1;
        // Four fire clips and four reload clips each, with names built from the weapon name, for
        // example "R1879_shot" and "R1879_open".
        gun.audioClips_fire = new[] { Clip(name + "_shot", 0.5f), Clip(name + "_empty", 0.2f), Clip(name + "_cock", 0.3f), Clip(name + "_chamber", 0.3f) };
        gun.audioClips_reload = new[] { Clip(name + "_open", 0.2f), Clip(name + "_round", 0.2f), Clip(name + "_turn", 0.2f), Clip(name + "_close", 0.2f) };
        gun.audioClip_holster = Clip(name + "_holster", 0.3f);
        // The spawner and flash share the point (muzzle, 0.05): 0.9 for the R1879 and 1 for the
        // G1898.
        gun.spawner = Obj("Spawner", go.transform, muzzle, 0.05f).transform;
        gun.flash = Add<Light2D>("Flash", go.transform, muzzle, 0.05f);
        // The flash starts at intensity 0, so the light is dark until a shot.
        gun.flash.intensity = 0;
        // Each firearm gets its own bullet asset named after it, such as "G1898_bullet", with a
        // trigger circle of radius 0.05 and a Rigidbody2D.
        gun.bulletPrefab = Engine.Asset(null, () =>
        {
            GameObject bullet = Obj(name + "_bullet");
            bullet.AddComponent<SpriteRenderer>().sprite = Sprite.Create("bullet");
            bullet.AddComponent<Rigidbody2D>();
            CircleCollider2D hit = bullet.AddComponent<CircleCollider2D>();
            hit.isTrigger = true;
            hit.radius = 0.05f;
            bullet.AddComponent<Bullet>();
            return bullet;
        });
        return gun;
    }

    /// <summary>The zombie: a root tagged Zombie that the agent moves, and a first child with the script, its animator, sprite, hitbox and voice.</summary>
    static GameObject ZombieObject(string name, float x, float y)
    {
        GameObject root = Obj(name, null, x, y);
        root.tag = "Zombie";
        // The agent stops at 0.6, inside the zombie's attack distance of 1.
        NavMeshAgent agent = root.AddComponent<NavMeshAgent>();
        agent.speed = 1;
        agent.stoppingDistance = 0.6f;

        // The body is the root's first child; the door zombie's setup reaches the Zombie script
        // through GetChild(0).
        GameObject body = Obj("ZombieBody", root.transform);
        body.AddComponent<SpriteRenderer>().sprite = Sprite.Create("zombie");
        BoxCollider2D hitbox = body.AddComponent<BoxCollider2D>();
        hitbox.isTrigger = true;
        hitbox.size = new Vector2(0.6f, 1.2f);
        body.AddComponent<Animator>().controller = zombieController;
        Zombie zombie = body.AddComponent<Zombie>();
        zombie.audioSource = Source(body);
        zombie.audioClips_spot = new[] { Clip("zombie_spot1", 1), Clip("zombie_spot2", 1) };
        zombie.audioClips_hit = new[] { Clip("zombie_hit1", 0.5f), Clip("zombie_hit2", 0.5f) };
        zombie.audioClips_idle = new[] { Clip("zombie_idle1", 1.5f), Clip("zombie_idle2", 1.5f) };
        // Paired minimum and maximum values: hp from 80 to 120, damage from 5 to 10, and damage
        // and speed factors from 0.8 to 1.2.
        zombie.minHp = 80;
        zombie.maxHp = 120;
        zombie.minDamage_factor = 0.8f;
        zombie.maxDamage_factor = 1.2f;
        zombie.minDamage = 5;
        zombie.maxDamage = 10;
        zombie.minSpeed_factor = 0.8f;
        zombie.maxSpeed_factor = 1.2f;
        // A target is spotted within 3; it is lost beyond 8 or after 5.
        zombie.timeToLoseTarget = 5;
        zombie.distanceToLoseTarget = 8;
        zombie.distanceToSpotTarget = 3;
        zombie.attackDistance = 1;
        zombie.baseAnimSpeed = 1;
        zombie.baseAttackSpeed = 1;
        zombie.maxAttackSpeed = 2;
        zombie.maxAnimSpeed = 2;
        zombie.minIdleSound = 3;
        zombie.maxIdleSound = 10;
        zombie.minPitch = 0.9f;
        zombie.maxPitch = 1.1f;
        zombie.timeToDestroy = 2;
        return root;
    }

    /// <summary>The card both bench grids list: title, description, price and icon; a click plays its sound, hovering its other one.</summary>
    static GameObject BenchCard()
    {
        // One card prefab fills both bench grids; the Workbench assigns it as both the craft and
        // the modify button prefab.
        Button button = Add<Image>("BenchCard").gameObject.AddComponent<Button>();
        EventTrigger pointer = button.gameObject.AddComponent<EventTrigger>();
        ModifyButton card = button.gameObject.AddComponent<ModifyButton>();
        card.button = button;
        card.titleText = Label("CardTitle", button.transform);
        card.descriptionText = Label("CardDescription", button.transform);
        card.descriptionText.transform.localPosition = new Vector3(0, -40, 0);
        card.priceText = Label("CardPrice", button.transform);
        card.priceText.transform.localPosition = new Vector3(0, -80, 0);
        card.iconObj = Add<Image>("CardIcon", button.transform, 0, 60);
        card.audioClip_hover = Clip("card_hover", 0.1f);
        card.audioClip_click = Clip("card_click", 0.1f);
        button.onClick.AddPersistentListener(card, "Click");
        // Hovering uses an EventTrigger entry for PointerEnter that calls Hover; clicking goes
        // through the button's Click.
        var hover = new EventTrigger.Entry { eventID = EventTriggerType.PointerEnter };
        hover.callback.AddPersistentListener(card, "Hover");
        pointer.triggers.Add(hover);
        return button.gameObject;
    }

    /// <summary>
    /// All text fields derive from the key: "g1898" gives the icon "g1898_icon", the title
    /// "g1898_title" and the description "g1898_desc".
    /// </summary>
    static CraftElement Craft(string weapon, int price, GameObject prefab, CraftElement.TypeOfWeapon type)
    {
        CraftElement element = ScriptableObject.CreateInstance<CraftElement>();
        element.name = weapon;
        element.icon = Sprite.Create(weapon + "_icon");
        element.title = weapon + "_title";
        element.description = weapon + "_desc";
        element.price = price;
        element.weaponInScene = prefab;
        element.typeOfWeapon = type;
        return element;
    }

    /// <summary>
    /// kindsOfStat and amounts are parallel arrays of length one, so each upgrade raises a single
    /// stat by 20.
    /// </summary>
    static BenchElement Upgrade(string key, int price, BenchElement.KindOfStat stat)
    {
        BenchElement element = ScriptableObject.CreateInstance<BenchElement>();
        element.name = key;
        element.icon = Sprite.Create(key + "_icon");
        element.title = key + "_title";
        element.description = key + "_desc";
        element.price = price;
        element.kindsOfStat = new[] { stat };
        element.amounts = new[] { 20f };
        return element;
    }

    /// <summary>One upgrade of each stat a firearm holds, each 20 %.</summary>
    static BenchElement[] FirearmUpgrades() => new[]
    {
        Upgrade("firerate", 20, BenchElement.KindOfStat.fireRate),
        Upgrade("damage", 30, BenchElement.KindOfStat.damage),
        Upgrade("spread", 20, BenchElement.KindOfStat.spread),
        Upgrade("aimspeed", 15, BenchElement.KindOfStat.aimSpeed),
        Upgrade("aimdistance", 15, BenchElement.KindOfStat.aimDistance),
    };

    // ---- scene 1: the weapons, the zombies and the workbench ----
    static void WeaponsAndZombies()
    {
        // This call does nothing when Register has already built the assets.
        WeaponAssets();

        // The club, and the boxes its pickup scene turns the camera to.
        Trigger_club clubScene = Add<Trigger_club>("Trigger_club", null, -3, -1);
        Source(clubScene.gameObject);
        Box(-6, 1.5f);
        Box(-7, 1.5f);
        // The Boxes point at -6.5 lies midway between the two boxes at -6 and -7.
        clubScene.boxesTransform = Obj("Boxes", null, -6.5f, 1.5f).transform;
        // The club pickup sits on its trigger's spot, (-3, -1), and takes the club prefab and
        // craft element from WeaponAssets.
        Club_floor club = InteractableObject<Club_floor>("Club_floor", -3, -1, 0.3f);
        club.club_prefab = clubPrefab;
        club.takeSound = Clip("club_take", 0.4f);
        club.craftElement = craftClub;

        // The revolver: its pickup opens the door and sends the zombie behind it at the player.
        Door door = Door("RevolverDoor", -17);
        // The door zombie stands at -20, past the door at -17. It is flagged as tutorial and kept
        // inactive; the revolver trigger holds it.
        GameObject doorZombie = ZombieObject("DoorZombie", -20, 0);
        doorZombie.transform.GetChild(0).GetComponent<Zombie>().isTutorial = true;
        doorZombie.SetActive(false);
        Trigger_revolver revolverScene = Add<Trigger_revolver>("Trigger_revolver", null, -10, -1);
        Source(revolverScene.gameObject);
        revolverScene.zombie = doorZombie;
        revolverScene.door = door;
        revolverScene.howl = Clip("howl", 2);
        revolverScene.surprise = Clip("surprise", 1);
        // Both screen fades and both lens fades run at speed 1.
        revolverScene.speed_fadeIn = revolverScene.speed_fadeOut = 1;
        revolverScene.speed_fadeIn_lens = revolverScene.speed_fadeOut_lens = 1;
        // The revolver pickup shares its trigger's spot, (-10, -1).
        R1879_floor revolver = InteractableObject<R1879_floor>("R1879_floor", -10, -1, 0.3f);
        revolver.r1879_prefab = r1879Prefab;
        revolver.takeSound = Clip("revolver_take", 0.4f);
        revolver.craftElement = craftR1879;

        Workbench(-24, 1.5f);
        // The workbench monologue trigger sits at -22, before the bench at -24.
        Trigger<Trigger_workbench>("Trigger_workbench", -22).narrLinesPath = "monologue/workbench";

        // Crossing this sets two zombies on the player from behind, by the workbench, and dims the light.
        Trigger_monstersBehind behind = Trigger<Trigger_monstersBehind>("Trigger_monstersBehind", -27);
        Source(behind.gameObject);
        behind.howl = Clip("howl_behind", 3);
        behind.zombiePrefab = zombiePrefab;
        // The two spawners are children 5 to the right of the trigger, one 1.5 above and one 1.5
        // below.
        behind.spawners = new[] { Obj("Spawner_up", behind.transform, 5, 1.5f).transform, Obj("Spawner_down", behind.transform, 5, -1.5f).transform };
        // The light is a scene-root object at (-25, 2.5), not a child of the trigger.
        behind.light2D = Add<Light2D>("MonstersLight", null, -25, 2.5f);
        behind.speedOfLight = 0.5f;

        // The two idle zombies stand at -33 and -34, past the monsters trigger at -27.
        ZombieObject("IdleZombie", -33, 1.5f);
        ZombieObject("IdleZombie", -34, -1.5f);

        // The slot keys' bindings on the HUD: no weapon sits in them until the game puts one there.
        HotBar hotBar = LevelPlayer.GetComponentInChildren<HotBar>();
        // i = 1 to 3 gives "Slot1" to "Slot3" at x = 560, 620 and 680, y = -450, under LevelHud,
        // all pointing at the player's HotBar.
        for (int i = 1; i <= 3; i++)
        {
            HotSlot slot = Add<HotSlot>("HotSlot" + i, LevelHud, 500 + 60 * i, -450);
            slot.buttonName = "Slot" + i;
            slot.hotBar = hotBar;
        }
    }

    /// <summary>
    /// The workbench and its screen: the craft and modify sections (Tab switches them), each with a button per
    /// slot and a grid of cards, the confirm dialog, the scrap count and Back; all hidden until the bench opens.
    /// The screen sits on the level's camera, so the kept camera carries it and its crafted and modified lists
    /// into the next level, and a later level's screen goes with that level's duplicate camera.
    /// </summary>
    static void Workbench(float x, float y)
    {
        // The bench object stands at (x, y) with reach 0.6, while its screen is built separately
        // below.
        InteractableObject<Workbench>("Workbench", x, y, 0.6f);

        Transform canvas = Add<Canvas>("BenchCanvas", LevelCamera.transform).transform;
        BenchManager manager = Add<BenchManager>("BenchManager", canvas);
        manager.audioSource_button = Source(manager.gameObject);
        manager.audioSource_other = Source(manager.gameObject);
        manager.audioClip_hover = Clip("bench_hover", 0.1f);
        manager.audioClip_click = Clip("bench_click", 0.1f);
        manager.audioClip_open = Clip("bench_open", 0.5f);
        manager.audioClip_close = Clip("bench_close", 0.5f);
        // Each Workbench call creates a new PlayerStats instance for its manager.
        manager.playerStats = ScriptableObject.CreateInstance<PlayerStats>();
        manager.offsetInBench = new Vector3(0, 0.5f, 0);
        manager.modifyButton_prefab = manager.craftButton_prefab = benchCardPrefab;
        manager.craftElements_mainWeapon = new[] { craftG1898 };
        manager.craftElements_sideWeapon = new[] { craftR1879 };
        manager.craftElements_melee = new[] { craftClub };
        manager.benchElements_mainWeapon = upgradesG1898;
        manager.benchElements_sideWeapon = upgradesR1879;
        manager.benchElements_melee = upgradesClub;

        Label("BenchTitle", manager.transform, "bench/title").transform.localPosition = new Vector3(0, 450, 0);
        Label("BenchScrapLabel", manager.transform, "bench/scrap").transform.localPosition = new Vector3(650, 450, 0);
        manager.scrapCounter = Label("BenchScrap", manager.transform);
        manager.scrapCounter.transform.localPosition = new Vector3(750, 450, 0);
        Button back = Button("BenchBack", manager.transform, "bench/back", manager, "CallBench");
        back.transform.localPosition = new Vector3(-750, 450, 0);

        Transform craft = Obj("CraftSection", manager.transform).transform;
        Label("CraftTitle", craft, "bench/craft").transform.localPosition = new Vector3(0, 380, 0);
        // All three slot buttons call manager.Click and sit at y = 300 (x = -300, 0, 300), below
        // the section title at 380.
        manager.buttonMain_craft = SlotButton("CraftMain", craft, "bench/main", manager, -300);
        manager.buttonSide_craft = SlotButton("CraftSide", craft, "bench/side", manager, 0);
        manager.buttonMelee_craft = SlotButton("CraftMelee", craft, "bench/melee", manager, 300);
        manager.gridCraft = Obj("GridCraft", craft).transform;

        Transform modify = Obj("ModifySection", manager.transform).transform;
        Label("ModifyTitle", modify, "bench/modify").transform.localPosition = new Vector3(0, 380, 0);
        manager.buttonMain_modify = SlotButton("ModifyMain", modify, "bench/main", manager, -300);
        manager.buttonSide_modify = SlotButton("ModifySide", modify, "bench/side", manager, 0);
        manager.buttonMelee_modify = SlotButton("ModifyMelee", modify, "bench/melee", manager, 300);
        // There is one icon Image per modify button, named after it (for example "ModifyMainIcon")
        // and placed 40 above it, in main, side, melee order.
        manager.modifyIcons = new[] { manager.buttonMain_modify, manager.buttonSide_modify, manager.buttonMelee_modify }
            .Select(b => Add<Image>(b.name + "Icon", b.transform, 0, 40)).ToArray();
        manager.gridModify = Obj("GridModify", modify).transform;
        manager.craftSection_object = craft.gameObject;
        manager.modifySection_object = modify.gameObject;
        // Sections are ordered craft first, then modify.
        manager.sections = new[] { craft.gameObject, modify.gameObject };

        AcceptWindow accept = Add<AcceptWindow>("AcceptWindow", manager.transform);
        manager.acceptWindow = accept;
        // The dialog starts invisible and ignores clicks and input until it fades in at speed 0.2;
        // it is given the Back button as its closeButton.
        accept.canvasGroup = accept.gameObject.AddComponent<CanvasGroup>();
        accept.canvasGroup.alpha = 0;
        accept.canvasGroup.blocksRaycasts = false;
        accept.canvasGroup.interactable = false;
        accept.fadeSpeed = 0.2f;
        accept.closeButton = back.gameObject;
        Label("AcceptText", accept.transform, "bench/confirm").transform.localPosition = new Vector3(0, 60, 0);
        Button acceptButton = Button("Accept", accept.transform, "general/accept", accept, "Accept");
        acceptButton.transform.localPosition = new Vector3(-150, -60, 0);
        // Accept also plays the manager's click sound; Discard gets no such second listener.
        acceptButton.onClick.AddPersistentListener(manager, "Click");
        Button("Discard", accept.transform, "general/discard", accept, "Discard").transform.localPosition = new Vector3(150, -60, 0);

        // Every direct child of the manager is hidden (titles, scrap counter, Back, both sections
        // and the dialog), while the manager object itself stays active.
        foreach (Transform child in manager.transform) child.gameObject.SetActive(false);
    }

    /// <summary>
    /// These buttons carry no target method of their own; the manager's Click handles them.
    /// </summary>
    static Button SlotButton(string name, Transform section, string languagePath, BenchManager manager, float x)
    {
        Button button = Button(name, section, languagePath, manager, "Click");
        button.transform.localPosition = new Vector3(x, 300, 0);
        return button;
    }
}
