/*
 * Runs a workbench overlay where scrap buys weapon modifications and new weapons. CallBench
 * toggles it from a key combo, switching the cursor, camera, HUD and player control, then shows
 * the craft section, and Tab cycles through the sections. Each section rebuilds a grid of
 * ModifyButton prefabs from one of three element arrays, indexed 0 main, 1 side and 2 melee to
 * match hotBar.slots. A purchase first checks scrap, then goes through acceptWindow, and only the
 * accept callback spends scrap, applies the change and records the element so rebuilt buttons come
 * out disabled. hotBar is assigned only in CallBench, so the grid and purchase paths need the
 * bench to have been opened first.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class BenchManager : MonoBehaviour
{
    [Header("Sections and Panels")]
    public GameObject craftSection_object;
    public GameObject modifySection_object;
    /// <summary>
    /// Position in sections of the section last opened by CallNextSection; CallBench resets it to 0
    /// on every toggle.
    /// </summary>
    public int openedIndex;
    public GameObject[] sections;

    /// <summary>
    /// Every BenchElement already bought; CreateModifyButton disables the button of any element
    /// listed here, so each element can be bought once.
    /// </summary>
    public List<BenchElement> modifiedElements = new List<BenchElement>();
    private List<BenchElement[]> benchElements = new List<BenchElement[]>();
    [Header("Modify Section")]
    public GameObject modifyButton_prefab;
    public Transform gridModify;
    public BenchElement[] benchElements_mainWeapon;
    public BenchElement[] benchElements_sideWeapon;
    public BenchElement[] benchElements_melee;

    /// <summary>
    /// Every CraftElement already crafted; CreateCraftButton disables matching buttons the same
    /// way.
    /// </summary>
    public List<CraftElement> craftedWeapons = new List<CraftElement>();
    private List<CraftElement[]> craftElements = new List<CraftElement[]>();
    /// <summary>
    /// Hotbar slot chosen by the last LoadModifyGrid call; AcceptUpgrade applies its modification
    /// to this slot.
    /// </summary>
    public int indexOfWeapon = 0;
    [Header("Craft Section")]
    public GameObject craftButton_prefab;
    public Transform gridCraft;
    public CraftElement[] craftElements_mainWeapon;
    public CraftElement[] craftElements_sideWeapon;
    public CraftElement[] craftElements_melee;

    [Header("Buttons")]
    // Modify buttons
    public Button buttonMain_modify;
    public Button buttonSide_modify;
    public Button buttonMelee_modify;
    public Image[] modifyIcons;
    // Craft buttons
    public Button buttonMain_craft;
    public Button buttonSide_craft;
    public Button buttonMelee_craft;
    // Accept Window
    public AcceptWindow acceptWindow;

    [Header("Audio")]
    public AudioSource audioSource_button;
    public AudioSource audioSource_other;
    public AudioClip audioClip_hover;
    public AudioClip audioClip_click;
    public AudioClip audioClip_open;
    public AudioClip audioClip_close;

    [Header("Other")]
    public PlayerStats playerStats;
    /// <summary>
    /// Added to the player's position to give the camera target while the bench is open.
    /// </summary>
    public Vector3 offsetInBench;
    public TextMeshProUGUI scrapCounter;
    protected Inventory inventory;
    protected HotBar hotBar;
    protected Cursor_GamePlay cursor;

    [HideInInspector]
    public bool isOpened;

    void Start()
    {
        // Modify intialize
        benchElements.Add(benchElements_mainWeapon);
        benchElements.Add(benchElements_sideWeapon);
        benchElements.Add(benchElements_melee);

        buttonMain_modify.onClick.AddListener(delegate ()
        {
            LoadModifyGrid(benchElements[0], 0);
        });
        buttonSide_modify.onClick.AddListener(delegate ()
        {
            LoadModifyGrid(benchElements[1], 1);
        });
        buttonMelee_modify.onClick.AddListener(delegate ()
        {
            LoadModifyGrid(benchElements[2], 2);
        });

        // Craft Initialize
        craftElements.Add(craftElements_mainWeapon);
        craftElements.Add(craftElements_sideWeapon);
        craftElements.Add(craftElements_melee);

        buttonMain_craft.onClick.AddListener(delegate ()
        {
            LoadCraftGrid(craftElements[0]);
        });
        buttonSide_craft.onClick.AddListener(delegate ()
        {
            LoadCraftGrid(craftElements[1]);
        });
        buttonMelee_craft.onClick.AddListener(delegate ()
        {
            LoadCraftGrid(craftElements[2]);
        });

        // Other
        inventory = FindAnyObjectByType<Inventory>();
    }


    void Update()
    {
        // "B + Shift + Tab + CapsLock" - open/close BENCH
        if(Input.GetKeyDown(KeyCode.B) && Input.GetKey(KeyCode.LeftShift) && Input.GetKey(KeyCode.Tab) && Input.GetKey(KeyCode.CapsLock))
        {
            CallBench();
        }

        // "Tab" - Call next section
        if(isOpened && Input.GetKeyDown(KeyCode.Tab))
        {
            CallNextSection();
        }

        // Read every frame, so the counter follows scrap changes from any source; inventory must
        // already be found in Start.
        scrapCounter.text = inventory.scrap_amount.ToString();
    }

    // Functions

    public void LoadModifyGrid(BenchElement[] _benchElements, int index)
    {
        // Destroy waits until the end of the frame, so for this frame the old buttons still sit in
        // the grid beside the new ones.
        ClearModifyGrid();

        foreach(BenchElement be in _benchElements)
        {
            CreateModifyButton(be.title, be.description, be.price, be.icon, be);
        }

        // Recorded so that AcceptUpgrade, called later from the confirm window, knows which slot
        // to modify.
        indexOfWeapon = index;

        // Unholster if any
        if (hotBar.weaponInHands)
            hotBar.Holster(hotBar.weaponInHands, false);

        // Puts the chosen slot's weapon in hand, after any held weapon was holstered above.
        hotBar.Unholster(hotBar.slots[index], true);
    }

    public void CreateModifyButton(string titlePath, string descriptionPath, int price, Sprite icon, BenchElement benchElement)
    {
        // Localisation keys get the "modify/" prefix; the craft grid uses "weapon/".
        string title = Language.getLanguageData("modify/" + titlePath); 
        string description = Language.getLanguageData("modify/" + descriptionPath);

        GameObject benchButton_onScene = Instantiate(modifyButton_prefab, gridModify);
        benchButton_onScene.name = title;

        Button button = benchButton_onScene.GetComponent<Button>();
        // Already bought: the button is made non-interactable, set to 85% alpha and has its
        // EventTrigger entries removed, so pointer events set on the prefab do nothing.
        if (modifiedElements.Contains(benchElement))
        {
            button.interactable = false;
            button.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.85f);
            button.GetComponent<UnityEngine.EventSystems.EventTrigger>().triggers.Clear();
        }

        // The captured button lets the accept step disable exactly the button that was clicked.
        benchButton_onScene.GetComponent<ModifyButton>().SetInfo(title, description, price, icon, delegate ()
        {
            BuyWeaponModify(benchElement, button);
        });
    }

    public void ClearModifyGrid()
    {
        foreach (Transform child in gridModify)
        {
            Destroy(child.gameObject);
        }
    }

    public void BuyWeaponModify(BenchElement benchElement, Button button)
    {
        // Only a check; nothing is spent here. For example, 40 scrap against a price of 40 passes,
        // while 39 flashes the counter red.
        if(inventory.scrap_amount >= benchElement.price)
        {
            // Accept window
            acceptWindow.CallWindow( AcceptUpgrade, benchElement, button);
        }
        else
            StartCoroutine(NoScrap());
    }

    /// <summary>
    /// Runs only when the player confirms in acceptWindow. The element arrives as a
    /// ScriptableObject and is cast back to BenchElement.
    /// </summary>
    protected void AcceptUpgrade(ScriptableObject scriptableObject, Button button)
    {
        BenchElement benchElement = scriptableObject as BenchElement;

        // Modify
        hotBar.slots[indexOfWeapon].ModifyWeapon(benchElement);

        // Decrease scrap amount
        inventory.scrap_amount -= benchElement.price;

        // Save operated object
        modifiedElements.Add(benchElement);

        // Make button inactive
        button.interactable = false;
        // Same disabled look as CreateModifyButton gives bought elements, so the button matches
        // how a rebuild would show it.
        button.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.85f);
        button.GetComponent<UnityEngine.EventSystems.EventTrigger>().triggers.Clear();
    }

    /// <summary>
    /// The parameter shadows the craftElements field; only the array passed in is listed.
    /// </summary>
    public void LoadCraftGrid(CraftElement[] craftElements)
    {
        ClearCraftGrid();

        foreach (CraftElement ce in craftElements)
        {
            CreateCraftButton(ce.title, ce.description, ce.price, ce.icon, ce);
        }
    }

    public void CreateCraftButton(string titlePath, string descriptionPath, int price, Sprite icon, CraftElement element)
    {
        string title = Language.getLanguageData("weapon/" + titlePath);
        string description = Language.getLanguageData("weapon/" + descriptionPath);

        // Craft entries are built from the modify button prefab and filled through
        // ModifyButton.SetInfo.
        GameObject benchButton_onScene = Instantiate(modifyButton_prefab, gridCraft);
        benchButton_onScene.name = title;

        Button button = benchButton_onScene.GetComponent<Button>();
        // Already crafted: same disabled look as bought modifications.
        if (craftedWeapons.Contains(element))
        {
            button.interactable = false;
            button.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.85f);
            button.GetComponent<UnityEngine.EventSystems.EventTrigger>().triggers.Clear();
        }

        benchButton_onScene.GetComponent<ModifyButton>().SetInfo(title, description, price, icon, delegate ()
        {
            BuyCraft(element, benchButton_onScene.GetComponent<Button>());
        });
    }

    public void ClearCraftGrid()
    {
        foreach (Transform child in gridCraft)
        {
            Destroy(child.gameObject);
        }
    }

    public void BuyCraft(CraftElement craftElement, Button button)
    {
        // As in BuyWeaponModify, scrap is only checked here and spent in AcceptCraft.
        if (inventory.scrap_amount >= craftElement.price)
        {
            // Accept window
            acceptWindow.CallWindow(AcceptCraft, craftElement, button);
        }
        else
            StartCoroutine(NoScrap());
    }

    /// <summary>
    /// Scrap is deducted and the element recorded before the weapon is created.
    /// </summary>
    public void AcceptCraft(ScriptableObject scriptableObject, Button button)
    {
        CraftElement craftElement = scriptableObject as CraftElement;

        // Decrease scrap amount
        inventory.scrap_amount -= craftElement.price;

        // Save operated object
        craftedWeapons.Add(craftElement);

        // Craft
        Weapon weaponInstance = Instantiate(craftElement.weaponInScene, FindAnyObjectByType<Controller>().transform.GetChild(0)).GetComponent<Weapon>();
        // The new weapon, spawned under the first child of the Controller, goes into the slot for
        // its type: main 0, side 1, melee 2.
        switch (craftElement.typeOfWeapon)
        {
            case CraftElement.TypeOfWeapon.mainWeapon:
                hotBar.slots[0] = weaponInstance;
                break;
            case CraftElement.TypeOfWeapon.sideWeapon:
                hotBar.slots[1] = weaponInstance;
                break;
            case CraftElement.TypeOfWeapon.melee:
                hotBar.slots[2] = weaponInstance;
                break;
        }
        // Hidden straight after spawning; the Unholster call below then takes it in hand.
        weaponInstance.gameObject.SetActive(false);

        // Unholster if any
        if (hotBar.weaponInHands)
            hotBar.Holster(hotBar.weaponInHands, false);

        hotBar.Unholster(weaponInstance, true);

        // Make button inactive
        button.interactable = false;
        button.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.85f);
        button.GetComponent<UnityEngine.EventSystems.EventTrigger>().triggers.Clear();
    }

    /// <summary>
    /// Sets one icon button per hotbar slot. modifyIcons needs at least as many entries as
    /// hb.slots, and each icon's parent must carry the Button.
    /// </summary>
    public void CallModifySection()
    {
        // Sections
        modifySection_object.SetActive(true);
        craftSection_object.SetActive(false);

        // Icons
        HotBar hb = FindAnyObjectByType<HotBar>();
        bool first = false;
        for(int i = 0; i < hb.slots.Count; i++)
        {
            Button buttonModify = modifyIcons[i].transform.parent.GetComponent<Button>();

            if (hb.slots[i])
            {
                SetModifyIcon(hb.slots[i], modifyIcons[i]);

                buttonModify.interactable = true;
                modifyIcons[i].color = Color.white;
                
                // Only the first filled slot loads its grid. For example, slots [null, weapon,
                // weapon] load benchElements[1]. If every slot is empty, the grid keeps its old
                // buttons.
                if(!first)
                {
                    first = true;
                    LoadModifyGrid(benchElements[i], i);
                }
            }
            else
            {
                buttonModify.interactable = false;
                modifyIcons[i].color = new Color(1f, 1f, 1f, 0f);
            }
        }
    }
    /// <summary>
    /// Shows the weapon's HUD sprite, or hides the icon with zero alpha when weapon is null.
    /// </summary>
    private void SetModifyIcon(Weapon weapon, Image icon)
    {
        if(weapon)
        {
            icon.sprite = weapon.iconInHud;
            icon.color = Color.white;
        }
        else
        {
            icon.color = new Color(1f, 1f, 1f, 0f);
        }
    }

    /// <summary>
    /// Always opens on the main weapon list, index 0.
    /// </summary>
    public void CallCraftSection()
    {
        // Sections
        craftSection_object.SetActive(true);
        modifySection_object.SetActive(false);

        // Grid
        LoadCraftGrid(craftElements[0]);
    }

    /// <summary>
    /// Wraps past the last section: with 2 sections, index 1 goes to 0. The section is picked by
    /// GameObject name, so any other name only moves the index.
    /// </summary>
    public void CallNextSection()
    {
        // Get index
        if (openedIndex + 1 > (sections.Length - 1)) 
            openedIndex = 0;
        else
            openedIndex += 1;

        // Open target section
        GameObject gm = sections[openedIndex];
        if (gm.name == "CraftSection")
            CallCraftSection();
        else if (gm.name == "ModifySection")
            CallModifySection();
    }

    /// <summary>
    /// Every step below branches on the flipped isOpened value.
    /// </summary>
    public void CallBench()
    {
        // Flip state
        isOpened = !isOpened;

        // Set cursor state
        if(isOpened)
        {
            Cursor.lockState = CursorLockMode.None;

            Cursor.visible = true;
        }
        else
        {
            Cursor.lockState = CursorLockMode.Locked;

            Cursor.visible = false;
        }

        // GamePlay Cursor
        if (!cursor)
            cursor = FindAnyObjectByType<Cursor_GamePlay>();

        // The gameplay cursor object is found once, cached, and hidden while the bench is open.
        cursor.gameObject.SetActive(!isOpened);

        // Turning off/on sections
        foreach (Transform child in transform)
        {
            // All direct children of the bench follow the open state.
            child.gameObject.SetActive(isOpened);
        }

        // Player and Camera Component
        Controller controller = FindAnyObjectByType<Controller>();
        // Needs a Camera object with MainCam and an object tagged GameplayHUD with a CanvasGroup.
        MainCam main_camera = FindAnyObjectByType<Camera>().GetComponent<MainCam>();

        // GamePlay HUD
        CanvasGroup gameHud_canvasGroup = GameObject.FindWithTag("GameplayHUD").GetComponent<CanvasGroup>();

        // Bench call info
        if(isOpened)
        {
            // Disable
            controller.FullStop();

            // Sound
            audioSource_other.PlayOneShot(audioClip_open);

            // Camera action
            main_camera.isFollowingPlayer = false;
            // The camera stops following and aims at the player plus offsetInBench at zoom 1;
            // closing resumes following at zoom 3.
            main_camera.target = controller.transform.position + offsetInBench;
            main_camera.sizeToZoom = 1.0f;

            // HUD
            gameHud_canvasGroup.alpha = 0;
        }
        else
        {
            // Sound
            audioSource_other.PlayOneShot(audioClip_close);

            // Camera action
            main_camera.isFollowingPlayer = true;
            main_camera.sizeToZoom = 3f;

            // HUD
            gameHud_canvasGroup.alpha = 1;
        }
        // Player control stays off while the bench is open.
        controller.enabled = !isOpened;

        // Open section in
        openedIndex = 0;
        // Because the index is reset to 0 while the craft section is shown, the next Tab goes to
        // sections[1].
        if (isOpened)
            CallCraftSection();

        // Change handler
        hotBar = FindAnyObjectByType<HotBar>();
        // Refreshed on every toggle; the grid and accept methods use this reference.
        MenuPause menuPause = FindAnyObjectByType<MenuPause>();
        // While open, the back action closes the bench; after closing, it opens the pause menu
        // again.
        if (isOpened)
            menuPause.SetMethodOnBack(CallBench);
        else
            menuPause.SetMethodOnBack(menuPause.OpenMenuPause);

        // Check if its opened on accept screen
        if (acceptWindow.methodOnAccept != null)
            acceptWindow.Discard();
    }

    // Button sound 
    public void Hover()
    {
        audioSource_button.PlayOneShot(audioClip_hover);
    }
    public void Click()
    {
        audioSource_button.PlayOneShot(audioClip_click);
    }

    public IEnumerator NoScrap()
    {
        // The red tween lasts 0.3 s but the white one starts after 0.25 s, so white begins before
        // red has finished.
        scrapCounter.DOColor(Color.red, 0.3f);

        yield return new WaitForSeconds(0.25f);

        scrapCounter.DOColor(Color.white, 0.3f);
    }
}
