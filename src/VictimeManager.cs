/*
 * Shows a row of victim icons at the camera's top-left, marking victims saved on an earlier play
 * of this level. Each Rescue event shows the row for ShowDuration seconds, with the new icon
 * flickering. SaveScore writes one "y_" or "n_" per victim under the key named by "PrevLevel",
 * which is the string LevelEnd parses.
 */
using UnityEngine;
using System.Collections.Generic;

public class VictimeManager : GameActor
{
	public List<Victim> victims;

	public const int IconSize = 80;
	public const int IconSpace = 10;
	public const float ShowDuration = 3f;

	int iconAreaWidth;
	int iconAreaStartX;
	int iconAreaStartY;

	float elapsedTime;
	bool showing;

	int currentRescued = -1;

	float flickingElapsedTime;
	bool displayRescued;

	//To use before level loading
	public override void Reset ()
	{
		// -1 matches no index, so no icon flickers after a reset.
		currentRescued = -1;
		flickingElapsedTime = 0f;
		elapsedTime = 0f;
	}

	protected override void Start ()
	{
		base.Start ();

		iconAreaWidth = (IconSize + IconSpace) * victims.Count;
		iconAreaStartX = (int)Camera.main.pixelRect.xMin + IconSpace;
		iconAreaStartY = (int)Camera.main.pixelRect.yMin + IconSpace;

		foreach (Victim v in victims) {
			if (v)
				v.Rescue += OnVictimRescued;
		}

		// Results are keyed by the current scene index as text and matched to victims by position.
		string oldScores = PlayerPrefs.GetString (Application.loadedLevel + string.Empty);
		if (oldScores != string.Empty) {
			string[] oldScoresArray = oldScores.Split ('_');
			for (int i = 0; i < victims.Count; ++i) {
				if (oldScoresArray [i] == "y")
					victims [i].AlreadySaved = true;
			}
		}

		ShowVictimIcons ();
	}

	void Update ()
	{
		if (showing) {
			elapsedTime += Time.deltaTime;

			if (elapsedTime > ShowDuration) {
				showing = false;
				elapsedTime = 0;
			} else if (elapsedTime < 1.5f) {
				
				flickingElapsedTime += Time.deltaTime;
				if (flickingElapsedTime >= 0.1f) {
					flickingElapsedTime = 0;
					displayRescued = !displayRescued;
				}
			} else {
				displayRescued = true;
			}
		} 
	}


	void OnVictimRescued (Victim v)
	{
		showing = true;
		elapsedTime = 0f;
		currentRescued = victims.IndexOf (v);
	
	}
	public void CheckpointReached ()
	{
		foreach (Victim v in victims) {
			if (v)
				v.OnCheckpointReached ();
		}
	}
	public void ShowVictimIcons ()
	{
		showing = true;
	}

	void OnGUI ()
	{
		if (!showing && !GameManager.Instance.Paused)
		    return;



		GUI.BeginGroup (new Rect (iconAreaStartX, iconAreaStartY, iconAreaWidth, IconSize));
		for (int i = 0; i < victims.Count; ++i) {
			if (!victims [i])
				continue;
			Rect iconRect = new Rect (i * (IconSize + IconSpace), 0f, IconSize, IconSize);
			Texture2D icon;
			
			// Only the latest rescue flickers; other rescued icons, and all of them while paused,
			// stay plain.
			if (victims [i].Rescued && (displayRescued || GameManager.Instance.Paused || i != currentRescued)) {
				icon = victims [i].plainIcon;
			} else {
				icon = victims [i].AlreadySaved ? victims [i].alreadyIcon : victims [i].emptyIcon;
			}
			GUI.Label (iconRect, icon);
			
		}
		
		GUI.EndGroup ();
	}


	//To use at level ending to keep track of rescued victims
	public void SaveScore(){
		string score = string.Empty;
		foreach(Victim v in victims){
			// A null entry counts as "n": victims that are rescued, missing and saved earlier give
			// "y_n_y_".
			score += (v && (v.Rescued || v.AlreadySaved) ? "y" : "n") + "_";
		}
		PlayerPrefs.SetString(PlayerPrefs.GetString ("PrevLevel"),score);

	}

}
