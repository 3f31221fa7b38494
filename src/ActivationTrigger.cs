/*
 * Flips each target's active state on notification and remembers that flip per target, so
 * re-initialising the client flips it back unless NoReset is set.
 */
using UnityEngine;

public class ActivationTrigger : GenericTrigger
{
	protected bool[] changed;

	protected override void Awake()
	{
		base.Awake ();
		changed = new bool[toTrigger.Length];
		for (int i = 0; i < changed.Length; i++)
			changed[i] = false;
	}

	protected override void InitClients ()
	{
		// Skipped until Awake has built the flags, because InitClient indexes them.
		if (changed != null)
			base.InitClients ();
	}

	protected override void InitClient(int clientIndex)
	{
		base.InitClient(clientIndex);
		if (changed[clientIndex] && !NoReset) {
			toTrigger[clientIndex].SetActive (!toTrigger[clientIndex].activeSelf);
			changed[clientIndex] = false;
		}
	}
	
	protected override void NotifyClient (int clientIndex)
	{
		toTrigger[clientIndex].SetActive (!toTrigger[clientIndex].activeSelf);
		changed[clientIndex] = true;
	}
}
