/*
 * Shows the lobby's characters as a scrolling grid of five per row, filtered by the selected
 * weapon-type tab. RequestData fetches the characters and refreshes products in parallel, and on
 * success SortCharacterList builds promotionInfo and orders the list. ShowCategory copies the
 * matching characters into filteredCharacterList, and UpdateView sets the wrap range so RenderRow
 * and RenderItem draw rows as they are needed. Because each OnEnable runs Init, which clears
 * characterList, ShowCategory does nothing until fresh data has arrived. Clicking a card closes
 * the main menu and opens the character detail panel.
 */
using System;
using System.Collections.Generic;
using BlackSurvival.Model;
using UnityEngine;

public class CharacterContainerView : ContainerView
{
	static readonly Color32 SELECTION_BORDER_COLOR = new Color32 (60, 163, 230, 255);
	/// <summary>
	/// Cards per row; UpdateView uses it to count rows and RenderRow uses it to turn a row into its
	/// first list index.
	/// </summary>
	const int ITEM_COLUMN_COUNT = 5;

	UIScrollView uiScrollView;
	UIWrapContent uiWrapContent;
	/// <summary>
	/// Full server list; it is null between Init and the next successful RequestData.
	/// </summary>
	List<Character> characterList;
	/// <summary>
	/// Characters for the current tab, rebuilt by each ShowCategory; rows are drawn from this list
	/// only.
	/// </summary>
	List<Character> filteredCharacterList = new List<Character> ();

	/// <summary>
	/// Tab buttons keyed by weapon type, registered once by Init.
	/// </summary>
	Dictionary<WeaponType, ArchTabButton> categoryIndexer = new Dictionary<WeaponType, ArchTabButton> ();
	/// <summary>
	/// Active promotions keyed by character class, rebuilt by SortCharacterList and used both for
	/// sort order and for the discount tag on each card.
	/// </summary>
	Dictionary<int, Promotion> promotionInfo = new Dictionary<int, Promotion> ();

	protected void OnEnable ()
	{
		Init ();
	}

	public override void ShowCategory (int weaponType)
	{
		if (characterList == null) {
			return;
		}

		// An undefined number falls back to the ALL tab (NONE), so an unknown category shows every
		// character instead of an empty grid.
		if (!Enum.IsDefined (typeof(WeaponType), weaponType)) {
			ShowCategory ((int)WeaponType.NONE);
			return;
		}
		// A weapon type with no bound tab still filters, just without pushing a tab.
		if (categoryIndexer.ContainsKey ((WeaponType)weaponType)) {
			categoryIndexer [(WeaponType)weaponType].PushButton ();
		}

		filteredCharacterList.Clear ();
		if ((WeaponType)weaponType == WeaponType.NONE) {
			filteredCharacterList.AddRange (characterList);
		} else {
			for (int i = 0; i < characterList.Count; ++i) {
				CharacterClassData characterClass = GameDB.character.Find (characterList [i].characterClass);
				// A character matches when the weapon type is among its class's main
				// familiarities.
				if (characterClass.FindMainFamiliarities ().ContainsKey ((WeaponType)weaponType)) {
					filteredCharacterList.Add (characterList [i]);
				}
			}
		}

		selectedCategory = weaponType;
		UpdateView ();
	}

	public void OnTabChange (ButtonProperty property)
	{
		ShowCategory (property.optionNumber);
	}

	public void OnClickItem (ButtonProperty buttonProperty)
	{
		// Without the detail panel there is nowhere to go, so the click is only logged.
		if (Lobby_Panel<LobbyCharacterDetail>.Instance == null) {
			ArchLogger.Error ("[CharacterContainerView.OnClickItem] LobbyCharacterDetail is null");
			return;
		}
		Singleton<LobbyPanelManager>.inst.closePanel (Lobby_Panel<Lobby_MainMenu>.inst);
		Lobby_Panel<Lobby_MainMenu>.inst.CloseContainers ();
		// optionNumber carries the character class set by RenderItem; the panel is opened from the
		// callback given to SetCharacterData.
		Lobby_Panel<LobbyCharacterDetail>.inst.SetCharacterData (buttonProperty.optionNumber, true, () => {
			Lobby_Panel<LobbyCharacterDetail>.inst.open ();
		});
		SoundManager.Instance.GetVoice ().PlaySoundVoice_Character (buttonProperty.optionNumber, SoundTotalSituation.SELECT);
	}

