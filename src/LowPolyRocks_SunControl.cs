/*
 * Turns the object steadily about its x and y axes in degrees per second, with no z rotation.
 */
using UnityEngine;

public class LowPolyRocks_SunControl : MonoBehaviour {

	[Range (-10f,10f)]
	public float sunRotationSpeed_x;
	[Range (-10f,10f)]
	public float sunRotationSpeed_y;

	void Update ()
	{
		gameObject.transform.Rotate (sunRotationSpeed_x * Time.deltaTime, sunRotationSpeed_y * Time.deltaTime, 0f);
	}
}
