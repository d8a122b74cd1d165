/*
 * Drives a skill effect made of a particle system, an animation and a sound, and freezes them with
 * the game. On pause it zeroes the animation speed and pauses whichever of the effect and sound
 * were playing, remembering which so that unpause resumes only those. It subscribes in Start to
 * events on NoteGenerator.Instance, which NoteGenerator sets in its Awake.
 */
using UnityEngine;

public class BurgerSkill : MonoBehaviour
{
    [SerializeField]
    ParticleSystem fx;

    [SerializeField]
    Animation anim;

    [SerializeField]
    AudioSource audioSource;

    private void Start()
    {
        NoteGenerator.Instance.onPauseGame += OnPauseGame;
        NoteGenerator.Instance.onUnpauseGame += OnUnpauseGame;
    }

    bool isPlayingFx = false;
    bool isPlayingAudio = false;

    void OnPauseGame()
    {
        anim["JingburgerSkill"].speed = 0F;

        isPlayingFx = fx.isPlaying;
        isPlayingAudio = audioSource.isPlaying;

        if (isPlayingFx)
        {
            fx.Pause();
        }

        if(isPlayingAudio)
        {
            audioSource.Pause();
        }
    }

    void OnUnpauseGame()
    {
        anim["JingburgerSkill"].speed = 1F;

        if (isPlayingFx)
        {
            fx.Play();
        }

        if (isPlayingAudio)
        {
            audioSource.Play();
        }
    }

    public void PlayFx()
    {
        // The object is activated before Play because a particle system on an inactive object does
        // not emit.
        fx.gameObject.SetActive(true);
        fx.Play();
    }

    public void PlayAudio()
    {
        audioSource.Play();
        isPlayingAudio = true;
    }
}
