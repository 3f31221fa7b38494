/*
 * Game actor that, on start, adds an AudioSource set up with the buzzsaw loop.
 */
using UnityEngine;

public class BuzzSaw : GameActor
{
	public override void Reset()
	{
	}

	protected override void Start()
	{
		base.Start();
		GD.SoundData.BuzzsawLoop.ForceSetup(base.gameObject.AddComponent<AudioSource>());
	}
}
