/*
 * Shows a frame-rate counter on screen. Update counts frames and, once more than half a second of
 * real time has passed, sets fps to frames divided by elapsed seconds. OnGUI draws the latest
 * value with two decimals.
 */
using UnityEngine;

public class Fps : MonoBehaviour
{
    private double updateInterval = 0.5;
    private double lastInterval;

    private int frames = 0;
    private double fps;

    void Start()
    {
        lastInterval = Time.realtimeSinceStartup;
        frames = 0;
    }

    void OnGUI()
    {
        GUILayout.Label("   " + fps.ToString("f2"));
    }

    void Update()
    {
        ++frames;
        float timeNow = Time.realtimeSinceStartup;
        if (timeNow > lastInterval + updateInterval)
        {
            // Example: 31 frames over 0.52 s gives 59.62. realtimeSinceStartup does not follow
            // Time.timeScale.
            fps = frames / (timeNow - lastInterval);
            frames = 0;
            lastInterval = timeNow;
        }
    }
}
