using System;
using UnityEngine;

/// <summary>
/// Shows a story talk a line at a time; Return shows the next once a line is typed out.
/// </summary>
public class StoryTalker : MonoBehaviour
{
    [SerializeField]
    TextAnimation textAnimation;

    [SerializeField]
    string[] startTalks;

    [SerializeField]
    string[] clearTalks;

    [SerializeField]
    string[] failTalks;

    string[] talks;

    Action onEnd;

    int index;

    bool isTyped;

    public void SetupStory(bool isStart, bool isFail, Action onEnd)
    {
        talks = isStart ? startTalks : (isFail ? failTalks : clearTalks);
        this.onEnd = onEnd;
    }

    public void StartStory()
    {
        ShowNext();
    }

    void Update()
    {
        if (isTyped && Input.GetKeyDown(KeyCode.Return))
        {
            ShowNext();
        }
    }

    void ShowNext()
    {
        isTyped = false;

        if (index < talks.Length)
        {
            textAnimation.PlayText(talks[index++], () => isTyped = true);
        }
        else
        {
            onEnd();
        }
    }
}
