/*
 * Keeps one post-processing Volume alive across scene loads and subscribes it to sceneLoaded with
 * an empty handler.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;

public class PostProcessScript : MonoBehaviour
{
    public VolumeProfile postProcessProfile_start;
    public VolumeProfile postProcessProfile_inGame;
    Volume volume;

    DemoLevelTransfer demoLevelTransfer;

    void Awake(){

        // The count includes every Volume in the scene, so any other Volume present makes this
        // object destroy itself.
        if (FindObjectsOfType<Volume>().Length > 1)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);

        SceneManager.sceneLoaded += OnLoadScene;
        volume = GetComponent<Volume>();
    }

    void OnLoadScene(Scene scene, LoadSceneMode loadSceneMode){
    }
}
