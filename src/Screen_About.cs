/*
 * Fills the about screen: one website button and three store buttons, each an image and a button
 * found by child name. Init sets the website sprite and link from the game settings. It then picks
 * a random start in PelteNixList and assigns three consecutive entries to the store buttons, each
 * of which opens that entry's store page.
 */
using LorvaTor;
using Sirenix.Utilities;
using UnityEngine;
using UnityEngine.UI;

public class Screen_About : MenuScreenBase
{
    public Image WebsiteImage;
    public Button WebsiteButton;

    public Image StoreImage;
    public Button StoreButton;

    public Image StoreImage2;
    public Button StoreButton2;

    public Image StoreImage3;
    public Button StoreButton3;

    protected override void SetRefs()
    {
        base.SetRefs();

        WebsiteImage = transform.FindDeepChild("Website").GetComponent<Image>();
        WebsiteButton = transform.FindDeepChild("Website").GetComponent<Button>();

        StoreImage = transform.FindDeepChild("Store").GetComponent<Image>();
        StoreButton = transform.FindDeepChild("Store").GetComponent<Button>();

        StoreImage2 = transform.FindDeepChild("Store 2").GetComponent<Image>();
        StoreButton2 = transform.FindDeepChild("Store 2").GetComponent<Button>();

        StoreImage3 = transform.FindDeepChild("Store 3").GetComponent<Image>();
        StoreButton3 = transform.FindDeepChild("Store 3").GetComponent<Button>();
    }

    protected override void Init()
    {
        base.Init();

        SetWebsiteButton();
        SetStoreButtons();
    }

    private void SetWebsiteButton()
    {
        WebsiteImage.sprite = GlobalConfig<GameSettings>.Instance.About.WebsiteSprite;

        // Clearing the listeners first keeps a repeated Init from opening the link more than once
        // per click.
        WebsiteButton.onClick.RemoveAllListeners();
        WebsiteButton.onClick.AddListener(() =>
        {
            Application.OpenURL(GlobalConfig<GameSettings>.Instance.About.WebsiteLink);
        });
    }

    private void SetStoreButtons()
    {
        // When the list is empty, all three store buttons are left untouched.
        if (GlobalConfig<GameSettings>.Instance.About.PelteNixList.Count > 0)
        {
            // The integer form of Random.Range excludes its upper bound, so gameId is a valid
            // index from 0 to Count - 1.
            int gameId = Random.Range(0, GlobalConfig<GameSettings>.Instance.About.PelteNixList.Count);

            SetStoreButton(StoreImage, StoreButton, gameId);
            // The indices wrap around the list, e.g. Count 5 and gameId 4 give entries 4, 0 and 1;
            // with fewer than three entries, the same entry lands on more than one button.
            SetStoreButton(StoreImage2, StoreButton2, (gameId + 1) % GlobalConfig<GameSettings>.Instance.About.PelteNixList.Count);
            SetStoreButton(StoreImage3, StoreButton3, (gameId + 2) % GlobalConfig<GameSettings>.Instance.About.PelteNixList.Count);
        }
    }

    private void SetStoreButton(Image i_StoreImage, Button i_StoreButton, int i_ID)
    {
        // After the modulo in SetStoreButtons, the index passed here is always in range.
        if (i_ID < GlobalConfig<GameSettings>.Instance.About.PelteNixList.Count)
        {
            i_StoreImage.sprite = GlobalConfig<GameSettings>.Instance.About.PelteNixList[i_ID].Sprite;

            i_StoreButton.onClick.RemoveAllListeners();
            i_StoreButton.onClick.AddListener(() =>
            {
                // The entry is read at click time, not at bind time, and both the Android and iOS
                // store ids are passed on.
                Utils.OpenUrlStore(GlobalConfig<GameSettings>.Instance.About.PelteNixList[i_ID].AndroidStoreId, GlobalConfig<GameSettings>.Instance.About.PelteNixList[i_ID].iOSStoreId);
            });
        }
    }
}
