// What the Lobby scene holds by hand for the characters, the shop and the roulettes: the list's rows, the detail page's buttons, the promotion popup's confirm, the containers' tabs, the top bar's areas and the bear-point cards with their clips.
using System.Collections;
using System.Collections.Generic;
using BlackSurvival.Model;
using UnityEngine;

/// <summary>
/// Wire expects LobbyScene.Wire to have run first, as LobbySceneWiring does, because Tab reads
/// containerType, which LobbyScene sets.
/// </summary>
public static class LobbyGoodsScene
{
	/// <summary>
	/// GetChild throws if a wrap content has fewer than four children.
	/// </summary>
	const int RowCount = 4;

	public static void Wire()
	{
		Transform containers = Lobby_Panel<Lobby_MainMenu>.inst.transform.Find("Containers");
		CharacterContainerView characters = containers.Find("Character").GetComponent<CharacterContainerView>();
		characters.transform.Find("Table/WrapScrollView").GetComponent<UIScrollView>().movement = UIScrollView.Movement.Vertical;
		// NONE becomes the tab named "ALL", and every tab's number is its enum value.
		foreach (WeaponType type in new[] { WeaponType.NONE, WeaponType.PUNCH, WeaponType.BLUNT, WeaponType.BLADE, WeaponType.STAB, WeaponType.THROW, WeaponType.GUN, WeaponType.BOW })
		{
			Tab(characters, type == WeaponType.NONE ? "ALL" : type.ToString(), (int)type);
		}
		ShopContainerView shop = containers.Find("Shop").GetComponent<ShopContainerView>();
		foreach (string tab in new[] { "Recommend", "IAP", "Item", "Skin", "Potential" })
		{
			// The shop tabs all carry the number 0 and are told apart only by name.
			Tab(shop, tab, 0);
		}
		shop.transform.Find("Table/ComboBox/SeletedBox").GetComponent<BoxCollider2D>();
		for (int i = 0; i < RowCount; i++)
		{
			characters.transform.Find("Table/WrapScrollView/WrapContent").GetChild(i).GetComponent<Lobby250ItemGroup>();
			shop.transform.Find("Table/WrapScrollView/WrapContent").GetChild(i).GetComponent<LobbyItemGroup>();
		}

		LobbyCharacterDetail detail = Lobby_Panel<LobbyCharacterDetail>.inst;
		Transform page = detail.transform;
		page.Find("Skin/ListScroll").GetComponent<UIScrollView>().movement = UIScrollView.Movement.Vertical;
		// The arrows carry -1 and 1 as step numbers and every other button 0; the two PurchaseGold
		// and PurchaseDiamond pairs share texts but sit in different containers.
		var buttons = new (Transform button, string text, int number)[]
		{
			(detail.spriteEntry.transform, "Entry", 0), (detail.adsButton.transform, "Ads", 0), (detail.skinInfomation.transform, "SkinInfomation", 0),
			(detail.ArrowLeft.transform, "ArrowLeft", -1), (detail.ArrowRight.transform, "ArrowRight", 1), (detail.classContainer.transform.Find("Promotion"), "Promotion", 0),
			(detail.purchaseContainer.transform.Find("PurchaseGold"), "PurchaseGold", 0), (detail.purchaseContainer.transform.Find("PurchaseDiamond"), "PurchaseDiamond", 0),
			(detail.freeTrialContainer.transform.Find("PurchaseGold"), "PurchaseGold", 0), (detail.freeTrialContainer.transform.Find("PurchaseDiamond"), "PurchaseDiamond", 0),
			(detail.skillAbility[0].transform, "SkillFirst", 0), (detail.skillAbility[1].transform, "SkillSecond", 0),
			(page.Find("BackPage"), "BackPage", 0), (page.Find("Diary"), "Diary", 0), (page.Find("Voice"), "Voice", 0), (page.Find("Ability"), "Ability", 0),
		};
		foreach (var entry in buttons)
		{
			// All of these reach the detail page's OnClickButton, which receives the button's
			// property.
			Button(entry.button, detail, "OnClickButton", entry.text, entry.number);
		}
		LobbyStoryView story = Lobby_Panel<BigPopupControl>.inst.GetBigPopupInst<LobbyStoryView>();
		Button(story.tabs.transform.Find("Story"), story, "OnClickTab", "Story", 0);
		Button(story.tabs.recordTabCollider.transform, story, "OnClickTab", "Record", 0);
		Button(Lobby_Panel<LobbyPromotionAni>.inst.transform.Find("ConfirmButton"), Lobby_Panel<LobbyPromotionAni>.inst, "OnClickButton", "Confirm", 0);
		// The promotion popup's confirm calls a method that takes no argument, through the tween
		// button used by LobbyViewsScene.
		LobbyViewsScene.Call(Lobby_Panel<LobbyPromotionPopup>.inst.buttonConfirm.transform, Lobby_Panel<LobbyPromotionPopup>.inst, "OnClickUseInjection");

		LobbyTopPanel top = Lobby_Panel<LobbyTopPanel>.inst;
		foreach (string area in new[] { "BP", "Gem", "Gold", "AccessCode" })
		{
			// The areas are found as Table/BP_Area, Table/Gem_Area and so on, and OnClick tells
			// them apart by text.
			Button(top.transform.Find("Table/" + area + "_Area"), top, "OnClick", area, 0);
		}
		BearPointCardView roulette = Lobby_Panel<BigPopupControl>.inst.GetBigPopupInst<BearPointCardView>();
		// The number is how many cards the button picks: Once gives 1 and Six gives 6.
		Button(roulette.transform.Find("Main/Buttons/Once"), roulette, "SelectCard", "Once", 1);
		Button(roulette.transform.Find("Main/Buttons/Six"), roulette, "SelectCard", "Six", 6);
		// The cards are named from Card_0 and carry their own index, and smallCards is filled in
		// the same order, so a card's number matches its index in the list.
		for (int i = 0; i < 6; i++)
		{
			Transform card = roulette.transform.Find("Rollet/Cards/Card_" + i);
			roulette.smallCards.Add(card.GetComponent<BearPointSmallCard>());
			card.GetComponent<SmallCardAnimation>();
			// A clip driver is added on every wiring, with no check for an existing one.
			card.gameObject.AddComponent<SmallCardClip>();
			Button(card, roulette, "SelectSmallCard", null, i);
		}
	}

