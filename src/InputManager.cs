/*
 * Sends HUD input-button presses and holds to the player's car after base handling; releases get
 * only base handling. Each frame it also maps the R, Q, E and D keys to restart, nitro, a shield
 * and 1000 diamonds.
 */
using UnityEngine;
using LorvaTor;

public class InputManager : InputManagerBase
{
	public override void OnCoreLoop_Update()
	{
		base.OnCoreLoop_Update();

		// For debugging purposes only
		if (Input.GetKeyDown(KeyCode.R))
		{
			GameManager.RestartGame();
		}

		if (Input.GetKeyDown(KeyCode.Q))
		{
			GameManager.Refs.Car.PowerUp_Nitro.Activate();
		}

		if (Input.GetKeyDown(KeyCode.E))
		{
			GameManager.Refs.Car.PowerUp_Shield.ActivateShield(1);
		}

		if (Input.GetKeyDown(KeyCode.D))
		{
			StorageManager.StorageData.Diamonds += 1000;
		}
	}

	public override void OnMouse_Down(GameObject i_ObjectClicked)
	{
		base.OnMouse_Down(i_ObjectClicked);
		GameManager.Refs.Car.InputDown();
	}

	public override void OnMouse_Hold(GameObject i_ObjectClicked)
	{
		base.OnMouse_Hold(i_ObjectClicked);
		GameManager.Refs.Car.InputHold();
	}
}
