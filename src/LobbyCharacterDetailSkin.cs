/*
 * Drives the skin tab of the lobby character detail view: it renders the chosen skin on a large
 * preview and fills a recycled four-slot scrolling list with one card per entry in the detail
 * panel's skin list. SetActiveCharacterSkinType is the entry point, storing the cursor skin before
 * rebuilding the list so the matching card gets highlighted. Clicking a card either applies an
 * owned skin, updating the panel's entry button, or opens the purchase popup. A successful
 * purchase reloads the panel through OnPurchased.
 */
using System.Collections.Generic;
using UnityEngine;
using BlackSurvival.Model;

public class LobbyCharacterDetailSkin : MonoBehaviour
{
    private SkinRenderer mainCharacter;
    private UIWrapContent wrapContent;
    private UIScrollView scrollView;
    private List<Product> promotionList;

    /// <summary>
    /// The only four card objects; the wrap content reuses them for every skin while scrolling.
    /// </summary>
    private GameObject[] skinItemList;
    private const int skinItemListcount = 4;
    private const int skinItemGapSize = 250;

    /// <summary>
    /// Skin type recorded when a purchase popup is opened from the owned-character path;
    /// OnPurchased reads it back.
    /// </summary>
    private int purchaseSkinType;
    /// <summary>
    /// Skin whose card gets the highlight frame in SetSkinItemList.
    /// </summary>
    private int cursorSkinType;

    /// <summary>
    /// Applied together with the opposite clip offset below, so the panel's move and its clip
    /// region cancel out.
    /// </summary>
    private Vector2 scrollViewInitPos = new Vector2(0f, 15f);
    private Vector2 scrollViewInitOffset = new Vector2(0f, -15f);

    public int ActiveCharacterSkinType { get; set; }

    private void Awake()
    {
        // Caches the first four children of WrapContent in order, which assumes it has at least
        // four.
        skinItemList = new GameObject[skinItemListcount];

        mainCharacter = GameUtil.Bind<SkinRenderer>(this.transform, "SkinRenderer");
        wrapContent = GameUtil.Bind<UIWrapContent>(this.transform, "ListScroll/WrapContent");
        scrollView = GameUtil.Bind<UIScrollView>(this.transform, "ListScroll");

        for (int i = 0; i < skinItemList.Length; i++)
        {
            skinItemList[i] = wrapContent.transform.GetChild(i).gameObject;
        }
    }

    /// <summary>
    /// Clears the preview and resets every child under WrapContent, not only the four cached slots.
    /// </summary>
    public void Reset()
    {
        mainCharacter.ClearSkin();

        for (int i = 0; i < wrapContent.transform.childCount; i++)
        {
            wrapContent.transform.GetChild(i).GetComponent<Lobby250Item>().reset();
        }
    }

    public void SetActiveCharacterSkinType(int activeCharacterSkinType, bool live2D, CharacterStatus characterStatus)
    {
        // Both fields must be set before SetWrapContent, because the cards compare against
        // cursorSkinType while being built.
        cursorSkinType = ActiveCharacterSkinType = activeCharacterSkinType;
        SetTexture(activeCharacterSkinType, live2D, characterStatus);
        SetWrapContent(Lobby_Panel<LobbyCharacterDetail>.inst.SkinList.Count);
    }

    private void SetTexture(int activeCharacterSkinType, bool live2D, CharacterStatus characterStatus)
    {
        mainCharacter.SetSkin(activeCharacterSkinType, live2D);
        SetGrayScale(characterStatus == CharacterStatus.DEAD);
    }

    public void SetGrayScale(bool isDead)
    {
        mainCharacter.GrayScale(isDead);
    }

    public bool IsGrayScale()
    {
        return mainCharacter.IsGrayScale();
    }

    /// <summary>
    /// The list runs upward from zero in negative indices, so a list of 6 gives minIndex -5. A
    /// realIndex of -3 maps through Abs to skin 3.
    /// </summary>
    private void SetWrapContent(int listCount)
    {
        if (wrapContent == null)
        {
            return;
        }

        // With culling off, all four slots stay live and are refilled through onInitializeItem as
        // they wrap.
        wrapContent.cullContent = false;
        wrapContent.itemSize = skinItemGapSize;
        wrapContent.minIndex = -listCount + 1;
        wrapContent.maxIndex = 0;
        wrapContent.onInitializeItem = (GameObject go, int wrapIndex, int realIndex) =>
        {
            int index = Mathf.Abs(realIndex);
            // Guards against wrap indices beyond the skin list, which would otherwise index
            // SkinList out of range.
            if (index >= listCount)
                return;

            SetSkinItemList(go, index);
        };

        // Fills the slots directly for the first page, since the callback only fires when items
        // wrap.
        SetBaseData(listCount);

        if (scrollView != null)
        {
            scrollView.ResetPosition();
            scrollView.transform.localPosition = scrollViewInitPos;
            UIPanel panel = scrollView.GetComponent<UIPanel>();
            
            if (panel != null)
            {
                panel.clipOffset = scrollViewInitOffset;
            }
        }

        // Lays the children out again against the scroll position that was just reset.
        wrapContent.SortBasedOnScrollMovement();
    }

