/// <summary>
/// The loading screen that a scene change may leave over the next scene; null when none did.
/// </summary>
public class LoadingFader : Fader
{
    public static new LoadingFader Instance { get; set; }

    void Awake()
    {
        Instance = this;
    }

    public void FadeOut()
    {
        StartCoroutine(IEFade(0F, () =>
        {
            Instance = null;
            Destroy(gameObject);
        }));
    }
}
