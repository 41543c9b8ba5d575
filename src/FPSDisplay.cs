/*
 * Shows smoothed frames per second; each frame moves the average 10% toward the latest delta.
 */
using UnityEngine;
using UnityEngine.UI;
public class FPSDisplay : MonoBehaviour
{
	float deltaTime = 0.0f;
	public Text fpsCounter;
	private float fps;

	void Update()
	{
		deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
		fps=1/deltaTime;
		fpsCounter.text=string.Format("{0:0.}",fps);
	}
}
