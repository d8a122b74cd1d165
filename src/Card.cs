/*
 * Card ids and levels. Card also carries a Value, while HaveCard copies only the id and level into
 * a serializable form that the story save keeps.
 */
using System;

public enum CARD
{
    Pop,
    Tree,
    Noobpro2,
    Snail2,
    Tree2,
    TrueEye2,
    Bmw2,
    Tool2,
    Break2,
    Wakcho2
}

public class Card
{
    public CARD id;
    public int level;

    public int Value { get; set; }
}

[Serializable]
public class HaveCard
{
    public CARD id;
    public int level;

    public HaveCard()
    {
    }

    public HaveCard(Card card)
    {
        id = card.id;
        level = card.level;
    }
}
