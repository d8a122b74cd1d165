using UnityEngine;

/// <summary>
/// The gear beside the play field; each event plays its animation of the same name.
/// </summary>
public class GearEffecter : MonoBehaviour
{
    [SerializeField]
    Animation anim;

    public static GearEffecter Instance { get; set; }

    void Awake()
    {
        Instance = this;
    }

    public void OnGameOver()
    {
        anim.Play(nameof(OnGameOver));
    }

    public void OnFullCombo()
    {
        anim.Play(nameof(OnFullCombo));
    }

    public void OnNewScore()
    {
        anim.Play(nameof(OnNewScore));
    }
}
