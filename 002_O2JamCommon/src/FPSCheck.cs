using UnityEngine;

/// <summary>
/// Shows the mean frames per second over each half-second window.
/// </summary>
public class FPSCheck : MonoBehaviour
{
    public bool ShowFPS = false;

    float updateInterval = 0.5f;
    float accum = 0; // FPS accumulated over the interval   
    float frames = 0; // Frames drawn over the interval   
    float timeleft; // Left time for current interval   
    Rect boxRect = new Rect(0, 0, 200, 200);
    float fps = 0; // Mean FPS of the last finished interval

    void Start()
    {
        timeleft = updateInterval;
    }

    void Update()
	{

        if (ShowFPS == false)
            return;

        timeleft -= Time.deltaTime;
        // Adds this frame's rate; for example deltaTime 0.02 at timeScale 1 adds 50.
        accum += Time.timeScale / Time.deltaTime;
        ++frames;
    
        // Interval ended - start new interval   
        if (timeleft <= 0.0)
        {
            fps = accum / frames;
            timeleft = updateInterval;
            accum = 0;
            frames = 0;
        }
    }

    void OnGUI()
    {
        if (ShowFPS == false)
            return;

        GUI.Box(boxRect, string.Empty);

        // Shows the mean kept from the last finished interval.
        GUILayout.Label(fps.ToString());
    }

}
