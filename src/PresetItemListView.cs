/*
 * Paged item browser used to pick an item for a preset. Type toggles set a filter, GameDB returns
 * the matching items, and these are shown eight per page in fixed slots with up to ten page dots.
 * Swipes or page buttons move between pages. Clicking a slot hands its item to the preset and
 * closes the popup. Awake binds every slot, dot and toggle group by fixed child names, and
 * OnEnable attaches swipe handling and resets the filter.
 */
using BlackSurvival.Model;
using System;
using System.Collections.Generic;
using UnityEngine;

public class PresetItemListView : BigPopUpView
{
	/// <summary>
	/// A struct stored in an array: calls made through the array element change the stored slot,
	/// but a copy in a local would not keep CompItem changes.
	/// </summary>
	private struct SearchItemInfo
	{
		private GameObject Parent;

		private UIWidget ParentWidget;

		private UITexture Icon;

		private UILabel Name;

		private UILabel Point;

		private ItemData CompItem;

		/// <summary>
		/// Clears the slot's texts and icon so it starts blank.
		/// </summary>
		public SearchItemInfo(Transform _Target)
		{
			this.Parent = _Target.gameObject;
			this.ParentWidget = this.Parent.GetComponent<UIWidget>();
			this.Icon = _Target.Find("Tx_Icon").GetComponent<UITexture>();
			this.Name = _Target.Find("Label_Name").GetComponent<UILabel>();
			this.Point = _Target.Find("Label_Point").GetComponent<UILabel>();
			this.CompItem = null;
			this.Name.text = string.Empty;
			this.Point.text = string.Empty;
			this.Icon.mainTexture = null;
		}

		/// <summary>
		/// A null item hides the slot through alpha 0 rather than deactivation, so the grid layout
		/// keeps its place.
		/// </summary>
		public void SetupInfo(ItemData _Item)
		{
			if (_Item == null)
			{
				this.ParentWidget.alpha = 0f;
				this.ClearItem();
				return;
			}
			this.ParentWidget.alpha = 1f;
			this.CompItem = _Item;
			this.SetItemIcon(_Item);
			// Puts the grade colour in brackets before the name, the form of an NGUI colour tag.
			this.Name.text = string.Format("[{1}]{0}", _Item.GetDicItemName(), _Item.GetGradeColor(false));
			this.Point.text = _Item.GetCompletePoint();
		}

		public void SetupName(int _Number)
		{
			this.Parent.name = string.Format("SearchItem_{0}", _Number);
		}

		public ItemData GetItem()
		{
			return this.CompItem;
		}

		public void ClearItem()
		{
			this.CompItem = null;
			this.Name.text = string.Empty;
			this.Point.text = string.Empty;
			this.SetItemIcon(null);
		}

		private void SetItemIcon(ItemData itemData)
		{
			if (itemData != null)
			{
				this.Icon.mainTexture = itemData.GetIconTexture();
			}
			else
			{
				this.disposeRf();
			}
		}

		/// <summary>
		/// Clears the texture on the material as well, when there is one, and not only on the
		/// widget.
		/// </summary>
		public void disposeRf()
		{
			if (this.Icon.material != null)
			{
				this.Icon.material.mainTexture = null;
			}
			this.Icon.mainTexture = null;
		}
	}

	/// <summary>
	/// Number of page dot objects bound in Awake.
	/// </summary>
	private static readonly int MAX_PAGE_POINT = 10;

	/// <summary>
	/// Number of slots per page; it also sets the slot array size.
	/// </summary>
	private static readonly int MAX_ITEMCOUNT_PER_PAGE = 8;

	private List<ItemData> SearchResult;

	private PresetItemListView.SearchItemInfo[] SearchObjects;

	private Transform CircleParent;

	private GameObject[] Circle;

	private UISprite[] CircleObject;

	private int SearchMaxPage;

	private int SearchCurPage;

	private GameObject[] ItemTypes;

	private ItemType SelectType;

	private WeaponType SelectWpType;

	public TouchGesture.GestureSettings GestureSetting;

	private TouchGesture touch;

	public LobbyDictionaryViewPreset preset;

