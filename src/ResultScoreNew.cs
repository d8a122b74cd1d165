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

        // The mark and change are cleared on each Setup, so ShowNew and ShowIncrease must be called
        // afterwards.
        newText.SetActive(false);
        increaseText.text = string.Empty;
    }

    public override void ShowNew()
    {
        newText.SetActive(true);
    }

    public override void ShowIncrease(string str)
    {
        increaseText.text = str;
    }

   
}
