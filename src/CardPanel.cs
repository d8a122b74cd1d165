using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// Base of the card lists: each slot shows one card's name and level.
/// </summary>
public abstract class CardPanel : MonoBehaviour
{
    [SerializeField]
    TMP_Text[] cardSlots;

    void Start()
    {
        UpdateCardPanel();
    }

    public abstract void UpdateCardPanel();

    protected void SetupCardList(List<HaveCard> haveCards, int cardCount)
    {
        for (int i = 0; i < cardSlots.Length; i++)
        {
            cardSlots[i].gameObject.SetActive(i < cardCount);

            if (i < cardCount)
            {
                cardSlots[i].text = haveCards[i].id + " Lv." + haveCards[i].level;
            }
        }
    }
}
