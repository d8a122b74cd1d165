/*
 * Runs the count-in. StartTimer shows 3, 2 and 1 on the timer text for a second each, clears it,
 * and then calls onEnd, which must not be null because it is called unchecked.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;

/// <summary>
/// Counts 3, 2, 1 before the game goes on.
/// </summary>
public class GameTimer : MonoBehaviour
{
    [SerializeField]
    TMP_Text timerText;

    public static GameTimer Instance { get; set; }

    void Awake()
    {
        Instance = this;
    }

    public void StartTimer(Action onEnd)
    {
        StartCoroutine(IETimer(onEnd));
    }

    IEnumerator IETimer(Action onEnd)
    {
        for (int count = 3; count > 0; count--)
        {
            timerText.text = count.ToString();
            yield return new WaitForSeconds(1F);
        }

        timerText.text = string.Empty;
        onEnd();
    }
}
