/*
 * Runs a play session. It sets hp and miss damage from the chart mode, loads the equipped cards,
 * counts down a start delay, then moves notes each frame while tracking hp from hits and misses.
 * Judgement reports back through OnNoteHit, OnNoteMiss and OnEndJudgement, which lead either to
 * game over or to the end-of-song wait and the Result scene. Cards in activeCards change hp,
 * maxHp, damage, shield and judgement timing through ActiveCard. The option menu pauses and
 * resumes play through OnOpenOption and OnCloseOption, which raise the static Instance's pause
 * events for other effects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class NoteGenerator : Generator
{
    [Header("Play")]
    [SerializeField]
    GameObject videoImage;

    [SerializeField]
    protected ResultData result;

    [SerializeField]
    protected HpBar hpBar;

    [SerializeField]
    protected GameObject autoModePanel;

    [SerializeField]
    protected GameOver gameOver;

    [Header("Item")]
    [SerializeField]
    protected CardActivator cardActivator;

    [SerializeField]
    protected CardSe cardSe;

    /// <summary>
    /// Set only after the start delay runs out. Before that, Update snaps notes instead of moving
    /// them, and opening options does not touch the music.
    /// </summary>
    protected bool isStartGame;

    protected bool isGameOver;
    protected bool isGameClear;

    protected int hp;
    protected int maxHp;
    protected int damage;

    /// <summary>
    /// Once set, misses still lower hp, but CheckGameOver no longer ends the game.
    /// </summary>
    protected bool isGodMode;

    /// <summary>
    /// Seconds left of the grace period after a shield is spent; while above zero, misses deal no
    /// damage.
    /// </summary>
    protected float shieldTime;
    /// <summary>
    /// Shield charges left; a miss outside the grace period spends one charge instead of hp.
    /// </summary>
    protected int shield;

    /// <summary>
    /// Cards in play this session, keyed by id; ActiveCard does nothing for an id missing here.
    /// </summary>
    protected Dictionary<CARD, HaveCard> activeCards;

    /// <summary>
    /// Seconds counted down in IEPlayGame before the music starts; this value also caps that
    /// countdown.
    /// </summary>
    protected float startDelayTime = 2F;

    public static NoteGenerator Instance { get; set; }

    public event Action onPauseGame;
    public event Action onUnpauseGame;

    protected void Awake()
    {
        base.Awake();

        // Set in Awake so that components subscribing to the pause events in their own Start find
        // it.
        Instance = this;

        gameOver.gameObject.SetActive(false);

        autoModePanel.SetActive(false);

        activeCards = new Dictionary<CARD, HaveCard>();
    }

    void Start()
    {
        base.Start();

        SetMain();
    }

    protected virtual void SetMain()
    {
        autoModePanel.SetActive(BundlePackage.closet.gameMode == GAMEMODE.AUTO);
        Judgement.Instance.SwitchAutoPlay(BundlePackage.closet.gameMode == GAMEMODE.AUTO);
    }

    protected override void StartGenerator()
    {
        // Without a loading fader, the scene fades in through the plain fader; otherwise the
        // loading screen fades out.
        if (LoadingFader.Instance == null)
        {
            Fader.Instance.FadeIn();
        }
        else
        {
            LoadingFader.Instance.FadeOut();
        }

        videoImage.SetActive(false);
        music.startDelayTime = startDelayTime;

        MODE mode = user.selectedBundle.sheet.mode;

        // Hp and miss damage by chart mode: Messi 400/20, Angel 825/50, Wakgood and Minsu 1000/80.
        switch (mode)
        {
            case MODE.Messi:
                hp = maxHp = 400;
                damage = 20;
                break;
            case MODE.Angel:
                hp = maxHp = 825;
                damage = 50;
                break;
            case MODE.Wakgood:
            case MODE.Minsu:
                hp = maxHp = 1000;
                damage = 80;
                break;
        }

        hpBar.UpdateHp(hp, maxHp);

        // Cards are loaded before the game coroutine starts, because OnPlayGame reads activeCards.
        OnInitActiveCard();

        SetupGenerator(user.selectedBundle);

        SetPositionForce();

        StartCoroutine(IEPlayGame());
    }

    protected virtual void OnInitActiveCard()
    {
        // Cards only apply in equip mode; null results from GetHaveCard are skipped by
        // AddActiveCard.
        if (BundlePackage.closet.IsEquipMode(user.selectedBundle.sheet.mode))
        {
            AddActiveCard(BundlePackage.closet.GetHaveCard(CARD.Noobpro2));
            AddActiveCard(BundlePackage.closet.GetHaveCard(CARD.Snail2));
            AddActiveCard(BundlePackage.closet.GetHaveCard(CARD.Tree2));
            AddActiveCard(BundlePackage.closet.GetHaveCard(CARD.TrueEye2));
            AddActiveCard(BundlePackage.closet.GetHaveCard(CARD.Bmw2));
            AddActiveCard(BundlePackage.closet.GetHaveCard(CARD.Tool2));
            AddActiveCard(BundlePackage.closet.GetHaveCard(CARD.Break2));
            AddActiveCard(BundlePackage.closet.GetHaveCard(CARD.Wakcho2));



            // Noobpro2 is handed to Judgement with its equip value at load time, before play
            // starts.
            if (IsExistCard(CARD.Noobpro2))
            {
                var card = BundlePackage.resourceBundle.GetCardEquip(CARD.Noobpro2);
                Judgement.Instance.AddNoobProCard(CARD.Noobpro2, card.Value);
            }
        }
    }

    protected void AddActiveCard(HaveCard card)
    {
        if (card != null)
        { 
            // Dictionary.Add throws on a repeated id, so each card can be added only once per
            // session.
            activeCards.Add(card.id, card);
        }
    }

    protected bool IsExistCard(CARD id)
    {
        return activeCards.ContainsKey(id);
    }

    /// <summary>
    /// Applies one card's effect by id. It uses the equip value from the resource bundle as a
    /// percentage or chance, plays the activation sound, and shows the card through cardActivator.
    /// </summary>
    public virtual void ActiveCard(CARD id)
    {
        if (!IsExistCard(id))
        {
            return;
        }

        var card = BundlePackage.resourceBundle.GetCardEquip(id);

        cardSe.PlaySE("ActiveCard");

        switch (id)
        {
            case CARD.Noobpro2:
                cardActivator.ActivateCard(activeCards[CARD.Noobpro2]);
             
                break;
            case CARD.Snail2:
                // Heals a rounded percentage of maxHp, capped at maxHp: maxHp 1000 with value 10
                // heals 100.
                int recoveryHp = Mathf.RoundToInt(maxHp * card.Value * 0.01f);
                hp = Mathf.Clamp(hp + recoveryHp, 0, maxHp);
                hpBar.UpdateHp(hp, maxHp);
                cardActivator.ActivateCard(activeCards[CARD.Snail2]);
                cardSe.PlaySE("Recovery");
                break;

            case CARD.Tree2:
                // Spends one charge and opens a 5-second grace period in which misses deal no
                // damage.
                shield--;
                shieldTime = 5F;
                cardActivator.ActivateCard(activeCards[CARD.Tree2]);
                cardSe.ShieldEffect();
                cardSe.PlaySE("ShieldActive");
                break;

            case CARD.TrueEye2:
                Judgement.Instance.UpdateJudgeMillSecRate(card.Value);
                cardActivator.ActivateCard(activeCards[CARD.TrueEye2]);
                break;

            case CARD.Bmw2:
                // Raises hp and maxHp by the same percentage of current hp: hp 1000 with value 10
                // gives 1100/1100.
                int increaseHp = Mathf.RoundToInt(hp * card.Value * 0.01f);
                hp += increaseHp;
                maxHp += increaseHp;
                hpBar.UpdateHp(hp, maxHp);
                cardActivator.ActivateCard(activeCards[CARD.Bmw2]);
                break;

            case CARD.Tool2:
                // Cuts miss damage by a percentage: damage 80 with value 20 becomes 80 - 16 = 64.
                damage -= Mathf.RoundToInt(damage * card.Value * 0.01f);
                cardActivator.ActivateCard(activeCards[CARD.Tool2]);
                break;

            case CARD.Break2:
                // Restores hp to full; CheckGameOver relies on this to survive a hit that would
                // end the game.
                hp = maxHp;
                hpBar.UpdateHp(hp, maxHp);
                cardSe.BreakEffect();
                cardActivator.ActivateCard(activeCards[CARD.Break2]);
                break;
            case CARD.Wakcho2:
                isGodMode = true;
                cardActivator.ActivateCard(activeCards[CARD.Wakcho2]);
                break;

        }
    }

    protected IEnumerator IEPlayGame()
    {
        // Two frames pass before the music is stopped and the notes are handed to Judgement, then
        // one more second passes before OnPlayGame.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        music.OnStopMusic();
        Judgement.Instance.SetupNote(noteList);

        yield return new WaitForSeconds(1F);

        OnPlayGame();

        // The delay counts down only while unpaused, clamped to 0..startDelayTime, so a 2-second
        // delay takes 2 unpaused seconds.
        while (music.startDelayTime > 0F)
        {
            if (!isPauseGame)
            {
                music.startDelayTime = Mathf.Clamp(music.startDelayTime - Time.deltaTime, 0F, startDelayTime);
            }
            yield return null;
        }

        isStartGame = true;

        SetPositionForce();

        videoImage.SetActive(true);

        music.OnPlayMusic();
    }

    /// <summary>
    /// Applies the passive cards when play begins. Shield charges come from the Tree2 equip value,
    /// and TrueEye2, Bmw2 and Tool2 take effect once; ActiveCard skips any card not held.
    /// </summary>
    protected virtual void OnPlayGame()
    {
        if (IsExistCard(CARD.Tree2))
        {
            shield = BundlePackage.resourceBundle.GetCardEquip(CARD.Tree2).Value;
        }

        ActiveCard(CARD.TrueEye2);
        ActiveCard(CARD.Bmw2);
        ActiveCard(CARD.Tool2);
    }

   const float RESYNC_TIME = 9999F;
    float resyncTime = 0F;
    

    protected virtual void Update()
    {
        // Nothing runs until the music is set up.
        if(!music.isSetMusic)
        {
            return;
        }

        if(isGameClear || isGameOver)
        {
            resyncTime = 0F;
        }

        // Notes move frame by frame only while running; when paused or before the start, they are
        // snapped to their positions every frame instead.
        if (!isPauseGame && isStartGame && resyncTime < RESYNC_TIME)
        {
            UpdateMove();
        }
        else
        {
            SetPositionForce();
            resyncTime = 0F;
        }

       

        if (shieldTime > 0F)
        {
            // The grace timer counts down to zero and stops there.
            shieldTime = Mathf.Clamp(shieldTime - Time.deltaTime, 0F, 99F);
        }

        // After game over or clear, notes stop being shown and the speed stops changing.
        if (!isGameOver && !isGameClear)
        {
            ShowingNote();
            ChangeSpeed();
        }
    }

    /// <summary>
    /// Hits counted since the last automatic Snail2 heal.
    /// </summary>
    int hitCount = 0;

    public virtual void OnNoteHit(Judgement.JUDGE judge, int combo)
    {
        if(isGameOver)
        {
            return;
        }

      

        hitCount++;

       

        // After 150 hits with hp below max, the counter resets and Snail2 heals. While hp is full,
        // the counter keeps growing past 150.
        if (hitCount >= 150 && hp < maxHp)
        {
          
            hitCount = 0;
            ActiveCard(CARD.Snail2);
            hpBar.UpdateHp(hp, maxHp);
        }


        if (hp < maxHp)
        {
            // Judgements ordered before Bad in the enum restore 1 hp each, capped at maxHp.
            if (judge < Judgement.JUDGE.Bad)
            {
                hp = Mathf.Clamp(hp + 1, 0, maxHp);
                 hpBar.UpdateHp(hp, maxHp);
            }
        }
    }

    public void OnNoteMiss()
    {
        if (isGameOver)
        {
            return;
        }

        // A miss inside the grace period costs no hp. Otherwise a remaining shield charge is
        // spent, and the method returns before hp is lowered or game over is checked.
        if (shieldTime <= 0F)
        {
            if(shield > 0)
            {
                ActiveCard(CARD.Tree);
                ActiveCard(CARD.Tree2);
                return;
            }

            // Hp never drops below 0: hp 50 with damage 80 gives 0.
            hp = Mathf.Clamp(hp - damage, 0, maxHp);
            hpBar.UpdateHp(hp, maxHp);
        }

        CheckGameOver();
    }

    /// <summary>
    /// At hp 0, Break2 gets one chance to restore full hp, then Wakcho2 can switch on god mode. The
    /// game ends only if neither applies.
    /// </summary>
    protected virtual void CheckGameOver()
    {
        if (hp <= 0)
        {
            if (IsExistCard(CARD.Break2))
            {
              

                var card = BundlePackage.resourceBundle.GetCardEquip(CARD.Break2);

                // The equip value is a percent chance: value 30 succeeds when the roll, scaled to
                // 0..100, is under 30.
                if (UnityEngine.Random.value * 100F < card.Value)
                {
                    ActiveCard(CARD.Break2);
                }
            }

            // Checked again because Break2 may have refilled hp.
            if (hp <= 0)
            {
                if (!isGodMode)
                {
                    if (IsExistCard(CARD.Wakcho2))
                    {
                        ActiveCard(CARD.Wakcho2);
                        isGodMode = true;
                    }
                }

                if (!isGodMode)
                {
                    OnGameOver();
                }
            }
        }
    }

    protected void OnGameOver()
    {
        isGameOver = true;

        // Judgement is switched off and options are locked before the game-over screen opens.
        Judgement.Instance.enabled = false;
        OptionHandler.SwitchLock(true);

        GearEffecter.Instance.OnGameOver();

        gameOver.gameObject.SetActive(true);
        gameOver.OnGameOver();
    }

    public virtual void OnEndJudgement()
    {
        // Runs at most once, and never after game over.
        if (isGameOver || isGameClear)
        { 
            return;
        }

        isGameClear = true; 

        StartCoroutine(IEWaitEndMusic());
    }

    /// <summary>
    /// Records the result, then waits until the song may end before fading to the Result scene.
    /// </summary>
    protected IEnumerator IEWaitEndMusic()
    {
        OptionHandler.SwitchLock(true);


        bool isRecord = false;

        if (result.isFullCombo)
        {
            GearEffecter.Instance.OnFullCombo();
        }

        // Auto play is never recorded; its result data is cleared through AutoClear.
        if (!user.isStoryMode)
        {
            if (BundlePackage.closet.gameMode == GAMEMODE.AUTO)
            {
                result.AutoClear();
            }
        }

        if (!user.isStoryMode)
        {
            if (BundlePackage.closet.gameMode != GAMEMODE.AUTO)
            {
                // Normal records count only outside equip mode; equip mode is recorded separately
                // below.
                if (!BundlePackage.closet.IsEquipMode(user.selectedBundle.sheet.mode))
                {
                    isRecord = BundlePackage.userRecord.OnRecord(result, BundlePackage.closet.isPlusMode);

                    if (isRecord)
                    {
                        GearEffecter.Instance.OnNewScore();
                    }
                }
            }
        }

        if (BundlePackage.closet.IsEquipMode(user.selectedBundle.sheet.mode))
        {
            BundlePackage.userRecord.OnRecordEquip(BundlePackage.closet.isPlusMode);
        }

        // A full combo or a new record lengthens the wait from 1.5 to 2.1 seconds.
        float endWaitTime = (result.isFullCombo || isRecord) ? 2.1F : 1.5F;

        bool isEndFast = Setting.Instance.IsEndFast;

        while (true)
        {
            if(!music.isPlaying)
            {
                videoImage.SetActive(false);
            }

            endWaitTime = Mathf.Clamp(endWaitTime - Time.deltaTime, 0F, 10F);

            // With the fast-end setting, play leaves as soon as the timer runs out while unpaused;
            // otherwise it also waits for the music to stop.
            if (isEndFast)
            {
                if (!isPauseGame)
                {
                    if (endWaitTime <= 0F)
                    {
                        break;
                    }
                }
            }
            else
            {
                if (!isPauseGame && !music.isPlaying && endWaitTime <= 0F)
                {
                    break;
                }
            }

            yield return null;
        }

        Fader.Instance.FadeOut(() =>
        {
            SceneManager.LoadScene("Result");
        });
    }

    /// <summary>
    /// Pauses play and raises onPauseGame; the music is paused only if it has started.
    /// </summary>
    public void OnOpenOption()
    {
        isPauseGame = true;

        onPauseGame?.Invoke();

        if (isStartGame)
        {
            music.OnPauseMusic();
        }
    }

    /// <summary>
    /// Handles the option menu's command. Each scene command pauses the video and fades to its
    /// scene; continue, or any unknown command, resumes after GameTimer's countdown.
    /// </summary>
    public void OnCloseOption(string command)
    {
        switch (command)
        {
            case "retry":
                music.video.Pause();
                videoImage.SetActive(false);
                Fader.Instance.FadeOut(() =>
                {
                    SceneManager.LoadScene("Game");
                });
                break;

            case "goSelect":
                music.video.Pause();
                Fader.Instance.FadeOut(() =>
                {
                    SceneManager.LoadScene("Main");
                });
                break;

            case "goStory":
                music.video.Pause();
                Fader.Instance.FadeOut(() =>
                {
                    SceneManager.LoadScene("StoryMain");
                });
                break;

            case "goTitle":
                music.video.Pause();
                Fader.Instance.FadeOut(() =>
                {
                    SceneManager.LoadScene("Title");
                });
                break;

            case "goTitleStory":
                music.video.Pause();
                // Leaving a story game for the title costs a life, clamped to 1..99, so a save
                // with 1 life keeps 1.
                BundlePackage.storyBundle.save.life = Mathf.Clamp(BundlePackage.storyBundle.save.life - 1, 1, 99);
                BundlePackage.storyBundle.Save();

                Fader.Instance.FadeOut(() =>
                {
                    SceneManager.LoadScene("Title");
                });
               
                break;

            case "continue":
            default:
                // The pause lifts only when the timer callback runs, so notes stay snapped until
                // then.
                GameTimer.Instance.StartTimer(() =>
                {
                    isPauseGame = false;

                    onUnpauseGame?.Invoke();

                    if (isStartGame)
                    {
                        music.OnPlayMusic();
                    }
                });
                break;
        }
    }
}
