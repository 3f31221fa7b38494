using UnityEngine;

/// <summary>
/// Tutorial prompt showing the button to press: its Animator plays the keyboard or the gamepad
/// state depending on the input mode, and again whenever a joystick is plugged or unplugged.
/// </summary>
public class Tuto : MonoBehaviour
{
	public string keyboardState = "Keyboard";
	public string gamepadState = "Gamepad";

	/// <summary>
	/// Hidden prompts keep their animation until revealed. Prompts not handled by an
	/// AnimationTrigger, like the level selection's, are revealed from the start.
	/// </summary>
	private bool revealed = true;
	public bool Revealed {
		get { return revealed; }
		set { revealed = value; }
	}

	void Start()
	{
		GamepadManager.Instance.SwitchJoystick += RefreshAnimations;
		RefreshAnimations();
	}

	void OnDestroy()
	{
		if (GamepadManager.Instance)
			GamepadManager.Instance.SwitchJoystick -= RefreshAnimations;
	}

	public void RefreshAnimations()
	{
		if (!revealed)
			return;

		GetComponent<Animator>().Play(GamepadManager.Instance.GD.KeyboardMode ? keyboardState : gamepadState);
	}
}
