// The host's part of the Lobby and Ingame scenes, which are not written: what each scene wires by hand, set by a scene object once its panels are awake, or given to a behaviour before it wakes.
using System;
using System.Collections.Generic;
using UnityEngine;

// What the Lobby scene wires by hand: the tab bar's containers and buttons in Lobby_MainMenu, and the big popup's views under BigPopupControl.
public static class LobbyScene
{
	/// <summary>
	/// The order here sets the order of menu.containers and menu.tabButtons.
	/// </summary>
	static readonly (ContainerTab tab, Type view)[] Tabs =
	{
		(ContainerTab.Default, typeof(Lobby_Container_Main)),
		(ContainerTab.Character, typeof(CharacterContainerView)),
		(ContainerTab.Shop, typeof(ShopContainerView)),
		(ContainerTab.Dictionary, typeof(DictionaryContainerView)),
		(ContainerTab.Collection, typeof(CollectionContainerView)),
		(ContainerTab.MysteryPC, typeof(MysteryPCContainerView)),
	};

	/// <summary>
	/// Each popup child is found by its category name, e.g. "LeagueView".
	/// </summary>
	static readonly (BigPopupCategory category, Type view)[] Popups =
	{
		(BigPopupCategory.CharacterStatView, typeof(CharacterStatView)),
		(BigPopupCategory.LeagueView, typeof(LeagueView)),
		(BigPopupCategory.MatchingReadyView, typeof(LobbyReadyView)),
		(BigPopupCategory.SettingView, typeof(SettingView)),
		(BigPopupCategory.MailListView, typeof(LobbyMailListView)),
		(BigPopupCategory.PurchaseView, typeof(PurchaseView)),
		(BigPopupCategory.ProfileView, typeof(LobbyProfileView)),
		(BigPopupCategory.ItemView, typeof(LobbyItemView)),
		(BigPopupCategory.MapView, typeof(LobbyMapView)),
		(BigPopupCategory.MonsterView, typeof(LobbyMonsterView)),
		(BigPopupCategory.StoryView, typeof(LobbyStoryView)),
		(BigPopupCategory.ROULETTE, typeof(BearPointCardView)),
		(BigPopupCategory.Admin, typeof(LobbyAdminView)),
		(BigPopupCategory.TermsAgree, typeof(TermsAgreeView)),
		(BigPopupCategory.TraningView, typeof(TraningView)),
		(BigPopupCategory.Quest, typeof(BlackSurvival.Protocol.LobbyQuestView)),
		(BigPopupCategory.PresetItemListView, typeof(PresetItemListView)),
		(BigPopupCategory.EventView, typeof(EventView)),
		(BigPopupCategory.MiniLeagueView, typeof(MiniLeagueView)),
	};

	public static void Wire()
	{
		BigPopupControl popup = Lobby_Panel<BigPopupControl>.inst;
		foreach (var entry in Popups)
		{
			GameObject child = popup.transform.Find(entry.category.ToString()).gameObject;
			// Every popup view starts hidden, with its category set.
			child.SetActive(false);
			((BigPopUpView)child.GetComponent(entry.view)).category = entry.category;
		}
		popup.transform.Find("ProfileView/Speech").GetComponent<LobbyProfileSpeech>();
		SettingView setting = popup.transform.Find("SettingView").GetComponent<SettingView>();
		// Each setting button is found by its type name and given that type, and the buttons are
		// added in this order.
		foreach (UserSettingType type in new[] { UserSettingType.Push, UserSettingType.Local_Social, UserSettingType.Local_Overlay, UserSettingType.Local_Cache, UserSettingType.Live2D, UserSettingType.MatchingVibration, UserSettingType.SkillEffect })
		{
			LobbySettingButton button = setting.transform.Find("Buttons/" + type).GetComponent<LobbySettingButton>();
			button.buttonType = type;
			setting.buttons.Add(button);
		}
		// Init is called only after every popup's category is set and the setting buttons are
		// listed.
		popup.Init();
		Lobby_MainMenu menu = Lobby_Panel<Lobby_MainMenu>.inst;
		foreach (var entry in Tabs)
		{
			GameObject container = menu.transform.Find("Containers/" + entry.tab).gameObject;
			// Only the Default container starts shown.
			container.SetActive(entry.tab == ContainerTab.Default);
			ContainerView view = (ContainerView)container.GetComponent(entry.view);
			view.containerType = entry.tab;
			menu.containers.Add(view);
			ArchMainTabButton button = menu.table.Find(entry.tab.ToString()).GetComponent<ArchMainTabButton>();
			button.groupName = "MainTab";
			// The tab's name goes to the menu's OnClick as the property's text.
			LobbyGoodsScene.Click(button.onClick, button.transform, menu, "OnClick").optionText = entry.tab.ToString();
			menu.tabButtons.Add(button);
		}
	}
}

