/*
 * Keeps one persistent object that snapshots player state in build indices 1 and 2 and can write
 * that snapshot back into a freshly loaded scene. GatherData copies health, inventory counts,
 * matches, bench lists, hand visibility, hotbar weapons and HUD alphas into its fields. SetData
 * pushes those fields into the scene objects, rebuilds the hotbar, then calls GatherData again.
 * OnLoadScene chooses between the two using hadDied, which Health sets before a death reload, so a
 * normal load snapshots while a death restores the last snapshot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class DemoLevelTransfer : MonoBehaviour
{
    /// <summary>
    /// Scene references are cached lazily by the coroutines and found again when Unity reports them
    /// destroyed.
    /// </summary>
    Controller controller;
    Health healthScript;
    Inventory inventory;
    HotBar hotBar;
    Matches matches;
    BenchManager benchManager;
    NarrativeTutorial narrativeTutorial;
    WeaponHUD weaponHUD;
    CountersHUD countersHUD;
    HealthBar healthBar;
    public List<GameObject> dontDestroyOnLoadObjects = new List<GameObject>();

    //Saving data
    public Transform player;
    public float health;
    public int ammo_amount;
    public int matches_amount;
    public int medkit_amount;
    public int scrap_amount;
    /// <summary>
    /// Whether each hand object was active when last gathered.
    /// </summary>
    private bool hand_l;
    private bool hand_r;
    public bool hadDied;
    public List<BenchElement> modifiedElements;
    public List<CraftElement> craftedElements;
    public List<Weapon> weapons;
    public Weapon weaponInHands;
    public float counters_alpha;
    public float weapon_alpha;
    public float healthbar_alpha;

    private void Start() 
    {
    }
    private void Awake() 
    {
        // Only the first instance survives; later copies destroy themselves before subscribing, so
        // sceneLoaded keeps a single handler.
        if(FindObjectsOfType<DemoLevelTransfer>().Length > 1) 
            Destroy(gameObject);
        else
        {
            DontDestroyOnLoad(gameObject);
            SceneManager.sceneLoaded += OnLoadScene;
            // Starting directly in scene 1 or 2 also takes a snapshot right away.
            if (SceneManager.GetActiveScene().buildIndex == 1 ||
                SceneManager.GetActiveScene().buildIndex == 2) 
                StartCoroutine(GatherData());
        }
    }
    public void OnLoadScene(Scene scene, LoadSceneMode mode)
    {
        if (scene.buildIndex == 1 || scene.buildIndex == 2) 
        {
            // The spawn move runs alongside the restore or gather; all of them wait for the end of
            // frame first.
            StartCoroutine(FindSpawn());
            // hadDied is cleared before restoring so the next load snapshots instead.
            if(hadDied)
            {
                hadDied = false;
                StartCoroutine(SetData());
            }
            else StartCoroutine(GatherData());
        }
    }
    IEnumerator FindSpawn()
    {
        // Waiting lets the newly loaded scene finish its first frame so the spawn point can be
        // found.
        yield return new WaitForEndOfFrame();
        GameObject spawn = GameObject.FindWithTag("PlayerSpawn");
        if(spawn)
        {
            Vector2 spawnPos = spawn.transform.position;
            // The Controller's parent is the player root, so moving it carries the body and hands;
            // the camera goes 0.5 units above the spawn.
            player = FindAnyObjectByType<Controller>().transform.parent;
            player.transform.position = spawnPos;
            FindAnyObjectByType<Camera>().transform.position = spawnPos + Vector2.up*0.5f;
        }
    }
    public IEnumerator SetData()
    {
        print("SetData");
        yield return new WaitForEndOfFrame();
        if(!controller) controller = FindAnyObjectByType<Controller>();
        if(!healthScript) healthScript = FindAnyObjectByType<Health>();
        if(!hotBar) hotBar = FindAnyObjectByType<HotBar>();
        if(!inventory) inventory = FindAnyObjectByType<Inventory>();
        if(!matches) matches = FindAnyObjectByType<Matches>();
        if(!benchManager) benchManager = FindAnyObjectByType<BenchManager>();
        
        if(controller != null) 
        {
            controller.hands_l.gameObject.SetActive(hand_l);
            controller.hands_r.gameObject.SetActive(hand_r);
        }
        if(healthScript != null) healthScript.health = health;
        if(inventory != null) {
            inventory.ammo_amount = ammo_amount;
            inventory.medkit_amount = medkit_amount;
            inventory.scrap_amount = scrap_amount;
        }
        if(matches != null) matches.matches_amount = matches_amount;
        if(benchManager != null) {
            // The saved lists are handed over as they are; the GatherData call at the end replaces
            // the fields with copies, so the bench and the snapshot stop sharing lists.
            benchManager.modifiedElements = modifiedElements;
            benchManager.craftedWeapons = craftedElements;
        }
        if(hotBar != null) 
        {
            // Existing hand children are listed before new weapons are added under the same
            // parent, so only the old ones are destroyed afterwards.
            List<GameObject> toDestroy = new List<GameObject>();
            foreach(Transform trans in hotBar.Hands) toDestroy.Add(trans.gameObject);
            // Three slots; each restored weapon goes to the index its template had in the saved
            // list, and null entries leave their slot empty.
            List<Weapon> slots = new List<Weapon>(){null, null, null};
            Weapon weaponToHolster = null;
            foreach(Weapon _weapon in weapons)
            {
                if(_weapon != null) 
                {
                    // weaponInScene was pointed at the weapon's own object in GatherData, so the
                    // clone copies that object; clones start inactive and only the one that was in
                    // hands is unholstered.
                    GameObject weapon = Instantiate(_weapon.weaponInScene, hotBar.Hands);
                    weapon.SetActive(false);
                    Weapon weaponScript = weapon.GetComponent<Weapon>();
                    slots[weapons.IndexOf(_weapon)] = weaponScript;
                    if(weaponInHands == _weapon) weaponToHolster = weaponScript;
                }
            }
            hotBar.slots = slots;
            if(weaponToHolster) hotBar.Unholster(weaponToHolster, false);
            foreach(GameObject t in toDestroy) Destroy(t);
        }
        if(!weaponHUD) weaponHUD = FindAnyObjectByType<WeaponHUD>();
        // The HUD alphas are restored without null checks, so WeaponHUD, CountersHUD and HealthBar
        // must exist in the scene.
        weaponHUD.canvasGroup.alpha = weapon_alpha;
        if(!countersHUD) countersHUD = FindAnyObjectByType<CountersHUD>();
        countersHUD.canvasGroup.alpha = counters_alpha;
        if(!healthBar) healthBar = FindAnyObjectByType<HealthBar>();
        healthBar.canvasGroup.alpha = healthbar_alpha;
        // Gathering again makes the snapshot refer to the newly created weapons instead of the
        // destroyed ones.
        StartCoroutine(GatherData());
    }

    public IEnumerator GatherData()
    {
        print("GatherData");
        yield return new WaitForEndOfFrame();
        if(!controller) controller = FindAnyObjectByType<Controller>();
        if(!healthScript) healthScript = FindAnyObjectByType<Health>();
        if(!hotBar) hotBar = FindAnyObjectByType<HotBar>();
        if(!inventory) inventory = FindAnyObjectByType<Inventory>();
        if(!matches) matches = FindAnyObjectByType<Matches>();
        if(!benchManager) benchManager = FindAnyObjectByType<BenchManager>();
        
        if(controller != null) {
            hand_l = controller.hands_l.gameObject.activeSelf;
            hand_r = controller.hands_r.gameObject.activeSelf;
        }
        if(healthScript != null) health = healthScript.health;
        if(inventory != null) {
            ammo_amount = inventory.ammo_amount;
            medkit_amount = inventory.medkit_amount;
            scrap_amount = inventory.scrap_amount;
        }
        if(matches != null) matches_amount = matches.matches_amount;
        if(benchManager != null) {
            // Copies, so later bench changes do not alter the snapshot until the next gather.
            craftedElements = new List<CraftElement>(benchManager.craftedWeapons);
            modifiedElements = new List<BenchElement>(benchManager.modifiedElements);
        }
        if(hotBar != null) 
        {
            // weapons mirrors the slot list entry for entry, nulls included, so slot positions
            // survive a restore.
            weapons = new List<Weapon>();
            foreach(Weapon slot in hotBar.slots)
            {
                if(slot != null) {
                    // Each weapon stores its own game object as the template SetData clones.
                    slot.weaponInScene = slot.gameObject;
                    weapons.Add(slot);
                }
                else weapons.Add(null);
            }
            weaponInHands = hotBar.weaponInHands;
        }
        if(!weaponHUD) weaponHUD = FindAnyObjectByType<WeaponHUD>();
        weapon_alpha = weaponHUD.canvasGroup.alpha;
        if(!countersHUD) countersHUD = FindAnyObjectByType<CountersHUD>();
        counters_alpha = countersHUD.canvasGroup.alpha;
        if(!healthBar) healthBar = FindAnyObjectByType<HealthBar>();
        healthbar_alpha = healthBar.canvasGroup.alpha;
        // Gathering also resets the tutorial narration: the timer is set to its hide time and both
        // texts are cleared, and NarrativeTutorial must exist.
        if(!narrativeTutorial) narrativeTutorial = FindAnyObjectByType<NarrativeTutorial>();
        narrativeTutorial.subtitlesTimer = narrativeTutorial.subtitlesTimeToHide;
        narrativeTutorial.subtitles.text = "";
        narrativeTutorial.textInScene.text = "";
    }

    /// <summary>
    /// Removes the persistent player, camera, cursor, post-process, HUD, narrative objects and the
    /// game manager that points at the player. This object itself is not among them.
    /// </summary>
    public IEnumerator DestroyAllDontDestroy()
    {
        // Each lookup must find its object; the Controller's parent is the player root.
        Destroy(FindAnyObjectByType<Controller>().transform.parent.gameObject);
        Destroy(FindAnyObjectByType<MainCam>().gameObject);
        Destroy(FindAnyObjectByType<Cursor_GamePlay>().gameObject);
        Destroy(FindAnyObjectByType<PostProcessScript>().gameObject);
        Destroy(FindAnyObjectByType<HUDScript>().gameObject);
        Destroy(FindAnyObjectByType<NarrativeTutorial>().gameObject);
        Destroy(FindAnyObjectByType<GameManager>().gameObject);
        // Destroy takes effect at the end of the frame, so a caller yielding on this coroutine
        // continues only after that.
        yield return new WaitForEndOfFrame();
    }
}
