using UnityEngine;

/// <summary>
/// The pause menu: Escape opens it, and its buttons close it with their command.
/// </summary>
public class OptionHandler : MonoBehaviour
{
    [SerializeField]
    GameObject optionPanel;

    static bool isLock;

    public static void SwitchLock(bool isLock)
    {
        OptionHandler.isLock = isLock;
    }

    void Start()
    {
        isLock = false;
        optionPanel.SetActive(false);
    }

    void Update()
    {
        if (!isLock && !optionPanel.activeSelf && Input.GetKeyDown(KeyCode.Escape))
        {
            optionPanel.SetActive(true);
            NoteGenerator.Instance.OnOpenOption();
        }
    }

    /// <summary>
    /// Called by the panel's buttons: continue, retry, goSelect, goStory, goTitle or goTitleStory.
    /// </summary>
    public void OnClickButton(string command)
    {
        optionPanel.SetActive(false);
        NoteGenerator.Instance.OnCloseOption(command);
    }
}