	private void Awake()
	{
		this.SearchObjects = new PresetItemListView.SearchItemInfo[PresetItemListView.MAX_ITEMCOUNT_PER_PAGE];
		string text = string.Empty;
		for (int i = 0; i < PresetItemListView.MAX_ITEMCOUNT_PER_PAGE; i++)
		{
			// Slot objects are named with index suffixes 0 to 7 under SearchList/Grid.
			text = string.Format("SearchList/Grid/SearchItem_01 ({0})", i);
			this.SearchObjects[i] = new PresetItemListView.SearchItemInfo(base.transform.Find(text));
		}
		this.CircleParent = base.transform.Find("PageButtons/Pages");
		this.Circle = new GameObject[PresetItemListView.MAX_PAGE_POINT];
		for (int j = 0; j < PresetItemListView.MAX_PAGE_POINT; j++)
		{
			this.Circle[j] = this.CircleParent.Find(string.Format("Circle_01 ({0})", j)).gameObject;
		}
		this.CircleObject = new UISprite[PresetItemListView.MAX_PAGE_POINT];
		for (int k = 0; k < PresetItemListView.MAX_PAGE_POINT; k++)
		{
			this.CircleObject[k] = this.Circle[k].GetComponent<UISprite>();
		}
		this.SearchMaxPage = 1;
		this.SearchCurPage = 0;
		this.SearchResult = new List<ItemData>();
		// The four groups are indexed 0 to 3, while setToggleBox takes a 1-based number.
		this.ItemTypes = new GameObject[4];
		this.ItemTypes[0] = base.transform.Find("CheckButtons/Check_Weapon").gameObject;
		this.ItemTypes[1] = base.transform.Find("CheckButtons/Check_Armor").gameObject;
		this.ItemTypes[2] = base.transform.Find("CheckButtons/Check_Food").gameObject;
		this.ItemTypes[3] = base.transform.Find("CheckButtons/Check_Miscellany").gameObject;
	}

	private void OnEnable()
	{
		this.GestureSetting.maxSwipeTime = 3f;
		if (this.touch == null)
		{
			if (base.GetComponent<TouchGesture>() != null)
			{
				this.touch = base.gameObject.GetComponent<TouchGesture>();
			}
			else
			{
				this.touch = base.gameObject.AddComponent<TouchGesture>();
			}
		}
		// A swipe one way runs the first callback (next page), the other way runs the second
		// (previous page).
		base.StartCoroutine(this.touch.CheckHorizontalSwipes(delegate
		{
			this.SearchNextPage();
		}, delegate
		{
			this.SearchBeforePage();
		}));
		// Every enable resets the filter and the page.
		this.Init();
	}

	private void Init()
	{
		this.SearchResult.Clear();
		this.SelectType = ItemType.NONE;
		// The first listing uses type NONE with weapon BLADE; setToggleBox(1, true) then shows the
		// weapon group and checks only its first toggle.
		this.SelectWpType = WeaponType.BLADE;
		this.SearchResult = GameDB.item.FindItemsByTypes(this.SelectType, this.SelectWpType);
		this.UpdateUI(this.SearchResult);
		this.setToggleBox(1, true);
	}

	protected override void OnOpen()
	{
	}

	protected override void OnClose()
	{
	}

	public override void RequestData(Action<bool> callback)
	{
		callback(true);
	}

	public void OnClearTextureRf()
	{
		for (int i = 0; i < PresetItemListView.MAX_ITEMCOUNT_PER_PAGE; i++)
		{
			this.SearchObjects[i].ClearItem();
		}
	}

	public void SetupItemDetailType(ButtonProperty property)
	{
		if (this.ItemTypes != null)
		{
			// Passing false runs ToggleCheckBox for each toggle in the chosen group; only the one
			// that is on performs a query.
			this.setToggleBox(property.optionNumber, false);
		}
	}

	/// <summary>
	/// selectedItemIdex is 1-based, for example 1 activates ItemTypes[0] and deactivates the other
	/// three.
	/// </summary>
	private void setToggleBox(int selectedItemIdex, bool initToggle)
	{
		for (int i = 0; i < 4; i++)
		{
			if (i == selectedItemIdex - 1)
			{
				this.ItemTypes[i].SetActive(true);
				for (int j = 0; j < this.ItemTypes[i].transform.childCount; j++)
				{
					if (initToggle)
					{
						if (j == 0)
						{
							this.ItemTypes[i].transform.GetChild(j).GetComponentInChildren<UIToggle>().Set(true, true);
						}
						else
						{
							this.ItemTypes[i].transform.GetChild(j).GetComponentInChildren<UIToggle>().Set(false, true);
						}
					}
					else
					{
						this.ToggleCheckBox(this.ItemTypes[i].transform.GetChild(j).GetComponentInChildren<ButtonProperty>());
					}
				}
			}
			else
			{
				this.ItemTypes[i].SetActive(false);
			}
		}
	}

