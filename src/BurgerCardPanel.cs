/*
 * Builds the panel's card list from a copy of the story save's held cards, so SetupCardList gets a
 * new list rather than the save's own.
 */
using System.Collections.Generic;

public class BurgerCardPanel : CardPanel
{
    public override void UpdateCardPanel()
    {
        List<HaveCard> haveCards = new List<HaveCard>();

        for (int i = 0; i < BundlePackage.storyBundle.save.haveCards.Count; i++)
        {
            haveCards.Add(BundlePackage.storyBundle.save.haveCards[i]);
        }

        int cardCount = haveCards.Count;

        // With no held cards, a single level-1 Pop card is shown so the panel is never empty.
        if(cardCount <= 0)
        {
            // 팝
            cardCount = 1;
            haveCards.Add(new HaveCard(BundlePackage.resourceBundle.GetCard(CARD.Pop, 1)));
        }

        SetupCardList(haveCards, cardCount);
    }
}
