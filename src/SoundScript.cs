/*
 * Plays one clip on a new AudioSource and destroys the whole GameObject once playback stops.
 */
using UnityEngine;

public class SoundScript : MonoBehaviour {
    public AudioClip audio;
    public AudioSource source;
    public bool play = false;
    public void Play(AudioClip audio, float volume, bool loop)
    {
        this.audio = audio;
        // A fresh AudioSource is added on every call, and source refers to the latest one.
        source = gameObject.AddComponent<AudioSource>();
        source.playOnAwake = false;
        source.clip = this.audio;
        source.volume = volume;
        if (loop)
            source.loop = true;
        else
            source.loop = false;
        play = true;

        source.Play();
    }

    /// <summary>
    /// Leaves volume at the new AudioSource's default.
    /// </summary>
    public void Play(AudioClip audio, bool loop)
    {
        this.audio = audio;
        source = gameObject.AddComponent<AudioSource>();
        source.playOnAwake = false;
        source.clip = this.audio;

        if (loop)
            source.loop = true;
        else
            source.loop = false;
        play = true;

        source.Play();
    }

	/// <summary>
	/// Only after Play has run; a looping clip keeps isPlaying true, so its object is not destroyed
	/// here.
	/// </summary>
	void Update () {
        if (play)
            if (!source.isPlaying)
                Destroy(this.gameObject);
	}
}
