/*
 * Repeatedly slows game time to a tenth for one real second, restores normal speed, waits one game
 * second and then starts the cycle again in a new coroutine.
 */
using UnityEngine;
using System.Collections;

public class Test1 : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        StartCoroutine(Pause(1));
    }

    IEnumerator Pause(int p)
    {
        Time.timeScale = 0.1f;
        float pauseEndTime = Time.realtimeSinceStartup + 1f;
        // realtimeSinceStartup ignores timeScale, so the slow phase lasts one real second.
        while (Time.realtimeSinceStartup < pauseEndTime)
        {
            yield return 0;
        }
        Time.timeScale = 1f;
        yield return new WaitForSeconds(1f);
        StartCoroutine(Pause(1));

    }

    // Update is called once per frame
    void Update()
    {
    }

    void FixedUpdate()
    {
    }
}
