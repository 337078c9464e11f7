/*
 * Moves the object along its own local axes each frame, with the three inspector speeds in units
 * per second.
 */
using UnityEngine;

public class LowPolyRocks_CameraControl : MonoBehaviour {

	[Range (-10f,10f)]
	public float cameraMoveSpeed_x;
	[Range (-10f,10f)]
	public float cameraMoveSpeed_y;
	[Range (-10f,10f)]
	public float cameraMoveSpeed_z;

	void Update ()
	{
		gameObject.transform.Translate (cameraMoveSpeed_x * Time.deltaTime, cameraMoveSpeed_y * Time.deltaTime, cameraMoveSpeed_z * Time.deltaTime);
	}

}
