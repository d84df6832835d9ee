using UnityEngine;

/// <summary>
/// Plays menu music and sound effects from the GameMain object: looping sounds on its first
/// AudioSource, the rest on its second.
/// </summary>
public class SoundManager : MonoBehaviour {
	
	private AudioSource _music;
	private AudioSource _effects;
	
	void Awake () {
		AudioSource[] sources = GetComponents<AudioSource> ();
		_music = sources [0];
		_effects = sources [1];
	}
	
	public void playSound (AudioClip clip) {
		playSound (clip, 1, false);
	}
	
	public void playSound (AudioClip clip, float volume, bool loop) {
		AudioSource source = loop ? _music : _effects;
		source.clip = clip;
		source.volume = volume;
		source.loop = loop;
		source.Play ();
	}
}
