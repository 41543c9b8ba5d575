using UnityEngine;
using UnityEngine.UI;

public class CountDownTimer : MonoBehaviour {
	
	private float startVal = 1;
	private float endVal;
	private bool isCounting;
	private float interpolaterVal;
	
	public GameManager GM;
	
	// Use this for initialization
	void Start () 
	{
		isCounting = false;
	}

	void FixedUpdate () 
	{
		if (GameManager.isCounting)
		{
			if (interpolaterVal < 1)  // the amount by which we will decrease the starting value over time 
			{ 
				GetComponent<Image>().fillAmount = Mathf.Lerp(startVal, endVal, interpolaterVal);
				// At 0.35 per second, the fill goes from 1 to endVal in about 2.9 seconds.
				interpolaterVal += 0.35f * Time.deltaTime;
			}
			
			else
			{
				// GoToScore runs on every fixed step after the fill completes, for as long as
				// counting stays on.
				GM.GoToScore();
			}
		}
		
	}	
}
