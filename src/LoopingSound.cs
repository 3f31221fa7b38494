/*
 * Moves a sound to the lowest priority, 255, while the player is beyond its max distance, and
 * restores the saved priority on return.
 */
using UnityEngine;

/// <summary>
/// Plays a sound in loop.
/// </summary>
public class LoopingSound : MonoBehaviour
{
	int initPriority = 255;

	void Update()
	{
		if (!audio || !audio.enabled) { return; }

		// With a source priority of 128, leaving range saves 128 and sets 255. Coming back
		// restores 128.
		if (Vector3.Distance(PlayerController.Instance.BoxCenter, transform.position) > audio.maxDistance)
		{
			if (initPriority == 255) { initPriority = audio.priority; }
			audio.priority = 255;
		}
		else
		{
			if (audio.priority == 255)
			{
				// While the saved value is still 255 nothing is restored, because 255 marks that
				// no priority has been saved yet.
				if (initPriority == 255) { initPriority = audio.priority; }
				else
				{
					audio.priority = initPriority;
				}
			}
		}
	}
}
