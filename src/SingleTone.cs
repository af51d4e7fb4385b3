/*
 * Keeps the first instance alive across scene loads and destroys the GameObject of any later copy
 * during that copy's Awake.
 */
using UnityEngine;

public class SingleTone : MonoBehaviour
{
    private static SingleTone instance;

    public static SingleTone Instance
    {
        get
        {
            return instance;
        }
    }
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
