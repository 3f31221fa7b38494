/*
 * Runs the end-of-level screen from the per-victim result string saved for the level just played.
 * Start parses that string, counts the rescues and builds horizontal spawn slots. Update then
 * reveals one rescued victim every 0.2 seconds by spawning victimObject in a random slot, raises
 * the percentage and finally picks the ending music. OnGUI draws one icon per victim, filling
 * rescued ones in step with the reveal. A button press sets loading, and the next Update loads a
 * scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelEnd : MonoBehaviour {

	public Texture2D plainIcon;
	public Texture2D emptyIcon;
	public TextMesh scoreTxt;
	public TextMesh title;
	public GameObject next;

	public GameObject toHide;
	public float iconsYPos;

	public ParticleSystem fireWork;
	public GameObject victimObject;
	public AudioSource music;

	int iconAreaWidth;

	string[] victims;

	float elapsedTime;

	int rescuedCount;
	float revealedCount;
	List <float> availableSlots;
	float victimStep;

	int loading;

	void Start(){
		Screen.showCursor = false;
		Instantiate(GameManager.Instance.gameData.MenuGlitch);

		// The key is itself read from "PrevLevel", so this fetches the string
		// VictimeManager.SaveScore stored for that level, such as "y_n_y_".
		string scoreString = PlayerPrefs.GetString(PlayerPrefs.GetString ("PrevLevel"));

		// Each entry ends with '_', so the split leaves a trailing empty element, which is why
		// every loop stops at Length - 1. "y_n_y_" gives three victims, and an empty string gives
		// none.
		victims = scoreString.Split('_');
		// Three victims give (80 + 10) * 3 = 270 pixels.
		iconAreaWidth = (VictimeManager.IconSize + VictimeManager.IconSpace) * (victims.Length - 1);

		fireWork.renderer.sortingLayerName = "ForegroundParticles2";

		for(int i = 0; i < victims.Length - 1; ++i) {
			if(victims[i] == "y") ++rescuedCount;
		}

		// One slot per collider diameter, so spawned victims sit side by side.
		victimStep = victimObject.GetComponent<SphereCollider>().radius * 2f;
		float availableVictimArea = Vector3.Distance(Camera.main.ViewportToWorldPoint (new Vector3(0.2f, 1f, -Camera.main.transform.position.z)), Camera.main.ViewportToWorldPoint (new Vector3(0.8f, 1f, -Camera.main.transform.position.z)));
		// The slots span 20% to 80% of the viewport width. A span of 6 with a step of 1 adds slots
		// 1 to 5, while a count of 6.5 adds slots 1 to 6.
		float slotCount = availableVictimArea / victimStep;
		availableSlots = new List<float>((int) slotCount);
		for( int i = 1; i < slotCount; ++i){
			availableSlots.Add (i);
		}

		// No next level after the last level, so its button is hidden.
		if (PlayerPrefs.GetString ("PrevLevel") == (Application.levelCount - 1) + "") {
			next.SetActive(false);
		}
		// The shared score style is reset to white, since StarManager tints it between yellow and
		// white.
		GameManager.Instance.gameData.scoreStyle.normal.textColor = Color.white;
		gameObject.AddComponent<AudioSource> ();
	}

	/// <summary>
	/// loading is set by a button press and acted on in the following frame, so the LOADING title
	/// and the removal of toHide come before the load. A value of 1 loads "NextLevel", and -1
	/// reloads the level just finished.
	/// </summary>
	void Update(){
		if (loading == 1) {
			Application.LoadLevel (int.Parse (PlayerPrefs.GetString ("NextLevel")));
			return;
		} else if (loading == -1) {
			Application.LoadLevel (int.Parse (PlayerPrefs.GetString ("PrevLevel")));
			return;
		}

		// Confirm is X in keyboard mode and A otherwise, and it is ignored when the result string
		// held no victims.
		if(victims.Length > 1 && (GameManager.Instance.gameData.KeyboardMode ? Input.GetButtonDown("X") : Input.GetButtonDown("A"))){
			loading = 1;
			title.text = "LOADING";
			Destroy(toHide);
		}else if (Input.GetButtonDown ("B")) {
			loading = -1;
			title.text = "LOADING";
			Destroy(toHide);
		} else if (Input.GetButtonDown ("Y") || Input.GetKeyDown (KeyCode.Escape)) {
			GameManager.Instance.GoToSelectionMenu();
			return;
		}

		//increment the displayed percentage
		elapsedTime += Time.deltaTime;

		if(elapsedTime > 0.2f && revealedCount < rescuedCount){
			scoreTxt.fontSize = 80;
			elapsedTime = 0f;
			++revealedCount;
			// The int Range leaves out its upper bound, so any remaining slot may be picked.
			int index = Random.Range(0,availableSlots.Count);
			// Slot k is placed (k - 0.5) steps right of the point at 20% width, centring the
			// victim in its slot. Random.Range(0,2) is 0 or 1, so about half the victims are
			// turned 180 degrees.
			Instantiate(victimObject, Camera.main.ViewportToWorldPoint (new Vector3(0.2f, 0.5f, -Camera.main.transform.position.z)) + Vector3.right * victimStep * (availableSlots[index] - 0.5f),
				Quaternion.AngleAxis(Random.Range(0,2) * 180, Vector3.up));
			// Removing the used slot keeps two victims from sharing a position.
			availableSlots.RemoveAt(index);
			// revealedCount is a float, so the division keeps its fraction: the first of three
			// victims shows (int)(1 / 3f * 100) = 33%.
			scoreTxt.text = (int)(revealedCount / (victims.Length - 1) * 100f) + "%";
			GameManager.Instance.gameData.SoundData.VictimPop.ForceSetup (audio, revealedCount / (victims.Length - 1));
		}

		//display the ending message at the good moment
		if (!music.enabled) {
			if (revealedCount == victims.Length - 1) {
				title.text = "CONGRATULATIONS !";
				fireWork.Play();
				music.clip = GameManager.Instance.gameData.SoundData.VictimComplete;
				music.enabled = true;
			} else if (revealedCount == rescuedCount) {
				music.clip = GameManager.Instance.gameData.SoundData.VictimNotComplete;
				music.enabled = true;
			}
		}

		// Right after a reveal elapsedTime is 0, giving size 100, which shrinks linearly to 80 at
		// 0.1 seconds.
		scoreTxt.fontSize = 100 - (int)(20f * Mathf.Min (elapsedTime / 0.1f, 1f)) ;
	}

	void OnGUI (){
		if (loading != 0) return;

		// Centres the icon row in the camera's pixel rect; iconsYPos is a fraction of the camera
		// height.
		float iconAreaStartX = Camera.main.pixelRect.xMin + Camera.main.pixelWidth / 2f - iconAreaWidth / 2;
		float iconAreaStartY = Camera.main.pixelRect.yMin + iconsYPos * Camera.main.pixelHeight;
		
		Rect iconRect;
		GUI.BeginGroup(new Rect(iconAreaStartX, iconAreaStartY, iconAreaWidth, VictimeManager.IconSize));
		
		int rescued = 0;
		// rescued counts "y" entries seen so far, so the n-th rescued icon turns plain only after
		// n reveals. With "y_n_y_" and one reveal, the icons show plain, empty, empty.
		for(int i = 0; i < victims.Length - 1; ++i) {
			rescued += victims[i] == "y" ? 1 : 0;
			iconRect = new Rect(i * (VictimeManager.IconSize + VictimeManager.IconSpace), 0, VictimeManager.IconSize, VictimeManager.IconSize);
			GUI.Label(iconRect, victims[i] == "y" && rescued <= revealedCount ? plainIcon : emptyIcon);
		}
		GUI.EndGroup ();
		GameManager.Instance.gameData.scoreContent.text = string.Empty + PlayerPrefs.GetInt("StarCount");
		GUI.Box (new Rect (Camera.main.pixelRect.xMin, Camera.main.pixelRect.yMin, Camera.main.pixelWidth, 100),
		          GameManager.Instance.gameData.scoreContent, GameManager.Instance.gameData.scoreStyle);
	}

	void OnDrawGizmos(){
		// Outlines the main camera's viewport in green for 30 seconds, at the same depth the slots
		// are measured at.
		Debug.DrawLine (Camera.main.ViewportToWorldPoint (new Vector3(0f,0f,-Camera.main.transform.position.z)), Camera.main.ViewportToWorldPoint (new Vector3(0f,1f,-Camera.main.transform.position.z)), Color.green, 30f);
		Debug.DrawLine (Camera.main.ViewportToWorldPoint (new Vector3(0f,1f,-Camera.main.transform.position.z)), Camera.main.ViewportToWorldPoint (new Vector3(1f,1f,-Camera.main.transform.position.z)), Color.green, 30f);
		Debug.DrawLine (Camera.main.ViewportToWorldPoint (new Vector3(1f,1f,-Camera.main.transform.position.z)), Camera.main.ViewportToWorldPoint (new Vector3(1f,0f,-Camera.main.transform.position.z)), Color.green, 30f);
		Debug.DrawLine (Camera.main.ViewportToWorldPoint (new Vector3(1f,0f,-Camera.main.transform.position.z)), Camera.main.ViewportToWorldPoint (new Vector3(0f,0f,-Camera.main.transform.position.z)), Color.green, 30f);
		Gizmos.DrawIcon (transform.position, "ManagerIcon.png");
	}
}
