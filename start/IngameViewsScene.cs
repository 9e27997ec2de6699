// What the Ingame and Observer scenes hold by hand for the action log, results, wounds, the item popup's make list and buttons, start weapon and its tooltip's button, equipment, navigator, rest, stance, the main collider, corpse, chat, hacking, the enemy panel on the battle view and the observer views, event pop-ups, end and result buttons and the roulette's confirm button.
using System;
using System.Collections;
using BlackSurvival.Model;
using UnityEngine;

/// <summary>
/// Set registers one callback per component type with EngineHost.SetSceneFields, and each callback
/// receives the component as c and casts it to that type.
/// </summary>
public static class IngameViewsScene
{
	/// <summary>
	/// Looks up children named by a format with 1-based indexes, e.g. "Log_{0:00}" with count 5
	/// finds Log_01 to Log_05, and returns their T components in that order; a missing child makes
	/// Find return null and the GetComponent call throw.
	/// </summary>
	static T[] Rows<T>(Transform parent, string format, int count) where T : Component
	{
		T[] rows = new T[count];
		for (int i = 0; i < count; i++)
		{
			rows[i] = parent.Find(string.Format(format, i + 1)).GetComponent<T>();
		}
		return rows;
	}

	/// <summary>
	/// Same lookup as Rows, but returns the GameObjects and switches each one off.
	/// </summary>
	static GameObject[] Off(Transform parent, string format, int count)
	{
		GameObject[] rows = Array.ConvertAll(Rows<Transform>(parent, format, count), t => t.gameObject);
		Array.ForEach(rows, r => r.SetActive(false));
		return rows;
	}

	/// <summary>
	/// Numbers buttons from first upward, e.g. "Box_{0:00}" with count 3 and first 1 gives Box_01 →
	/// 1, Box_02 → 2 and Box_03 → 3; with first 0 the numbering starts at zero.
	/// </summary>
	static void Numbers(Transform parent, string format, int count, int first)
	{
		for (int i = 0; i < count; i++)
		{
			parent.Find(string.Format(format, i + 1)).GetComponent<ButtonProperty>().optionNumber = first + i;
		}
	}

	// Reward rows of one group, switched off until filled: the group's title first where it has one, the gauge last.
	static void Rewards(IngameRewardWidget widget, Transform table, int group, bool title, int count, bool gage)
	{
		for (int i = 0; i < count; i++)
		{
			// With group 1 and i = 0 the path is Group_1/Reward_01.
			IngameRewardEntry entry = table.Find(string.Format("Group_{0}/Reward_{1:00}", group, i + 1)).GetComponent<IngameRewardEntry>();
			entry.groupNumber = group;
			// Only the first row of a titled group is marked as its title.
			entry.isGroupTitle = title && i == 0;
			// With gage set, every row except the last loses its bar; without it, all rows do. For
			// example, group 1 of the left table (count 5) keeps the bar on Reward_05 only.
			if (!gage || i < count - 1)
			{
				UnityEngine.Object.DestroyImmediate(entry.progressBar.gameObject);
				// The field is cleared so it does not keep pointing at the destroyed object.
				entry.progressBar = null;
			}
			entry.gameObject.SetActive(false);
			// Rows are appended in call order, so in widget.rewards group 0's rows come before
			// group 1's.
			widget.rewards.Add(entry);
		}
	}

