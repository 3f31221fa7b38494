/*
 * Each frame, compares whether any joystick is connected with GameData.KeyboardMode and flips the
 * mode when they disagree. It raises SwitchJoystick and shows the cursor only in keyboard mode
 * while the player's sauce machine has water.
 */
using UnityEngine;

public class GamepadManager : MonoBehaviour
{
	public delegate void OnJoystickSwitch();

	public static GamepadManager Instance;

	public GameData gameData;

	/// <summary>
	/// Falls back to GameManager's GameData when none is assigned here.
	/// </summary>
	public GameData GD {
		get { return gameData ? gameData : GameManager.Instance.gameData; }
	}

	public event OnJoystickSwitch SwitchJoystick;
	void Awake()
	{
		Instance = this;
	}

	public void Update()
	{
		int joy = Input.GetJoystickNames().Length;

		if (joy == 0 && !GD.KeyboardMode || joy > 0 && GD.KeyboardMode)
		{
			GD.KeyboardMode = !GD.KeyboardMode;

			if(SwitchJoystick != null)
			{
				SwitchJoystick();
			}

			if (GD.KeyboardMode && PlayerController.Instance && PlayerController.Instance.TheSauceMachine.water)
			{
				Screen.showCursor = true;
			}
			else { Screen.showCursor = false; }
		}
	}
}
