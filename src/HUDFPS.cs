/*
 * Draws a frames-per-second label at the top-left of the screen only when the test-server flag is
 * on. Update accumulates per-frame rates over an interval, and OnGUI divides them by the frame
 * count and colours the text by the result.
 */
using UnityEngine;
using Assets.Scripts.Server;
using Assets.Scripts.Shared;

public class HUDFPS : MonoBehaviour
{
	private float accum  =  0; // FPS accumulated over the interval
	private int    frames =  0; // Frames drawn over the interval
	private float timeleft;     // Left time for current interval
    /// <summary>
    /// This is read once, when the component is created.
    /// </summary>
    private bool _fpsOutputEnabled = ServerConstants.IsTestServer;
    public float updateInterval  =  0.5f;

    void Start()
	{
		timeleft = updateInterval;
	}
      
	void Update()
	{
        if (!_fpsOutputEnabled) return;

        timeleft -= Time.deltaTime;
		// Adds the instantaneous rate; at timeScale 1 and 0.02 s per frame, this adds 50.
		accum += Time.timeScale/Time.deltaTime;
		++frames;

		if( timeleft <= 0.0 )
		{
			timeleft = updateInterval;
			accum  =  0;
			frames = 0;
		}
	}

	void OnGUI()
	{
        if (!_fpsOutputEnabled) return; 

        int w = Screen.width, h = Screen.height;
        var style = new GUIStyle();
        var rect = new Rect(0, 0, w, h * 2 / 100);

		style.alignment = TextAnchor.UpperLeft;
		style.fontSize = h * 2 / 100;
		style.normal.textColor = new Color (0.0f, 0.0f, 0.5f, 1.0f);
        float fps = accum/frames;
        // Below 10 the label is red, from 10 to under 30 it is yellow, and otherwise it is green.
        if (fps < 10) style.normal.textColor = Color.red; 
        else if (fps < 30) style.normal.textColor = Color.yellow; 
        else style.normal.textColor = Color.green; 
        string text = string.Format("FPS: {0:F2}", fps);
		GUI.Label(rect, text, style);
	}
}
