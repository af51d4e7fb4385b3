/*
 * Fills one bench grid entry with localised text, price and icon, and wires its click to a
 * purchase callback. RemoveAllListeners runs first, so only the given action fires. Hover and
 * Click play through the Inventory object's AudioSource, which SetInfo looks up, so they need
 * SetInfo to have run.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ModifyButton : MonoBehaviour
{
    public TextMeshProUGUI titleText;
    public TextMeshProUGUI descriptionText;
    public TextMeshProUGUI priceText;
    public Image iconObj;
    public Button button;

    private AudioSource audioSource;
    public AudioClip audioClip_hover;
    public AudioClip audioClip_click;

    public void SetInfo(string title, string description, int price, Sprite icon, UnityAction buyAction)
    {
        titleText.text = title;
        descriptionText.text = description;
        priceText.text = price.ToString();
        iconObj.sprite = icon;

        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(buyAction);

        audioSource = FindAnyObjectByType<Inventory>().GetComponent<AudioSource>();
    }

    public void Hover()
    {
        audioSource.PlayOneShot(audioClip_hover);
    }

    public void Click()
    {
        audioSource.PlayOneShot(audioClip_click);
    }
}
