/*
 * Counts frames over windows of a little more than one second of real time and shows the last
 * count as an FPS label, which F1 toggles.
 */
using UnityEngine;

public class FpsCounter : MonoBehaviour {
	
	int frame;
	double frameStartTime;
	float fps;
	bool bShow;

	// Use this for initialization
	void Start () {
		frameStartTime = Time.realtimeSinceStartup;
		bShow = true;
	}
	
	// Update is called once per frame
	void Update () {
		frame ++;
		// Uses real time, so Time.timeScale does not change the reading.
		if (Time.realtimeSinceStartup - frameStartTime > 1)
		{
			fps = frame;
			frame = 0;
			frameStartTime = Time.realtimeSinceStartup;
		}

		if (Input.GetKeyDown(KeyCode.F1))
		{
			if (bShow == true)
			{
				bShow = false;
			}
			else
			{
				bShow = true;
			}
		}
	}

	void OnGUI()
	{
		if (bShow)
		{
			GUI.Label(new Rect(0,0,200,20), "FPS : " + fps.ToString("f2"));
		}
	}
}