    /// <summary>
    /// Picks the card variant for SkinList[index], checked in order. The cursor skin gets the
    /// highlight color, with its label depending on whether the character is purchased or free. A
    /// default or owned skin shows as owned. A gem product shows its price and any promotion.
    /// Anything else is shown as unavailable.
    /// </summary>
    private void SetSkinItemList(GameObject go, int index)
    {
        Character selectCharacter = Lobby_Panel<LobbyCharacterDetail>.inst.CharacterList.Find(x => x.characterClass == Lobby_Panel<LobbyCharacterDetail>.inst.SelectedCharacterClass);
        if (selectCharacter == null)
        {
            ArchLogger.Error("[LobbyCharacterDetailSkin.SetSkinItemList] character is null");
            return;
        }

        // Only PURCHASED and FREE count as owning the character; this only affects the label on
        // the highlighted card.
        bool isOwn = (selectCharacter.characterPurchaseType == CharacterPurchaseType.PURCHASED || selectCharacter.characterPurchaseType == CharacterPurchaseType.FREE) ? true : false;
        int skinType = Lobby_Panel<LobbyCharacterDetail>.inst.SkinList[index].characterSkinType;

        if (cursorSkinType == skinType)
        {
            Color color;
            ColorUtility.TryParseHtmlString("#3CA3E6FF", out color);

            if (isOwn)
            {
                SetSkinItem(go, skinType, "사용중", color, Lobby_Panel<LobbyCharacterDetail>.inst.SkinList[index].activeLive2D);
            }
            else
            {
                SetSkinItem(go, skinType, "미보유", color, Lobby_Panel<LobbyCharacterDetail>.inst.SkinList[index].activeLive2D);
            }
        }
        else if (GameDB.character.IsDefaultSkin(skinType))
        {
            SetSkinItem(go, skinType, "보유중", Color.clear, Lobby_Panel<LobbyCharacterDetail>.inst.SkinList[index].activeLive2D);
        }
        else if (Lobby_Panel<LobbyCharacterDetail>.inst.SkinList[index].owned)
        {
            SetSkinItem(go, skinType, "보유중", Color.clear, Lobby_Panel<LobbyCharacterDetail>.inst.SkinList[index].activeLive2D);
        }
        else
        {
            // Only skins that are neither default nor owned reach here, and they are looked up as
            // products.
            Product product = GameDB.product.FindCharacterSkin(skinType);
            if(product.purchaseMethod == PurchaseMethod.GEM)
            {
                bool isSale = Lobby_Product_Manager.inst.IsExistPromotion(product.productId);
                SetSkinItem(go, skinType, product, isSale, Color.clear);
            }
            else
            {
                SetSkinItem(go, skinType, "구매 불가", Color.clear, Lobby_Panel<LobbyCharacterDetail>.inst.SkinList[index].activeLive2D, false);
            }
            
        }
    }

    /// <summary>
    /// Builds a card with a localized status label and no currency icon (empty string). own
    /// defaults to true and is passed false only for the unavailable case.
    /// </summary>
    private void SetSkinItem(GameObject go, int skinType, string priceType, Color frameColor, bool activeLive2D, bool own = true)
    {
        go.GetComponent<Lobby250Item>().CreateCharacterSkinCard(
            LocalizationDB.CharacterSkinName(skinType),
            GameDB.character.GetSkinTexture(skinType),
            LocalizationDB.Dynamic(priceType),
            string.Empty,
            GameDB.character.GetLobbyCharacterItmeRect(skinType),
            GameDB.character.ExistLive2D(skinType),
            own, 
            frameColor)
            .HaveLive2D(activeLive2D);

        // The skin type travels as optionNumber, and OnClickItem uses it to find the clicked skin.
        go.GetComponent<Lobby250Item>().SetOnClickEvent(OnClickItem, optionNumber: skinType);
    }

    /// <summary>
    /// Builds a gem-priced card, never marked as owned. When a promotion exists, it adds the
    /// discount-percent tag and the promotion's sale price.
    /// </summary>
    private void SetSkinItem(GameObject go, int skinType, Product product, bool onSale, Color frameColor)
    {
        if (onSale)
        {
            Promotion p = Lobby_Product_Manager.inst.GetPromotion(product.productId);
            go.GetComponent<Lobby250Item>().CreateCharacterSkinCard(
            LocalizationDB.CharacterSkinName(skinType),
            GameDB.character.GetSkinTexture(skinType),
            product.price.ToString(),
            "Common_Gem",
            GameDB.character.GetLobbyCharacterItmeRect(skinType),
            GameDB.character.ExistLive2D(skinType),
            false,
            frameColor)
            .AddTag(p.discountPercent)
            .AddDiscount(p.getSalePrice(product));
        }
        else
        {
            go.GetComponent<Lobby250Item>().CreateCharacterSkinCard(
            LocalizationDB.CharacterSkinName(skinType),
            GameDB.character.GetSkinTexture(skinType),
            product.price.ToString(),
            "Common_Gem",
            GameDB.character.GetLobbyCharacterItmeRect(skinType),
            GameDB.character.ExistLive2D(skinType),
            false,
            frameColor);
        }

        go.GetComponent<Lobby250Item>().SetOnClickEvent(OnClickItem, optionNumber: skinType);
    }

