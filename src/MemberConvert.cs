public enum STORY_CATEGORY
{
    Chapter1,
    Chapter2,
    Chapter3,
    Chapter4
}

public static class MemberConvert
{
    /// <summary>
    /// The boss member's key, 'b' to 'e' by chapter; 'a' is the angel's and 'p' the level-12 member's.
    /// </summary>
    public static char ToKey(STORY_CATEGORY category)
    {
        return (char)('b' + (int)category);
    }
}
