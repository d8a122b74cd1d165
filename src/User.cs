/// <summary>
/// The player's choices for the current run.
/// </summary>
public class User
{
    public static User Instance { get; set; } = new User();

    public MusicBundle selectedBundle;

    public bool isStoryMode;
}
