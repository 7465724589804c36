/*
 * Load stores the target scene name in a static field and opens the Loading scene. That scene's
 * Loading component then loads the target in the background and stretches the progress bar to
 * match.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class Loading : MonoBehaviour
{
    public RectTransform progress;

    private static string level = "MainMenu";

    private float maxSize;

    public static void Load(string name)
    {
        level = name;
        SceneManager.LoadScene("Loading");
    }

    IEnumerator Start()
    {
        maxSize = progress.sizeDelta.x;

        AsyncOperation async = SceneManager.LoadSceneAsync(level);

        while (!async.isDone)
        {
            yield return async.isDone;
            // The bar's width follows progress, so 0.5 with a full width of 300 gives 150.
            progress.sizeDelta = new Vector2(async.progress * maxSize, progress.sizeDelta.y);
        }

        progress.sizeDelta = new Vector2(maxSize, progress.sizeDelta.y);


    }

}
