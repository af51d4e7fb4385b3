/*
 * Holds references to the matches, medkit and scrap counter texts and their shared canvas group.
 */
using UnityEngine;
using TMPro;

public class CountersHUD : MonoBehaviour
{
    public TextMeshProUGUI matchesCounter;
    public TextMeshProUGUI medkitCounter;
    public TextMeshProUGUI scrapCounter;
    public CanvasGroup canvasGroup;
}
