/*
 * Fills the result screen's song panel with album art, title, artist, an equip-mode mark and one
 * mode badge. The panel stays hidden until Setup runs.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ResultMusicInfo : MonoBehaviour
{
    [SerializeField]
    GameObject panel;

    [SerializeField]
    Image albumImage;

    [SerializeField]
    Image equipMarkImage;

    [SerializeField]
    TMP_Text titleText;

    [SerializeField]
    TMP_Text artistText;

    [SerializeField]
    GameObject[] modePanels;

    void Start()
    {
        panel.SetActive(false);
    }

    public void Setup(MusicBundle bundle)
    {
        albumImage.sprite = bundle.album;
        titleText.text = bundle.info.title;
        artistText.text = bundle.info.artist;

        equipMarkImage.gameObject.SetActive(BundlePackage.closet.IsEquipMode(User.Instance.selectedBundle.sheet.mode));

        panel.SetActive(true);

        // Plus mode shifts the badge index by 4, so mode value 2 shows panel 6. Every other panel
        // is hidden, and no panel shows if the index is past the end of the array.
        int index = (int)bundle.sheet.mode + (BundlePackage.closet.gameMode == GAMEMODE.PLUS ? 4 : 0);

        for(int i = 0; i < modePanels.Length; i++)
        {
            modePanels[i].SetActive(i == index);
        }
    }
}
