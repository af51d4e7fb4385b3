using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;

/// <summary>
/// The level scenes: LevelBasics builds what every level holds (the persistent player, camera, HUD, volume
/// and narrator, the level transfer, the game manager and a spawn point), TutorialWorld the tutorial
/// level's items, world objects and triggers, laid out along a corridor running right from the spawn.
/// </summary>
public static partial class Scenes
{
    /// <summary>The parts of the level last built, for the builders that attach to them.</summary>
    public static Controller LevelPlayer;
    public static Camera LevelCamera;
    public static Transform LevelHud;

    static readonly AnimatorController playerWalk = new AnimatorController("PlayerWalk")
        .AddState("Idle", 1, true)
        .AddState("Walk", 0.6f, true)
        .AddEvent("Walk", 0.15f, "FootstepSound")
        .AddEvent("Walk", 0.45f, "FootstepSound")
        .AddTransition("Idle", "Walk", "isWalk")
        .AddTransition("Walk", "Idle", "!isWalk");

    static readonly AnimatorController heartBeat = new AnimatorController("Heart")
        .AddState("Beat", 1, true)
        .AddEvent("Beat", 0.1f, "CallHeartBeatFirst")
        .AddEvent("Beat", 0.35f, "CallHeartBeatSecond");

    static readonly Dictionary<string, GameObject> itemPrefabs = new Dictionary<string, GameObject>();

    /// <summary>
    /// What every level scene holds: the loading screen, HUD, player, camera with the aim cursor,
    /// post-process volume, narrator, level transfer, game manager and the spawn point.
    /// </summary>
    static void LevelBasics(float spawnX, float spawnY)
    {
        LoadingScreen();
        TextMeshProUGUI monologue = Hud();
        LevelPlayer = Player(spawnX, spawnY, monologue);
        LevelCamera = GameCamera(spawnX, spawnY);
        PostProcess();

        NarrativeTutorial narrator = Add<NarrativeTutorial>("NarrativeTutorial");
        narrator.audioSource = Source(narrator.gameObject, Clip("typing", 0.05f));
        narrator.audioSource_sounds = Source(narrator.gameObject);
        narrator.timeToSkip = 1.5f;
        narrator.subtitlesTimeToHide = 7;
        narrator.speed_vignetteFadeOut = 0.5f;
        narrator.speed_lenseNausea = 0.5f;
        narrator.speed_filmGrainNausea = 1;

        Add<DemoLevelTransfer>("DemoLevelTransfer");
        GameManager manager = Add<GameManager>("GameManager");
        manager.player = LevelPlayer;
        manager.enemies = new List<Zombie>();
        Obj("PlayerSpawn", null, spawnX, spawnY).tag = "PlayerSpawn";
        PauseMenu(LevelCamera, LevelHud);
    }

    /// <summary>The gameplay HUD (kept across loads); returns the monologue text the controller hands the narrator.</summary>
    static TextMeshProUGUI Hud()
    {
        GameObject hud = Obj("HUD");
        hud.tag = "GameplayHUD";
        hud.AddComponent<Canvas>();
        hud.AddComponent<CanvasGroup>();
        hud.AddComponent<HUDScript>();
        LevelHud = hud.transform;

        // Weapon, counters, scrap and health bar start hidden: the tutorial fades them in.
        WeaponHUD weapon = Add<WeaponHUD>("WeaponHUD", hud.transform, 700, -450);
        weapon.canvasGroup = weapon.gameObject.AddComponent<CanvasGroup>();
        weapon.canvasGroup.alpha = 0;
        weapon.icon = Add<Image>("WeaponIcon", weapon.transform);
        weapon.magAmmoCounter = Label("MagAmmoCounter", weapon.transform);
        weapon.ammoCounter_group = Add<CanvasGroup>("AmmoCounterGroup", weapon.transform, 0, -40);
        weapon.ammoCounter = Label("AmmoCount", weapon.ammoCounter_group.transform);
        weapon.ammoCounter.tag = "AmmoCount";

        CountersHUD counters = Add<CountersHUD>("CountersHUD", hud.transform, -800, -450);
        counters.canvasGroup = counters.gameObject.AddComponent<CanvasGroup>();
        counters.canvasGroup.alpha = 0;
        counters.matchesCounter = Label("MatchesCounter", counters.transform);
        counters.medkitCounter = Label("MedkitCounter", counters.transform);
        counters.medkitCounter.transform.localPosition = new Vector3(100, 0, 0);
        CanvasGroup scrap = Add<CanvasGroup>("ScrapCounter", hud.transform, -800, -380);
        scrap.alpha = 0;
        scrap.tag = "ScrapCounter";
        counters.scrapCounter = Label("ScrapCount", scrap.transform);

        CanvasGroup bar = Add<CanvasGroup>("HealthBar", hud.transform, -800, 450);
        bar.alpha = 0;
        var slider = (RectTransform)Add<Image>("HealthSlider", bar.transform).transform;
        HealthBar heart = Add<Image>("Heart", bar.transform).gameObject.AddComponent<HealthBar>();
        heart.canvasGroup = bar;
        heart.sliderTransform = slider;
        heart.heartAnimator = heart.gameObject.AddComponent<Animator>();
        heart.heartAnimator.controller = heartBeat;

        NarrativeHUD narrative = Add<NarrativeHUD>("NarrativeHUD", hud.transform, 0, -300);
        narrative.subtitles = Label("Subtitles", narrative.transform);
        narrative.subtitles.color = new Color(1, 1, 1, 0);
        narrative.toSkipText = Label("SkipText", narrative.transform, "general/skip");
        narrative.toSkipText.color = new Color(1, 1, 1, 0);
        narrative.toSkipText.transform.localPosition = new Vector3(0, -200, 0);
        Obj("AdderPanel", hud.transform, -600, -450).tag = "AdderPanel";
        return Label("MonologueText", narrative.transform);
    }

