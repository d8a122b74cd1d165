/*
 * Shows one labelled value on the result screen, hidden until Setup sets its text. ShowNew and
 * ShowIncrease do nothing here; subclasses override them.
 */
using UnityEngine;
using TMPro;

public class ResultScore : MonoBehaviour
{
    [SerializeField]
    GameObject panel;

    [SerializeField]
    TMP_Text scoreText;

    protected void Start()
    {
        panel.SetActive(false);
    }

    public virtual void Setup(string score)
    {
        scoreText.text = score;
        panel.SetActive(true);
    }

    public virtual void ShowNew()
    {

    }

    public virtual void ShowIncrease(string  str)
    {

    }
}
