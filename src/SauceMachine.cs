/*
 * Fires a PaintBullet whose paint type depends on the button pressed, then adds part of the
 * player's velocity to it.
 */
using UnityEngine;

public class SauceMachine : Weapon
{
	public bool water;
	public bool stickyPaint;
	public bool bouncyPaint;

	public float projectileAnchor = 1.5f;

	public override GameObject Fire (Vector3 direction, string button)
	{
		// Paint
		PaintBullet.PaintType pType;
		// B and Y need their paint enabled, and X always fires water. Any other button returns
		// null and leaves the fire timer untouched.
		if (button == "B" && stickyPaint)
			pType = PaintBullet.PaintType.StickyPaint;
		else if (button == "Y"  && bouncyPaint)
			pType = PaintBullet.PaintType.BouncyPaint;
		else if (button == "X")
			pType = PaintBullet.PaintType.Water;
		else
			return null;
		PaintBullet bullet = Instantiate (projectile, PlayerController.Instance.GunObject.transform.position, projectile.transform.localRotation) as PaintBullet;
		bullet.BulletPaintType = pType;
		bullet.Launch (direction, projectileVelocity);
		// An axis of the player's velocity is added only above 0.5 and in the shot's direction,
		// scaled by speedAddFactor; moving right at 8 while firing right adds 4 at factor 0.5.
		bullet.AddVelocity (
			new Vector3 (
				Mathf.Abs (PlayerController.Instance.Velocity.x) > 0.5f && Mathf.Sign (PlayerController.Instance.Velocity.x) == Mathf.Sign (direction.x) ? PlayerController.Instance.Velocity.x : 0,
				Mathf.Abs (PlayerController.Instance.Velocity.y) > 0.5f && Mathf.Sign (PlayerController.Instance.Velocity.y) == Mathf.Sign (direction.y) ? PlayerController.Instance.Velocity.y : 0
		) * bullet.speedAddFactor);
		fireElapsedTime = 0;
		return bullet.gameObject;
	}
}
