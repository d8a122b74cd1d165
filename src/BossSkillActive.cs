/*
 * Plays a boss skill cut-in. SetupBossSkill loads the boss portrait, room background and voice
 * clip, ActiveSkill starts the voice and one of two animations, and OnJammer switches to the
 * jammer voice and particle effect. Start subscribes to NoteGenerator's pause events, so
 * NoteGenerator.Instance must already be set by then. Pausing freezes both animation states and
 * remembers which voices were playing, so unpausing resumes only those.
 */
using UnityEngine;
using UnityEngine.UI;

public class BossSkillActive : MonoBehaviour
{
    [SerializeField]
    Image bossImage;

    [SerializeField]
    Image bossRoomImage;

    [SerializeField]
    AudioSource memberVoice;

    [SerializeField]
    AudioSource jammerVoice;

    [SerializeField]
    ParticleSystem jammerFx;

    [SerializeField]
    Animation anim;

    private void Start()
    {
        NoteGenerator.Instance.onPauseGame += OnPauseGame;
        NoteGenerator.Instance.onUnpauseGame += OnUnpauseGame;
    }

    bool isPlayingBossVoice = false;
    bool isPlayingJammerVoice = false;

    void OnPauseGame()
    {
        anim["BossSkillActive"].speed = 0F;
        anim["BossSkillJammer"].speed = 0F;

       // The flags are captured before pausing because a paused AudioSource no longer reports
       // isPlaying; OnUnpauseGame reads them to decide what to resume.
       isPlayingBossVoice = memberVoice.isPlaying;
        isPlayingJammerVoice = jammerVoice.isPlaying;

        if (isPlayingBossVoice)
        {
            memberVoice.Pause();
        }


        if (isPlayingJammerVoice)
        {
            jammerVoice.Pause();
        }
    }

    void OnUnpauseGame()
    {
        anim["BossSkillActive"].speed = 1F;
        anim["BossSkillJammer"].speed = 1F;



        if (isPlayingBossVoice)
        {
            memberVoice.Play();
        }

        if (isPlayingJammerVoice)
        {
            jammerVoice.Play();
        }
    }

    public void SetupBossSkill(STORY_CATEGORY boss)
    {
        // Story level 12 overrides the boss with key 'p' and room 1. Otherwise the room is the
        // enum value plus 2, so value 1 loads background "b03".
        char key = BundlePackage.storyBundle.save.storyLevel == 12 ? 'p' : MemberConvert.ToKey(boss);
        int roomKey = BundlePackage.storyBundle.save.storyLevel == 12 ? 1 : ((int)boss) + 2;

        bossImage.sprite = BundlePackage.resourceBundle.GetMemberSprite(key + "01");
        bossRoomImage.sprite = BundlePackage.resourceBundle.GetBackground("b0" + roomKey);

        memberVoice.clip = BundlePackage.resourceBundle.GetVoice(key + "08");
    }

    public void ActiveSkill(bool isJammer)
    {
        memberVoice.Play();
        anim.Play(isJammer ? "BossSkillJammer" : "BossSkillActive");
    }


    /// <summary>
    /// Cuts the boss voice off, starts the jammer voice, and activates the particle object before
    /// playing it.
    /// </summary>
    void OnJammer()
    {
        memberVoice.Stop();
        jammerVoice.Play();

        jammerFx.gameObject.SetActive(true);
        jammerFx.Play();
    }
}
