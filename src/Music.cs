/*
 * Plays, pauses and stops the song's audio and its video together after Setup loads them from a
 * bundle. time is the audio time less startDelayTime, so with a 3-second delay, 1 second into the
 * clip reads -2.
 */
using UnityEngine;
using UnityEngine.Video;

/// <summary>
/// The song and its video; time runs from -startDelayTime up to 0 through the count-in.
/// </summary>
public class Music : MonoBehaviour
{
    [SerializeField]
    AudioSource audioSource;

    public VideoPlayer video;

    public float startDelayTime;

    public bool isSetMusic;

    public bool isPlaying => audioSource.isPlaying;

    public float time => audioSource.time - startDelayTime;

    public void Setup(MusicBundle bundle)
    {
        audioSource.clip = bundle.music;
        video.url = bundle.videoUrl;
        isSetMusic = true;
    }

    public void OnPlayMusic()
    {
        audioSource.Play();
        video.Play();
    }

    public void OnPauseMusic()
    {
        audioSource.Pause();
        video.Pause();
    }

    public void OnStopMusic()
    {
        audioSource.Stop();
        video.Stop();
    }
}
