/*
 * Holds shared game state as a singleton: tag, input, layer and size constants, static layer masks
 * built in Awake, and the paint overlays made for each painted collider. PaintSpot draws paint
 * into an overlay texture and a matching mask texture per object. PaintWaterRadius erases from
 * those same textures, and GetPaintType reads the masks back to find which paint lies under a
 * point. Water erasures are throttled: calls beyond the first in a frame are queued, and
 * LateUpdate drains one per frame. ResetGame restarts tweens, the player and music, destroys every
 * overlay and raises Reset. LateUpdate also handles pausing, the quit-to-menu key, mute and cheat
 * keys.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Holoville.HOTween;

/// <summary>
/// The game manager class is meant to store data and resuorces that are commonly accessed throughout all objects.
/// </summary>
public class GameManager : MonoBehaviour
{
	public delegate void OnReset();
	public delegate void OnPaintSpotAdded(Vector3 position, PaintBullet.PaintType paintType);

	/// <summary>
	/// Raised from ResetGame after the player, textures and music have been reset.
	/// </summary>
	public event OnReset Reset;
	/// <summary>
	/// Raised at the end of PaintSpot whenever the overlap query returned an array, whether or not
	/// any collider was actually painted.
	/// </summary>
	public event OnPaintSpotAdded PaintSpotAdded;

	/// <summary>
	/// Compared against Collider.tag. PaintSpot paints only colliders tagged Basic or Grid.
	/// </summary>
	public const string TAG_PLAYER = "Player";
	public const string TAG_NOPAINT = "NoPaint";
	public const string TAG_DEADLY = "Deadly";
	public const string TAG_ENEMY = "Enemy";
	public const string TAG_BASIC = "Basic";
	public const string TAG_GRID = "Grid";
	public const string TAG_WOOD = "Wood";
	public const string TAG_BOUNCY = "Bouncy";
	public const string TAG_STICKY = "Sticky";
	public const string TAG_PAINT_BULLET = "PaintBullet";
	public const string TAG_LASER = "Laser";
	public const string TAG_ART = "Art";

	/// <summary>
	/// Input manager button names read through Input.GetButtonDown. LateUpdate uses Start to pause
	/// and Y to leave while paused.
	/// </summary>
	public const string BUTTON_STICKY = "B";
	public const string BUTTON_A = "A";
	public const string BUTTON_X = "X";
	public const string BUTTON_Y = "Y";
	public const string BUTTON_RB = "RB";
	public const string BUTTON_LB = "LB";
	public const string BUTTON_BACK = "Back";
	public const string BUTTON_START = "Start";

	public const string LEFTJOY_AXIS_X = "LeftStick_Horizontal";
	public const string LEFTJOY_AXIS_Y = "LeftStick_Vertical";

	public const string RIGHTJOY_AXIS_X = "RightStick_Horizontal";
	public const string RIGHTJOY_AXIS_Y = "RightStick_Vertical";

	public const string AXIS_TRIGGERS = "Triggers";

	/// <summary>
	/// DPAD_X is read with GetAxisRaw in the checkpoint cheat, where 1 steps forward, -1 steps back
	/// and 0 re-arms the step.
	/// </summary>
	public const string DPAD_X = "DPad_Horizontal";
	public const string DPAD_Y = "DPad_Vertical";

	public const string KEYBOARD_LEFT = "KeyboardLeft";
	public const string KEYBOARD_RIGHT = "KeyboardRight";
	public const string KEYBOARD_UP = "KeyboardUp";
	public const string KEYBOARD_DOWN = "KeyboardDown";
	public const string KEYBOARD_SPRINT = "KeyboardSprint";

	public const float TileRevealSpeed = 15f;
	public const float TilePaintSpeed = 30f;

	/// <summary>
	/// These layer names are turned into the static bit masks in Awake.
	/// </summary>
	public const string LAYER_COLLISIONS = "Collision";
	public const string LAYER_TILE_COLLISIONS = "Tile_Collision";
	public const string LAYER_GRID_COLLISIONS = "GridCollision";
	public const string LAYER_TILE_GRID_COLLISIONS = "Tile_GridCollision";
	public const string LAYER_ENEMIES = "Enemies";
	public const string LAYER_PLAYER = "Player";
	public const string LAYER_CROSSABLE = "CrossableCols";
	public const string LAYER_MUCUS = "Mucus";
	public const string LAYER_GEYSER = "Geyser";
	public const string LAYER_AIM_ASSIST = "AimingAssist";
	public const string LAYER_ZONE = "Zone";
	public const string LAYER_VICTIM = "Victim";
	public const string LAYER_TARGETABLE = "Targetable";

	public const string SORTINGLAYER_FOREGROUND_PARTICLES = "ForegroundParticles";
	public const string SORTINGLAYER_FOREGROUND_PARTICLES2 = "ForegroundParticles2";
	/// <summary>
	/// 1/8 equals TILE_PIXEL_SIZE / TILESET_PIXEL_SIZE, which is 64/512.
	/// </summary>
	public const float TILE_SET_TEXSCALE = 1f/8f;
	public const int TILE_PIXEL_SIZE = 64;
	/// <summary>
	/// World units per pixel conversion: sprite pixel sizes are divided by 32 in the paint methods,
	/// and overlay sprites are created with 32 pixels per unit. A 64 px tile is 2 units, which is
	/// BLOC_SIZE.
	/// </summary>
	public const int PIXEL_TO_UNIT = 32;
	public const int TILE_PIXEL_COUNT = 2048;
	public const int TILESET_PIXEL_SIZE = 512;
	public const int BLOC_SIZE = 2;
	public const int HALF_BLOC_SIZE = 1;

	/// <summary>
	/// These stay 0 until Awake runs, so any query made earlier gets an empty mask.
	/// </summary>
	public static int LAYERMASK_COLLISIONS;
	public static int LAYERMASK_COLLISIONS_NO_GRID;
	public static int LAYERMASK_COLLISIONS_NO_CROSSABLE;
	public static int LAYERMASK_COLLISIONS_NO_CROSSABLE_NO_GRID;
	public static int LAYERMASK_ENEMIES;
	public static int LAYERMASK_PLAYER_AND_REV_COL;
	public static int LAYERMASK_MUCUS;
	public static int LAYERMASK_AIM_ASSIST;

	/// <summary>
	/// Current cheat checkpoint. It wraps inside 0..checkPoints.Length-1.
	/// </summary>
	private int checkpointIndex = 0;
	private bool paused = false;
	/// <summary>
	/// Debounce so that one D-pad press moves exactly one checkpoint. It is set again only once the
	/// axis reads 0.
	/// </summary>
	private bool canGotoCheckpoint = true;

	/// <summary>
	/// Height and Width come from this object's collider bounds and are only used to draw the gizmo
	/// outline.
	/// </summary>
	public float Height {
		get { return collider.bounds.size.y; }
	}

	public float Width {
		get { return collider.bounds.size.x; }
	}

	/// <summary>
	/// The setter forces Time.timeScale to 0 or 1, so any other time scale is overwritten when
	/// pausing or unpausing.
	/// </summary>
	public bool Paused {
		get {
			return paused;
		}
		set {
			paused = value;
			Time.timeScale = paused ? 0 : 1;
		}
	}

	// The game data object that must be accessed by everyone
	public GameData gameData;

	// The singleton.
	public static GameManager Instance;

	// The grid dimensions.
	public int gridHeight;
	public int gridWidth;

	// Manager classes
	private GameGUI _gameGUI;

	/// <summary>
	/// Cached in Awake, so it is null before then.
	/// </summary>
	public GameGUI GameGUI {
		get { return _gameGUI; }
	}

	private MusicManager _music;

	/// <summary>
	/// Duration of the GUI fade used by ResetGame. The fade at scene start uses
	/// GameGUI.startFadeDuration instead.
	/// </summary>
	public float FadeInDuration {
		get { return fadeInDuration; }
		set { fadeInDuration = value; }
	}

	public MusicManager Music {
		get { return _music; }
	}

	/// <summary>
	/// Key is the painted collider's game object. The Overlay holds the child sprite object showing
	/// the paint and a mask texture of the same pixel size, whose colours encode the paint type.
	/// </summary>
	private Dictionary<GameObject, Overlay> overlays;
	/// <summary>
	/// Water impact positions held back by PaintWaterRadius while canPaintWaterRadius is false.
	/// LateUpdate paints one per frame.
	/// </summary>
	private Queue<Vector3> waterImpacts;

	/// <summary>
	/// Destinations for the checkpoint cheat. With an empty array that cheat is skipped.
	/// </summary>
	public Checkpoint[] checkPoints;

	private float fadeInDuration = 0.3f;


	/// <summary>
	/// Cleared after every water erase and set again in LateUpdate only when the queue is empty.
	/// This way the first enqueue call in a frame paints at once, and later ones keep their order
	/// through the queue.
	/// </summary>
	private bool canPaintWaterRadius = true;

	public void ResetGame()
	{
		ResetTweens();

		PlayerController.Instance.Reset();

		// Destroys every overlay, so all surfaces return to unpainted and GetPaintType finds no
		// paint afterwards.
		ResetTextures();

		Music.Reset();
		Music.PitchFadeIn(1f);

		Mucus.Prio = 0;

		Reset();

		this.GameGUI.FadeIn(FadeInDuration);

		this.GetComponent<VictimeManager>().ShowVictimIcons();

		// Drops impacts queued before the reset, so they are not erased onto fresh surfaces, and
		// allows the next water call to paint at once.
		waterImpacts.Clear();
		canPaintWaterRadius = true;
	}

	private void ResetTextures()
	{
		Resources.UnloadUnusedAssets();

		// Both the overlay child object and the Overlay ScriptableObject made with CreateInstance
		// in PaintSpot are destroyed, then the map is emptied.
		foreach (KeyValuePair<GameObject, Overlay> kp in overlays)
		{
			GameObject.Destroy(kp.Value.overlayObject);
			GameObject.Destroy(kp.Value);
		}
		overlays.Clear();
	}

	private void ResetTweens()
	{
		// Restarts all tweens known to HOTween from their start.
		HOTween.Restart();
	}

	private void Awake()
	{
		// The singleton is set before anything else, so other objects' Start methods can reach it.
		Instance = this;

		// The masks nest: the base mask is Collision|Tile_Collision. NO_GRID adds the crossable
		// layer, NO_CROSSABLE adds both grid layers, and COLLISIONS holds all five. If Collision
		// were layer 8 and Tile_Collision layer 9, the base would be 256|512 = 768. A name missing
		// from the project gives NameToLayer -1, and 1 << -1 sets bit 31.
		LAYERMASK_COLLISIONS_NO_CROSSABLE_NO_GRID = 1 << LayerMask.NameToLayer(LAYER_COLLISIONS) | 1 << LayerMask.NameToLayer(LAYER_TILE_COLLISIONS);
		LAYERMASK_COLLISIONS_NO_GRID = LAYERMASK_COLLISIONS_NO_CROSSABLE_NO_GRID | 1 << LayerMask.NameToLayer(LAYER_CROSSABLE);
		LAYERMASK_COLLISIONS_NO_CROSSABLE = LAYERMASK_COLLISIONS_NO_CROSSABLE_NO_GRID | 1 << LayerMask.NameToLayer(LAYER_GRID_COLLISIONS) | 1 << LayerMask.NameToLayer(LAYER_TILE_GRID_COLLISIONS);
		LAYERMASK_COLLISIONS = LAYERMASK_COLLISIONS_NO_CROSSABLE | 1 << LayerMask.NameToLayer(LAYER_CROSSABLE);

		LAYERMASK_ENEMIES = 1 << LayerMask.NameToLayer(LAYER_ENEMIES);
		LAYERMASK_MUCUS = 1 << LayerMask.NameToLayer(LAYER_MUCUS);
		// The player layer plus every collision layer.
		LAYERMASK_PLAYER_AND_REV_COL = (1 << LayerMask.NameToLayer(LAYER_PLAYER)) | LAYERMASK_COLLISIONS;
		// Aim assist hits aim-assist, geyser and targetable objects as well as mucus.
		LAYERMASK_AIM_ASSIST = 1 << LayerMask.NameToLayer(LAYER_AIM_ASSIST) | 1 << LayerMask.NameToLayer(LAYER_GEYSER) | 1 << LayerMask.NameToLayer(LAYER_TARGETABLE) | LAYERMASK_MUCUS;


		_gameGUI = GetComponent<GameGUI>();
		this.GameGUI.FadeIn(GetComponent<GameGUI>().startFadeDuration);
		_music = GetComponent<MusicManager>();
		
		// Created here only, so ResetGame and the paint methods depend on Awake having run.
		overlays = new Dictionary<GameObject, Overlay>();
		waterImpacts = new Queue<Vector3>();
	}

	/// <summary>
	/// Runs in order: pause toggle, quit while paused, checkpoint cheat, mute, other cheats, then
	/// one queued water impact.
	/// </summary>
	private void LateUpdate()
	{
		// Pausing.
		if (Input.GetButtonDown(BUTTON_START))
		{
			// LateUpdate still runs at timeScale 0, so Start can also unpause.
			Paused = !Paused;

			if (Paused)
				Music.GlobalFadeOut(0.5f, 0.1f);
			else
				Music.GlobalFadeIn(0.5f);
		}

		if (Paused)
		{
			if (Input.GetButtonDown(BUTTON_Y) || Input.GetKeyDown(KeyCode.Escape))
			{
				// Saves the current build index as a string, for example "3", under PrevLevel
				// before leaving.
				PlayerPrefs.SetString("PrevLevel", "" + Application.loadedLevel);
				GoToSelectionMenu();
				// Returning skips the rest of this frame, including the water queue.
				return;
			}
		}

		// Cheats
		if (gameData.Cheats && checkPoints.Length > 0)
		{
			// Checkpoint DPad input
			if (canGotoCheckpoint)
			{
				// Stepping forward wraps: with 3 checkpoints, index 2 becomes 3, which equals
				// Length and resets to 0. The keypad keys do the same; with the D-pad at rest the
				// axis reads 0, so the debounce re-arms on the next frame.
				if (Input.GetAxisRaw(DPAD_X) == 1 || Input.GetKeyDown(KeyCode.KeypadPlus))
				{
					checkpointIndex++;
					if (checkpointIndex == checkPoints.Length) { checkpointIndex = 0; }

					canGotoCheckpoint = false;
					// Every checkpoint gets EnablePlayer set and its FlickingGUIMessage timers
					// reset, if it has one, before the player is moved.
					foreach(Checkpoint cp in checkPoints)
					{
						cp.EnablePlayer = true;
						if(cp.GetComponent<FlickingGUIMessage>())
						{
							cp.GetComponent<FlickingGUIMessage>().ResetTimers();
						}
					}
					PlayerController.Instance.transform.position = checkPoints[checkpointIndex].PlayerPosition;
					// Snaps the camera onto the moved player instead of letting it travel there.
					PlayerCamera.Instance.InstantFocusTarget();
				}
				else
				{
					if (Input.GetAxisRaw(DPAD_X) == -1 || Input.GetKeyDown(KeyCode.KeypadMinus))
					{
						checkpointIndex--;
						// Stepping back from 0 gives -1, which wraps to the last checkpoint.
						if (checkpointIndex == -1) { checkpointIndex = checkPoints.Length-1; }

						canGotoCheckpoint = false;

						foreach(Checkpoint cp in checkPoints)
						{
							cp.EnablePlayer = true;
							if(cp.GetComponent<FlickingGUIMessage>())
							{
								cp.GetComponent<FlickingGUIMessage>().ResetTimers();
							}
						}
						PlayerController.Instance.transform.position = checkPoints[checkpointIndex].PlayerPosition;
						PlayerCamera.Instance.InstantFocusTarget();
					}
				}
			}
			else
			{
				if (Input.GetAxisRaw(DPAD_X) == 0)
				{
					canGotoCheckpoint = true;
				}
			}
		}

		// Prevent me from being deaf
		if (Input.GetKeyDown(KeyCode.M))
		{
			// Works in every state, paused or not, cheats or not.
			MusicManager.ToggleMute();
		}

		// More Cheats
		if (gameData.Cheats)
		{
			if (Input.GetKeyDown(KeyCode.C))
			{
				// Moves the player to the centre of the first Exit's collider bounds. Nothing
				// happens if no Exit exists.
				Exit goal = FindObjectOfType(typeof(Exit)) as Exit;
				if (goal)
				{
					PlayerController.Instance.transform.position = goal.collider.bounds.center;
				}
			}

			// Holding V with keypad 8 marks every victim rescued. Keypad 2 clears both Rescued and
			// AlreadySaved.
			if (Input.GetKey(KeyCode.V))
			{
				if (Input.GetKeyDown(KeyCode.Keypad8))
				{
					foreach (Victim v in this.GetComponent<VictimeManager>().victims)
					{
						v.Rescued = true;
					}
				}
				else
				{
					if (Input.GetKeyDown(KeyCode.Keypad2))
					{
						foreach (Victim v in this.GetComponent<VictimeManager>().victims)
						{
							v.Rescued = false;
							v.AlreadySaved = false;
						}
					}
				}
			}
		}

		// Water impacts management
		if (waterImpacts.Count != 0)
		{
			// Painting with enqueue false never re-queues, and it clears the flag again, so the
			// flag stays closed until the queue is empty.
			PaintWaterRadius(waterImpacts.Dequeue(), false);
		}
		else { canPaintWaterRadius = true; }
	}

	public void GoToSelectionMenu()
	{
		// Unpausing first restores timeScale 1 before build index 2 is loaded.
		Paused = false;
		Application.LoadLevel(2);
	}

	private void OnDrawGizmos()
	{
		// Outlines a Width by Height green rectangle from the world origin. Each line lasts 1
		// second and is depth tested.
		Debug.DrawLine(Vector3.zero, Vector3.up * Height, Color.green, 1f, true);
		Debug.DrawLine(Vector3.up * Height, new Vector3(Width, Height, 0), Color.green, 1f, true);
		Debug.DrawLine(new Vector3(Width, Height, 0), new Vector3(Width, 0, 0), Color.green, 1f, true);
		Debug.DrawLine(new Vector3(Width, 0, 0), Vector3.zero, Color.green, 1f, true);

		Gizmos.DrawIcon(transform.position, "ManagerIcon.png", true);
	}

	/*====================================================================================
		This method paints a paint drop onto whatever surface it may overlap.
		If the paint drop falls on a basic surface, the overlay will not be erased.
		The overlay can be erased by overlaping another drop painted onto the surface.
	=====================================================================================*/
	public void PaintSpot(Vector3 contactPos, PaintBullet.PaintType paintType)
	{
		// The mask texture's pixels are what GetPaintType and PaintWaterRadius later compare to
		// GetPaintMaskColor.
		Texture2D tex= gameData.GetPaintTexture(paintType);
		Texture2D mask = gameData.GetPaintMaskTexture(paintType);

		// The search radius is half the paint texture width in world units: a 100 px texture
		// gives 100/2/32 = 1.5625.
		Collider[] overlaps = Physics.OverlapSphere(contactPos, (float)tex.width / 2 / PIXEL_TO_UNIT, LAYERMASK_COLLISIONS);

		if (overlaps != null)
		{
			Color blankColor = new Color(1f, 1f, 1f, 0f);

			foreach (Collider obj in overlaps)
			{
				// Only Basic and Grid colliders take paint. Every other overlapped collider is
				// ignored.
				if (obj.tag == TAG_BASIC || obj.tag == TAG_GRID)
				{
					//Get the potential paint locations
					SpriteRenderer currentSprRend = obj.GetComponent<SpriteRenderer>();
					// The sprite size in pixels turns into world size by dividing by 32: a 64x64
					// sprite spans 2x2 units.
					int objW = (int)currentSprRend.sprite.rect.width;
					int objH = (int)currentSprRend.sprite.rect.height;
					float objWU = objW / (float)PIXEL_TO_UNIT;
					float objHU = objH / (float)PIXEL_TO_UNIT;

					// Bottom-left corner in world space, taking the object position as the
					// sprite's centre.
					Vector3 objPos = obj.transform.position - new Vector3(objWU / 2f, objHU / 2f, 0f);

					// The area that will be painted. The Bottom-left coordinates of the paint rect.
					int x0 = (int)((contactPos.x - objPos.x) / objWU * objW) - tex.width / 2;
					int y0 = (int)((contactPos.y - objPos.y) / objHU * objH) - tex.height / 2;
					// the paint rect width and height
					int paintWidth = tex.width;
					int paintHeight = tex.height;

					// Get the paintable area overlap coordinates.
					int overlapX0 = Mathf.Max(0, x0);
					int overlapY0 = Mathf.Max(0, y0);
					int overlapWidth = Mathf.Min(objW, x0 + paintWidth) - overlapX0;
					int overlapHeight = Mathf.Min(objH, y0 + paintHeight) - overlapY0;

					// True only when both overlap sizes are positive. A drop wholly outside the
					// sprite is skipped.
					if(overlapX0 < (overlapX0 + overlapWidth) && overlapY0 < (overlapY0 + overlapHeight))
					{
						// The source offset is 0 unless the drop was clipped on the left or
						// bottom. In that case reading starts -x0 pixels in, for example 10 for x0
						// = -10.
						Color[] paintArea = tex.GetPixels(overlapX0 > 0 ? 0 : -x0,
															overlapY0 > 0 ? 0 : -y0,
															overlapWidth, overlapHeight);
						Color[] maskPaintArea = mask.GetPixels(	overlapX0 > 0 ? 0 : -x0,
																overlapY0 > 0 ? 0 : -y0,
																overlapWidth, overlapHeight);

						Color[] collisionPixels = null;

						// If the collision has transparency, we get those pixels
						if (currentSprRend.sprite.texture.format == TextureFormat.DXT5)
						{
							collisionPixels = currentSprRend.sprite.texture.GetPixels(overlapX0 + (int)currentSprRend.sprite.textureRect.x,
																						overlapY0 + (int)currentSprRend.sprite.textureRect.y,
																						overlapWidth, overlapHeight);
						}

						Texture2D currentOverlayTexture;
						Texture2D currentMaskTexture;

						// Check if this overlay was already applied to the current object
						if (!overlays.ContainsKey(obj.gameObject))
						{
							// Instantiate the overlay.
							GameObject overlayObject = GameObject.Instantiate(gameData.PrefabOverlay) as GameObject;

							// Create two new texture same size as the collider and fill it with transparent colors
							currentOverlayTexture = GameObject.Instantiate(overlayObject.GetComponent<SpriteRenderer>().sprite.texture) as Texture2D;
							currentOverlayTexture.Resize(objW, objH);
							currentMaskTexture = new Texture2D(objW, objH);

							int pixelCount = objW * objH;
							Color32[] pixels = new Color32[pixelCount];
							for (int i = 0; i < pixelCount; i++)
							{
								pixels[i] = blankColor;
							}
							currentOverlayTexture.SetPixels32(pixels);
							currentMaskTexture.SetPixels32(pixels);

							// Apply it to the overlay
							overlayObject.transform.position = new Vector3(obj.transform.position.x, obj.transform.position.y, 0f);
							// Parenting makes the overlay follow the object. Its z is set to 0.
							overlayObject.transform.parent = obj.transform;
							// A centred pivot and 32 pixels per unit make the overlay sprite cover
							// exactly the object's sprite.
							overlayObject.GetComponent<SpriteRenderer>().sprite = Sprite.Create(currentOverlayTexture,
																								new Rect(0, 0, objW, objH), Vector2.one * 0.5f, PIXEL_TO_UNIT);

							// And add it to our overlays data.
							Overlay newOverlay = ScriptableObject.CreateInstance<Overlay>();
							newOverlay.overlayObject = overlayObject;
							newOverlay.maskTexture = currentMaskTexture;
							overlays.Add(obj.gameObject, newOverlay);

							// If we are painting on something with a texture, we make the paint not be visible where the texture is transparent
							if(collisionPixels != null)
							{
								// Where the object's own pixel has alpha below 0.1, both paint and
								// mask are cleared, so paint does not show on its transparent
								// parts.
								for(int i = 0; i < collisionPixels.Length; i++)
								{
									if(collisionPixels[i].a < 0.1f)
									{
										paintArea[i] = blankColor;
										maskPaintArea[i] = blankColor;
									}
								}
							}
						}
						else
						{
							// Existing pixels are read back so the new drop only replaces them
							// where its own pixels are not fully transparent.
							currentOverlayTexture = overlays[obj.gameObject].overlayObject.GetComponent<SpriteRenderer>().sprite.texture;
							currentMaskTexture = overlays[obj.gameObject].maskTexture;

							Color[] currentPaint = currentOverlayTexture.GetPixels(overlapX0, overlapY0, overlapWidth, overlapHeight);
							Color[] currentMask = currentMaskTexture.GetPixels(overlapX0, overlapY0, overlapWidth, overlapHeight);

							if(collisionPixels != null)
							{
								// Here paint is cleared over transparent object pixels, but the
								// mask is merged the same way whatever the object's alpha.
								for(int i = 0; i < paintArea.Length; i++)
								{
									if(collisionPixels[i].a > 0.1f)
									{
										if(paintArea[i].a == 0f)
										{
											paintArea[i] = currentPaint[i];
										}
									}
									else
									{
										paintArea[i] = blankColor;
									}

									if(maskPaintArea[i].a == 0f)
									{
										maskPaintArea[i] = currentMask[i];
									}
								}
							}
							else // Just keeps the paint pixels that were already applied
							{
								for(int i = 0; i < paintArea.Length; i++)
								{
									if(paintArea[i].a == 0f)
									{
										paintArea[i] = currentPaint[i];
									}
									if(maskPaintArea[i].a == 0f)
									{
										maskPaintArea[i] = currentMask[i];
									}
								}
							}
						}

						// Writes the merged region back. Apply uploads it, so the change shows on
						// screen and later GetPixels calls see it.
						currentOverlayTexture.SetPixels(overlapX0, overlapY0, overlapWidth, overlapHeight, paintArea);
						currentMaskTexture.SetPixels(overlapX0, overlapY0, overlapWidth, overlapHeight, maskPaintArea);

						currentOverlayTexture.Apply();
						currentMaskTexture.Apply();
					}
				}
			}

			if (PaintSpotAdded != null)
				PaintSpotAdded(contactPos, paintType);
		}
	}

	public void PaintWaterRadius(Vector3 contactPos, bool enqueue)
	{
		// Callers pass true; LateUpdate passes false so queued impacts are painted directly.
		if (enqueue && !canPaintWaterRadius)
		{
			waterImpacts.Enqueue(contactPos);
			return;
		}

		Texture2D waterMask = gameData.WaterMask;

		// The radius is computed in integers before the cast: a 100 px mask gives 100/2 = 50, then
		// 50/32 = 1, so a radius of 1.
		Collider[] overlaps = Physics.OverlapSphere(contactPos, (float)(waterMask.width / 2 / PIXEL_TO_UNIT), LAYERMASK_COLLISIONS);

		if (overlaps != null)
		{
			Color blankColor = new Color(1f, 1f, 1f, 0f);
			float removedPaintCount = 0;

			// Erasing pixels whose mask holds these two colours counts toward spawning a
			// collectable.
			Color antiWaterMaskColor = gameData.GetPaintMaskColor(PaintBullet.PaintType.AntiWater);
			Color bloodMaskColor = gameData.GetPaintMaskColor(PaintBullet.PaintType.Blood);

			foreach (Collider obj in overlaps)
			{
				// We check if it has an overlay
				if (overlays.ContainsKey(obj.gameObject))
				{
					//Get the potential paint locations
					SpriteRenderer currentSprRend = obj.GetComponent<SpriteRenderer>();
					int objW = (int)currentSprRend.sprite.rect.width;
					int objH = (int)currentSprRend.sprite.rect.height;
					float objWU = objW / (float)PIXEL_TO_UNIT;
					float objHU = objH / (float)PIXEL_TO_UNIT;

					Vector3 objPos = obj.transform.position - new Vector3(objWU / 2f, objHU / 2f, 0f);

					// The area that will be painted. The Bottom-left coordinates of the paint rect.
					int x0 = (int)((contactPos.x - objPos.x) / objWU * objW) - waterMask.width / 2;
					int y0 = (int)((contactPos.y - objPos.y) / objHU * objH) - waterMask.height / 2;
					// the paint rect width and height
					int paintWidth = waterMask.width;
					int paintHeight = waterMask.height;

					// Get the paintable area overlap coordinates.
					int overlapX0 = Mathf.Max(0, x0);
					int overlapY0 = Mathf.Max(0, y0);
					int overlapWidth = Mathf.Min(objW, x0 + paintWidth) - overlapX0;
					int overlapHeight = Mathf.Min(objH, y0 + paintHeight) - overlapY0;

					if(overlapX0 < (overlapX0 + overlapWidth) && overlapY0 < (overlapY0 + overlapHeight))
					{
						Color[] waterPaintArea = waterMask.GetPixels(overlapX0 > 0 ? 0 : -x0,
																		overlapY0 > 0 ? 0 : -y0,
																		overlapWidth, overlapHeight);

						Texture2D currentTex = overlays[obj.gameObject].overlayObject.GetComponent<SpriteRenderer>().sprite.texture;
						Texture2D currentMaskTex = overlays[obj.gameObject].maskTexture;

						Color[] currentPaint = currentTex.GetPixels(overlapX0, overlapY0, overlapWidth, overlapHeight);
						Color[] currentMask = currentMaskTex.GetPixels(overlapX0, overlapY0, overlapWidth, overlapHeight);

						// Pixels where the water mask equals Color.black erase both paint and
						// mask. Other mask pixels leave the surface as it was.
						for(int i = 0; i < waterPaintArea.Length; i++)
						{
							// If the water is outside blocks' boundaries, we don't paint it
							if(waterPaintArea[i] == Color.black)
							{
								currentPaint[i] = blankColor;
								if (currentMask[i] == antiWaterMaskColor || currentMask[i] == bloodMaskColor)
								{
									// The count adds up across every overlapped object for this
									// one impact.
									removedPaintCount++;
								}
								currentMask[i] = blankColor;
							}
						}

						currentTex.SetPixels(overlapX0, overlapY0, overlapWidth, overlapHeight, currentPaint);
						currentMaskTex.SetPixels(overlapX0, overlapY0, overlapWidth, overlapHeight, currentMask);

						currentTex.Apply();
						currentMaskTex.Apply();
					}
				}
			}

			// With a threshold of 200, erasing 150 matching pixels on one block and 80 on another
			// gives 230 and spawns the collectable at the contact point.
			if(removedPaintCount > gameData.AntiwaterPixelCount)
			{
				GameObject.Instantiate(gameData.PrefabCollectabe, contactPos, Quaternion.identity);
			}


			// Set after every run, queued or not, so further enqueue calls this frame go to the
			// queue.
			canPaintWaterRadius = false;
		}
	}

	public bool IsOnScreen(Vector3 position)
	{
		// Uses the main camera's viewport and accepts x and y inside 0..1 inclusive. Depth is not
		// checked.
		Vector3 pos = Camera.main.WorldToViewportPoint(position);
		return pos.x >= 0f && pos.x <= 1f && pos.y >= 0f && pos.y <= 1f;
	}

	/// Returns wether the specified Sphere is on screen
	public bool IsSphereOnScreen(Vector3 position, float radius)
	{
		// Uses PlayerCamera's camera rather than Camera.main.
		Vector2 pos = PlayerCamera.Instance.camera.WorldToViewportPoint(position);
		// The radius is converted to viewport units by projecting the origin and a point radius
		// units along x. If that distance is 0.05, x is accepted from -0.05 to 1.05.
		float radOffset = Vector2.Distance(
							PlayerCamera.Instance.camera.WorldToViewportPoint(Vector3.zero),
							PlayerCamera.Instance.camera.WorldToViewportPoint(Vector3.right * radius));
		return pos.x >= -radOffset && pos.x <= 1f + radOffset && pos.y >= -radOffset && pos.y <= 1f + radOffset;
	}

	// DEPRECATED : use Collidable's method instead
	public static bool IsAimingAssisted(GameObject obj)
	{
		// An object counts when its own enabled collider sits on the AimingAssist or Targetable
		// layer. A disabled or missing collider falls through to the children.
		if (obj.collider && obj.collider.enabled)
		{
			if (obj.gameObject.layer == LayerMask.NameToLayer(LAYER_AIM_ASSIST) ||
				obj.gameObject.layer == LayerMask.NameToLayer(LAYER_TARGETABLE))
			{
				return true;
			}
		}
		// GetComponentsInChildren also returns the object's own collider, which the check below
		// skips. Each other collider's object is then tested the same way, recursively.
		Collider[] cs = obj.GetComponentsInChildren<Collider>();
		foreach (Collider c in cs)
		{
			if (!obj.collider || c != obj.collider)
			{
				if (IsAimingAssisted(c.gameObject)) { return true; }
			}
		}
		return false;
	}

	// DEPRECATED : still used by water
	public PaintBullet.PaintType GetPaintType(Vector3 posToCheck, float rectWidth, float rectHeight)
	{
		// The search radius is the rectangle's diagonal in world units, but never less than 3.
		Collider[] overlaps = Physics.OverlapSphere(posToCheck, Mathf.Max((new Vector2(rectWidth, rectHeight)).magnitude, 3), LAYERMASK_COLLISIONS);

		int bouncyPixelCount = 0;
		int stickyPixelCount = 0;
		int waterPixelCount = 0;
		int bloodPixelCount = 0;

		if (overlaps != null)
		{
			Texture2D maskTexture = null;
			Color[] paintArea;

			// The rectangle is converted to pixels: 1x1 units becomes 32x32, that is 1024 pixels
			// per overlapped collider.
			int paintRectWidth = (int)(rectWidth*PIXEL_TO_UNIT);
			int paintRectHeight = (int)(rectHeight*PIXEL_TO_UNIT);

			foreach (Collider col in overlaps)
			{
				if (overlays.ContainsKey(col.gameObject))
				{
					maskTexture = overlays[col.gameObject].maskTexture;

					//Get the potential paint locations
					float objWU = maskTexture.width / (float)PIXEL_TO_UNIT;
					float objHU = maskTexture.height / (float)PIXEL_TO_UNIT;
					Vector3 objPos = col.transform.position - new Vector3(objWU / 2f, objHU / 2f, 0f);

					// The area that will be painted. The Bottom-left coordinates of the paint rect.
					int x0 = (int)((posToCheck.x - objPos.x) / objWU * maskTexture.width) - paintRectWidth / 2;
					int y0 = (int)((posToCheck.y - objPos.y) / objHU * maskTexture.height) - paintRectHeight / 2;

					// Get the paintable area overlap coordinates.
					int overlapX0 = Mathf.Max(0, x0);
					int overlapY0 = Mathf.Max(0, y0);
					int overlapWidth = Mathf.Min(maskTexture.width, x0 + paintRectWidth) - overlapX0;
					int overlapHeight = Mathf.Min(maskTexture.height, y0 + paintRectHeight) - overlapY0;

					if(overlapX0 < (overlapX0 + overlapWidth) && overlapY0 < (overlapY0 + overlapHeight))
					{
						paintArea = maskTexture.GetPixels(overlapX0, overlapY0,
															overlapWidth, overlapHeight);

						// Counts carry over across colliders. Bouncy, sticky and anti-water return
						// as soon as their count exceeds DetectionMinPxelCount, in scan order.
						// Blood is judged only after every pixel has been scanned, so any of the
						// other three crossing the threshold wins over it.
						foreach (Color c in paintArea)
						{
							if (c == gameData.GetPaintMaskColor(PaintBullet.PaintType.BouncyPaint))
							{
								bouncyPixelCount++;
								if (bouncyPixelCount > gameData.DetectionMinPxelCount)
								{
									return PaintBullet.PaintType.BouncyPaint;
								}
							}
							else
							{
								if (c == gameData.GetPaintMaskColor(PaintBullet.PaintType.StickyPaint))
								{
									stickyPixelCount++;
									if (stickyPixelCount > gameData.DetectionMinPxelCount)
									{
										return PaintBullet.PaintType.StickyPaint;
									}
								}
								else
								{
									if (c == gameData.GetPaintMaskColor(PaintBullet.PaintType.AntiWater))
									{
										waterPixelCount++;
										if (waterPixelCount > gameData.DetectionMinPxelCount)
										{
											return PaintBullet.PaintType.AntiWater;
										}
									}
									else
									{
										if (c == gameData.GetPaintMaskColor(PaintBullet.PaintType.Blood))
										{
											bloodPixelCount++;
										}
									}
								}
							}
						}
					}
				}
			}
		}

		// When nothing passes the threshold, or there are no overlaps or overlays, None is
		// returned.
		return bloodPixelCount > gameData.DetectionMinPxelCount ? PaintBullet.PaintType.Blood : PaintBullet.PaintType.None;
	}

	/// <summary>
	/// Each drop gets a random angle around the back axis applied to up, giving a direction in the
	/// XY plane. It gets a speed between minSpeed and maxSpeed, gravity, and a 0.5 NoTriggerDelay.
	/// A dropCount of 0 or less spawns nothing.
	/// </summary>
	public void CreatePaintExplosion(int dropCount, float minSpeed, float maxSpeed, PaintBullet.PaintType paintType, GameObject source, Vector3 position)
	{
		//Create a bunch of random bullet going in every possible directions
		Vector3 dir;
		for (int i = 0; i < dropCount; i++)
		{
			dir = Quaternion.AngleAxis(UnityEngine.Random.Range(0f, 360f), Vector3.back) * Vector3.up;
			PaintBullet clone = ((GameObject)Instantiate(gameData.PrefabPaintBullet, position, Quaternion.identity)).GetComponent<PaintBullet>();
			clone.BulletPaintType = paintType;
			clone.Sender = source;

			clone.useGravity = true;
			clone.NoTriggerDelay = 0.5f;
			clone.Launch(dir, UnityEngine.Random.Range(minSpeed, maxSpeed));
		}
	}

	/// <summary>
	/// Returns null for an object that was never painted or whose overlay was removed.
	/// </summary>
	public Overlay GetOverlay(GameObject obj)
	{
		if (overlays.ContainsKey(obj))
			return overlays[obj];
		return null;
	}

	/// <summary>
	/// Same teardown as ResetTextures, for one object. Nothing happens if it has no overlay.
	/// </summary>
	public void RemoveAttachedOverlay(GameObject obj)
	{
		if (overlays.ContainsKey(obj))
		{
			GameObject.Destroy(overlays[obj].overlayObject);
			GameObject.Destroy(overlays[obj]);
			overlays.Remove(obj);
		}
	}

	// DEPRECATED : use LayerMask directly
	public static bool Crossable(Collider c)
	{
		return c.gameObject.layer == LayerMask.NameToLayer(LAYER_CROSSABLE);
	}
}