    /// <summary>
    /// The player root (kept across loads) with its body, whose first child holds the weapons, then the
    /// hands, then the inventory with its reach trigger and the match light.
    /// </summary>
    static Controller Player(float x, float y, TextMeshProUGUI monologue)
    {
        GameObject root = Obj("Player", null, x, y);
        root.tag = "Player";
        root.AddComponent<Rigidbody2D>();
        root.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);

        GameObject body = Obj("Body", root.transform);
        body.transform.localScale = new Vector3(1.3f, 1.3f, 1);
        body.AddComponent<SpriteRenderer>().sprite = Sprite.Create("player");
        body.AddComponent<Animator>().controller = playerWalk;
        Source(body);
        Transform weapons = Obj("HandsWeapons", body.transform).transform;
        weapons.tag = "HandsWeapons";
        Transform hands = Add<Hands>("Hands", body.transform).transform;
        GameObject handR = Add<SpriteRenderer>("HandR", hands).gameObject, handL = Add<SpriteRenderer>("HandL", hands).gameObject;
        handR.AddComponent<Animator>();
        handL.AddComponent<Animator>();

        // Control and health come on when the opening monologue and the vignette fade are over.
        Controller controller = body.AddComponent<Controller>();
        controller.enabled = false;
        controller.hands_r = handR.transform;
        controller.hands_l = handL.transform;
        controller.hands = weapons;
        controller.speed_walk = 150;
        controller.speed_run = 220;
        controller.speed_backwards = 75;
        controller.audioClips_step = new List<AudioClip> { Clip("step1", 0.2f), Clip("step2", 0.2f) };
        controller.textInScene = monologue;

        Health health = body.AddComponent<Health>();
        health.enabled = false;
        health.regenCoolDown = 0.02f;
        health.regenSpeed = 20;
        health.lowHp = 30;
        health.onHitShakeSpeed = 50;
        health.sliderSpeed = 0.1f;
        health.audioSource = Source(body);
        health.audioSource_hit = Source(body);
        health.heartbeat_first = Clip("heartbeat_first", 0.2f);
        health.heartbeat_second = Clip("heartbeat_second", 0.2f);
        health.hitSounds = new[] { Clip("hit1", 0.3f), Clip("hit2", 0.3f) };
        health.deathSounds = new[] { Clip("death", 1.5f) };

