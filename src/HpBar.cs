/*
 * Shows hp as a fill fraction and as "hp / maxHp" text; for example, 30 of 100 fills 0.3.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HpBar : MonoBehaviour
{
    [SerializeField]
    Image fillImage;

    [SerializeField]
    TMP_Text hpText;

    public void UpdateHp(int hp, int maxHp)
    {
        fillImage.fillAmount = (float)hp / maxHp;
        hpText.text = hp + " / " + maxHp;
    }
}
