/*
 * One selectable car body: its data, the wheel transforms that the car controller spins, and an
 * exploding object that is reset whenever the model is shown.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class CarModel : MonoBehaviour
{
	[NotNull]
	public CarData CarData;
	[ReadOnly] 
	public ExplodingObject ExplodingObject;
	public Transform[] Wheels;

	[Button]
	public void SetRef()
	{
		transform.name = CarData.name;
		ExplodingObject = GetComponent<ExplodingObject>();
	}

	public void ShowCarModel()
	{
		this.ExplodingObject.ResetObject();
		this.gameObject.SetActive(true);
	}

	public void HideCarModel()
	{
		this.gameObject.SetActive(false);
	}
}
