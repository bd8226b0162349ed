/*
 * Shows an averaged frame rate in the attached GUIText, toggled on and off with the Menu key.
 * While it is shown, each frame adds the time-scaled rate to a running sum. When updateInterval
 * seconds have passed, the mean is displayed in a colour and the sum is reset.
 */
using UnityEngine;

public class HUDFPS : MonoBehaviour
{
	public float updateInterval = 0.5F;

	private bool showFps = false;
	private float accum; // FPS accumulated over the interval
	private int frames; // Frames drawn over the interval
	private float timeleft; // Left time for current interval

    void Start()
    {
        // Without a GUIText the component disables itself, so Update never runs.
        if (!guiText)
        {
            enabled = false;
            return;
        }

        timeleft = updateInterval;

    }

    void Update()
    {
		if (showFps)
		{

	        timeleft -= Time.deltaTime;
	        accum += Time.timeScale / Time.deltaTime;
	        ++frames;

	        if( timeleft <= 0.0 )
	        {
				// With 30 frames at deltaTime 0.02 and timeScale 1, accum is 1500 and fps is 50,
				// which shows green. A mean of 25 shows yellow and anything under 10 shows red.
				float fps = accum / frames;
	            string format = System.String.Format("{0:F2} FPS", fps);
				guiText.text = format;

				if (fps < 10)
				{
					guiText.material.color = Color.red;
				}
				else if (fps < 30)
				{
					guiText.material.color = Color.yellow;
				}
				else
				{
					guiText.material.color = Color.green;
				}

	            timeleft = updateInterval;
	            accum = 0.0F;
	            frames = 0;
	        }
		}

        if (Input.GetKeyDown(KeyCode.Menu))
        {
            showFps = !showFps;

            if (showFps == false) guiText.text = string.Empty;
        }
    }
}
