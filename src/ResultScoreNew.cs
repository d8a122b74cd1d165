using TMPro;
using UnityEngine;

public class ResultScoreNew : ResultScore
{
    [SerializeField]
    GameObject newText;

    [SerializeField]
    TMP_Text increaseText;

    public override void Setup(string score)
    {
        base.Setup(score);

        // The mark and change are cleared on each Setup, so ShowNew and ShowIncrese must be called
        // afterwards.
        newText.SetActive(false);
        increaseText.text = string.Empty;
    }

    public override void ShowNew()
    {
        newText.SetActive(true);
    }

    public override void ShowIncrese(string str)
    {
        increaseText.text = str;
    }

   
}
