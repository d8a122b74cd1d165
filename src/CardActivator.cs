using TMPro;
using UnityEngine;

/// <summary>
/// Shows which equipped card has just worked.
/// </summary>
public class CardActivator : MonoBehaviour
{
    [SerializeField]
    TMP_Text nameText;

    [SerializeField]
    Animation anim;

    public void ActivateCard(HaveCard card)
    {
        nameText.text = card.id.ToString();
        anim.Play();
    }
}
