/*
 * Slides the camera along x toward a point 9 units ahead of the target, at a speed that starts at
 * zero and grows by 0.25 every two seconds.
 */
using UnityEngine;
using System.Collections;

public class CameraFollow : MonoBehaviour
{
		public Transform target;
		public float targetVelocity = 0;
	    // Use this for initialization
	    void Start()
	    {
	        StartCoroutine(Acceleration());
	    }

    IEnumerator Acceleration()
    {
        yield return new WaitForSeconds(2f);
        targetVelocity += 0.25f;
        StartCoroutine(Acceleration());
    }

	    // Update is called once per frame
	    void LateUpdate ()
		{
			Vector3 destination = new Vector3(target.position.x+9, transform.position.y, transform.position.z);
			// The step is capped at deltaTime times speed, so the camera lags whenever the target
			// moves faster.
			transform.position = Vector3.MoveTowards (transform.position, destination, Time.deltaTime*targetVelocity);
		}
}
