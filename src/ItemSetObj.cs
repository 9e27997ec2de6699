/*
 * Drives one item slot in the lobby item popup. Awake caches the child widgets, ClearItem blanks
 * them, and SetupInfo fills in the name with its grade colour, the point text, an optional bundle
 * count and the icon, while remembering the item for GetItem. The click handlers pass the button's
 * options to the open LobbyItemView.
 */
using UnityEngine;

public class ItemSetObj : MonoBehaviour
{
	private UISprite IconBG;
	private UILabel Name;
	private UILabel Point;
	private UILabel MakeCount;
	private UITexture Icon;

	/// <summary>
	/// Item shown in this slot. It is null after ClearItem, which makes SetupGradeHaveColor do
	/// nothing and GetItem return null.
	/// </summary>
	private ItemData CompItem;

	private void Awake()
	{
		CompItem = null;
		Name = transform.Find("Label_Name").GetComponent<UILabel>();
		Point = transform.Find("Label_Point").GetComponent<UILabel>();
		IconBG = transform.Find("Spr_BG").GetComponent<UISprite>();
		// The count label is optional in the prefab, so every write to MakeCount checks it for
		// null first.
		if (transform.Find("Spr_MakeCount/Label_MakeCount") != null)
			MakeCount = transform.Find("Spr_MakeCount/Label_MakeCount").GetComponent<UILabel>();
		else
			MakeCount = null;
		Icon = transform.Find("Tx_Icon").GetComponent<UITexture>();
		ClearItem();
	}

	public void ClearItem()
	{
		CompItem = null;
		Name.text = string.Empty;
		Point.text = string.Empty;
		if (MakeCount != null)
			MakeCount.text = string.Empty;
		SetItemIcon(null);
	}

	/// <summary>
	/// A null item does not assign a null texture; disposeRf releases the texture from both the
	/// material and the widget.
	/// </summary>
	private void SetItemIcon(ItemData itemData)
	{
		if (itemData != null) {
			Icon.mainTexture = itemData.GetIconTexture();
		} else {
			disposeRf();
		}
	}

	public void SetupInfo(ItemData itemData)
	{
		CompItem = itemData;
		// The colour comes first as an NGUI colour tag: colour c and name n give "[c]n".
		Name.text = string.Format("[{1}]{0}", itemData.GetItemName(), itemData.GetGradeColor(false));
		Point.text = itemData.GetCompletePoint();
		if (MakeCount != null)
			MakeCount.text = LocalizationDB.StringFormat("{0}개", itemData.initialBundleQty);
		SetItemIcon(itemData);
	}

	/// <summary>
	/// When ColorHave is false, GetGradeColor gets true, the icon and background are dimmed to half
	/// and the point label to quarter.
	/// </summary>
	public void SetupGradeHaveColor(bool ColorHave = true)
	{
		if (CompItem != null) {
			Name.text = string.Format("[{1}]{0}", CompItem.GetItemName(), CompItem.GetGradeColor(!ColorHave));
			if (ColorHave) {
				Icon.color = GlobalConfig.color_Full;
				IconBG.color = GlobalConfig.color_Full;
				Point.color = GlobalConfig.color_Full;
			} else {
				Icon.color = GlobalConfig.color_Half;
				IconBG.color = GlobalConfig.color_Half;
				Point.color = GlobalConfig.color_Quater;
			}
		}
	}

	public ItemData GetItem()
	{
		return CompItem;
	}

	/// <summary>
	/// A true flag grays the icon and dims the texts through SetupGradeHaveColor(false).
	/// </summary>
	public void SetGray(bool _flag)
	{
		Icon.GrayScale(_flag);
		SetupGradeHaveColor(!_flag);
	}

	public void disposeRf()
	{
		if (Icon.material != null)
			Icon.material.mainTexture = null;
		Icon.mainTexture = null;
	}

	public void OnClick(ButtonProperty property)
	{
		LobbyItemView view = Lobby_Panel<BigPopupControl>.inst.GetBigPopupInst<LobbyItemView>();
		if (view != null) {
			// optionText picks the tree row ("Top", "Middle", "Bottom") and optionNumber picks the
			// slot within it.
			view.SetTreeItem(property.optionText, property.optionNumber);
		}
	}

	public void OnClickMore(ButtonProperty property)
	{
		LobbyItemView view = Lobby_Panel<BigPopupControl>.inst.GetBigPopupInst<LobbyItemView>();
		if (view != null) {
			view.SelectLowItem(property.optionNumber);
		}
	}
}