	public void ToggleCheckBox(ButtonProperty property)
	{
		// Toggles being switched off are ignored, so each change queries only once, for the toggle
		// that turned on.
		if (!property.GetComponent<UIToggle>().value)
		{
			return;
		}
		this.SelectType = ItemType.NONE;
		this.SelectWpType = WeaponType.NONE;
		// Both filters start at NONE; an unknown optionText leaves both unset.
		switch (property.optionText)
		{
		case "Weapon":
			// Weapon option 12 selects ItemType.TRAP instead of a weapon type.
			if (property.optionNumber == 12)
			{
				this.SelectType = ItemType.TRAP;
			}
			else
			{
				this.SelectWpType = (WeaponType)property.optionNumber;
			}
			break;
		case "Armor":
			this.SelectType = (ItemType)property.optionNumber;
			break;
		case "Food":
			this.SelectType = (ItemType)property.optionNumber;
			break;
		case "Miscellany":
			this.SelectType = (ItemType)property.optionNumber;
			break;
		}
		this.SearchResult.Clear();
		this.SearchResult = GameDB.item.FindItemsByTypes(this.SelectType, this.SelectWpType);
		SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_POPUP_OPEN);
		this.UpdateUI(this.SearchResult);
	}

	private void UpdateUI(List<ItemData> items)
	{
		if (items.Count > 0)
		{
			// Pages are rounded up, for example 17 items / 8 = 2.125 → 3 pages, so dots 0 to 2 are
			// active.
			this.SearchMaxPage = Mathf.CeilToInt((float)items.Count / (float)PresetItemListView.MAX_ITEMCOUNT_PER_PAGE);
			for (int i = 0; i < PresetItemListView.MAX_PAGE_POINT; i++)
			{
				this.Circle[i].SetActive(i < this.SearchMaxPage);
			}
			this.SearchCurPage = 0;
			this.UpdateSearchListPage(0);
			this.CircleParent.GetComponent<UIGrid>().Reposition();
		}
		else
		{
			// With no results, every slot is blanked; the page dots keep their previous state.
			this.SearchMaxPage = 1;
			this.SearchCurPage = 0;
			for (int j = 0; j < PresetItemListView.MAX_ITEMCOUNT_PER_PAGE; j++)
			{
				this.SearchObjects[j].SetupInfo(null);
			}
		}
	}

	public void SearchNextPage()
	{
		SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_SLIDE);
		this.UpdateSearchListPage(this.SearchCurPage + 1);
	}

	public void SearchBeforePage()
	{
		SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_SLIDE);
		this.UpdateSearchListPage(this.SearchCurPage - 1);
	}

	private void UpdateSearchListPage(int page)
	{
		// Clamping keeps swipes past either end on the first or last page, for example page 3 with
		// 3 pages stays at 2.
		this.SearchCurPage = Mathf.Clamp(page, 0, this.SearchMaxPage - 1);
		// Only ten dots exist, so more than ten pages still mark only the first ten.
		for (int i = 0; i < Mathf.Min(this.SearchMaxPage, PresetItemListView.MAX_PAGE_POINT); i++)
		{
			// The current page's dot uses the button sprite at depth 6, drawn over the slot dots
			// at depth 5.
			this.CircleObject[i].spriteName = ((this.SearchCurPage != i) ? "Page_Radio_Slot" : "Page_Radio_Button");
			this.CircleObject[i].depth = ((this.SearchCurPage != i) ? 5 : 6);
		}
		for (int j = 0; j < PresetItemListView.MAX_ITEMCOUNT_PER_PAGE; j++)
		{
			// The global index is page × 8 + slot, for example page 2, slot 0 → item 16.
			if (PresetItemListView.MAX_ITEMCOUNT_PER_PAGE * this.SearchCurPage + j < this.SearchResult.Count)
			{
				this.SearchObjects[j].SetupInfo(this.SearchResult[PresetItemListView.MAX_ITEMCOUNT_PER_PAGE * this.SearchCurPage + j]);
			}
			else
			{
				this.SearchObjects[j].SetupInfo(null);
			}
		}
	}

	public void OnClickSearchItem(ButtonProperty property)
	{
		// optionNumber is the slot index 0 to 7; an empty slot passes a null item.
		this.preset.SetSelectedItemInfo(this.SearchObjects[property.optionNumber].GetItem(), delegate
		{
			Lobby_Panel<BigPopupControl>.inst.OnClickClose();
		});
	}
}
