/*
 * Captures the main camera view, UI included, to a PNG and shares it. On Android the file goes
 * into a DCIM album folder and is sent through an ACTION_SEND intent with localized text and
 * subject. On other platforms it is only saved under persistentDataPath/Screens. The file name is
 * fixed, so each capture overwrites the last.
 */
using UnityEngine;
using System;
using System.IO;

public class Share : MonoBehaviour
{
    public Camera MainCamera;
    private string file = "TrashTower_Screenshot.png";
    private string albumName = "MyScreenshots";
    private string pcDirectory = "Screens";

    public void OnButtonShareClick()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // Climbs four folders above persistentDataPath and into DCIM; GetFullPath resolves the
            // .. parts into a plain path.
            String path = Path.GetFullPath(Application.persistentDataPath + "/../../../../DCIM/" + albumName + "/" + file);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            saveScreen(path);
            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
            AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
            intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
            AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
            AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + path);
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<AndroidJavaObject>("EXTRA_STREAM"), uriObject);
            var localization = Localization.getInstance();
            // Both texts come from Localization, which must hold the Share_Text and Share_Subject
            // keys.
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), localization.Strings["Share_Text"]);
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), localization.Strings["Share_Subject"]);
            intentObject.Call<AndroidJavaObject>("setType", "image/png");
            AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
            currentActivity.Call("startActivity", intentObject);
        }
        else
        {
            saveToPC(file);
        }
    }

    private void saveToPC(string screenshotFilename)
    {
        string folderPath = Application.persistentDataPath + "/" + pcDirectory;
        if (!Directory.Exists(folderPath))
        {
            Directory.CreateDirectory(folderPath);
        }
        saveScreen(folderPath + "/" + screenshotFilename);
    }

    private void saveScreen(string filename)
    {
        int width = Screen.width;
        int height = Screen.height;

        RenderTexture rt = new RenderTexture(width, height, 24);
        Texture2D screenShot = new Texture2D(width, height, TextureFormat.RGB24, false);

        // The first Canvas found is switched to camera space so MainCamera.Render draws the UI
        // into the texture, then switched back to overlay; at least one Canvas must exist.
        Canvas can = GameObject.FindObjectsOfType<Canvas>()[0];
        can.renderMode = RenderMode.ScreenSpaceCamera;

        MainCamera.targetTexture = rt;
        MainCamera.Render();
        RenderTexture.active = rt;
        // ReadPixels copies from RenderTexture.active, which is why rt is made active first.
        screenShot.ReadPixels(new Rect(0, 0, width, height), 0, 0);

        can.renderMode = RenderMode.ScreenSpaceOverlay;

        MainCamera.targetTexture = null;
        RenderTexture.active = null;
        GameObject.Destroy(rt);

        byte[] bytes = screenShot.EncodeToPNG();        
        GameObject.Destroy(screenShot);
        System.IO.File.WriteAllBytes(filename, bytes);
    }
}
