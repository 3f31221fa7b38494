/*
 * Plays the title prompt animation, and on the first Start press switches to the keyboard or
 * gamepad pressed animation and a glitch hit, then loads nextScene once more than two seconds have
 * passed.
 */
using UnityEngine;

//====================================================================
// Title
//
// Manages the title screen. Waits for Start, then loads the next scene
//====================================================================
public class Title : MonoBehaviour
{
	public GameObject start;
	public GameObject content;
	public int nextScene;
	/// <summary>
	/// Latches the first press so held frames don't replay the animations; it is never cleared.
	/// </summary>
	bool pressed;
	float elapsedTime;
	public Animator glitch;
	
	void Start ()
	{
		Screen.showCursor = false;
		start.GetComponent<Animator>().Play("PressMe");
		
	}
	void Update () 
	{
		
		if (Input.GetButton("Start") && !pressed)
		{
			
			start.GetComponent<Animator>().Play(GamepadManager.Instance.GD.KeyboardMode ? "PressedEnter" : "Pressed");
			
			pressed = true;
			glitch.Play("GlitchHit");
		}
		
		if(pressed)
		{
			elapsedTime += Time.deltaTime;
			
			if(elapsedTime > 2)
			{
				content.SetActive(false);
				Application.LoadLevel(nextScene);
			}
		}
	}
	
	void OnDrawGizmos()
	{	
		Gizmos.DrawIcon(transform.position, "ManagerIcon.png", true);
	}
}
