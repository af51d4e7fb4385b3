/*
 * One row in the save list. MenuPause creates it and calls SetInfo with the folder path. Opening
 * the row shows the shared LoadMenu panel and reads the folder's icon.png asynchronously, then
 * passes the details, the texture and this row to LoadMenu.SetInfo.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class LoadSave : MonoBehaviour
{
    LoadMenu loadMenu;

    public TextMeshProUGUI nameText;
    public TextMeshProUGUI dataText;
    public TextMeshProUGUI timeText;

    public string savePath;

    public AudioClip[] audioClips;
    AudioSource audioSource;

    private void Start()
    {
        // The panel is reached through the scene's MenuPause, so a MenuPause must exist when this
        // row starts.
        loadMenu = FindAnyObjectByType<MenuPause>().loadMenu.GetComponent<LoadMenu>();
        audioSource = GetComponent<AudioSource>();
    }

    public void OpenLoadMenu()
    {
        loadMenu.gameObject.SetActive(true);

        StartCoroutine(GetScreenshot());
    }

    IEnumerator GetScreenshot()
    {
        UnityWebRequest screenshotRequest = UnityWebRequestTexture.GetTexture("file://" + savePath + "/icon.png");

        yield return screenshotRequest.SendWebRequest();

        Texture2D screenshotTexture = DownloadHandlerTexture.GetContent(screenshotRequest);
        screenshotRequest.Dispose();

        string fileName = Path.GetFileName(savePath);
        
        // Folder names have the form dd.MM.yyyy HH-mm-ss. The first 10 characters are the date,
        // and everything after the space at index 10 is the time.
        string date = fileName.Substring(0, 10);
        string time = fileName.Substring(11);

        loadMenu.SetInfo(fileName, date, time, screenshotTexture, savePath, gameObject);
    }

    public void SetInfo(string name, string date, string time, string path)
    {
        nameText.text = name;
        dataText.text = date;
        timeText.text = time;

        savePath = path;
    }

    public void Hover()
    {
        audioSource.PlayOneShot(audioClips[0]);
    }

    public void Click()
    {
        audioSource.PlayOneShot(audioClips[1]);
    }
}
