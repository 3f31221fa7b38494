using UnityEngine;

public class TriggerNewPower : Checkpoint {

	public PaintPower power;

	public enum PaintPower {Water, Sticky, Bouncy}

	/// <summary>
	/// Checkpoint behavior runs first, then the chest grants its power, only if the player lacks
	/// it.
	/// </summary>
	protected override void OnTriggerEnter ( Collider col ) {
	
		// Call the parent's OnTriggerEnter
		base.OnTriggerEnter(col);
		
		switch(power) {
		
		// Gives the water power if needed
		case PaintPower.Water : {
			if(!PlayerController.Instance.TheSauceMachine.water) {
				PlayerController.Instance.GetWaterPower();
				
				// The chest animation differs in keyboard mode.
				GetComponentInChildren<Animator>().Play(GD.KeyboardMode?"ChestOpen_WaterKeyboard":"ChestOpen_Water");
			}}break;
			
		// Gives the sticky power if needed
		case PaintPower.Sticky : {
			if(!PlayerController.Instance.TheSauceMachine.stickyPaint) {
				PlayerController.Instance.GetStickyPower();
				
				GetComponentInChildren<Animator>().Play(GD.KeyboardMode?"ChestOpen_StickyKeyboard":"ChestOpen_Sticky");
			}}break;
			
		// Gives the bouncy power if needed
		case PaintPower.Bouncy : {
			if(!PlayerController.Instance.TheSauceMachine.bouncyPaint) {
				PlayerController.Instance.GetBouncyPower();
				
				GetComponentInChildren<Animator>().Play(GD.KeyboardMode?"ChestOpen_BouncyKeyboard":"ChestOpen_Bouncy");
			}}break;
		}
	}
}
