/*
 * Saves a 512x288 PNG from screenshotCamera with the listed canvases hidden. TakeScreenshot builds
 * saveName.png inside filePath and starts the coroutine. The coroutine waits for the end of the
 * frame, renders the camera into a temporary RenderTexture, reads it into a Texture2D and writes
 * the PNG, then shows the canvases again.
 */
using System.Collections;
using System.IO;
using UnityEngine;

public class ScreenshotHandler : MonoBehaviour
{
    public Camera screenshotCamera;
    public Canvas[] uiCanvases;

    private void Start()
    {
   
    }
    public void TakeScreenshot(string saveName,string filePath)
    {   
        filePath = Path.Combine(filePath, saveName + ".png");
        
        Debug.Log(filePath);

        StartCoroutine(CaptureScreenshot(filePath));        
    }

    public IEnumerator CaptureScreenshot(string path, int width = 512, int height = 288)
    {
        foreach (var canvas in uiCanvases) canvas.enabled = false;

        yield return new WaitForEndOfFrame();

        RenderTexture rt = new RenderTexture(width, height, 24);
        screenshotCamera.targetTexture = rt;

        Texture2D screenshot = new Texture2D(width, height, TextureFormat.RGB24, false);
        screenshotCamera.Render();

        // ReadPixels copies from the active RenderTexture, so rt must be made active first.
        RenderTexture.active = rt;
        screenshot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        screenshot.Apply();

        byte[] bytes = screenshot.EncodeToPNG();
        File.WriteAllBytes(path, bytes);

        // Limpieza
        screenshotCamera.targetTexture = null;
        RenderTexture.active = null;
        Destroy(rt);
        Destroy(screenshot);

        foreach (var canvas in uiCanvases) canvas.enabled = true;
    }
}
