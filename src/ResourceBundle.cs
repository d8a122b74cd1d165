using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The cards and the art and voices that are loaded by key.
/// </summary>
public class ResourceBundle
{
    public List<Card> storyCards = new List<Card>
    {
        new Card { id = CARD.Pop, level = 1 },
        new Card { id = CARD.Tree, level = 1 }
    };

    // Equip cards' values: percents, but Tree2's shield count.
    readonly Dictionary<CARD, int> equipValues = new Dictionary<CARD, int>
    {
        { CARD.Noobpro2, 30 },
        { CARD.Snail2, 5 },
        { CARD.Tree2, 3 },
        { CARD.TrueEye2, 20 },
        { CARD.Bmw2, 10 },
        { CARD.Tool2, 25 },
        { CARD.Break2, 30 },
        { CARD.Wakcho2, 0 }
    };

    public Card GetCard(CARD id, int level)
    {
        return storyCards.Find(card => card.id == id && card.level == level);
    }

    public Card GetCardEquip(CARD id)
    {
        return new Card { id = id, level = 1, Value = equipValues[id] };
    }

    public Sprite GetMemberSprite(string key)
    {
        return Resources.Load<Sprite>("Member/" + key);
    }

    public Sprite GetBackground(string key)
    {
        return Resources.Load<Sprite>("Background/" + key);
    }

    public AudioClip GetVoice(string key)
    {
        return Resources.Load<AudioClip>("Voice/" + key);
    }
}
