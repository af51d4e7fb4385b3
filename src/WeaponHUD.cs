/*
 * Holds references to the weapon icon, the magazine and reserve ammo texts, and the canvas groups
 * that show them.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class WeaponHUD : MonoBehaviour
{
    public Image icon;
    public TextMeshProUGUI magAmmoCounter;
    public TextMeshProUGUI ammoCounter;
    public CanvasGroup ammoCounter_group;
    public CanvasGroup canvasGroup;
}
