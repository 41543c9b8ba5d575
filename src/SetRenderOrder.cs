/*
 * Sets render queues so ground, road, then sidewalk draw in order.
 */
using UnityEngine;

public class SetRenderOrder : MonoBehaviour {
	public Material ground,road,sidewalk;
	void Start() {
        ground.renderQueue = 1010;
        road.renderQueue = 1011;
        sidewalk.renderQueue = 1012;
	}
}
