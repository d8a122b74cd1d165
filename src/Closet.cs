using System.Collections.Generic;

public enum GAMEMODE
{
    NORMAL,
    PLUS,
    AUTO
}

/// <summary>
/// The player's game mode, the modes played in equip mode and the equipped cards.
/// </summary>
public class Closet
{
    public GAMEMODE gameMode;

    public List<MODE> equipModes = new List<MODE>();

    public List<HaveCard> equipCards = new List<HaveCard>();

    public bool isPlusMode => gameMode == GAMEMODE.PLUS;

    public bool IsEquipMode(MODE mode)
    {
        return equipModes.Contains(mode);
    }

    public HaveCard GetHaveCard(CARD id)
    {
        return equipCards.Find(card => card.id == id);
    }
}
