using UnityEngine;

/// <summary>
/// Shows a flickering message for a few seconds the first time the player enters this object's
/// trigger, such as a checkpoint's. It shows only once until ResetTimers.
/// </summary>
public class FlickingGUIMessage : MonoBehaviour
{
	public string message;
	public float duration = 3;
	public float flickDelay = 0.2f;

	/// <summary>
	/// Height of the message's centre, as a fraction of the screen height from the top.
	/// </summary>
	public float yPos = 0.3f;
	public float width = 800;
	public float height = 100;

	private float elapsedTime;
	private bool showing;
	private bool shown;

	/// <summary>
	/// Lets the message show again on the next entry.
	/// </summary>
	public void ResetTimers()
	{
		elapsedTime = 0;
		showing = false;
		shown = false;
	}

	void OnTriggerEnter(Collider col)
	{
		if (col.tag != "Player" || shown)
			return;

		showing = true;
		shown = true;
		elapsedTime = 0;
	}

	void Update()
	{
		if (!showing)
			return;

		elapsedTime += Time.deltaTime;
		if (elapsedTime >= duration)
			showing = false;
	}

	void OnGUI()
	{
		// Shown during the even flick periods, hidden during the odd ones.
		if (!showing || (int)(elapsedTime / flickDelay) % 2 == 1)
			return;

		GUI.Label(new Rect((Screen.width - width) / 2, Screen.height * yPos - height / 2, width, height), message);
	}
}