	// A tab of a container: its tab button pushed calls OnTabChange with the tab's property.
	static void Tab(ContainerView container, string name, int number)
	{
		Transform tab = container.transform.Find("Tab/" + name);
		// The group name comes from the container type, so each container's tabs make up their own
		// group.
		tab.GetComponent<ArchTabButton>().groupName = container.containerType.ToString();
		Click(tab.GetComponent<ArchTabButton>().onClick, tab, container, "OnTabChange", name, number);
	}

	/// <summary>
	/// Routes through a UIButton's onClick, whereas LobbyViewsScene uses ArchTweenButton.
	/// </summary>
	static void Button(Transform button, MonoBehaviour target, string method, string text, int number)
	{
		Click(button.GetComponent<UIButton>().onClick, button, target, method, text, number);
	}

	// The button's property carries its text and number.
	static void Click(List<EventDelegate> onClick, Transform button, MonoBehaviour target, string method, string text, int number)
	{
		// If the button has no ButtonProperty, the property is null and the next assignment
		// throws.
		ButtonProperty property = Click(onClick, button, target, method);
		property.optionText = text;
		property.optionNumber = number;
	}

	// The button's click hands its property to the target's method.
	internal static ButtonProperty Click(List<EventDelegate> onClick, Transform button, MonoBehaviour target, string method)
	{
		ButtonProperty property = button.GetComponent<ButtonProperty>();
		// The delegate finds the method by name on the target, and parameters[0] binds its first
		// and only argument to the property fixed at wiring time.
		EventDelegate click = new EventDelegate(target, method);
		click.parameters[0].obj = property;
		onClick.Add(click);
		return property;
	}
}

// The clips of a bear-point card (Rollet/Cards/Card_i): Finish turns the card over, with its events selecting the card at the start and leaving it at the end; Ready turns it back.
public class SmallCardClip : MonoBehaviour
{
	/// <summary>
	/// After the card flips, Exit is sent this many seconds later.
	/// </summary>
	const float Length = 1f;

	Animator animator;
	/// <summary>
	/// Remembers whether layer 0 was in the Finish state on the previous frame, so only the change
	/// is acted on.
	/// </summary>
	bool finished;

	void Awake()
	{
		animator = GetComponent<Animator>();
	}

	void Update()
	{
		// Animator is read from the same object, so the card needs one.
		bool finish = animator.GetCurrentAnimatorStateInfo(0).IsName("Finish");
		// On entering Finish the flip starts once; staying in the state does not restart it.
		if (finish && !finished)
		{
			StartCoroutine(Finish());
		}
		else if (!finish && finished)
		{
			// On leaving Finish the card faces forward again, even if the coroutine's Exit is
			// still pending.
			transform.rotation = Quaternion.identity;
		}
		finished = finish;
	}

	IEnumerator Finish()
	{
		gameObject.SendMessage("Select", SendMessageOptions.DontRequireReceiver);
		// A turn of 180 degrees about Y shows the card's back.
		transform.rotation = Quaternion.Euler(0f, 180f, 0f);
		yield return new WaitForSeconds(Length);
		gameObject.SendMessage("Exit", SendMessageOptions.DontRequireReceiver);
	}
}
