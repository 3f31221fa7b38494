/*
 * Builds a "Music" object holding layerCount music layers, each an AudioSource wrapped in a
 * MusicLayer, plus fxLayerCount plain effect sources. Most public methods forward to one layer by
 * index. Update either runs a global fade on AudioListener.volume timed in real time, or ticks
 * every layer's own fades when no such fade is active or sound is muted.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour
{
	public int layerCount = 3;
	public int fxLayerCount = 2;

	public float startVolume = 1f;
	public AudioClip startClip;
	public bool startLoop = true;

	GameObject music;

	MusicLayer[] musicLayers;
	AudioSource[] fxLayers;

	float volFadeElapsedTime;
	float volFadeDuration;

	bool volFadeIn;
	bool volFadeOut;

	float volMin;
	float lastTime;

	/// <summary>
	/// Static, so the mute state outlives each manager.
	/// </summary>
	static bool Mute = false;

	public static void ToggleMute()
	{
		Mute = !Mute;
		AudioListener.volume = Mute ? 0f : 1f;
	}

	public static bool IsMute
	{
		get{
			return Mute;
		}
	}

	public AudioSource FXLayer(int layerIndex){
		return fxLayers [layerIndex];
	}

	/// <summary>
	/// Each layer returns to its last Save snapshot, with all fades cancelled.
	/// </summary>
	public void Reset(){
		foreach (MusicLayer ml in musicLayers) {
			ml.Restore();
		}
	}

	void Awake()
	{
		musicLayers = new MusicLayer[layerCount];
		if (layerCount > 0) {
			music = new GameObject ("Music");
			
			for (int i = 0; i < layerCount; ++i) {
				AudioSource layer = music.AddComponent<AudioSource> ();
				layer.enabled = false;
				layer.volume = 0;
				// Lower values mean higher priority, so layer 0 is the least likely to be culled.
				layer.priority = i;
				
				musicLayers [i] = new MusicLayer (layer);
			}
			
			if (startClip) {
				musicLayers [0].SetMusic (startClip, startVolume, startLoop);
				// SetMusic leaves the source volume alone, so it is set here.
				musicLayers [0].SetVolume (startVolume);
			} 
		}
		if (fxLayerCount > 0) {
			if(!music) music = new GameObject ("Music");
			fxLayers = new AudioSource [fxLayerCount];
			
			for (int i = 0; i < fxLayerCount; ++i) {
				fxLayers[i] = music.AddComponent<AudioSource> ();
			}
		}

		if(!Mute) AudioListener.volume = 1f;
	}
	
	void Update()
	{
		// While muted, the global fade is skipped so it cannot lift the listener from zero. While
		// a global fade runs, layer fades do not advance.
		if (!Mute && (volFadeIn || volFadeOut)) {
			// Real time keeps the fade going when Time.timeScale is zero; lastTime is refreshed at
			// the end of every Update.
			volFadeElapsedTime = Mathf.Min(volFadeElapsedTime + Time.realtimeSinceStartup - lastTime, volFadeDuration);

			if(volFadeIn){
				AudioListener.volume = volMin + (1f - volMin) * (volFadeElapsedTime / volFadeDuration);
				
				if (volFadeElapsedTime == volFadeDuration) {
					volFadeIn = false;
				}
			}
			else if(volFadeOut){
				AudioListener.volume = 1f - (1f - volMin) * (volFadeElapsedTime / volFadeDuration);
				
				if (volFadeElapsedTime == volFadeDuration) {
					volFadeOut = false;
				}
			}
		} else {
			foreach (MusicLayer ml in musicLayers) {
				ml.UpdateFades ();
			}
		}

		lastTime = Time.realtimeSinceStartup;
	}

	//several audioFX managmenet functions
	public void PitchFadeOut(float duration)
	{
		// music is null only when both layer counts are zero.
		if (!music)
		    return;
		
		foreach (MusicLayer ml in musicLayers) {
			ml.PitchFadeOut (duration);
		}
	}
	public void PitchFadeIn(float duration)
	{
		if (!music)
		    return;
		foreach (MusicLayer ml in musicLayers) {
			ml.PitchFadeIn (duration);
		}
	}
	
	public void VolFadeOut(int layer, float duration)
	{
		if (!music)
		    return;
		musicLayers [layer].VolFadeOut (duration);
	}
	public void VolFadeIn(int layer, float duration)
	{
		if (!music)
		    return;
		musicLayers [layer].VolFadeIn (duration);
	}

	public void SetVolume(int layer, float value)
	{
		if (!music)
		    return;
		musicLayers [layer].SetVolume (value);
	}

	public void GlobalFadeOut(float duration, float minimum)
	{
		volMin = minimum;
		volFadeDuration = duration;
		// Resumes from the present volume: minimum 0.2 and listener 0.6 give (0.6 - 0.2) / 0.8 =
		// 0.5, so half the duration counts as elapsed.
		volFadeElapsedTime = duration * (1f - (AudioListener.volume - volMin) / (1f - volMin));
		volFadeIn = false;
		volFadeOut = true;
	}
	
	public void GlobalFadeIn(float duration)
	{
		volFadeDuration = duration;
		// Reuses volMin from the last GlobalFadeOut, or zero if there was none.
		volFadeElapsedTime = duration * ((AudioListener.volume - volMin) / (1f - volMin));
		volFadeOut = false;
		volFadeIn = true;
	}

	public void SetMusic(int layer, AudioClip clip, float volume, bool loop){
		if (!music)
		    return;
		musicLayers [layer].SetMusic (clip, volume, loop);
	}

	//To use before level loading
	public void Save()
	{
		if (!music)
		    return;
		foreach(MusicLayer ml in musicLayers){
			ml.Save();
		}
	}
}
