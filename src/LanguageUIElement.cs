/*
 * Keeps a TextMeshPro label showing the translated text for path, and refreshes it whenever the
 * language changes.
 */
using TMPro;
using UnityEngine;

public class LanguageUIElement : MonoBehaviour
{
    private TextMeshProUGUI textInScene;
    public string path; //ej general/accept
    private string[] pathSep;

    private void Awake()
    {
        textInScene = GetComponent<TextMeshProUGUI>();
        Language.getInstance().Change += ChangeLanguage;

        ChangeLanguage();
    }

    private void OnDestroy()
    {
        // Unsubscribing stops the static Language from calling into a destroyed label.
        Language.getInstance().Change -= ChangeLanguage;
    }

    public void ChangeLanguage()
    {
        textInScene.text = Language.getLanguageData(path);
    }
}
