/*
 * Plays the game's music and sound effects through two AudioSources, loading each clip by name
 * from Resources/Sounds. Volumes are restored from PlayerPrefs on Awake and saved back whenever
 * they are applied. Music loops and keeps playing when the same track is asked for again. Effects
 * play as one-shots, either at once or after a coroutine delay, and the named wrapper methods give
 * other scripts a way to trigger each game sound.
 */
using System.Collections;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    /// <summary>
    /// Awake sets this to the latest instance, and other scripts reach the audio through it.
    /// </summary>
    public static SoundManager instance = null;
    public AudioSource musicSource;
    public AudioSource effectsSource;
    /// <summary>
    /// Callers change these fields and then call the matching set method, which applies the value
    /// to the source and saves it.
    /// </summary>
    public float musicVolumeValue;
    public float soundVolumeValue;

    void Awake()
    {
        instance = this;
        musicVolumeValue = PlayerPrefs.GetFloat("MusicVolume", 1f);
        soundVolumeValue = PlayerPrefs.GetFloat("SoundVolume", 1f);
        setBgMusicVolume();
        setSoundEffectsVolume();
    }

    public void setBgMusicVolume()
    {
        musicSource.volume = musicVolumeValue;
        PlayerPrefs.SetFloat("MusicVolume", musicVolumeValue);
    }

    public void setSoundEffectsVolume()
    {
        effectsSource.volume = soundVolumeValue;
        PlayerPrefs.SetFloat("SoundVolume", soundVolumeValue);
    }

    public void PlayGameMenuBG()
    {
        PlayMusic("menubg");
    }

    public void PlayGamePlayBG()
    {
        PlayMusic("gameplaybg");
    }

    private void PlayMusic(string name)
    {
        // A clip loaded from Resources is named after its file, so asking for the track that is
        // already playing keeps it going instead of restarting it.
        if (musicSource.isPlaying && musicSource.clip != null && musicSource.clip.name == name)
        {
            return;
        }
        musicSource.clip = Resources.Load<AudioClip>("Sounds/" + name);
        musicSource.loop = true;
        musicSource.Play();
    }

    public void PlaySoundFx(string name, float delay = 0f)
    {
        AudioClip clip = Resources.Load<AudioClip>("Sounds/" + name);
        // A name with no clip under Resources/Sounds plays nothing, so PlayOneShot is never given
        // null.
        if (clip == null)
        {
            return;
        }
        if (delay > 0f)
        {
            StartCoroutine(PlayDelayed(clip, delay));
        }
        else
        {
            effectsSource.PlayOneShot(clip);
        }
    }

    private IEnumerator PlayDelayed(AudioClip clip, float delay)
    {
        yield return new WaitForSeconds(delay);
        effectsSource.PlayOneShot(clip);
    }

    public void PlayButtonClick()
    {
        PlaySoundFx("buttonclick");
    }

    public void CorrectWord()
    {
        PlaySoundFx("correctword");
    }

    public void CorrectWordButFound()
    {
        PlaySoundFx("foundword");
    }

    public void WrongWord()
    {
        PlaySoundFx("wrongword");
    }

    public void PlayWordsGoToPuzzle()
    {
        PlaySoundFx("wordstopuzzle");
    }

    public void PlayIncreaseCoin(float delay)
    {
        PlaySoundFx("increasecoin", delay);
    }

    public void PlayIncreasePoint(float delay)
    {
        PlaySoundFx("increasepoint", delay);
    }
}
