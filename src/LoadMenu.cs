/*
 * Detail panel for one save. A LoadSave row calls SetInfo to fill the icon and texts and to store
 * the save folder and the row. LoadSave and DeleteSave then act on that stored state.
 */
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LoadMenu : MonoBehaviour
{
    public Image icon;
    string savePath;
    public GameObject loadSave;

    public TextMeshProUGUI nameText;
    public TextMeshProUGUI dateText;
    public TextMeshProUGUI timeText;

    public void SetInfo(string name, string date, string time, Texture2D texture, string path, GameObject loadSave_obj)
    {
        icon.color = Color.white;
        icon.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        savePath = path;

        loadSave = loadSave_obj;

        nameText.text = name;
        dateText.text = date;
        timeText.text = time;
    }

    public void LoadSave()
    {
        FindAnyObjectByType<GameManager>().LoadGame(savePath);
    }

    public void DeleteSave()
    {
        // Deletes the save folder and everything in it, then destroys the list row passed in as
        // loadSave, then hides this panel.
        Directory.Delete(savePath, true);
        Destroy(loadSave);
        gameObject.SetActive(false);
    }
}