// What the Ingame scene holds switched off until it plays: the trap effect.
public static class IngameScene
{
	public static void Wire()
	{
		// The trap effect starts switched off.
		Ingame_Panel<EffectManager>.inst.transform.Find("Trap/Attack_Trap").gameObject.SetActive(false);
	}
}

// What the Lobby scene holds by hand for the goods: the Mystery PC sub-views and gacha buttons, the collection's sub-views and tabs, the laboratory popups' row prefabs, and the gacha's result cards with their credit shutter.
public static class GoodsScene
{
	public static void Wire()
	{
		// Looked up by full path from the scene root.
		Transform pc = EngineHost.FindByPath("Lobby_Initializer/root/TabPanel/Containers/MysteryPC").transform;
		MysteryPCGacha gacha = pc.Find("SubViews/Gacha").GetComponent<MysteryPCGacha>();
		pc.Find("SubViews/Mileage").GetComponent<MysteryPCMileage>();
		pc.Find("SubViews/Credit").GetComponent<MysteryPCCredit>();
		// Gives OneButton and ElevenButton the texts ONE and ELEVEN for StartGacha.
		foreach (string count in new[] { "One", "Eleven" })
		{
			Transform button = gacha.transform.Find(count + "Button");
			LobbyGoodsScene.Click(button.GetComponent<UIButton>().onClick, button, gacha, "StartGacha").optionText = count.ToUpper();
		}
		CollectionContainerView collection = EngineHost.FindByPath("Lobby_Initializer/root/TabPanel/Containers/Collection").GetComponent<CollectionContainerView>();
		foreach (var entry in new (string name, CollectionCategory category, Type type)[] { ("Inven", CollectionCategory.INVEN, typeof(LobbyCollectionViewInven)), ("Housing", CollectionCategory.HOUSING, typeof(LobbyCollectionViewHousing)), ("Story", CollectionCategory.STORY, typeof(LobbyCollectionViewStory)) })
		{
			// Each collection view starts hidden, is given its category and is added to
			// collection.view, and its tab carries the lowercase name, e.g. "inven".
			GameObject child = collection.transform.Find(entry.name).gameObject;
			child.SetActive(false);
			LobbyCollectionView view = (LobbyCollectionView)child.GetComponent(entry.type);
			view.category = entry.category;
			collection.view.Add(view);
			LobbyViewsScene.Button(collection.transform.Find("Tabs/" + entry.name), collection, "OnSelctTab").optionText = entry.name.ToLower();
		}
		Transform room = EngineHost.FindByPath("Lobby_Initializer/root/Room_Panel").transform;
		Rows(room.Find("backgroundPopup/wrapContent"), "BackgroundItem");
		Rows(room.Find("furniturePopup/wrapContent"), "FurnitureItemRow");
		Transform result = EngineHost.FindByPath("Lobby_Initializer/root/PanelGachaAni/GachaRoot/MainContent/Result").transform;
		Card(result.Find("One"));
		// The Eleven group is read by child index 0 to 10; GetChild throws if it has fewer
		// children.
		for (int i = 0; i < 11; i++)
		{
			Card(result.Find("Eleven").GetChild(i));
		}
	}

	// A wrap content with its row prefab and a clip region that shows every row.
	static void Rows(Transform wrap, string prefab)
	{
		// Switching the object off and on again runs its components' OnDisable and OnEnable, so
		// they wake with the new prefab and clip region in place.
		wrap.gameObject.SetActive(false);
		wrap.GetComponent<ArchWrapContent>().prefab = Resources.Load<GameObject>("PoolPrefab/LobbyPrefab/" + prefab);
		// The clip region is 1000 by 1000, centered on the origin.
		wrap.GetComponent<UIPanel>().baseClipRegion = new Vector4(0f, 0f, 1000f, 1000f);
		wrap.gameObject.SetActive(true);
	}

	static void Card(Transform card)
	{
		card.Find("CreditEffect/Shutter").GetComponent<TweenScale>();
		card.GetComponent<GachaResultItem>();
	}
}

/// <summary>
/// Polls each frame until both lobby panels exist, and wires the scene only while the menu has no
/// containers; the flag stops a second run.
/// </summary>
public class LobbySceneWiring : MonoBehaviour
{
	bool wired;

	void Update()
	{
		if (!wired && Lobby_Panel<Lobby_MainMenu>.inst != null && Lobby_Panel<BigPopupControl>.inst != null && Lobby_Panel<Lobby_MainMenu>.inst.containers.Count == 0)
		{
			wired = true;
			// LobbyScene runs first because it fills the containers and their containerType, which
			// LobbyGoodsScene's tabs read.
			LobbyScene.Wire();
			GoodsScene.Wire();
			LobbyViewsScene.Wire();
			LobbyGoodsScene.Wire();
		}
	}
}