	public static void Set()
	{
		// Five log rows, Log_01 to Log_05, start hidden.
		EngineHost.SetSceneFields(typeof(ActionLogUI), c => ((ActionLogUI)c).log = Off(c.transform, "Log_{0:00}", 5));
		EngineHost.SetSceneFields(typeof(IngmeRewardLeft), c =>
		{
			IngmeRewardLeft left = (IngmeRewardLeft)c;
			// Left table: group 0 has two untitled rows without a gauge, and group 1 has five rows
			// with the gauge on its last row.
			Rewards(left, left.table.transform, 0, false, 2, false);
			Rewards(left, left.table.transform, 1, false, 5, true);
		});
		EngineHost.SetSceneFields(typeof(IngameRewardRight), c =>
		{
			IngameRewardRight right = (IngameRewardRight)c;
			// Right side: groups 0 and 1 come from the reward table and group 2 from the gem
			// group, and each group's first row is its title.
			Rewards(right, right.rewardTable.transform, 0, true, 6, false);
			Rewards(right, right.rewardTable.transform, 1, true, 5, false);
			Rewards(right, right.rewardGemGroup.transform, 2, true, 2, false);
		});
		EngineHost.SetSceneFields(typeof(BloodEffect), c =>
		{
			// The blood sprites stay active but fully transparent, while the two Back rows are
			// switched off.
			UISprite[] blood = Rows<UISprite>(c.transform, "Blood_{0:00}", 7);
			Array.ForEach(blood, b => b.alpha = 0f);
			((BloodEffect)c).Blood = Array.ConvertAll(blood, b => b.gameObject);
			((BloodEffect)c).Back = Off(c.transform, "Back_{0:00}", 2);
		});
		EngineHost.SetSceneFields(typeof(Ingame_ItemPopup), c =>
		{
			((Ingame_ItemPopup)c).makeItem = Array.ConvertAll(new[] { 1, 2, 3, 4, 5 }, i => c.transform.Find("ItemFrameBasic/MakeItemList/Container/MakeItem_" + i).gameObject);
			// The three buttons are numbered 0, 1 and 2.
			Numbers(c.transform, "ItemFrameBasic/Btn_{0:00}", 3, 0);
			// The same three buttons each get a click that passes that button to OnClickExcute.
			foreach (ButtonProperty button in Rows<ButtonProperty>(c.transform, "ItemFrameBasic/Btn_{0:00}", 3))
			{
				// Since C# 5 the foreach variable is fresh on each pass, so each lambda holds its
				// own button.
				EventDelegate.Add(button.GetComponent<UIButton>().onClick, () => ((Ingame_ItemPopup)c).OnClickExcute(button));
			}
		});
		// AddRange appends the six views after anything the list already holds.
		EngineHost.SetSceneFields(typeof(PanelStartWeapon), c => ((PanelStartWeapon)c).weaponItemViews.AddRange(Rows<StartWeaponView>(c.transform, "Weapon_{0:00}", 6)));
		EngineHost.SetSceneFields(typeof(PanelTooltip), c => EventDelegate.Add(((PanelTooltip)c).button.GetComponent<UIButton>().onClick, ((PanelTooltip)c).OnClickButton));
		EngineHost.SetSceneFields(typeof(Ingame_MainCollider), c => EventDelegate.Add(c.GetComponent<UIButton>().onClick, ((Ingame_MainCollider)c).OnClickCloseCollider));
		// The equipment slots are named without padding (Equip_1 to Equip_6) and numbered 1 to 6.
		EngineHost.SetSceneFields(typeof(Ingame_CharInfo), c => Numbers(c.transform, "Info/Equip_{0}", 6, 1));
		EngineHost.SetSceneFields(typeof(Ingame_TreeNavigator), c =>
		{
			Ingame_TreeNavigator navigator = (Ingame_TreeNavigator)c;
			// DestroyImmediate removes the target list and the tree panel at once rather than at
			// the end of the frame.
			UnityEngine.Object.DestroyImmediate(navigator.targetSelectList.gameObject);
			UnityEngine.Object.DestroyImmediate(navigator.treeListPanel.gameObject);
		});
		EngineHost.SetSceneFields(typeof(NavigatorTargetList), c =>
		{
			NavigatorTargetList list = (NavigatorTargetList)c;
			// Both grids number their eight rows 0 to 7, and the same indexes are used in each.
			Numbers(c.transform, "Dictionary/items/list/grid/SearchItem_{0:00}", 8, 0);
			Numbers(c.transform, "Preset/list/grid/SearchItem_{0:00}", 8, 0);
			// The two mode buttons are told apart by their text.
			list.dictionaryButton.GetComponent<ButtonProperty>().optionText = "dictionary";
			list.presetButton.GetComponent<ButtonProperty>().optionText = "preset";
		});
		EngineHost.SetSceneFields(typeof(NavigatorTreeEntries), c =>
		{
			NavigatorTreeEntries entries = (NavigatorTreeEntries)c;
			entries.scrollView.verticalScrollBar = entries.scrollbar.GetComponent<UIScrollBar>();
		});
		EngineHost.SetSceneFields(typeof(Ingame_Rest), c => Numbers(c.transform, "Box_{0:00}", 3, 1));
		EngineHost.SetSceneFields(typeof(Ingame_Stance), c =>
		{
			// The child names come from the enum names, e.g. Stance_ATTACK.
			foreach (CharacterStance stance in new[] { CharacterStance.NORMAL, CharacterStance.ATTACK, CharacterStance.HIDE })
			{
				CharacterStanceButton button = c.transform.Find("Stance_" + stance).GetComponent<CharacterStanceButton>();
				button.stance = stance;
				((Ingame_Stance)c).stanceButtons.Add(button);
				// The handler reads button.stance when the button is clicked, not when it is
				// wired.
				EventDelegate.Add(button.GetComponent<UIButton>().onClick, () => ((Ingame_Stance)c).OnClickChangeStance(button.stance));
			}
		});
		EngineHost.SetSceneFields(typeof(Ingame_Corpse), c =>
		{
			// Twelve inventory slots, Inven_01 to Inven_12, are numbered 0 to 11.
			Numbers(c.transform, "ItemParent/Inven_{0:00}", 12, 0);
			c.transform.Find("Tx_Corpse").GetComponent<UITexture>().material = new Material(Shader.Find("Unlit/Transparent Colored"));
		});
		EngineHost.SetSceneFields(typeof(ChattingManager), c =>
		{
			UIInput input = c.transform.Find("Label_Input").GetComponent<UIInput>();
			// The input's value is read at submit time, so the text sent is whatever was typed.
			EventDelegate.Add(input.onSubmit, () => ((ChattingManager)c).SendChatMessage(input.value));
		});
		EngineHost.SetSceneFields(typeof(CheckHackStatus), c =>
		{
			// The clip is added only when the object has none, so running this callback again does
			// not start a second timer.
			if (c.gameObject.GetComponents<HackingClip>().Length == 0)
			{
				c.gameObject.AddComponent<HackingClip>();
			}
		});
		EngineHost.SetSceneFields(typeof(PanelHacking), c => ((PanelHacking)c).progressBar.foregroundWidget = ((PanelHacking)c).progressBar.transform.Find("Foreground").GetComponent<UISprite>());
		// An enemy panel is added to each battle character without checking for an existing one.
		EngineHost.SetSceneFields(typeof(BattleCharacter), c => c.gameObject.AddComponent<Ingame_EnemyInfo>());
		// The observer corpse lists the same twelve slot paths as Ingame_Corpse, in order.
		EngineHost.SetSceneFields(typeof(ObserverCorpse), c => ((ObserverCorpse)c).items.AddRange(Rows<ObserverCorpseItem>(c.transform, "ItemParent/Inven_{0:00}", 12)));
		EngineHost.SetSceneFields(typeof(Observer_EffectUI), c => ((Observer_EffectUI)c).eventStats = Rows<ObserverEventEffect>(c.transform, "EventStat_{0:00}", 4));
		EngineHost.SetSceneFields(typeof(Observer_EndEffect), c => EventDelegate.Add(c.transform.Find("Btn_Result").GetComponent<UIButton>().onClick, ((Observer_EndEffect)c).OnClickEnd));
		EngineHost.SetSceneFields(typeof(Observer_Result), c =>
		{
			Observer_Result result = (Observer_Result)c;
			EventDelegate.Add(result.roulette_btn.GetComponent<UIButton>().onClick, result.OnClickRoulette);
			EventDelegate.Add(c.transform.Find("BasicResult/Btn_End").GetComponent<UIButton>().onClick, result.OnClickEndLastShow);
		});
		EngineHost.SetSceneFields(typeof(Roulette_Effect), c => EventDelegate.Add(c.transform.Find("Btn_Confirm").GetComponent<UIButton>().onClick, ((Roulette_Effect)c).OnclickClose));
		EngineHost.SetSceneFields(typeof(ObserverUserUI), c =>
		{
			ObserverUserUI ui = (ObserverUserUI)c;
			// Equipment uses unpadded names, Equip_1 to Equip_6, while the inventory uses Item_01
			// to Item_10; its textures and labels are parallel arrays that share each index.
			ui.equipmentTexs = Rows<UserEquip>(ui.transform, "Equip/Equip_{0}", 6);
			ui.itemList = Rows<UITexture>(ui.inventory.transform, "Item_{0:00}/Texture", 10);
			ui.itemLabels = Rows<UILabel>(ui.inventory.transform, "Item_{0:00}/Label", 10);
		});
	}
}

// The animation events of the hacking clip (Effect/Hacking/Hacking_Camera_Obj): the passcode is sent halfway and the clip ends on its entry, unless the player died meanwhile.
public class HackingClip : MonoBehaviour
{
	/// <summary>
	/// Two waits of Half make up the whole clip, three seconds in all.
	/// </summary>
	const float Half = 1.5f;

	/// <summary>
	/// A Start that returns IEnumerator is run by Unity as a coroutine.
	/// </summary>
	IEnumerator Start()
	{
		yield return new WaitForSeconds(Half);
		// SendMessage reaches every behaviour on this object, and DontRequireReceiver keeps it
		// from logging an error when none handles the message.
		gameObject.SendMessage("CheckDead", SendMessageOptions.DontRequireReceiver);
		yield return new WaitForSeconds(Half);
		// The mode is checked at the three-second mark, not when the clip starts.
		if (GlobalData.ModeStatus == GameMode.PASSCODE)
		{
			gameObject.SendMessage("PasscodeEnter", SendMessageOptions.DontRequireReceiver);
		}
	}
}
