/// <summary>
/// The player's settings.
/// </summary>
public class Setting
{
    public static Setting Instance { get; set; } = new Setting();

    // Leave the play scene when the end wait is over, without waiting for the song to end.
    public bool IsEndFast { get; set; }
}
