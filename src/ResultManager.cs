/*
 * Runs the result screen. It plays the song's preview video and audio, reveals the stored
 * ResultData step by step, then either plays the story win sequence and card pick or goes straight
 * to the prompt that leaves the scene. The coroutines form a chain: IEResultProcess starts
 * IEStoryClear or IESubmit, and IEStoryClear ends by starting IESubmit.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Video;

public class ResultManager : MonoBehaviour
{
    [Header("Data")]
    [SerializeField]
    StoryTalker talkerPrefab;

    [SerializeField]
    ResultData resultData;

    [Header("Result")]
    [SerializeField]
    ResultMusicInfo resultMusicInfo;

    [SerializeField]
    ResultRank rank;

    [SerializeField]
    ResultCommant commant;

    [Header("Audio")]
    [SerializeField]
    AudioSource submitAudio;

    [Header("Content")]
    [SerializeField]
    GameObject urlPanel;

    [SerializeField]
    GameObject submitPanel;

    [SerializeField]
    ResultScore[] scores;


  

   

   VideoPlayer video;
  AudioSource audio;

    void Start()
    {
        // The video player and audio source are taken from this same object.
        video = GetComponent<VideoPlayer>();
        audio = GetComponent<AudioSource>();

        urlPanel.SetActive(false);
        submitPanel.SetActive(false);

        video.url = User.Instance.selectedBundle.previewUrl;
        video.Play();

        audio.Play();

        StartCoroutine(IEResultProcess());
    }

    IEnumerator IEResultProcess()
    {
        WaitForSeconds flipWait = new WaitForSeconds(0.1F);
        WaitForSeconds shortWait = new WaitForSeconds(0.35F);
        WaitForSeconds longWait = new WaitForSeconds(0.75F);

        yield return longWait;

        Fader.Instance.FadeIn();
        yield return shortWait;

        resultMusicInfo.Setup(User.Instance.selectedBundle);
        yield return shortWait;

        // The score slots are fixed: 0 high combo, 1 hits, 2 to 6 perfect through miss, 7 rate, 8
        // score. Counts use thousand separators, so 12345 shows "12,345".
        scores[0].Setup(resultData.highCombo.ToString("#,##0"));
        yield return flipWait;

        scores[1].Setup(resultData.hitCount.ToString("#,##0"));
        yield return flipWait;

        scores[2].Setup(resultData.perfect.ToString("#,##0"));
        yield return flipWait;

        scores[3].Setup(resultData.great.ToString("#,##0"));
        yield return flipWait;

        scores[4].Setup(resultData.good.ToString("#,##0"));
        yield return flipWait;

        scores[5].Setup(resultData.bad.ToString("#,##0"));
        yield return flipWait;

        scores[6].Setup(resultData.miss.ToString("#,##0"));
        yield return flipWait;

        // The rate shows two decimals, so 98.5 shows "98.50%".
        scores[7].Setup(resultData.rate.ToString("F2") + "%");

        // A drop shows in red with a down arrow and a rise in green with an up arrow; an unchanged
        // rate shows nothing.
        if (resultData.increaseRate < 0F)
        {
            scores[7].ShowIncrease("<color=#E62828>▼ " + Mathf.Abs(resultData.increaseRate).ToString("F2")+ "%");
        }
        else if(resultData.increaseRate > 0F)
        {
            scores[7].ShowIncrease("<color=#00BFA5>▲ " + resultData.increaseRate.ToString("F2") + "%");
        }

        yield return flipWait;

        scores[8].Setup(resultData.score.ToString("#,##0"));
        yield return shortWait;

        // New-record marks are shown only after the matching slot has been set.
        if (resultData.isNewRate)
        {
            scores[7].ShowNew();
        }

        if (resultData.isNewScore)
        {
            scores[8].ShowNew();
        }

        yield return shortWait;

        rank.Show( resultData.rank);
        yield return longWait;

        commant.Show(resultData.rank);
        yield return shortWait;

        // The shared result data is cleared once it has been displayed.
        resultData.AutoClear();

        if (User.Instance.isStoryMode)
        {
            StartCoroutine(IEStoryClear());
        }
        else
        {
            StartCoroutine(IESubmit());
        }
    }

    /// <summary>
    /// Records the story win and plays the talker until its callback fires. It then offers a card
    /// pick in early, low-difficulty stages, saves the stage as cleared and moves on to the submit
    /// prompt.
    /// </summary>
    IEnumerator IEStoryClear()
    {
        yield return new WaitForSeconds(1F);

        var talker = Instantiate(talkerPrefab);

        bool isEndStory = false;

        BundlePackage.storyBundle.StoryWin();
        talker.SetupStory(false, false, () => {
            isEndStory = true;
        });

        yield return new WaitForEndOfFrame();
        talker.StartStory();
        while(!isEndStory)
        {
            yield return null;
        }

        yield return new WaitForSeconds(0.2F);

        bool isSelectCard = false;
        // The handler is removed once the pick is over, as the event is static.
        Action onEndSelect = () => {
            isSelectCard = true;
        };
        CardSelector.onEndSelect += onEndSelect;
        Destroy(talker.gameObject);

        // The pick happens only below story level 9 and on a difficulty ordered before Chicken.
        // SelectCard loads on top of this scene, and the loop waits for its end event.
        if (BundlePackage.storyBundle.save.storyLevel < 9 && BundlePackage.storyBundle.save.difficult < DIFFICULT.Chicken)
        {
            CardSelector.pickCount = 1;
            SceneManager.LoadSceneAsync("SelectCard", LoadSceneMode.Additive);
            while(!isSelectCard)
            {
                yield return null;
            }
        }
        CardSelector.onEndSelect -= onEndSelect;
       
        if(User.Instance.isStoryMode)
        {
            var stage = BundlePackage.storyBundle.GetCurrentStage();
            // Clears the failed flag, marks the music cleared and saves.
            BundlePackage.storyBundle.save.isBeforeFail = false;
            BundlePackage.storyBundle.save.musicState = MUSIC_STATE.Clear;

            BundlePackage.storyBundle.Save();
        }

        yield return new WaitForSeconds(0.2F);

        StartCoroutine(IESubmit());
    }

    /// <summary>
    /// Polls keys each frame, ignoring them while a window is showing. Return leaves for StoryMain
    /// or Main; Tab opens the song's video URL, or shows a popup if there is none.
    /// </summary>
    IEnumerator IESubmit()
    {
        urlPanel.SetActive(true);
        submitPanel.SetActive(true);

        while (true)
        {
            if (!Windows.isShowing)
            {
                if (Input.GetKeyDown(KeyCode.Return))
                {
                    submitAudio.Play();
                    Fader.Instance.FadeOut(() => {

                        if (User.Instance.isStoryMode)
                        {
                            SceneManager.LoadScene("StoryMain");
                            return;
                        }

                        SceneManager.LoadScene("Main");
                    });
                    // Leaving the loop ends the coroutine, so Return is acted on only once.
                    break;
                }
                else if (Input.GetKeyDown(KeyCode.Tab))
                {
                    string url = User.Instance.selectedBundle.info.url;
                    if (string.IsNullOrEmpty(url))
                    {
                        Popup.Instance.Show("동영상 URL이 존재하지 않습니다.");
                    }
                    else
                    {
                        Application.OpenURL(url);
                    }
                }
            }

            yield return null;
        }
    }
}
