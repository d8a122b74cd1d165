using System;
using System.Collections;
using TMPro;
using UnityEngine;

/// <summary>
/// Types a text out on its TMP_Text, a letter a frame.
/// </summary>
public class TextAnimation : MonoBehaviour
{
    public void PlayText(string text, Action onEnd)
    {
        StartCoroutine(IEPlayText(text, onEnd));
    }

    IEnumerator IEPlayText(string text, Action onEnd)
    {
        var textBox = GetComponent<TMP_Text>();

        for (int length = 1; length <= text.Length; length++)
        {
            textBox.text = text.Substring(0, length);
            yield return null;
        }

        onEnd?.Invoke();
    }
}