        GameObject bag = Obj("Inventory", body.transform);
        bag.tag = "Inventory";
        CircleCollider2D reach = bag.AddComponent<CircleCollider2D>();
        reach.isTrigger = true;
        reach.radius = 0.8f;
        AudioSource takeSource = Source(bag);
        Inventory inventory = bag.AddComponent<Inventory>();
        inventory.ammo_max = 30;
        inventory.medkit_max = 3;
        inventory.medkit_regenAmount = 50;
        inventory.audioClips_medkit = new[] { Clip("medkit_use", 0.5f) };
        inventory.interactablesNear = new List<Interactable>();
        HotBar hotBar = bag.AddComponent<HotBar>();
        hotBar.audioClips = new[] { Clip("holster", 0.4f) };
        hotBar.handsObjects = new[] { handR, handL };
        hotBar.slots = new List<Weapon> { null, null, null };
        hotBar.fadeSpeed = 0.25f;
        Matches matches = bag.AddComponent<Matches>();
        matches.matches_max = 10;
        matches.audioSource = Source(bag);
        matches.audioSource_take = takeSource;
        matches.tryLightUp = Clip("match_try", 0.3f);
        matches.lightUp = Clip("match_light", 0.5f);
        matches.take = Clip("matches_take", 0.3f);
        matches.matchLight = Add<Light2D>("MatchLight", bag.transform);
        matches.matchLight.enabled = false;
        matches.matchLight.intensity = 0;
        return controller;
    }

    /// <summary>The main camera (kept across loads) following the player, with the aim cursor as its child.</summary>
    static Camera GameCamera(float x, float y)
    {
        Camera cam = MainCamera();
        cam.transform.position = new Vector3(x, y + 0.5f, -10);
        MainCam follow = cam.gameObject.AddComponent<MainCam>();
        follow.defaultSpeed = 5;
        follow.aimSpeed = 3;
        follow.speed_zoom = 2;
        follow.sizeToZoom = 5;
        Cursor_GamePlay cursor = Add<Cursor_GamePlay>("Cursor", cam.transform);
        cursor.transform.localPosition = new Vector3(0, 0, 10);
        cursor.cam = cam;
        cursor.fadeSpeed = 0.2f;
        cursor.sr_aim = Add<SpriteRenderer>("CursorAim", cursor.transform);
        cursor.sr_aim.color = new Color(1, 1, 1, 0);
        cursor.sr_noAim = Add<SpriteRenderer>("CursorNoAim", cursor.transform);
        return cam;
    }

    /// <summary>The volume (kept across loads) at the nausea values the opening eases off.</summary>
    static void PostProcess()
    {
        Volume volume = Add<Volume>("PostProcess");
        volume.profile = ScriptableObject.CreateInstance<VolumeProfile>();
        volume.profile.Add<Vignette>().intensity.value = 1;
        volume.profile.Add<FilmGrain>().intensity.value = 1;
        volume.profile.Add<LensDistortion>().intensity.value = 0.5f;
        volume.profile.Add<ColorAdjustments>();
        volume.gameObject.AddComponent<PostProcessScript>().postProcessProfile_start = volume.profile;
    }

    /// <summary>
    /// The prefab of an item kind (the name its Item script carries), built once per run and registered as
    /// Prefabs/&lt;kind&gt; for GameManager's loads; each shows its pickup on the Adder label prefab.
    /// </summary>
    public static GameObject ItemPrefab(string kind)
    {
        if (!(itemPrefabs.TryGetValue(kind, out GameObject prefab) && prefab))
        {
            GameObject adder = Engine.Asset<GameObject>(null, () =>
            {
                GameObject label = Obj("Adder");
                label.AddComponent<CanvasGroup>();
                label.AddComponent<Adder>();
                Add<Image>("AdderIcon", label.transform);
                Label("AdderText", label.transform);
                return label;
            });
            itemPrefabs["Ammo_pack"] = ItemAsset<Ammo_pack>("Ammo_pack", 5, 13, adder);
            itemPrefabs["Matches_pack"] = ItemAsset<Matches_pack>("Matches_pack", 2, 6, adder);
            itemPrefabs["Medkit_item"] = ItemAsset<Medkit_item>("Medkit_item", 0, 0, adder);
            itemPrefabs["Medkit_tutorial"] = ItemAsset<Medkit_tutorial>("Medkit_tutorial", 1, 2, adder);
            itemPrefabs["Scrap_item"] = ItemAsset<Scrap_item>("Scrap_item", 5, 21, adder);
        }
        return itemPrefabs[kind];
    }

    static GameObject ItemAsset<T>(string kind, int minAmount, int maxAmount, GameObject adder) where T : Item =>
        Engine.Asset("Prefabs/" + kind, () =>
        {
            T item = InteractableObject<T>(kind, 0, 0, 0.3f);
            item.tag = "Item";
            item.gameObject.AddComponent<LayerChanger>();
            item.minAmount = minAmount;
            item.maxAmount = maxAmount;
            item.adderPrefab = adder;
            item.takeSound = Clip("take_" + kind, 0.3f);
            return item.gameObject;
        });

    /// <summary>An item of that kind placed in the scene with the amount set on it (0 rolls one).</summary>
    static Item PlaceItem(string kind, float x, float y, int amount)
    {
        Item item = Object.Instantiate(ItemPrefab(kind)).GetComponent<Item>();
        item.name = kind;   // a prefab instance placed in a scene keeps the prefab's name
        item.transform.position = new Vector3(x, y, 0);
        item.amount = amount;
        return item;
    }

    /// <summary>What the inventory's reach finds: a sprite, a trigger circle, the outline animator and a hidden "E" prompt.</summary>
    static T InteractableObject<T>(string name, float x, float y, float radius) where T : Interactable
    {
        GameObject go = Obj(name, null, x, y);
        go.AddComponent<SpriteRenderer>().sprite = Sprite.Create(name);
        CircleCollider2D reach = go.AddComponent<CircleCollider2D>();
        reach.isTrigger = true;
        reach.radius = radius;
        T script = go.AddComponent<T>();
        script.anim = go.AddComponent<Animator>();
        script.text_interaction = Label(name + "Prompt", go.transform, null, "E").gameObject;
        script.text_interaction.transform.localPosition = new Vector3(0, 0.6f, 0);
        script.text_interaction.SetActive(false);
        return script;
    }

    /// <summary>A tutorial trigger: a strip across the corridor at x.</summary>
    static T Trigger<T>(string name, float x) where T : MonoBehaviour
    {
        BoxCollider2D area = Add<BoxCollider2D>(name, null, x, 0);
        area.isTrigger = true;
        area.size = new Vector2(1, 6);
        return area.gameObject.AddComponent<T>();
    }

    /// <summary>A breakable lamp: light, break sounds and sparks, and a body that hits reach.</summary>
    static T Lamp<T>(string name, float x, float y) where T : DestroyableLight
    {
        GameObject go = Obj(name, null, x, y);
        go.AddComponent<BoxCollider2D>();
        Source(go);
        go.AddComponent<ParticleSystem>();
        T lamp = go.AddComponent<T>();
        lamp.light2D = go.AddComponent<Light2D>();
        lamp.audioClips_destroy = new[] { Clip("glass1", 0.5f), Clip("glass2", 0.5f) };
        lamp.minPitch = 0.9f;
        lamp.maxPitch = 1.1f;
        return lamp;
    }

    /// <summary>
    /// The tutorial level's world, left to right: the pickup tutorial with one of each item, sorting-layer
    /// props, the matches tutorial, a door and a note, the radio, the health tutorial with its medkit, and a
    /// breakable box under a lamp; ambience throughout.
    /// </summary>
    static void TutorialWorld()
    {
        Trigger<Trigger_pickUp>("Trigger_pickUp", 3);
        PlaceItem("Ammo_pack", 5, 1, 10);
        PlaceItem("Matches_pack", 8, -1, 5);
        PlaceItem("Scrap_item", 13, 1, 15);
        PlaceItem("Medkit_item", 28, -1, 2);

        GameObject barrel = Add<SpriteRenderer>("Barrel", null, 7, 2.5f).gameObject;
        barrel.AddComponent<LayerChanger>();
        Add<SpriteRenderer>("BarrelLid", barrel.transform);
        WorldObject shelf = Add<WorldObject>("Shelf", null, 10, -1.5f);
        shelf.srs = new List<SpriteRenderer> { shelf.gameObject.AddComponent<SpriteRenderer>(), Add<SpriteRenderer>("ShelfTop", shelf.transform, 0, 0.5f) };
        BoxCollider2D behind = Add<BoxCollider2D>("LayerTrigger", shelf.transform, 0, 1.2f);
        behind.isTrigger = true;
        behind.size = new Vector2(2, 1.2f);
        behind.gameObject.AddComponent<LayerTrigger>();

        Trigger<Trigger_matches>("Trigger_matches", 11);
        BlinkingLamp blinking = Lamp<BlinkingLamp>("BlinkingLamp", 12, 2.5f);
        blinking.cd = 2;

        Trigger<Trigger_door>("Trigger_door", 14);
        Door("Door", 16);

        InteractableObject<Note>("Note", 18.5f, 1, 0.3f).noteSprite = Sprite.Create("note_leave");
        Transform noteCanvas = Add<Canvas>("NoteCanvas").transform;
        NoteHUD note = Add<Image>("NoteHUD", noteCanvas).gameObject.AddComponent<NoteHUD>();
        Source(note.gameObject);
        note.gameObject.AddComponent<CanvasGroup>().alpha = 0;
        note.background = Add<Image>("NoteBackground", note.transform);
        note.background.color = new Color(0, 0, 0, 0);
        note.text = Label("NoteText", note.transform);
        Label("NoteClose", note.transform, "general/closenote").transform.localPosition = new Vector3(0, -450, 0);
        note.fadeSpeed = 0.3f;
        note.openSound = Clip("note_open", 0.4f);
        note.closeSound = Clip("note_close", 0.4f);

        DestroyableRadio radio = Add<SpriteRenderer>("Radio", null, 20, 2.5f).gameObject.AddComponent<DestroyableRadio>();
        radio.gameObject.AddComponent<BoxCollider2D>();
        radio.gameObject.AddComponent<ParticleSystem>();
        radio.audioClip_destroy = Clip("radio_break", 0.5f);
        AudioSource broadcast = Source(radio.gameObject, Clip("radio", 30));
        broadcast.loop = true;
        broadcast.Play();   // Play On Awake
        Trigger_showSubtitles subtitles = Trigger<Trigger_showSubtitles>("Trigger_showSubtitles", 21);
        subtitles.line = "switch";
        subtitles.time = 7;

        Item medkit = PlaceItem("Medkit_tutorial", 26, 1, 1);
        Trigger<Trigger_health>("Trigger_health", 23).medkitTarget = medkit.gameObject;
        InteractableObject<Trigger_medkitPickUp>("MedkitPickUp", 24, -2, 0.3f);

        Trigger<Trigger_showMonologue>("Trigger_showMonologue", 30).narrLinesPath = "monologue/boxes";
        Box(33, 1);
        Lamp<DestroyableLight>("Lamp", 35, 2.5f);

        AmbientManager ambient = Add<AmbientManager>("AmbientManager");
        ambient.AMBIENT_WIND = new List<AudioClip> { Clip("wind1", 8), Clip("wind2", 8) };
        ambient.AMBIENT_DISTANTNOISE = new List<AudioClip> { Clip("distant_noise1", 4), Clip("distant_noise2", 4) };
        ambient.audioSource_wind = Source(Obj("WindAudio", ambient.transform));
        ambient.audioSource_distantNoise = Source(Obj("DistantNoiseAudio", ambient.transform));
        ambient.cd_wind = 5;
        ambient.cd_distantNoise = 8;
        ambient.minWindVolume = ambient.minNoiceVolume = 0.3f;
        ambient.maxWindVolume = ambient.maxNoiceVolume = 0.6f;
    }

    /// <summary>A door across the corridor, closed, with its blocking collider, obstacle, sprites and sounds.</summary>
    static Door Door(string name, float x)
    {
        Door door = InteractableObject<Door>(name, x, 0, 1);
        door.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 2);
        Source(door.gameObject);
        door.navMeshObstacle = door.gameObject.AddComponent<NavMeshObstacle>();
        door.sprite_close = door.GetComponent<SpriteRenderer>().sprite;
        door.sprite_open = Sprite.Create(name + "_open");
        door.sound_open = Clip("door_open", 0.6f);
        door.sound_close = Clip("door_close", 0.6f);
        return door;
    }

    /// <summary>A breakable box with its body and hidden remains, three crack prefabs and the item prefabs as loot.</summary>
    static void Box(float x, float y)
    {
        GameObject go = Obj("Box", null, x, y);
        Source(go);
        go.AddComponent<ParticleSystem>();
        go.AddComponent<NavMeshObstacle>();
        DestroyableBox box = go.AddComponent<DestroyableBox>();
        box.colliders = new[] { go.AddComponent<BoxCollider2D>() };
        box.sr_body = Add<SpriteRenderer>("BoxBody", go.transform);
        box.sr_remains = Add<SpriteRenderer>("BoxRemains", go.transform);
        box.sr_remains.color = new Color(1, 1, 1, 0);
        box.cracksTransform = Obj("Cracks", go.transform).transform;
        box.cracks = new List<GameObject>();
        for (int i = 1; i <= 3; i++)
            box.cracks.Add(Engine.Asset<GameObject>(null, () => Add<SpriteRenderer>("Crack" + i).gameObject));
        box.audioClips_crack = new[] { Clip("crack1", 0.3f), Clip("crack2", 0.3f) };
        box.minPitch = 0.8f;
        box.maxPitch = 1.2f;
        box.minHealth = 20;
        box.maxHealth = 40;
        // Ascending thresholds of one roll in 0..1: ammo, matches, medkit, scrap, else nothing.
        box.chance_ammo = 0.25f;
        box.chance_matches = 0.45f;
        box.chance_medkit = 0.55f;
        box.chance_scrap = 0.85f;
        box.loot_ammo = ItemPrefab("Ammo_pack");
        box.loot_matches = ItemPrefab("Matches_pack");
        box.loot_medkit = ItemPrefab("Medkit_item");
        box.loot_scrap = ItemPrefab("Scrap_item");
    }
}
