/*
 * Moves this UI box to a vehicle's screen position and plays a coin animation on its children in
 * turn.
 */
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
		Vector2 toAnchorMax,fromAnchorMin;
		// Anchor edges are kept as offsets in screen fractions, so the box keeps its size:
		// anchorMax.x 0.6 at x 0.5 gives 0.1, and a vehicle at 0.3 moves it to 0.4.
		toAnchorMax.x=GetComponent<RectTransform>().anchorMax.x - transform.position.x/Screen.width;
		toAnchorMax.y=GetComponent<RectTransform>().anchorMax.y - transform.position.y/Screen.height;
		fromAnchorMin.x=transform.position.x/Screen.width - GetComponent<RectTransform>().anchorMin.x;
		fromAnchorMin.y=transform.position.y/Screen.height - GetComponent<RectTransform>().anchorMin.y;

		GetComponent<RectTransform>().anchorMax = new Vector2 (vehPos.x/Screen.width + toAnchorMax.x,vehPos.y/Screen.height + toAnchorMax.y);
		GetComponent<RectTransform>().anchorMin = new Vector2 (vehPos.x/Screen.width - fromAnchorMin.x,vehPos.y/Screen.height - fromAnchorMin.y);

		transform.GetChild (nextCoin).gameObject.GetComponent<Animator> ().SetTrigger ("coinGen");

		// Wraps to the first child after the last.
		nextCoin++;
		if (nextCoin == transform.childCount) {
			nextCoin = 0;
		}
	}
}
