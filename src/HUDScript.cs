/*
 * Keeps the HUD alive across scene loads; a copy that wakes while another HUDScript exists
 * destroys itself.
 */
using UnityEngine;

public class HUDScript : MonoBehaviour
{
    DemoLevelTransfer demoLevelTransfer;

    void Awake(){
        if (FindObjectsOfType<HUDScript>().Length > 1)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
    }
}
