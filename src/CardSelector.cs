/*
 * Lists the resource bundle's story cards on its own text, numbered from 1, and adds a card to the
 * story save when its number key is pressed. After pickCount picks it saves the story, raises
 * onEndSelect and destroys itself.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;

/// <summary>
/// Lists the story cards on its text; number keys pick them into the story save.
/// </summary>
public class CardSelector : MonoBehaviour
{
    public static event Action onEndSelect;

    public static int pickCount;

    int picked;

    void Start()
    {
        GetComponent<TMP_Text>().text = string.Join("\n", BundlePackage.resourceBundle.storyCards.Select((card, index) => (index + 1) + ". " + card.id));
    }

    void Update()
    {
        var cards = BundlePackage.resourceBundle.storyCards;

        for (int i = 0; i < cards.Count; i++)
        {
            // Alpha1 + i means key 1 picks card 0 and key 2 picks card 1.
            if (Input.GetKeyDown(KeyCode.Alpha1 + i))
            {
                BundlePackage.storyBundle.save.haveCards.Add(new HaveCard(cards[i]));

                // With pickCount at 0 or less, the first pick ends the selection at once.
                if (++picked >= pickCount)
                {
                    BundlePackage.storyBundle.Save();
                    onEndSelect?.Invoke();
                    Destroy(gameObject);
                }
                // Only one card is taken per frame, even if several keys are down.
                return;
            }
        }
    }
}
