/*
 * Shows a rank comment panel on the result screen. Show picks a sprite and voice clip from the
 * rank and plays the panel animation. PlayCommant later types out a comment chosen by the same
 * stored rank.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ResultCommant : MonoBehaviour
{
    [SerializeField]
    GameObject panel;

    [SerializeField]
    Animation anim;

    [Header("Angel")]
    [SerializeField]
    Sprite[] angelSprites;

    [SerializeField]
    Image angleImage;

    [SerializeField]
    AudioSource voiceAudio;

    [Header("Commant")]
    [SerializeField]
    TextAnimation textAnim;

    RANK rank;

    void Start()
    {
        panel.SetActive(false);
        textAnim.gameObject.SetActive(false);
    }

    public void Show(RANK rank)
    {
        this.rank = rank;

        panel.SetActive(true);

        anim.Play();

        int index = ((int)rank);
        // Two consecutive rank values share one sprite, so values 2 and 3 both use index 1.
        angleImage.sprite = angelSprites[index / 2];

        // The voice key is the rank value plus one, so value 0 loads "a01".
        voiceAudio.clip = BundlePackage.resourceBundle.GetVoice("a0" + (index + 1));
        voiceAudio.Play();
    }

    public void PlayCommant()
    {
        textAnim.gameObject.SetActive(true);

        string commant = string.Empty;

        // A rank with no case leaves the text empty.
        switch(rank)
        {
            case RANK.Noob:
                commant = "처음부터 차근차근\n다시 시작해보도록 하죠~";
                break;

            case RANK.Chicken:
                commant = "더 연습하시면\n좋은 결과가 나올겁니다~";
                break;

            case RANK.Pro:
                commant = "나쁘지 않게 잘하셨습니다!";
                break;

            case RANK.Bob:
                commant = "오 잘 하시는데요?? 킹아킹아~!!";
                break;

            case RANK.Hacker:
                commant = "이게 해커의 실력이죠!!";
                break;

            case RANK.Kagae:
                commant = "대박~~ 진짜 레게노네요!!\n축하드립니다!";
                break;
        }

        // The text animation is started with a null callback, so nothing runs when it finishes.
        textAnim.PlayText(commant, null);
    }
}
