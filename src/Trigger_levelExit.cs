/*
 * One-shot exit trigger. On the first Player contact it starts the LoadingScreen load of
 * levelIndex and, unless toMenu is set, has the DemoLevelTransfer gather data.
 */
using UnityEngine;
using UnityEngine.UI;

public class Trigger_levelExit : MonoBehaviour
{
    public int levelIndex;
    public bool toMenu;
    private DemoLevelTransfer demoLevelTransfer;
    private bool hasWorked;

    private void OnTriggerEnter2D(Collider2D hit)
    {
        if(!hasWorked)
        {   
            if(hit.tag == "Player")
            {
                demoLevelTransfer = FindAnyObjectByType<DemoLevelTransfer>();
                LoadLevel();

                hasWorked = true;
            }
        }
    }

    private void LoadLevel()
    {
        StartCoroutine(FindAnyObjectByType<LoadingScreen>().LoadScene(levelIndex));

        if (!toMenu)
        {
            // Started on demoLevelTransfer, so this coroutine is tied to that object rather than
            // to this trigger.
            demoLevelTransfer.StartCoroutine(demoLevelTransfer.GatherData());
        }
    }
}
