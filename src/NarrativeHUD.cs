using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Holds references to the subtitle and skip-prompt labels.
/// </summary>
public class NarrativeHUD : MonoBehaviour
{
    public TextMeshProUGUI subtitles;
    public TextMeshProUGUI toSkipText;
}
