using UnityEngine;

public class CrashCoinPopupManage : MonoBehaviour {

	private int nextCoin;

	// Use this for initialization
	void Start () 
	{
		nextCoin = 0;
	}

	public void GenerateCoin(Vector2 vehPos)
	{
		Vector2 temp1,temp2;
		// These are the current distances to anchorMax and anchorMin as screen fractions. They are
		// reapplied around vehPos, a pixel position, so the rect moves to the crash point at the
		// same size.
		temp1.x=GetComponent<RectTransform>().anchorMax.x - transform.position.x/Screen.width;
		temp1.y=GetComponent<RectTransform>().anchorMax.y - transform.position.y/Screen.height;
		temp2.x=transform.position.x/Screen.width - GetComponent<RectTransform>().anchorMin.x;
		temp2.y=transform.position.y/Screen.height - GetComponent<RectTransform>().anchorMin.y;

		GetComponent<RectTransform>().anchorMax = new Vector2 (vehPos.x/Screen.width + temp1.x,vehPos.y/Screen.height + temp1.y);
		GetComponent<RectTransform>().anchorMin = new Vector2 (vehPos.x/Screen.width - temp2.x,vehPos.y/Screen.height - temp2.y);

		// Child coins are reused round-robin. At least one child is required.
		transform.GetChild (nextCoin).gameObject.GetComponent<Animator> ().SetTrigger ("coinGen");

		nextCoin++;
		if (nextCoin == transform.childCount) {
			nextCoin = 0;
		}
	}
}