	/*
	 * content
	 */
	void Init ()
	{
		if (uiScrollView == null) {
			uiScrollView = GameUtil.Bind<UIScrollView> (transform, "Table/WrapScrollView");
		}
		if (uiWrapContent == null) {
			// The wrap content is found under the scroll view, so the scroll view must be bound
			// first.
			uiWrapContent = GameUtil.Bind<UIWrapContent> (uiScrollView.transform, "WrapContent");
		}
		// Tabs are registered only on the first enable; later enables keep them.
		if (categoryIndexer.Count <= 0) {
			categoryIndexer.Add (WeaponType.NONE, GameUtil.Bind<ArchTabButton> (transform, "Tab/ALL"));
			categoryIndexer.Add (WeaponType.PUNCH, GameUtil.Bind<ArchTabButton> (transform, "Tab/PUNCH"));
			categoryIndexer.Add (WeaponType.BLUNT, GameUtil.Bind<ArchTabButton> (transform, "Tab/BLUNT"));
			categoryIndexer.Add (WeaponType.BLADE, GameUtil.Bind<ArchTabButton> (transform, "Tab/BLADE"));
			categoryIndexer.Add (WeaponType.STAB, GameUtil.Bind<ArchTabButton> (transform, "Tab/STAB"));
			categoryIndexer.Add (WeaponType.THROW, GameUtil.Bind<ArchTabButton> (transform, "Tab/THROW"));
			categoryIndexer.Add (WeaponType.GUN, GameUtil.Bind<ArchTabButton> (transform, "Tab/GUN"));
			categoryIndexer.Add (WeaponType.BOW, GameUtil.Bind<ArchTabButton> (transform, "Tab/BOW"));
		}
		// Dropped on every enable, so old data is never shown and ShowCategory returns early until
		// RequestData sets it again.
		characterList = null;
	}

	protected override void RequestData (Action<bool> callback = null)
	{
		// Sorting waits for both tasks because promotions are read from the refreshed products.
		ArchAsync.Parallel (
			(cb) => {
				var req = CharacterApi.characters ();
				RequestDelegate.request<CharacterApi.CharactersResult> (req, (err, res) => {
					if (err != null) {
						ArchLogger.Error (err.message);
						cb (false);
					} else {
						characterList = res.characters;
						cb (true);
					}
				});
			},
			(cb) => {
				MonoBehaviourInstance<Lobby_Product_Manager>.inst.UpdateAllProduct ((res) => {
					// The product refresh counts as failed when it returns null.
					cb (res != null);
				});
			}
		)
			.OnSuccess (() => {
				SortCharacterList ();
			})
			.Excute (callback);
	}

	void SortCharacterList ()
	{
		if (characterList == null) {
			return;
		}

		// Only NORMAL and TRIAL characters are checked for a gem-priced product with an active
		// promotion.
		var filteredCharacters = characterList.FindAll (x => {
			return x.characterPurchaseType == CharacterPurchaseType.NORMAL || x.characterPurchaseType == CharacterPurchaseType.TRIAL;
		});
		promotionInfo.Clear ();
		foreach (var x in filteredCharacters) {
			var prod = GameDB.product.FindCharacter (x.characterClass, PurchaseMethod.GEM);
			if (prod != null) {
				var productId = prod.productId;
				var promotion = MonoBehaviourInstance<Lobby_Product_Manager>.inst.GetPromotion (productId);
				if (promotion != null) {
					promotionInfo.Add (x.characterClass, promotion);
				}
			}
		}
		characterList.Sort ((x, y) => {
			// Purchase types above 2 are clamped to 2 so they compare equal; the larger clamped
			// value sorts first.
			int xPurchaseType = Mathf.Min (2, (int)x.characterPurchaseType);
			int yPurchaseType = Mathf.Min (2, (int)y.characterPurchaseType);
			int value = yPurchaseType.CompareTo (xPurchaseType);	// normal or trial
			// Ties break by promotion, then higher grade, then higher rank play count, then
			// ascending class; e.g. if only x is promoted, false.CompareTo(true) is -1, so x comes
			// first.
			value = value == 0 ? promotionInfo.ContainsKey (y.characterClass).CompareTo (promotionInfo.ContainsKey (x.characterClass)) : value;	// promotion
			value = value == 0 ? y.characterGrade.CompareTo (x.characterGrade) : value;	// grade
			value = value == 0 ? y.rankPlayCount.CompareTo (x.rankPlayCount) : value;	// play count
			value = value == 0 ? x.characterClass.CompareTo (y.characterClass) : value;	// charater class
			return value;
		});
	}

