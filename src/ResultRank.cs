/*
 * Shows the rank badge. Show sets the up and down sprites and the rank name from the rank, then
 * reveals the group with its animation. OnEndAppear switches to the looping animation and adds an
 * extra effect for Kagae.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ResultRank : MonoBehaviour
{
    [SerializeField]
    Animation anim;

    [SerializeField]
    Animation kageEffectAnim;

    [SerializeField]
    CanvasGroup group;

    [SerializeField]
    Image rankUpImage;

    [SerializeField]
    Image rankDownImage;

    [SerializeField]
    TMP_Text rankText;

    /// <summary>
    /// Indexed by the rank's enum value, so entries must be in rank order; each entry's own rank
    /// field is not checked.
    /// </summary>
    [SerializeField]
    RankImage[] rankImages;

    [System.Serializable]
    struct RankImage
    {
        public RANK rank;
        public Sprite downSprite;
        public Sprite upSprite;
    }

    RANK rank;

    /// <summary>
    /// Rank names, also indexed by enum value.
    /// </summary>
    readonly string[] rankKorea = new string[]
    {
        "눕"
        , "계륵"
        , "프로"
        , "국밥"
        , "해커"
        , "리카게"
    };

    void Start()
    {
        // The badge stays invisible until Show sets alpha to 1, and the Kagae effect stays off
        // until OnEndAppear.
        group.alpha = 0F;
        kageEffectAnim.gameObject.SetActive(false);
    }

    public void Show(RANK rank)
    {
        this.rank = rank;

        rankUpImage.sprite = rankImages[(int)rank].upSprite;
        rankDownImage.sprite = rankImages[(int)rank].downSprite;
        rankText.text = rankKorea[(int)rank];

        group.alpha = 1F;
        anim.Play();
    }

    public void OnEndAppear()
    {
        anim.Play("Rank_Loop");

        if(rank == RANK.Kagae)
        {
            kageEffectAnim.gameObject.SetActive(true);
            kageEffectAnim.Play();
        }

    }
}
