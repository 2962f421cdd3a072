/*
 * Plays the game's sound effects and menu music. Each is gated by a string setting in DataBase:
 * "Sound" or "Music" must equal "True". Each effect method passes a fixed index into sounds to
 * Play, so sounds must hold at least ten clips in that order. Play spawns a child GameObject under
 * parent, named after the clip, with a SoundScript that plays it. Stopping works on those spawned
 * children, and music fades through iTween on this GameObject.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GameSounds : Listener {

    public List<AudioSource> reset_list = new List<AudioSource>();  // List of sounds regular style 
    public List<AudioSource> pause_list = new List<AudioSource>();  // List of sounds pause style

    public List<AudioSource> looped_sounds = new List<AudioSource>(); // List of sounds looped

    public GameObject parent;               // parent game sound's
    public GameObject protected_parent;     // parent game sound's 
    public AudioSource audio;

	private bool smooth_stop = false;

    public AudioClip current;       // for current sound
    public List<AudioClip> sounds = new List<AudioClip>(); // Spisok Sounds


    //   Avake     //
    
    public override void Awake()
    {
        base.Awake();
        // The last GameSounds to wake becomes the shared instance that other scripts call.
        instance = this;
    }

    public static GameSounds instance
    {
        get;
        private set;
    }

    
// ================================  //   SOUNDS   //  ================================ //

    // sound during click menu
    public void Click()
    {
        Play(sounds[3], 1f);
    }

    // sound cat no during click menu
    public void ClickNegative()
    {
        Play(sounds[2], 1f);
    }

    // sound purchase gold
    public void Donate()
    {
        Play(sounds[0], 1.0f);
    }

    // sound success 
    public void Success()
    {
        Play(sounds[7], 1.0f);
    }

    // sound task complete
    public void SuccessTask()
    {
        Play(sounds[8], 1.0f);
    }


	//sound lose 
	public void Lose()
	{
		Play (sounds[6], 1.0f);
	}

	//sound click on color
	public void ClickColor()
	{
		Play (sounds[5], 1.0f);
	}

    //sound timer
    public void Timer()
    {
        Play(sounds[9], 1.0f);
    }

    //stop sound timer
    public void StopTimer()
    {
        // Finds the Timer sound by name, which works because Play names each spawned object after
        // its clip.
        StopSound(Sound_style.normal_parent, sounds[9]);
    }

//   Music   //

    // start main theme
    public void MainTheme()
    {
        // current is recorded even when music is turned off.
        current = sounds[4];
		if (DataBase.instance.Get ("Music").Equals ("True")) {
			// Starting at 0.01 and tweening to 0.6 over 1 s gives a fade-in; the tween acts on the
			// AudioSource of this GameObject.
			audio.volume = 0.01f;
			audio.clip = sounds[4];
			audio.Play();
			iTween.AudioTo(this.gameObject, iTween.Hash("volume", 0.6f, "time", 1f));
		}
    }

    //smooth stop music
    public void SmoothStopMusic()
    {
        // Fades to silence over 1 s; iTween calls the oncomplete method by its string name, so it
        // must match SmoothStopMusicComplite exactly.
        iTween.AudioTo(this.gameObject, iTween.Hash("volume", 0f, "time", 1f, "oncomplete", "SmoothStopMusicComplite", "oncompletetarget", this.gameObject));
    }
    private void SmoothStopMusicComplite()
    {
        // Dropping the clip and restoring 0.6 leaves the source silent but at full level for its
        // next clip.
        audio.clip = null;
        audio.volume = 0.6f;
    }


//   Levels Selecter  //
    public void LevelSelect()
    {
        Play(sounds[1], 1.0f);
    }
    

//   Standart Methods //
    
    public void Play(AudioClip clip, float volume)
    {
		if (DataBase.instance.Get ("Sound").Equals ("True")) {
			// A fresh object per call lets overlapping effects play at once, and stopping one by
			// name leaves the others playing.
			GameObject temp = new GameObject();
			temp.transform.parent = parent.transform;
			temp.name = clip.name;
			SoundScript script = temp.AddComponent<SoundScript>();
			script.Play(clip, volume, false);
		}
    }

    private void PlayLooped(AudioClip clip, float volume)
    {
		if (DataBase.instance.Get ("Sound").Equals ("True")) {
			GameObject temp = new GameObject();
			temp.transform.parent = parent.transform;
			temp.name = clip.name;
			SoundScript script = temp.AddComponent<SoundScript>();
			script.Play(clip, volume, true);
		}
    }

    // delete regular sounds
    public void StopRegularSounds()
    {
        // Cleared first so the list holds only the current children; a child without an
        // AudioSource adds a null entry.
        reset_list.Clear();
        foreach (Transform child in parent.transform)
        {
            reset_list.Add(child.GetComponent<AudioSource>());
        }
		smooth_stop = true;

    }
    
    //delete all game sounds
    public void StopGameSounds()
    {
        StopRegularSounds();
        // Unlike StopRegularSounds, every child of protected_parent is destroyed outright.
        foreach(Transform child in protected_parent.transform)
        {
            Destroy(child.gameObject);
        }
    }

    // delete looped sounds
    public void StopLoopedSounds()
    {
        foreach (AudioSource player in looped_sounds)
        {
            // The null check skips entries whose objects are already gone.
            if(player != null) Destroy(player.gameObject);
        }
        looped_sounds.Clear();
    }


    public void StopSound(Sound_style style, AudioClip clip)
    {
        GameObject sound_parent = null;

        switch(style)
        {
            case Sound_style.normal_parent:
                sound_parent = parent;
                break;
            case Sound_style.protected_parent:
                sound_parent = protected_parent;
                break;
            default:
                Debug.Log("StopSound fail");
                break;
        }

        for (int i = 0; i < sound_parent.transform.childCount; i++)
        {
            // Destroy takes effect at the end of the frame, so childCount and indexes stay stable
            // and every child with a matching name is removed.
            if (sound_parent.transform.GetChild(i).name.Equals(clip.name))
            {
                Destroy(sound_parent.transform.GetChild(i).gameObject);
            }
        }
    }
}