/// <summary>
/// Polls each frame until the effect manager exists, then wires the in-game scene once.
/// </summary>
public class IngameSceneWiring : MonoBehaviour
{
	bool wired;

	void Update()
	{
		if (!wired && Ingame_Panel<EffectManager>.inst != null)
		{
			wired = true;
			IngameScene.Wire();
		}
	}
}

// What the scenes hold by hand in single behaviours, given to each before it wakes.
public static class SceneFields
{
	// The labels, sprites and tables of a part that lies deeper than the engine's placeholders reach: children of its own.
	static void Widgets(Component c)
	{
		// GetFields with no flags returns only public fields.
		foreach (System.Reflection.FieldInfo f in c.GetType().GetFields())
		{
			// Only empty fields whose type is exactly UILabel, UISprite or UITable are filled;
			// subclasses do not match.
			if (f.GetValue(c) == null && (f.FieldType == typeof(UILabel) || f.FieldType == typeof(UISprite) || f.FieldType == typeof(UITable)))
			{
				// The component is added to the child that has the field's name, so a field named
				// title needs a child named title.
				f.SetValue(c, c.transform.Find(f.Name).gameObject.AddComponent(f.FieldType));
			}
		}
	}

	// The cards of a part of the ready view, each named by its product, whose click hands the card to the part.
	static void ReadyCards(Component part, List<LobbyReadyCard> cards, string method, params string[] products)
	{
		foreach (string product in products)
		{
			// "SBGM001:OFFENSIVE_BOX" gives the card child SBGM001, productId SBGM001 and subType
			// OFFENSIVE_BOX; a product without a colon makes index 1 throw.
			LobbyReadyCard card = part.transform.Find(product.Split(':')[0]).GetComponent<LobbyReadyCard>();
			card.productId = product.Split(':')[0];
			card.subType = product.Split(':')[1];
			EventDelegate click = new EventDelegate((MonoBehaviour)part, method);
			// Binding the card as the argument lets one handler serve every card.
			click.parameters[0].obj = card;
			card.GetComponent<UIButton>().onClick.Add(click);
			cards.Add(card);
		}
	}

