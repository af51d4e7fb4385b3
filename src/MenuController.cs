/*
 * From the menu, loads GameScene only when the shared save folder exists; otherwise ContinueGame
 * does nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuController : MonoBehaviour
{
    public Button continueButton;

    private void Start()
    {
    }
    public void ContinueGame()
    {
        if (SaveSystem.SaveExists())
        {
            SceneManager.LoadScene("GameScene");
        }
    }
}
