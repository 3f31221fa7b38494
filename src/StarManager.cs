/*
 * Tracks the star score during a level. Setting CurrentScore refreshes the score text and shows it
 * for ShowDuration seconds, and Add also pulses the font. Reset returns to the total at the last
 * checkpoint, or to the saved total. SaveScore stores the score as "StarCount", which LevelEnd
 * displays.
 */
using UnityEngine;

public class StarManager : GameActor {
	public const float ShowDuration = 3f;

	float elapsedTime;
	bool showing;
	int globalScore;
	int levelScore;
	bool scaleEffect;

	int currentScore;
	public int CurrentScore{
		get{
			return currentScore;
		}
		set{
			currentScore = value;
			showing = true;
			// Each assignment restarts the display timer.
			elapsedTime = 0;
			GD.scoreContent.text = string.Empty + currentScore;
		}
	}

	public override void Reset ()
	{
		CurrentScore = levelScore;
		scaleEffect = false;
	}

	protected override void Start ()
	{
		base.Start ();
		globalScore = PlayerPrefs.GetInt ("StarCount");
		CurrentScore = globalScore;
		// Resetting before any checkpoint goes back to the saved total.
		levelScore = globalScore;
		showing = true;
	}

	void Update ()
	{
		if (showing) {
			elapsedTime += Time.deltaTime;

			if(scaleEffect && !GameManager.Instance.Paused && elapsedTime <= 0.1f){
				//size = 50 + 20 * t (goes 50 to 70 in 0.1sec)
				GD.scoreStyle.fontSize = 50 + (int)(20f*(elapsedTime/0.1f));
			}else{
				GD.scoreStyle.fontSize = 50;
			}


			if (elapsedTime > ShowDuration) {
				showing = false;
				elapsedTime = 0;
				scaleEffect = false;
			}
		} 
	}

	public void Add(int count){
		CurrentScore += count;
		// Set after the setter resets the timer, so the pulse starts at size 50.
		scaleEffect = true;
	}

	public void CheckpointReached(){
		levelScore = CurrentScore;
	}

	void OnGUI ()
	{
		if (!showing && !GameManager.Instance.Paused)
		    return;

		// While paused the score stays visible in white; otherwise it fades from yellow to white
		// over the display time.
		GD.scoreStyle.normal.textColor = GameManager.Instance.Paused ? Color.white : Color.Lerp (Color.yellow, Color.white, elapsedTime / ShowDuration);

		GUI.Box (new Rect (Camera.main.pixelRect.xMin, Camera.main.pixelRect.yMin, Camera.main.pixelWidth, 100), GD.scoreContent, GD.scoreStyle);
	}

	public void SaveScore(){
		PlayerPrefs.SetInt("StarCount",CurrentScore);
	}
}
