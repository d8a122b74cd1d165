using System.Collections;
using TMPro;
using UnityEngine;

/// <summary>
/// Whether a window is open over the scene, so the scene leaves keys to it.
/// </summary>
public static class Windows
{
    public static bool isShowing;
}

/// <summary>
/// A message window that Return closes.
/// </summary>
public class Popup : MonoBehaviour
{
    [SerializeField]
    GameObject panel;

    [SerializeField]
    TMP_Text messageText;

    public static Popup Instance { get; set; }

    void Awake()
    {
        Instance = this;
        panel.SetActive(false);
    }

    public void Show(string message)
    {
        messageText.text = message;
        panel.SetActive(true);
        Windows.isShowing = true;
    }

    void Update()
    {
        if (panel.activeSelf && Input.GetKeyDown(KeyCode.Return))
        {
            panel.SetActive(false);
            StartCoroutine(IEClose());
        }
    }

    // The window counts as open to the end of this frame, so the scene does not read the same Return.
    IEnumerator IEClose()
    {
        yield return null;
        Windows.isShowing = false;
    }
}
