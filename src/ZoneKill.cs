/*
 * Kill zone that, on start, adds a border piece to each side of its collider with no collision
 * geometry just beyond it. It also starts its tween at a random time so that nearby zones animate
 * out of step.
 */
using System;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;

/// <summary>
/// Represent a zone where the player will die if he stay to long
/// </summary>
public class ZoneKill : GameActor {
	
	public override void Reset() {

		// Change randomly the animation timing
		Tweener tween = GetComponent<HOTweenComponent>().generatedTweeners[0];
		// Reset only jumps the first tween to a random time between 0 and one loop's duration, and
		// does not call play as Start does.
		tween.GoTo(UnityEngine.Random.Range(0, tween.duration));
	}
	
	protected override void Start () {
		base.Start ();
		
		// Each probe runs from the centre for the half-extent plus 0.5, so with extents.x of 1 the
		// ray is 1.5 long. On a miss, a border is placed at that face's midpoint, turned -90, 90,
		// 0 or 180 degrees about z for right, left, top or bottom, and parented to this zone.
		if(!Physics.Raycast(transform.position, Vector3.right, collider.bounds.extents.x+0.5f, GameManager.LAYERMASK_COLLISIONS))
			((GameObject)Instantiate(GameManager.Instance.gameData.PrefabKillTileBorder, new Vector3(collider.bounds.max.x, collider.bounds.min.y+collider.bounds.extents.y, 0), Quaternion.AngleAxis(-90, Vector3.forward))).transform.parent = transform;
		
		if ( !Physics.Raycast (transform.position, Vector3.left, collider.bounds.extents.x+0.5f, GameManager.LAYERMASK_COLLISIONS))
			( (GameObject)Instantiate (GameManager.Instance.gameData.PrefabKillTileBorder, new Vector3(collider.bounds.min.x,collider.bounds.min.y+collider.bounds.extents.y,0), Quaternion.AngleAxis(90, Vector3.forward))).transform.parent = transform;
		
		if ( !Physics.Raycast (transform.position, Vector3.up, collider.bounds.extents.y+0.5f, GameManager.LAYERMASK_COLLISIONS))
			( (GameObject)Instantiate (GameManager.Instance.gameData.PrefabKillTileBorder,  new Vector3(collider.bounds.min.x+collider.bounds.extents.x,collider.bounds.max.y,0), Quaternion.identity)).transform.parent = transform;
			
		if ( !Physics.Raycast (transform.position, Vector3.down, collider.bounds.extents.y+0.5f, GameManager.LAYERMASK_COLLISIONS))
			( (GameObject)Instantiate (GameManager.Instance.gameData.PrefabKillTileBorder,  new Vector3(collider.bounds.min.x+collider.bounds.extents.x,collider.bounds.min.y,0), Quaternion.AngleAxis(180, Vector3.forward))).transform.parent = transform;
			
		// Change randomly the animation timing
		Tweener tween = GetComponent<HOTweenComponent>().generatedTweeners[0];
		tween.GoToAndPlay(UnityEngine.Random.Range(0, tween.duration));
	}

}
