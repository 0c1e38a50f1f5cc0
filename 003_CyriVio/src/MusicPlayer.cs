/*
 * Plays the serialized song list in order on one AudioSource and wraps from the last song back to
 * the first. Update starts the next song whenever the source is not playing, so the list loops
 * without end.
 */
using UnityEngine;
using System.Collections.Generic;
using VehiclePhysics;
using UnityEngine.SceneManagement;

internal class MusicPlayer : SingletonBehaviour<MusicPlayer> {

	[SerializeField]
	private AudioSource m_audioSource;
	[SerializeField]
	private List<AudioClip> m_songs = new List<AudioClip> ();

	private int m_currentSong = -1;
	private bool m_songsAbailable = true;

	void Start () {
		m_songsAbailable = m_songs.Count > 0;
		PlayNextSong ();
        // The music volume from Settings is applied after the first song has already started.
        SetVolume(Settings.Audio.musicVolume);
	}

    public void SetVolume(float val)
    {
        m_audioSource.volume = val;
        // A volume of 0 also mutes the source.
        m_audioSource.mute = val == 0;
    }

	public void PlayNextSong () {
		if (m_songsAbailable) {
			PlaySong ((m_currentSong + 1) % m_songs.Count);
		}
	}

	public void PlayPreviousSong () {
		// Going back from the first song wraps to the last. With an empty list the index is -1,
		// but PlaySong then does nothing because no songs are available.
		int id = m_currentSong - 1 < 0 ? m_songs.Count - 1 : m_currentSong - 1;
		PlaySong (id);
	}

	public void PlaySong (int id) {
		if (m_songsAbailable) {
			m_audioSource.Stop ();
			m_currentSong = id;
			m_audioSource.clip = m_songs[m_currentSong];
            
            m_audioSource.Play ();
		}
	}

	void Update () {
		if (m_songsAbailable && !m_audioSource.isPlaying) {
			PlayNextSong ();
		}
	}
}
