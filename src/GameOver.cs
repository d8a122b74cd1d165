using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The game-over screen; Return leaves the play scene.
/// </summary>
public class GameOver : MonoBehaviour
{
    [SerializeField]
    Animation anim;

    public void OnGameOver()
    {
        anim.Play();

        if (User.Instance.isStoryMode)
        {
            BundlePackage.storyBundle.save.isBeforeFail = true;
            BundlePackage.storyBundle.Save();
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Return))
        {
            // Disabled so a second Return does not start another fade.
            enabled = false;

            Fader.Instance.FadeOut(() =>
            {
                SceneManager.LoadScene(User.Instance.isStoryMode ? "StoryMain" : "Main");
            });
        }
    }
}