    /// <summary>
    /// Character not owned (NONE or TRIAL): an owned skin only raises an alert, a non-default skin
    /// opens the purchase popup, and a default skin does nothing. Character owned: an owned skin is
    /// applied to the preview, and an unowned one opens the purchase popup.
    /// </summary>
    public void OnClickItem(ButtonProperty buttonProperty)
    {
        var selectedCharacter = Lobby_Panel<LobbyCharacterDetail>.inst.CharacterList.Find(x => x.characterClass == Lobby_Panel<LobbyCharacterDetail>.inst.SelectedCharacterClass);
        var selectedSkin = Lobby_Panel<LobbyCharacterDetail>.inst.SkinList.Find(x => x.characterSkinType == buttonProperty.optionNumber);

        if (selectedCharacter.characterPurchaseType == CharacterPurchaseType.NONE || selectedCharacter.characterPurchaseType == CharacterPurchaseType.TRIAL)
        {
            if (selectedSkin.owned)
            {
                PopUpControl.inst.AlertNoCallback(LocalizationDB.Dynamic("캐릭터를 보유하고 있지 않습니다"));
            }
            else if (!GameDB.character.IsDefaultSkin(buttonProperty.optionNumber))
            {
                var popup = Lobby_Panel<BigPopupControl>.inst.GetBigPopupInst<PurchaseView>();
                popup.SetCharacterSkin(buttonProperty.optionNumber, OnPurchased);
                popup.Open();
            }
            return;
        }

        if (selectedSkin.owned)
        {
            ActiveCharacterSkinType = buttonProperty.optionNumber;
            // Default skins are treated as having no Live2D; every other skin gets the skin
            // tooltip.
            bool activeLive2D = !GameDB.character.IsDefaultSkin(ActiveCharacterSkinType);

            if (activeLive2D)
            {
                Lobby_Panel<LobbyCharacterDetail>.inst.SetSkinToolTip(ActiveCharacterSkinType);
            }
            SetTexture(buttonProperty.optionNumber, selectedSkin.activeLive2D, selectedCharacter.characterStatus);
            // The entry button is updated only for a living character that is the lobby's current
            // entry character. It is enabled when the clicked skin differs from the character's
            // active skin and disabled when they match.
            if (selectedCharacter.characterStatus != CharacterStatus.DEAD && selectedCharacter.characterClass == Lobby.inst.lobby.EnterCharacter.characterClass)
            {
                if (selectedCharacter.activeCharacterSkinType != buttonProperty.optionNumber)
                {
                    Lobby_Panel<LobbyCharacterDetail>.inst.SetEntryButtonDetail("스킨 변경", "#3CA3E6FF", true, false, activeLive2D);
                }
                else
                {
                    Lobby_Panel<LobbyCharacterDetail>.inst.SetEntryButtonDetail("출전중", "#949494FF", false, false, activeLive2D);
                }
            }
            else
            {
                Lobby_Panel<LobbyCharacterDetail>.inst.SetActiveSkinTooltip(activeLive2D);
            }
        }
        else
        {
            // Stored so OnPurchased knows which skin to apply after the popup reports back.
            purchaseSkinType = buttonProperty.optionNumber;
            var popup = Lobby_Panel<BigPopupControl>.inst.GetBigPopupInst<PurchaseView>();
            popup.SetCharacterSkin(buttonProperty.optionNumber, OnPurchased);
            popup.Open();
        }
    }

    /// <summary>
    /// Does nothing on a null result or a missing provideResult. On success it makes the bought
    /// skin both active and highlighted, then reloads the panel for that skin's character class.
    /// </summary>
    private void OnPurchased(ProductApi.PurchaseResult res)
    {
        if (res != null && res.provideResult != null)
        {
            cursorSkinType = ActiveCharacterSkinType = purchaseSkinType;

            PopUpControl.inst.Alert(LocalizationDB.Dynamic("상품 구매 성공"), null);
            CharacterSkinData characterSkinData = GameDB.character.FindSkinData(ActiveCharacterSkinType);
            Lobby_Panel<LobbyCharacterDetail>.inst.SetCharacterData(characterSkinData.characterClass);
        }
    }

    /// <summary>
    /// Loads skin i into slot i for the first four skins and hides the remaining slots. For
    /// example, 2 skins leaves slots 2 and 3 inactive, and 0 skins hides all four.
    /// </summary>
    private void SetBaseData(int listCount)
    {
        if (0 < listCount)
        {
            for (int i = 0; i < skinItemListcount; i++)
            {
                if (i < listCount)
                {
                    skinItemList[i].SetActive(true);
                    SetSkinItemList(skinItemList[i], i);
                }
                else
                {
                    skinItemList[i].SetActive(false);
                }
            }
        }
        else
        {
            for(int i=0; i < skinItemListcount; i++)
            {
                skinItemList[i].SetActive(false);
            }
        }
    }
}
