using UnityEngine;

public class MusicFadeTrigger : GenericTrigger {

	public int layer;
	/// <summary>
	/// The sign sets the mode: below zero fades out over -fade seconds, above zero fades in, and
	/// zero sets newVolume at once.
	/// </summary>
	public float fade; // in seconds
	
	public AudioClip newMusic;
	public float newVolume = 1;
	public bool newloop = true;
	
	protected override void NotifyClients () {
		
		// Call the parent
		base.NotifyClients ();
		
		// If there is a new music
		if(newMusic) {
			
			// Trigger the new Music
			GameManager.Instance.Music.SetMusic(layer, newMusic, newVolume, newloop);
		}
		
		// If we want to fade out
		if(fade < 0)
			GameManager.Instance.Music.VolFadeOut(layer, -fade);
		else if (fade != 0)
			GameManager.Instance.Music.VolFadeIn(layer, fade);
		else
			GameManager.Instance.Music.SetVolume(layer, newVolume);
		
	}

}
