/*
 * Reveals targets on notification and can play a clip per target through its Animator by the
 * clip's name. At init, startHidden sets each target's visibility and mirrors it onto any Tuto
 * component.
 */
using UnityEngine;

public class AnimationTrigger : GenericTrigger
{
	public AnimationClip[] anim;
	public bool[] startHidden;

	protected override void InitClient(int clientIndex)
	{
		base.NotifyClient(clientIndex);
		toTrigger [clientIndex].renderer.enabled = !startHidden [clientIndex];
		Tuto tuto = toTrigger [clientIndex].GetComponent<Tuto>();
		if (tuto)
			tuto.Revealed = !startHidden[clientIndex];
	}

	protected override void NotifyClient (int clientIndex)
	{
		base.NotifyClient(clientIndex);
		toTrigger [clientIndex].renderer.enabled = true;
		// anim may be shorter than toTrigger; missing or null entries play nothing.
		if (clientIndex < anim.Length && anim[clientIndex])
			toTrigger[clientIndex].GetComponent<Animator>().Play (anim[clientIndex].name);
		Tuto tuto = toTrigger [clientIndex].GetComponent<Tuto>();
        if (tuto)
        {
            tuto.RefreshAnimations();
            tuto.Revealed = true;
        }
     }
}
