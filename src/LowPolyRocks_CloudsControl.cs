/*
 * Drifts the object along its local x and z axes at a steady rate per second, leaving y unchanged.
 */
using UnityEngine;

public class LowPolyRocks_CloudsControl : MonoBehaviour {

	[Range (-10f,10f)]
	public float cloudsMoveSpeed_x;
	[Range (-10f,10f)]
	public float cloudsMoveSpeed_z;

	void Update ()
	{
		gameObject.transform.Translate (cloudsMoveSpeed_x * Time.deltaTime, 0, cloudsMoveSpeed_z * Time.deltaTime);
	}
}
