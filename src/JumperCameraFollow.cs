/*
 * Keeps the camera 4 units ahead of its target, at a fixed height and depth.
 */
using UnityEngine;

public class JumperCameraFollow : MonoBehaviour {

	public Transform target;

	void LateUpdate () {
		transform.position = new Vector3(target.position.x + 4f, 15f, - 30f);
	}
}
