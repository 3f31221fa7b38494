using UnityEngine;

/// <summary>
/// Full-screen fades of the level, drawn over everything: the level fades in when it starts and on
/// every reset, and fades out when the player dies or leaves.
/// </summary>
public class GameGUI : MonoBehaviour
{
	public float startFadeDuration = 1;

	/// <summary>
	/// Stretched over the whole screen; a black one is made when none is set.
	/// </summary>
	public Texture2D fadeTexture;

	// The screen starts black, so the first fade in reveals the level.
	private float alpha = 1;
	private float fadeFrom = 1;
	private float fadeTo = 1;
	private float fadeDuration;
	private float elapsedTime;

	private bool fadingOut;
	public bool FadingOut {
		get { return fadingOut; }
	}

	void Awake()
	{
		if (!fadeTexture)
		{
			fadeTexture = new Texture2D(1, 1);
			fadeTexture.name = "Fade";
			fadeTexture.SetPixels32(new Color32[] { Color.black });
			fadeTexture.Apply();
		}
	}

	public void FadeIn(float duration)
	{
		fadingOut = false;
		Fade(0, duration);
	}

	public void FadeOut(float duration)
	{
		fadingOut = true;
		Fade(1, duration);
	}

	/// <summary>
	/// Starts from the current alpha, so a fade can take over from another one halfway.
	/// </summary>
	private void Fade(float to, float duration)
	{
		fadeFrom = alpha;
		fadeTo = to;
		fadeDuration = duration;
		elapsedTime = 0;

		// A zero duration fades at once.
		if (duration <= 0)
			alpha = to;
	}

	void Update()
	{
		if (alpha == fadeTo)
			return;

		elapsedTime += Time.deltaTime;
		// Ends exactly on the target so the fade stops there.
		alpha = elapsedTime >= fadeDuration ? fadeTo : Mathf.Lerp(fadeFrom, fadeTo, elapsedTime / fadeDuration);
	}

	void OnGUI()
	{
		if (alpha <= 0)
			return;

		Color previousColor = GUI.color;
		GUI.color = new Color(1f, 1f, 1f, alpha);
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), fadeTexture);
		GUI.color = previousColor;
	}
}
