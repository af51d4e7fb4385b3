/*
 * Keeps one version label alive across scenes and fills it with the application's product name and
 * version, separated by a space.
 */
using UnityEngine;
using TMPro;

public class VersionText : MonoBehaviour
{
    public TextMeshProUGUI versionText;

    // Start is called before the first frame update
    void Start()
    {
        if (FindObjectsOfType<VersionText>().Length > 1)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);

        versionText.text = Application.productName + " " + Application.version;
    }
}
