/// <summary>
/// The loaded data that every scene reads.
/// </summary>
public static class BundlePackage
{
    public static Closet closet;
    public static StoryBundle storyBundle;
    public static ResourceBundle resourceBundle;
    public static UserRecord userRecord;
}
