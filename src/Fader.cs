using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The screen that covers a scene change.
/// </summary>
public class Fader : MonoBehaviour
{
    [SerializeField]
    protected CanvasGroup group;

    const float FADE_TIME = 0.5F;

    public static Fader Instance { get; set; }

    void Awake()
    {
        Instance = this;
    }

    public void FadeIn()
    {
        StartCoroutine(IEFade(0F, null));
    }

    public void FadeOut(Action onEnd)
    {
        StartCoroutine(IEFade(1F, onEnd));
    }

    /// <summary>
    /// Takes the screen from the other end to alpha (0 or 1), then calls onEnd if given.
    /// </summary>
    protected IEnumerator IEFade(float alpha, Action onEnd)
    {
        group.alpha = 1F - alpha;
        float step = (alpha > 0F ? 1F : -1F) / FADE_TIME;

        while (group.alpha != alpha)
        {
            group.alpha = Mathf.Clamp(group.alpha + step * Time.deltaTime, 0F, 1F);
            yield return null;
        }

        onEnd?.Invoke();
    }
}