	public static void Set()
	{
		EngineHost.SetSceneFields(typeof(Lobby_Container_Main), c =>
		{
			// The three modes reach OnClickMode by name.
			foreach (string mode in new[] { "Rank", "Normal", "Practice" })
			{
				LobbyViewsScene.Button(c.transform.Find("Contents/Main_Content/Modes/" + mode), c, "OnClickMode").optionText = mode;
			}
			LobbyViewsScene.Home(c);
		});
		EngineHost.SetSceneFields(typeof(LobbyRankButton), c =>
		{
			((LobbyRankButton)c).col = c.GetComponent<BoxCollider2D>();
			((LobbyRankButton)c).buttonSprite = c.GetComponent<UISprite>();
		});
		EngineHost.SetSceneFields(typeof(LobbyReadyView), c =>
		{
			LobbyReadyView view = (LobbyReadyView)c;
			// The observer check starts hidden, and the buttons object shares the same object.
			view.observerCheck.SetActive(false);
			view.buttons.observingCheck = view.observerCheck;
			// All three start buttons reach the same OnClickStart.
			foreach (GameObject start in new[] { view.buttons.btnStart, view.buttons.btnStartLeft, view.buttons.btnStartRight })
			{
				LobbyViewsScene.Button(start.transform, c, "OnClickStart");
			}
			LobbyViewsScene.Call(view.buttons.btnCreate.transform, c, "OnclickCreateRoom");
		});
		EngineHost.SetSceneFields(typeof(LobbyReadySupply), c => ReadyCards(c, ((LobbyReadySupply)c).supplyList, "OnClickSupplyItem", "SBGM001:OFFENSIVE_BOX", "SBGM002:DEFENSIVE_BOX", "SBGM003:ICE_BOX"));
		EngineHost.SetSceneFields(typeof(LobbyReadyItem), c => ReadyCards(c, ((LobbyReadyItem)c).boosterList, "OnClickBoosterItem", "GBGM001:GOLD", "EBGM001:RANKPOINT"));
		// The inventory row itself is the button, and it calls its own onClick.
		EngineHost.SetSceneFields(typeof(CollectionInvenItem), c => LobbyViewsScene.RowCall(c.transform, c, "onClick"));
		EngineHost.SetSceneFields(typeof(LobbyCollectionViewInven), c => LobbyViewsScene.Call(c.transform.Find("ItemDesc/button"), c, "OnChange"));
		EngineHost.SetSceneFields(typeof(LobbyWaitingRoom), c =>
		{
			c.transform.Find("Hidden/Button/Start");
			// The waiting room starts hidden.
			c.gameObject.SetActive(false);
		});
		foreach (Type panel in new[] { typeof(Lobby_Notice), typeof(Lobby_Chatting), typeof(Lobby_Setting_Info_Credits) })
		{
			// These three panels start hidden.
			EngineHost.SetSceneFields(panel, c => c.gameObject.SetActive(false));
		}
		EngineHost.SetSceneFields(typeof(SkinRenderer), c =>
		{
			// textureSkin is private, so it is read and written through reflection.
			System.Reflection.FieldInfo skin = typeof(SkinRenderer).GetField("textureSkin", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
			// An assigned value is kept; only a null one is replaced by a UITexture added on the
			// textureSkin child.
			skin.SetValue(c, skin.GetValue(c) ?? c.transform.Find("textureSkin").gameObject.AddComponent<UITexture>());
		});
		EngineHost.SetSceneFields(typeof(Ingame_Emoji), c =>
		{
			GameObject panel = ((Ingame_Emoji)c).selectEmojiPanel;
			panel.SetActive(false);
			UISprite emoji = panel.transform.Find("Ingame_Chat_Icon_Comeon").GetComponent<UISprite>();
			// The sprite is named after its own object, and a click passes the sprite to
			// OnClickEmoji.
			emoji.spriteName = emoji.name;
			EventDelegate click = new EventDelegate((MonoBehaviour)c, "OnClickEmoji");
			click.parameters[0].obj = emoji;
			emoji.GetComponent<UIButton>().onClick.Add(click);
		});
		EngineHost.SetSceneFields(typeof(Ingame_AliveList), c =>
		{
			// Rows UserListInfo_01 to UserListInfo_09 get mute numbers 1 to 9.
			for (int i = 1; i <= 9; i++)
			{
				c.transform.Find(string.Format("ListScroll/Grid/UserListInfo_{0:00}/Mute_Icon/Mute_Button", i)).GetComponent<ButtonProperty>().optionNumber = i;
			}
		});
		EngineHost.SetSceneFields(typeof(Ingame_Choices), c =>
		{
			// Select_01 to Select_03 carry 1 to 3.
			for (int i = 1; i <= 3; i++)
			{
				c.transform.Find("Select_0" + i).GetComponent<ButtonProperty>().optionNumber = i;
			}
		});
		// Each minimap area is found by its field code and carries that code.
		EngineHost.SetSceneFields(typeof(Ingame_MiniMap), c => GameDB.fieldType.FindAll().ForEach(f => c.transform.Find("Map/" + f.code).GetComponent<ButtonProperty>().optionNumber = f.code));
		EngineHost.SetSceneFields(typeof(MiniLeagueRewardGuide), c =>
		{
			Widgets(c);
			((MiniLeagueRewardGuide)c).myReward = c.transform.Find("myReward").gameObject.AddComponent<MiniLeagueRewardGuideEntry>();
		});
		foreach (Type entry in new[] { typeof(MiniLeagueRewardGuideEntry), typeof(MiniLeagueTierGuide), typeof(MiniLeaguePlayerList), typeof(MiniLeaguePlayerEntry), typeof(MiniLeaguePlayerStatusBar) })
		{
			// These parts only need their empty widget fields filled.
			EngineHost.SetSceneFields(entry, Widgets);
		}
		// Each combo box's list starts hidden.
		EngineHost.SetSceneFields(typeof(ArchComboBox), c => c.transform.Find("Container").gameObject.SetActive(false));
		// LobbyGoodsScene.Wire reads skillAbility[0] and [1], so this array holds exactly those
		// two sprites.
		EngineHost.SetSceneFields(typeof(LobbyCharacterDetail), c => ((LobbyCharacterDetail)c).skillAbility = new[] { c.transform.Find("SkillFirst").GetComponent<UISprite>(), c.transform.Find("SkillSecond").GetComponent<UISprite>() });
		EngineHost.SetSceneFields(typeof(StoryDetail), c =>
		{
			StoryDetail detail = (StoryDetail)c;
			// The story, record and interview views are each added as a new component on the child
			// of the same name.
			detail.story = c.transform.Find("Story").gameObject.AddComponent<StoryNoImgType>();
			detail.record = c.transform.Find("Record").gameObject.AddComponent<StoryImgType>();
			detail.interview = c.transform.Find("Interview").gameObject.AddComponent<StoryBigImgType>();
		});
		// The other two scene files register their fields through this call, so SceneFields.Set
		// covers the lobby and in-game views as well.
		LobbyViewsScene.Set();
		IngameViewsScene.Set();
	}
}
