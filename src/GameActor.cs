/*
 * Base for level objects that restore themselves on the game manager's reset: Start subscribes the
 * abstract Reset and OnDestroy unsubscribes it.
 */
using UnityEngine;

public abstract class GameActor : MonoBehaviour
{


	private bool _noReset;

	public bool NoReset { 
		get {
			return _noReset;
		}
		set {
			_noReset = value;
			OnSetNoReset ();
		}
	}

	public GameData GD { get { return GameManager.Instance.gameData; }}

	protected virtual void OnDestroy ()
	{
		GameManager.Instance.Reset -= Reset;
	}

	/// <summary>
	/// Overrides must call base.Start, or the actor never gets reset.
	/// </summary>
	protected virtual void Start ()
	{
			GameManager.Instance.Reset += Reset;
	}

	public virtual void OnGenericTriggerInit(){
	}
	public virtual void OnGenericTriggerEnter(){
	}

	public abstract void Reset ();

	protected virtual void OnSetNoReset ()
	{
	}
}
