/*
 * Wraps one AudioSource with linear pitch and volume fades that advance only when UpdateFades is
 * called each frame, as MusicManager does. Volume fades run between zero and referenceVol, and one
 * started mid-way resumes from the present volume. Save captures the clip, loop, reference level
 * and whether the source is audibly playing; Restore reapplies that and cancels every fade.
 */
using UnityEngine;

//class to manage the fade of audiosources
public class MusicLayer {

	AudioSource audio;

	public AudioSource Audio{
		get{return audio;}
	}

	bool isLooping;

	float pitchFadeElapsedTime;
	float pitchFadeDuration;
	
	bool pitchFadeIn;
	bool pitchFadeOut;

	public bool FadingPitch{
		get{return pitchFadeIn || pitchFadeOut;}
	}
	public bool PitchFadingIn{
		get{return pitchFadeIn;}
	}
	public bool PitchFadingOut{
		get{return pitchFadeOut;}
	}
	public float Pitch{
		get{return Audio.pitch;}
	}
	float volFadeElapsedTime;
	float volFadeDuration;
	
	bool volFadeIn;
	bool volFadeOut;

	public bool VolFading{
		get{return volFadeIn || volFadeOut;}
	}
	public bool VolFadingIn{
		get{return volFadeIn;}
	}
	public bool VolFadingOut{
		get{return volFadeOut;}
	}
	public float Volume{
		get{return Audio.volume;}
	}
	/// <summary>
	/// Full volume for the current clip; volume fades scale against it.
	/// </summary>
	float referenceVol;

	public MusicLayer(AudioSource source){
		audio = source;
		referenceVol = Audio.volume;
		// A disabled source starts silent, so a later fade-in rises from zero.
		if(!Audio.enabled) Audio.volume = 0f;
	}

	public void UpdateFades(){
		// Elapsed times are clamped to their durations so the equality tests below end each fade
		// exactly. They still advance while the source is disabled, but nothing is applied then.
		if(pitchFadeIn || pitchFadeOut) pitchFadeElapsedTime = Mathf.Min(pitchFadeElapsedTime + Time.deltaTime, pitchFadeDuration);
		if(volFadeIn || volFadeOut) volFadeElapsedTime = Mathf.Min(volFadeElapsedTime + Time.deltaTime, volFadeDuration);
		
		if (!Audio.enabled)
		    return;

		if (pitchFadeIn) {
			// Pitch fades always run between 0 and 1, whatever the pitch was before.
			Audio.pitch = pitchFadeElapsedTime / pitchFadeDuration;

			if (pitchFadeElapsedTime == pitchFadeDuration) {
				pitchFadeIn = false;
			}
		} else if (pitchFadeOut) {
			Audio.pitch = 1f - pitchFadeElapsedTime / pitchFadeDuration;

			if (pitchFadeElapsedTime == pitchFadeDuration) {
				pitchFadeOut = false;
			}
		}

		if (volFadeIn) {
			Audio.volume = referenceVol * (volFadeElapsedTime / volFadeDuration);

			if (volFadeElapsedTime == volFadeDuration) {
				volFadeIn = false;
			}
		} else if (volFadeOut) {
			Audio.volume = referenceVol * (1f - volFadeElapsedTime / volFadeDuration);

			if (volFadeElapsedTime == volFadeDuration) {
				volFadeOut = false;
				// Only looping sources are paused at the end of a fade-out, which lets VolFadeIn
				// resume them.
				if(isLooping) Audio.Pause();
			}
		}
	}

	public void PitchFadeOut(float duration){

		pitchFadeDuration = duration;
		pitchFadeElapsedTime = 0f;
		pitchFadeIn = false;
		pitchFadeOut = true;
	}

	public void PitchFadeIn(float duration){
		pitchFadeDuration = duration;
		pitchFadeElapsedTime = 0f;
		pitchFadeOut = false;
		pitchFadeIn = true;
	}

	public void VolFadeOut(float duration){
		if (Audio.volume == 0)
		    return;
		volFadeDuration = duration;
		// Starts from the present level: referenceVol 0.8, volume 0.4 and duration 2 give elapsed
		// 1, so silence comes after one second.
		volFadeElapsedTime = duration * (1f - Audio.volume / referenceVol);
		volFadeIn = false;
		volFadeOut = true;
	}
	
	public void VolFadeIn(float duration){
		// Returns early at full level, or when a non-looping clip has stopped, so a finished
		// one-shot is not restarted.
		if (Audio.volume == referenceVol || !Audio.isPlaying && !isLooping)
		    return;

		if(!Audio.isPlaying) Audio.Play ();
		if(!Audio.enabled) Audio.enabled = true;

		volFadeDuration = duration;
		// From volume 0.2 with reference 0.8 and duration 2, elapsed starts at 0.5 and the fade
		// takes 1.5 seconds.
		volFadeElapsedTime = duration * (Audio.volume / referenceVol);
		volFadeOut = false;
		volFadeIn = true;
	}

	public void SetVolume(float value){
		Audio.volume = value;
	}

	public void SetMusic(AudioClip clip, float volume, bool loop){
		// Passing the clip already loaded changes nothing, not even loop or reference volume. The
		// source volume is never set here.
		if(clip != Audio.clip){
			referenceVol = volume;
			Audio.loop = loop;
			isLooping = loop;
			if(!Audio.enabled) Audio.enabled = true;
			Audio.clip = clip;
			Audio.Play ();
			volFadeOut = false;
			volFadeIn = false;
		}
	}

	//To use before level loading
	bool lastWasPlaying;

	bool lastWasLooping;
	float lastVolume;
	
	AudioClip lastClip;
	public void Save(){
		// A layer that is disabled, stopped, fading out or silent is recorded as not playing.
		lastWasPlaying = Audio.enabled && Audio.isPlaying && !VolFadingOut && Audio.volume != 0f;
		lastClip = Audio.clip;
		lastVolume = referenceVol;
		lastWasLooping = Audio.loop;
	}

	public void Restore(){
		pitchFadeIn = false;
		pitchFadeOut = false;
		volFadeIn = false;
		volFadeOut = false;

		Audio.clip = lastClip;
		if(!Audio.clip) Audio.enabled = false;
		Audio.loop = lastWasLooping;
		isLooping = lastWasLooping;
		referenceVol = lastVolume;

		// A playing layer returns at full reference volume; any other is silenced and paused.
		if (lastWasPlaying) {

			Audio.volume = referenceVol;

			if(!Audio.isPlaying) Audio.Play ();
		} else {

			Audio.volume = 0;

			Audio.Pause();
		}
	}
}
