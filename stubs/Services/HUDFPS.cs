// Stand-in for the HUDFPS frame-rate counter script: counts frames over half-second intervals and gives the text and colour to show.
using UnityEngine;

public class HUDFPS : MonoBehaviour
{
	public float updateInterval = 0.5f;
	public string currentFPS = "";
	public Color currentFPSColor = Color.white;

	float accum, timeLeft;
	int frames;

	void Update()
	{
		timeLeft -= Time.deltaTime;
		accum += Time.timeScale / Mathf.Max(Time.deltaTime, 1e-5f);
		frames++;
		if (timeLeft > 0f) return;
		float fps = accum / frames;
		currentFPS = fps.ToString("F2") + " FPS";
		currentFPSColor = fps < 10 ? Color.red : fps < 30 ? Color.yellow : Color.green;
		timeLeft = updateInterval;
		accum = 0f;
		frames = 0;
	}
}