	void UpdateView ()
	{
		uiWrapContent.cullContent = false;
		uiWrapContent.maxIndex = 0;
		// Rows run from 0 down to minIndex; 11 characters give -((11-1)/5) = -2, i.e. three rows,
		// and zero characters give -((0-1)/5) = 0, one row that RenderRow hides entirely.
		uiWrapContent.minIndex = -((filteredCharacterList.Count - 1) / ITEM_COLUMN_COUNT);

		uiWrapContent.onInitializeItem = (GameObject go, int wrapIndex, int realIndex) => {
			var itemGroup = go.GetComponent<Lobby250ItemGroup> ();
			if (itemGroup != null) {
				// Negating realIndex turns row -2 into first index 10.
				RenderRow (itemGroup, -realIndex * ITEM_COLUMN_COUNT);
			}
		};
		uiWrapContent.SortAlphabetically ();
		// The scroll returns to its start so the new filter begins at the first row.
		uiScrollView.ResetPosition ();
	}

	/*
	 * renderer
	 */
	void RenderRow (Lobby250ItemGroup itemGroup, int page)
	{
		Lobby250Item[] items = itemGroup.GetItems ();
		for (int i = 0; i < items.Length; ++i, ++page) {
			// Slots outside the list, such as the unused tail of the last row, are hidden.
			if (page < 0 || page >= filteredCharacterList.Count) {
				// deactivate extra item
				items [i].gameObject.SetActive (false);
				continue;
			}

			items [i].gameObject.SetActive (true);
			Character character = filteredCharacterList [page];
			RenderItem (items [i], character);
		}

		itemGroup.Reposition ();
	}

	void RenderItem (Lobby250Item item, Character character)
	{
		if (item == null || character == null) {
			return;
		}
		string characterClassName = character.CharData.Name;
		Texture2D characterTexture = character.FullTexture;
		CharacterGrade grade = character.characterGrade;
		// Owned when the product manager's owned list has the same character class.
		bool isOwned = MonoBehaviourInstance<Lobby_Product_Manager>.inst.GetOwnCharacters.Exists (x => {
			return x.characterClass == character.characterClass;
		});
		bool isTrial = character.characterPurchaseType == CharacterPurchaseType.TRIAL;
		
		// ui clipping mask
		Rect uvRect = GameDB.character.GetLobbyCharacterItmeRect (character.activeCharacterSkinType);

		item.CreateCharacterCard (characterClassName, characterTexture, (int)grade, isOwned, isTrial, MonoBehaviourInstance<Lobby_Product_Manager>.inst.IsActiveLive2D (character.activeCharacterSkinType), uvRect)
			.AddDeadMark (character.toNormalRemainSeconds);

		item.SetOnClickEvent (OnClickItem, characterClassName, character.characterClass);
		if (promotionInfo.ContainsKey (character.characterClass)) {
			item.AddTag (promotionInfo [character.characterClass].discountPercent);
		}
		// The frame marks the user's active character, matched by characterNum.
		if (Lobby.inst.user.GetActiveCharacterNum () == character.characterNum) {
			item.AddColorFrame (SELECTION_BORDER_COLOR);
		}
	}
}
