/*
 * Shows a note overlay with a sprite and text and takes control away from the player. OpenNote
 * stops and disables the Controller, holsters any weapon in hand, disables the HotBar and fades
 * the background to 0.85 and the panel in. Space closes the note and reverses each step. Start
 * must cache the Image, AudioSource and CanvasGroup before OpenNote is called.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;
using UnityEngine.UI;
public class NoteHUD : MonoBehaviour
{
    protected CanvasGroup canvasGroup;
    Image image;
    public Image background;
    
    public TextMeshProUGUI text;

    public float fadeSpeed;

    public bool isOpened;

    public AudioClip openSound;
    public AudioClip closeSound;
    AudioSource audioSource;

    Controller controller;
    HotBar hotBar;

    Weapon weaponWasInHands;

    void Start()
    {
        image = GetComponent<Image>();
        audioSource = GetComponent<AudioSource>();
        canvasGroup = GetComponent<CanvasGroup>();
    }

    void Update(){
        if(isOpened && Input.GetKeyDown(KeyCode.Space)){
            CloseNote();
        }
    }

    public void OpenNote(string text_, Sprite sprite){

        if(!controller){
            controller = FindAnyObjectByType<Controller>();
        }
        controller.FullStop();
        controller.enabled = false;
        if (!hotBar)
        {
            hotBar = FindAnyObjectByType<HotBar>();
        }
        // Remembered so that CloseNote can unholster it; it stays null when the hands were empty.
        if(hotBar.weaponInHands){
            weaponWasInHands = hotBar.weaponInHands;
            hotBar.Holster(weaponWasInHands, true);
        }
        hotBar.enabled = false;

        audioSource.PlayOneShot(openSound);

        image.sprite = sprite;
        text.text = text_;

        background.DOFade(0.85f, fadeSpeed);
        canvasGroup.DOFade(1, fadeSpeed);

        isOpened = true;
    }

    /// <summary>
    /// Reached only through Update while isOpened is set, so OpenNote has already cached
    /// controller.
    /// </summary>
    void CloseNote(){
        isOpened = false;
        controller.enabled = true;
        if (!hotBar)
        {
            hotBar = FindAnyObjectByType<HotBar>();
        }
        if (weaponWasInHands)
        {
            hotBar.Unholster(weaponWasInHands, true);
            weaponWasInHands = null;
        }
        hotBar.enabled = true;

        audioSource.PlayOneShot(closeSound);

        background.DOFade(0, fadeSpeed);
        canvasGroup.DOFade(0, fadeSpeed);
    }
}
