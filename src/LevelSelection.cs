/*
 * Runs a level picker that keeps a current level index, shows that level's name, a row of
 * per-victim icons and a total star count, and loads the chosen scene. Each level's progress is a
 * PlayerPrefs string of "y" or "n" tokens joined by underscores, keyed by the level's scene index.
 * A changed version number rewrites every such string to all "n" and zeroes the star count. Every
 * index change goes through UpdateLevelInfos, which rereads the saved string, resizes the icon row
 * and respawns one victim object per "y" at a random free slot across the middle of the view,
 * leaving the state OnGUI draws from.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

//====================================================================
// LevelSelection
//
// Manages states of LevelSelectionScene. Load scenes and save game progress
//====================================================================

public class LevelSelection : MonoBehaviour
{
	/// <summary>
	/// Version of the level count and save file etc.It will reset your saved progress and loose any data
	/// </summary>
	public int version = 1;
	
	/// <summary>
	/// Offset of the levels for index based Unity Scenes
	/// </summary>
	public int indexOffset = 2;
	/// <summary>
	/// Drawn in OnGUI for a slot whose saved token is "y"; emptyIcon covers every other slot.
	/// </summary>
	public Texture2D plainIcon;
	public Texture2D emptyIcon;
	
	public TextMesh levelTxt;
	public Tuto buttonA;
	public Animator left;
	public Animator right;
	public GameObject toHide;
	
	public float iconsYPos;
	/// <summary>
	/// Read by position together with victimCounts: entry i gives level i's title and
	/// victimCounts[i] its token and icon count, so victimCounts needs at least as many entries.
	/// </summary>
	public string[] levelNames;
	public int[] victimCounts;

	public GameObject victimObject;
	public GameData gameData;
	
	int iconAreaWidth;
	/// <summary>
	/// The current level's saved string split on '_', or null when nothing is stored; only the
	/// first victimCounts[levelIndex] entries are read.
	/// </summary>
	string[] victimScore;
	List<GameObject> victims;
	int levelIndex;
	

	/// <summary>
	/// Set while the matching input is neutral and cleared after every move, so a held direction
	/// advances only one level.
	/// </summary>
	bool canUseDPad;
	bool canUseJoystick;
	bool canUseKeyboard;
	
	bool levelUnlocked;
	bool loading;	
	GameObject glitch;
	
	void Awake ()
	{
		Screen.showCursor = false;
		
		levelIndex = 0;
		
		victims = new List<GameObject>();
		int savedVersion = PlayerPrefs.GetInt ("Version");
		if (savedVersion != version)
			ResetScore ();
		else
			UpdateLevelInfos ();
		
		gameData.scoreStyle.normal.textColor = Color.white;

		// Supplies the audio component that Update hands to the menu input sound.
		gameObject.AddComponent<AudioSource>();
		
		if(MusicManager.IsMute == false)
			AudioListener.volume = 1f;
		
		glitch = Instantiate(gameData.MenuGlitch) as GameObject;
	}
	
	void ResetScore ()
	{
		// For a level at position 0 with three victims and indexOffset 2, this stores key "2" as
		// "n_n_n_".
		PlayerPrefs.SetInt ("Version", version);
		PlayerPrefs.SetInt ("StarCount", 0);
		string levelString = string.Empty;
		for (int i = 0; i < levelNames.Length; i++)
		{	
			for (int j = 0; j < victimCounts[i]; j++)
			{
				levelString += "n_";
			}
			PlayerPrefs.SetString(i + indexOffset + string.Empty, levelString);
			levelString = string.Empty;
		}
		
		UpdateLevelInfos();
	}
	
	void UpdateLevelInfos ()
	{
		levelTxt.text = levelNames [levelIndex];
		
	
		// The key is the scene index as text, as in ResetScore; splitting "n_y_n_" gives four
		// entries, the last one empty.
		string score = PlayerPrefs.GetString(string.Empty + (levelIndex + indexOffset));
			
		if (score != string.Empty)
			victimScore = score.Split('_');
		else
			victimScore = null;
				
		// Each icon takes 80 px plus a 10 px gap, so three victims give a 270 px group, which
		// OnGUI centres.
		iconAreaWidth = 90 * victimCounts[levelIndex];
				
		ClearAndSpawnVictims ();
	}
	
	void ClearAndSpawnVictims ()
	{
		foreach (GameObject victim in victims)
			Destroy (victim);
		
		victims.Clear ();
		
		float size = victimObject.GetComponent<SphereCollider>().radius * 2;
		// How many collider diameters fit between 20% and 80% of the view width at a distance
		// equal to the camera's negative z; a 12 unit span with size 2 gives 6.
		float slotCount = Vector3.Distance (Camera.main.ViewportToWorldPoint (new Vector3(0.2f, 1, -Camera.main.transform.position.z)), Camera.main.ViewportToWorldPoint (new Vector3(0.8f, 1, -Camera.main.transform.position.z))) / size;
		
		List<float> slots = new List<float>((int)slotCount);
		// Slots start at 1, so 6 gives slots 1 to 5; removing each used slot keeps two victims
		// from sharing a position.
		for (int i = 1; i < slotCount; i++)
			slots.Add (i);
		
		if (victimScore != null)
		{
			for (int i = 0; i < victimCounts[levelIndex]; i++)
			{
				if (victimScore[i] == "y")
				{
					// The int overload of Random.Range excludes its upper bound, so any free slot
					// may be picked.
					int index = Random.Range (0, slots.Count);
					// Slot s puts the centre (s - 0.5) diameters right of the 20% line at mid
					// height, so slot 1 sits just inside it; the rotation is 0 or 180 degrees
					// about up.
					victims.Add (Instantiate (victimObject,
						Camera.main.ViewportToWorldPoint (new Vector3(0.2f, 0.5f, -Camera.main.transform.position.z)) + Vector3.right * size * (slots[index]-0.5f),
						Quaternion.AngleAxis (Random.Range(0, 2) * 180, Vector3.up)) as GameObject);
					slots.RemoveAt (index);
				}
			}
		}
	}
		
	void Update()
	{
		if (loading)
		{
			// Runs on the frame after the enter press, so that earlier frame can show "LOADING"
			// with toHide removed first.
			Application.LoadLevel(levelIndex + indexOffset);
			return;
		}
		if (Input.GetKey (KeyCode.LeftShift) && Input.GetKeyDown (KeyCode.Delete))
			ResetScore ();
		
		if (Input.GetButtonDown ("A") || Input.GetButtonDown ("Start")) // EnterLevel
		{
			loading = true;
			levelTxt.text = "LOADING";
			Destroy(toHide);
			return;
		}
		
		if (Input.GetButtonDown ("Y") || Input.GetKeyDown (KeyCode.Escape)) // Exit
		{
			PlayerPrefs.SetString ("PrevLevel", string.Empty);
			Application.Quit ();
			return;
		}
		
		// DPad or keyboard moves, we set use flag to true on release state and test if they are Ok for moving at next press
				
		if (Input.GetAxisRaw ("DPad_Horizontal") == 0)
			canUseDPad = true;
		if (Input.GetAxis ("LeftStick_Horizontal") == 0)
			canUseJoystick = true;
		if (!Input.GetButtonDown ("KeyboardRight") && !Input.GetButtonDown ("KeyboardLeft"))
			canUseKeyboard = true;
		
		
		// A move is taken only from a device whose flag shows it was neutral since the last move.
		if ((canUseDPad && Input.GetAxisRaw ("DPad_Horizontal") == 1 ||
			(canUseKeyboard && Input.GetButtonDown ("KeyboardRight")) ||
			(canUseJoystick && Input.GetAxis ("LeftStick_Horizontal") > 0)))
		{
			levelIndex ++;
			// Wraps around: with four levels, right from index 3 returns to 0, and left from 0
			// goes to 3 below.
			if (levelIndex == levelNames.Length)
				levelIndex = 0;
			
			canUseDPad = false;
			canUseJoystick = false;
			canUseKeyboard = false;
			
			UpdateLevelInfos();
			
			right.Play("Blob");
			glitch.GetComponentInChildren<Animator>().Play("GlitchHit");
			gameData.SoundData.MenuInput.ForceSetup(audio);
		}
		else if ((canUseDPad && Input.GetAxisRaw ("DPad_Horizontal") == -1 ||
			(canUseKeyboard && Input.GetButtonDown ("KeyboardLeft")) ||
			(canUseJoystick && Input.GetAxis ("LeftStick_Horizontal") < 0)))
		{
			levelIndex --;
			if (levelIndex == -1)
				levelIndex = levelNames.Length -1;
			
			canUseDPad = false;
			canUseJoystick = false;
			canUseKeyboard = false;
			
			UpdateLevelInfos();
			
			left.Play("Blob");
			glitch.GetComponentInChildren<Animator>().Play("GlitchHit");
			gameData.SoundData.MenuInput.ForceSetup(audio);
		}
	}
	
	void OnGUI ()
	{
		// Centres the icon group in the camera's pixel rectangle; iconsYPos is a fraction of
		// camera height measured downward in GUI coordinates.
		float leftMargin = Camera.main.pixelRect.xMin + Camera.main.pixelWidth / 2 - iconAreaWidth / 2;
		float topMargin = Camera.main.pixelRect.yMin + iconsYPos * Camera.main.pixelHeight;
		GUI.BeginGroup (new Rect(leftMargin, topMargin, iconAreaWidth, 80));
		if (victimScore != null)
		{
			for (int i = 0; i < victimCounts[levelIndex]; i++)
				GUI.Label (new Rect (i * 90, 0, 80, 80), (victimScore[i] == "y" ? plainIcon : emptyIcon));
		}
		else
		{
			for (int i = 0; i < victimCounts[levelIndex]; i++)
				GUI.Label (new Rect (i * 90, 0, 80, 80), emptyIcon);
		}
		GUI.EndGroup ();
		// The star total is reread from PlayerPrefs on each GUI pass, so a reset shows at once.
		gameData.scoreContent.text= string.Empty + PlayerPrefs.GetInt("StarCount");
		GUI.Box (new Rect (Camera.main.pixelRect.xMin, Camera.main.pixelRect.yMin, Camera.main.pixelWidth, 100), gameData.scoreContent, gameData.scoreStyle);
	}
	
	void OnDrawGizmos()
	{
		// Outlines the main camera's view at the same depth used for victim placement, each line
		// lasting 30 seconds.
		Debug.DrawLine(Camera.main.ViewportToWorldPoint(new Vector3(0, 0, -Camera.main.transform.position.z)), Camera.main.ViewportToWorldPoint(new Vector3(0, 1, -Camera.main.transform.position.z)), Color.green, 30);
		Debug.DrawLine(Camera.main.ViewportToWorldPoint(new Vector3(0, 1, -Camera.main.transform.position.z)), Camera.main.ViewportToWorldPoint(new Vector3(1, 1, -Camera.main.transform.position.z)), Color.green, 30);
		Debug.DrawLine(Camera.main.ViewportToWorldPoint(new Vector3(1, 1, -Camera.main.transform.position.z)), Camera.main.ViewportToWorldPoint(new Vector3(1, 0, -Camera.main.transform.position.z)), Color.green, 30);
		Debug.DrawLine(Camera.main.ViewportToWorldPoint(new Vector3(1, 0, -Camera.main.transform.position.z)), Camera.main.ViewportToWorldPoint(new Vector3(0, 0, -Camera.main.transform.position.z)), Color.green, 30);
		
		Gizmos.DrawIcon(transform.position, "ManagerIcon.png", true);
	}

}
