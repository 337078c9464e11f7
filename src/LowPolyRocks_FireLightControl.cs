/*
 * Flickers the attached Light by reading Perlin noise along time and mapping its roughly 0–1 value
 * between the minimum and maximum intensity.
 */
using UnityEngine;

public class LowPolyRocks_FireLightControl : MonoBehaviour
{
	private Light fireLight;
	private float randomValue;

	[Range (0f,8f)]
	public float minIntensity = 1.5f;
	[Range (0f,8f)]
	public float maxIntensity = 2.5f;

	void Start ()
	{
		fireLight = GetComponent<Light> ();

		// A random row in the noise field keeps several fires from flickering in step.
		randomValue = Random.Range (0f, 65000f);
	}

	void Update ()
	{
		float noise = Mathf.PerlinNoise (randomValue, Time.time);
		fireLight.intensity = Mathf.Lerp (minIntensity, maxIntensity, noise);
	}
}
