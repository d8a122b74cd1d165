/*
 * Judges each note by the gap between its time and the song time. The gap in milliseconds falls
 * into the first window it fits, scaled by judgeMillSecRate, and otherwise counts as Miss.
 * SetupNote takes the open notes and resets the result. Each frame, a lane key judges an open note
 * in that lane, notes past the Bad window turn Miss, and auto play judges every due note Perfect.
 * When the list empties, OnEndNote works out the rate, score and rank and tells the NoteGenerator.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public enum RANK
{
    Noob,
    Chicken,
    Pro,
    Bob,
    Hacker,
    Kagae
}

/// <summary>
/// Judges the notes by the lane keys against the song time, counts them into the result and tells
/// the NoteGenerator of each hit and miss.
/// </summary>
public class Judgement : MonoBehaviour
{
    public enum JUDGE
    {
        Perfect,
        Great,
        Good,
        Bad,
        Miss
    }

    [SerializeField]
    Music music;

    [SerializeField]
    ResultData result;

    // Windows of Perfect, Great, Good and Bad; a note later than the last is a Miss.
    readonly float[] judgeMillSec = { 40F, 80F, 120F, 160F };

    // Lanes 0 to 3.
    readonly KeyCode[] lineKeys = { KeyCode.D, KeyCode.F, KeyCode.J, KeyCode.K };

    // Judged notes leave this list, which the generator shares, so it stops showing them.
    List<Note> notes;

    /// <summary>
    /// Scales every window. A value of 10 gives 1.1, which stretches the Perfect window to 44 ms.
    /// </summary>
    float judgeMillSecRate = 1F;

    bool isAutoPlay;

    int combo;

    CARD noobProCard;
    int noobProValue;

    public static Judgement Instance { get; set; }

    void Awake()
    {
        Instance = this;
    }

    public void SwitchAutoPlay(bool isAutoPlay)
    {
        this.isAutoPlay = isAutoPlay;
    }

    public void UpdateJudgeMillSecRate(int value)
    {
        judgeMillSecRate = 1F + value * 0.01F;
    }

    public void AddNoobProCard(CARD id, int value)
    {
        noobProCard = id;
        noobProValue = value;
    }

    public void SetupNote(List<Note> notes)
    {
        this.notes = notes;
        result.Init();
        // maxCombo becomes the note count, the denominator of the rate. An empty list would make
        // OnEndNote divide by zero.
        result.maxCombo = notes.Count;
    }

    void Update()
    {
        // Nothing is judged before SetupNote or after the last note, so OnEndNote runs once each
        // time the list empties.
        if (notes == null || notes.Count == 0)
        {
            return;
        }

        if (isAutoPlay)
        {
            // This is a loop so that several notes due in the same frame are all taken.
            while (notes.Count > 0 && notes[0].time <= music.time)
            {
                OnJudge(notes[0], JUDGE.Perfect);
            }
        }
        else
        {
            for (int line = 0; line < lineKeys.Length; line++)
            {
                // The lane's first open note in list order is judged. A press further than the Bad
                // window from it judges nothing and leaves the note open.
                var note = Input.GetKeyDown(lineKeys[line]) ? notes.Find(openNote => openNote.line == line) : null;
                if (note != null)
                {
                    // The absolute value lets early and late presses share the same windows, so 30
                    // ms either side is Perfect.
                    JUDGE judge = GetJudge(Mathf.Abs(note.time - music.time) * 1000F);
                    if (judge != JUDGE.Miss)
                    {
                        OnJudge(note, judge);
                    }
                }
            }

            // Only late notes turn Miss here. A note 200 ms behind the song is past 160 ms and is
            // missed. A note still ahead gives a negative gap, which fits the Perfect window and
            // stops the loop.
            while (notes.Count > 0 && GetJudge((music.time - notes[0].time) * 1000F) == JUDGE.Miss)
            {
                OnJudge(notes[0], JUDGE.Miss);
            }
        }

        if (notes.Count == 0)
        {
            OnEndNote();
        }
    }

    JUDGE GetJudge(float millSec)
    {
        // Finds the first window the gap fits: at rate 1, 90 ms gives index 2, Good. The index
        // maps straight onto JUDGE, so the windows must stay in the enum's order.
        int index = Array.FindIndex(judgeMillSec, window => millSec <= window * judgeMillSecRate);
        return index < 0 ? JUDGE.Miss : (JUDGE)index;
    }

    void OnJudge(Note note, JUDGE judge)
    {
        // The note is removed first so it is never judged again, including by the Miss loop.
        notes.Remove(note);
        note.gameObject.SetActive(false);

        // With the noob-pro card a Bad may count as Good, by its value in percent.
        if (judge == JUDGE.Bad && UnityEngine.Random.value * 100F < noobProValue)
        {
            judge = JUDGE.Good;
            NoteGenerator.Instance.ActiveCard(noobProCard);
        }

        switch (judge)
        {
            case JUDGE.Perfect:
                result.perfect++;
                break;
            case JUDGE.Great:
                result.great++;
                break;
            case JUDGE.Good:
                result.good++;
                break;
            case JUDGE.Bad:
                result.bad++;
                break;
            case JUDGE.Miss:
                result.miss++;
                combo = 0;
                NoteGenerator.Instance.OnNoteMiss();
                // A Miss returns before the hit count and the combo are updated, so it adds to
                // neither.
                return;
        }

        result.hitCount++;
        combo++;
        result.highCombo = Math.Max(result.highCombo, combo);
        NoteGenerator.Instance.OnNoteHit(judge, combo);
    }

    void OnEndNote()
    {
        // Weights of 100, 70, 40 and 10 per judgement, divided by the note count, give a
        // percentage. For example, 3 Perfect and 1 Miss out of 4 notes give 75.
        result.rate = (100F * result.perfect + 70F * result.great + 40F * result.good + 10F * result.bad) / result.maxCombo;
        // A rate of 75 gives 750000, and a rate of 100 gives 1000000.
        result.score = Mathf.RoundToInt(result.rate * 10000F);
        // Each threshold is checked from the top down. A rate of 75 is below 80 but at least 70,
        // so it is Chicken.
        result.rank = result.rate >= 99F ? RANK.Kagae
            : result.rate >= 95F ? RANK.Hacker
            : result.rate >= 90F ? RANK.Bob
            : result.rate >= 80F ? RANK.Pro
            : result.rate >= 70F ? RANK.Chicken
            : RANK.Noob;
        // A full combo only needs no Miss, so Bad judgements still allow it.
        result.isFullCombo = result.miss == 0;

        NoteGenerator.Instance.OnEndJudgement();
    }
}
