/*
 * Shows frames per second and average milliseconds per frame, refreshed updateRate times a second.
 * For example, 30 frames in half a second shows 60. The millisecond figure is the stopwatch time
 * divided by the frame count.
 */
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;
using UnityEngine.UI;

public class Fps : MonoBehaviour
{
    private Stopwatch watch = new Stopwatch();
    public Text fpsText;
    private float nextUpdate;
    private int frames;
    private int updateRate = 2;

    private void LateUpdate()
    {
        frames++;
        if (Time.unscaledTime >= nextUpdate)
        {
            nextUpdate = Time.unscaledTime + 1.0f / updateRate;
            fpsText.text = (frames * updateRate) + "\n" + ((float)watch.ElapsedMilliseconds / frames).ToString("F1");
            frames = 0;
            watch.Reset();
            watch.Start();
        }
    }
}
