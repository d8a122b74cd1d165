/*
 * Holds one play's result in a ScriptableObject that the play and result screens both reference.
 * Init clears the counters, rank and new-record flags.
 */
using UnityEngine;

public class ResultData : ScriptableObject 
{
    public RANK rank;

    public int maxCombo;
    public int hitCount;
    public int highCombo;
    public float rate;
    public int score;

    public int perfect;
    public int great;
    public int good;
    public int bad;
    public int miss;

    public bool isFullCombo;
    
    public bool isNewRate;
    public bool isNewScore;

    public float increaseRate;
    public int increaseScore;

    public void AutoClear()
    {
        Init();
    }

    public void Init()
    {
        // maxCombo, increaseRate and increaseScore are left untouched.
        rank = RANK.Noob;
        hitCount = 0;
        highCombo = 0;
        rate = 0F;
        score = 0;
        perfect = 0;
        great = 0;
        good = 0;
        bad = 0;
        miss = 0;
        isFullCombo = false;
        isNewRate = false;
        isNewScore = false;
    }
}
