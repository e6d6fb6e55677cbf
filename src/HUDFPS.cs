/*
 * Measures frame rate from unscaled frame time by averaging each frame's FPS over every
 * updateInterval. It shows that average on a label colored from red through yellow to green. Each
 * interval's average also goes into a static list, from which the static methods report mean,
 * median and minimum while ignoring values at or below 5. Separate running totals over all frames
 * give the overall average.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using Debug = Core.Debug;
using Text=UnityEngine.UI.Text;

public class HUDFPS : MonoBehaviour
{
	protected const int HIGHT_POINT = 25;
	protected const int MIDLE_POINT = 15;
	public float updateInterval = 5.0f;
    public Text fpsLabel;

	/// <summary>
	/// Holds the sum of 1/deltaTime for each frame of the current interval, which is divided by
	/// frames to get the average.
	/// </summary>
	private float accum; // Frames per second.
	private int frames = 0;
	private float timeleft; // Left time for current interval
	protected static HUDFPS This;

	private float totalAccum = 0; // Frames per second.
	private float totalFrames = 0;

	private static List<float> fps;

	/// <summary>
	/// Returns -1 while no instance has started. After Start but before the first Update,
	/// totalFrames is 0, so the result is NaN.
	/// </summary>
	public static float GetTotalFps()
	{
		if (This == null)
		{
			return -1;
		}

		return This.totalAccum/This.totalFrames;
	}
	
	public static float GetAvgFps()
	{
		// fps is null before Start. Average throws an InvalidOperationException until at least one
		// interval above 5 FPS has been recorded.
		List<float> fpsValues = fps.FindAll(delegate(float f) { return f > 5; });

		return fpsValues.Average();
	}
	
	public static float MedianFps()
	{
		List<float> fpsValues = fps.FindAll(delegate(float f) { return f > 5; });
		fpsValues.Sort();
		// Picks the upper median for even counts: {10, 20, 30, 40} gives index 2, which is 30. An
		// empty list throws here.
		return fpsValues.ToArray()[fpsValues.Count/2];
	}

	public static float MinFps()
	{
		List<float> fpsValues = fps.FindAll(delegate(float f) { return f > 5; });
		// Like Average, Min throws on an empty list.
		return fpsValues.Min();
	}

	private void Start()
	{
		This = this;
		timeleft = updateInterval;
		fps = new List<float>();
	}

	private void Update()
	{
		timeleft -= Time.unscaledDeltaTime;
		// Uses the reciprocal of the unscaled delta so Time.timeScale does not affect it: a 0.02 s
		// frame adds 50.
		accum += 1.0f/Time.unscaledDeltaTime;
		++frames;

		totalAccum += 1.0f/Time.unscaledDeltaTime;
		totalFrames += 1;

		if (timeleft <= 0.0)
		{
			fps.Add(accum/frames);
		}

		// Interval ended - update GUI text and start new interval
		if (timeleft <= 0.0)
		{
			this.UpdateFpsLabel();

			// Resets the interval only after the label has read accum and frames.
			timeleft = updateInterval;
			accum = 0.0f;
			frames = 0;
		}
	}

	private void UpdateFpsLabel()
	{
        
		float fpsValue = accum / frames;
        this.fpsLabel.text = string.Format("{0:F2}", fpsValue);
        if (fpsValue > HIGHT_POINT)
        {
            this.fpsLabel.color = Color.green;
        }
        else if (fpsValue > MIDLE_POINT)
        {
            // Blends yellow to green between 15 and 25 FPS: 20 FPS gives t = 0.5.
            float t = Mathf.Clamp01((fpsValue - MIDLE_POINT) / (HIGHT_POINT - MIDLE_POINT));

            this.fpsLabel.color = Color.yellow * (1 - t) + Color.green * t;
        }
        else
        {
            // Blends red to yellow below 15 FPS: 7.5 FPS gives t = 0.5.
            float t = Mathf.Clamp01(fpsValue / MIDLE_POINT);

            this.fpsLabel.color = Color.red * (1 - t) + Color.yellow * t;
        }
	}
}
