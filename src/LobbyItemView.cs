/*
 * Shows one item in a popup: its details, a craft tree of up to three levels, the items it can be
 * made into, and where it can be found. update drives the four Setup methods from the same item.
 * SetTreeItem, SelectLowItem and SelectHighRankItem push the current item onto selectedList before
 * showing a new one, and OnClickBeforeItem pops back to it. The return button is visible only
 * while that history holds entries. SetItem must be called before the popup opens, because OnOpen
 * renders currentItemData and the tree, list and drop setup all dereference it.
 */
using UnityEngine;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

public class LobbyItemView : BigPopUpView
{
	/// <summary>
	/// Browsing history. Each push happens before currentItemData changes, so a pop returns the
	/// item shown just before.
	/// </summary>
	private Stack<ItemData> selectedList = new Stack<ItemData>();

	private UISprite returnBtn;

	private ItemSetObj topItemSet;
	private ItemSetObj[] middleItemSet;
	private ItemSetObj[] bottomItemSet;
	private ItemData selectedItem;
	private string[] SplitName;
	private int selectedItemNum;
	private UILabel currentItemName;
	private UILabel currentItemPoint;
	private UILabel currentItemDescLabel;
	private UILabel currentItemAbilityLabel;
	private GameObject currentItemAbility;
	private GameObject currentItemAbilityIcon;
	private UISprite currentItemAbilitySprite;
	private UILabel loadingCapacity;

	private Transform dropDetailTransform;
	private UILabel dropTitleLabel;
	private UILabel dropDetailLabel;
	private UILabel highRankLabel;
	private UITexture currentItemIcon;
	private ItemData treeTop;
	private ItemData ciTreeTop;
	/// <summary>
	/// Materials of the top item. Index 0 is material 1 and index 1 is material 2.
	/// </summary>
	private ItemData[] ciTreeMid;
	/// <summary>
	/// Indices 0 and 1 hold the materials of ciTreeMid[0], and indices 2 and 3 hold those of
	/// ciTreeMid[1], matching bottomItemSet slots.
	/// </summary>
	private ItemData[] ciTreeBot;
	private ItemData ciTempItem;

	private UIScrollView highRankObject;
	private UIWrapContent highRankContent;
	/// <summary>
	/// Captured by the wrap-content callback, which reads it when rows scroll into view; it is
	/// replaced on each SetupHighRankList.
	/// </summary>
	private List<ItemData> dataList = new List<ItemData>();
	private HighRankInfo[] highRankInfoList;

	private GameObject[] botMore;
	private GameObject[] highRankItems;

	private GameObject noMakeLabel;
	private GameObject noHighRankLabel;

	private GameObject lineTop;
	private GameObject lineLeft;
	private GameObject lineRight;

	private StringBuilder strDropInfoBuilder;

	private ItemData currentItemData;
	private TouchGesture touchGesture;
	private Item_Properties properties;

	/// <summary>
	/// No data needs loading, so success is reported at once.
	/// </summary>
	public override void RequestData(Action<bool> responsedCallback)
	{
		responsedCallback(true);
	}

	private void Awake()
	{
		returnBtn = transform.Find("Return").GetComponent<UISprite>();
		ciTreeMid = new ItemData[2];
		ciTreeBot = new ItemData[4];

		highRankObject = transform.Find("HighRank").GetComponent<UIScrollView>();

		topItemSet = GameUtil.Bind<ItemSetObj>(transform, "MakeTree/Top_ItemSet");
		middleItemSet = new ItemSetObj[2] {
			GameUtil.Bind<ItemSetObj>(transform, "MakeTree/Middle_ItemSet_1"),
			GameUtil.Bind<ItemSetObj>(transform, "MakeTree/Middle_ItemSet_2")
		};
		bottomItemSet = new ItemSetObj[4] {
			GameUtil.Bind<ItemSetObj>(transform, "MakeTree/Bottom_ItemSet_1"),
			GameUtil.Bind<ItemSetObj>(transform, "MakeTree/Bottom_ItemSet_2"),
			GameUtil.Bind<ItemSetObj>(transform, "MakeTree/Bottom_ItemSet_3"),
			GameUtil.Bind<ItemSetObj>(transform, "MakeTree/Bottom_ItemSet_4")
		};

		// One "more" marker per bottom slot, shown when that bottom item can itself be crafted,
		// which signals there is a deeper tree.
		botMore = new GameObject[4] {
			bottomItemSet[0].transform.Find("Spr_More").gameObject,
			bottomItemSet[1].transform.Find("Spr_More").gameObject,
			bottomItemSet[2].transform.Find("Spr_More").gameObject,
			bottomItemSet[3].transform.Find("Spr_More").gameObject
		};
		highRankItems = new GameObject[5] {
			transform.Find("HighRank/Grid/HighRankItem_1").gameObject,
			transform.Find("HighRank/Grid/HighRankItem_2").gameObject,
			transform.Find("HighRank/Grid/HighRankItem_3").gameObject,
			transform.Find("HighRank/Grid/HighRankItem_4").gameObject,
			transform.Find("HighRank/Grid/HighRankItem_5").gameObject
		};

		lineTop = transform.Find("MakeTree/LineSet/Top").gameObject;
		lineLeft = transform.Find("MakeTree/LineSet/Left").gameObject;
		lineRight = transform.Find("MakeTree/LineSet/Right").gameObject;
		noMakeLabel = transform.Find("MakeTree/Label_NoMake").gameObject;
		noHighRankLabel = transform.Find("Label_NoHighRank").gameObject;

		highRankContent = transform.Find("HighRank/Grid").GetComponent<UIWrapContent>();
		// Bound by the same child names as highRankItems, so entry i of both arrays is the same
		// row.
		highRankInfoList = new HighRankInfo[highRankItems.Length];
		for (int i = 0; i < highRankItems.Length; ++i) {
			highRankInfoList[i] =  GameUtil.Bind<HighRankInfo>(highRankContent.transform, string.Format("HighRankItem_{0}", i+1));	
		}

		currentItemName = transform.Find("CurrentItem/Name/Label_Name").GetComponent<UILabel>();
		currentItemPoint = transform.Find("CurrentItem/Name/Label_Point").GetComponent<UILabel>();
		currentItemDescLabel = transform.Find("Info/ItemDesc/Label_Item").GetComponent<UILabel>();
		currentItemAbilityIcon = transform.Find("CurrentItem/AbilityIcon").gameObject;
		currentItemAbilitySprite = transform.Find("CurrentItem/AbilityIcon").GetComponent<UISprite>();
		currentItemAbility = transform.Find("CurrentItem/AbilityDesc").gameObject;
		currentItemAbilityLabel = transform.Find("CurrentItem/AbilityDesc/Label_Ability").GetComponent<UILabel>();
		currentItemIcon  = transform.Find("CurrentItem/ItemSet/Tx_Icon").GetComponent<UITexture>();
		loadingCapacity = transform.Find("CurrentItem/ItemSet/loadingCapacity").GetComponent<UILabel>();
		highRankLabel = transform.Find("HighRank_Label").GetComponent<UILabel>();

		dropTitleLabel = transform.Find("Info/FindDesc/Label_Title").GetComponent<UILabel>();
		dropDetailTransform = transform.Find("Info/FindDesc/Label_Detail");
		dropDetailLabel = dropDetailTransform.GetComponent<UILabel>();

		properties = GameUtil.Bind<Item_Properties>(transform, "Info/Properties");
	}

	protected override void OnOpen()
	{
		// The history is empty on open, because OnClose clears it, so there is nothing to go back
		// to.
		returnBtn.gameObject.SetActive(false);
		if(touchGesture != null)
		{
			touchGesture.SetEnabled(false);
		}
		update(currentItemData);
	}

	protected override void OnClose()
	{
		if(touchGesture != null)
		{
			touchGesture.SetEnabled(true);
		}
		// Clears the history so the next open starts without a back path, then releases every
		// texture the slots hold.
		selectedList.Clear();
		OnClearTextureRf();
	}

	private void OnClearTextureRf()
	{
		if (highRankInfoList.Length > 0) {
			for (int i=0; i<highRankInfoList.Length; ++i) {
				highRankInfoList[i].ClearItem();
			}
		}

		if (middleItemSet.Length > 0) {
			for (int i=0; i<middleItemSet.Length; ++i) {
				middleItemSet[i].ClearItem();
			}
		}

		if (bottomItemSet.Length > 0) {
			for (int i=0; i<bottomItemSet.Length; ++i) {
				bottomItemSet[i].ClearItem();
			}
		}

		if (currentItemIcon.material != null)
			currentItemIcon.material.mainTexture = null;
		currentItemIcon.mainTexture = null;

		topItemSet.ClearItem();
	}


	/// <summary>
	/// The return button appears on the change from zero entries to one.
	/// </summary>
	private void PushItem(ItemData data)
	{
		if (selectedList.Count == 0)
		{
			returnBtn.gameObject.SetActive(true);
		}
		selectedList.Push(data);
	}

	public void SetItem(ItemData data)
	{
		currentItemData = data;
	}

	public void SetTouchGesture(TouchGesture touchGesture)
	{
		this.touchGesture = touchGesture;
	}

	/// <summary>
	/// Popping the last entry hides the button. An empty stack returns null.
	/// </summary>
	private ItemData PopItem()
	{
		if (selectedList.Count == 1)
		{
			returnBtn.gameObject.SetActive(false);
		}
		if (selectedList.Count > 0)
		{
			return selectedList.Pop();
		}
		else
			return null;
	}

	public void SetupMainItem(ItemData _Item)
	{
		// The properties are reset even for a null item; other labels then keep their previous
		// text.
		properties.ResetProperty();
		if (_Item != null) {
			currentItemName.text = string.Format("[{0}]{1}[-]", _Item.GetGradeColor(false),  _Item.GetItemName());
			currentItemPoint.text = _Item.GetItemTypeName();
			currentItemDescLabel.text = _Item.GetItemDesc();
			currentItemAbilityLabel.text = _Item.GetItemSpecialtyDesc();
			currentItemIcon.mainTexture = _Item.GetIconTexture();

			// The ability description starts hidden for each item; ChangeActiveAbilityDesc toggles
			// it.
			SetActiveAbilityDesc(false);

			// Checks run in order (projectile weapon, quiver, magazine) and the first match sets
			// the label; any other item shows no capacity.
			if(_Item.IsProjectileWeapon())
			{
				loadingCapacity.text = LocalizationDB.StringFormat("최대장전수", _Item.loadingCapacity);
			}
			else if(_Item.IsQuiverItem())
			{
				loadingCapacity.text = LocalizationDB.StringFormat("추가화살장전수", _Item.loadingCapacity);
			}
			else if(_Item.IsMagazineItem())
			{
				loadingCapacity.text = LocalizationDB.StringFormat("추가탄환장전수", _Item.loadingCapacity);
			}
			else
			{
				loadingCapacity.text = string.Empty;
			}

			if(_Item.skillData != null)
			{
				currentItemAbilityIcon.gameObject.SetActive(true);
				// Replaces the plain specialty text set above. Field 0 is the skill name directly
				// followed by its cooldown text, then the description, then the extra skill text
				// on a new line.
				currentItemAbilityLabel.text = string.Format("{0} : {1}\n{2}",
				                                             _Item.GetItemSkillName() +  _Item.GetItemSpecialtyCooltime(),
				                                             _Item.GetItemSpecialtyDesc(),
				                                             _Item.GetItemSkillDescAdd());
				currentItemAbilitySprite.spriteName = _Item.GetItemSkillIcon();
			}
			else
			{
				currentItemAbilityIcon.gameObject.SetActive(false);
			}

			properties.UpdateProperty(_Item.properties);
		}
	}

	/// <summary>
	/// Clears all seven slots, then expands two levels. Each item whose IsHighRankItem is true
	/// shows its two materials below it. A bottom item that is itself craftable only gets its
	/// "more" marker; SelectLowItem makes it current so the tree can go deeper.
	/// </summary>
	public void SetupTree(ItemData _Item)
	{
		topItemSet.ClearItem();
		for (int i=0; i<middleItemSet.Length; ++i) {
			middleItemSet[i].ClearItem();
		}
		for (int i=0; i<bottomItemSet.Length; ++i) {
			bottomItemSet[i].ClearItem();
		}

		topItemSet.SetupInfo(_Item);
		if (_Item.IsHighRankItem()) {
			noMakeLabel.gameObject.SetActive(false);
			ciTreeMid[0] = _Item.GetMaterialData1();
			ciTreeMid[1] = _Item.GetMaterialData2();
			middleItemSet[0].SetupInfo(ciTreeMid[0]);
			middleItemSet[1].SetupInfo(ciTreeMid[1]);

			middleItemSet[0].gameObject.SetActive(true);
			middleItemSet[1].gameObject.SetActive(true);
			lineTop.gameObject.SetActive(true);

			// Each middle branch is handled separately, so one side can have bottom slots while
			// the other is hidden together with its connecting line.
			if (ciTreeMid[0].IsHighRankItem()) {
				ciTreeBot[0] = ciTreeMid[0].GetMaterialData1();
				ciTreeBot[1] = ciTreeMid[0].GetMaterialData2();
				bottomItemSet[0].SetupInfo(ciTreeBot[0]);
				bottomItemSet[1].SetupInfo(ciTreeBot[1]);
				
				bottomItemSet[0].gameObject.SetActive(true);
				bottomItemSet[1].gameObject.SetActive(true);
				lineLeft.gameObject.SetActive(true);

				if (ciTreeBot[0].IsHighRankItem())
					botMore[0].gameObject.SetActive(true);
				else
					botMore[0].gameObject.SetActive(false);
				
				if (ciTreeBot[1].IsHighRankItem())
					botMore[1].gameObject.SetActive(true);
				else
					botMore[1].gameObject.SetActive(false);
			}
			else {
				bottomItemSet[0].gameObject.SetActive(false);
				bottomItemSet[1].gameObject.SetActive(false);
				botMore[0].gameObject.SetActive(false);
				botMore[1].gameObject.SetActive(false);
				lineLeft.gameObject.SetActive(false);
			}
			
			if (ciTreeMid[1].IsHighRankItem()) {
				ciTreeBot[2] = ciTreeMid[1].GetMaterialData1();
				ciTreeBot[3] = ciTreeMid[1].GetMaterialData2();
				bottomItemSet[2].SetupInfo(ciTreeBot[2]);
				bottomItemSet[3].SetupInfo(ciTreeBot[3]);

				bottomItemSet[2].gameObject.SetActive(true);
				bottomItemSet[3].gameObject.SetActive(true);
				lineRight.gameObject.SetActive(true);
				
				if (ciTreeBot[2].IsHighRankItem())
					botMore[2].gameObject.SetActive(true);
				else
					botMore[2].gameObject.SetActive(false);
				
				if (ciTreeBot[3].IsHighRankItem())
					botMore[3].gameObject.SetActive(true);
				else
					botMore[3].gameObject.SetActive(false);
			}
			else {
				bottomItemSet[2].gameObject.SetActive(false);
				bottomItemSet[3].gameObject.SetActive(false);
				botMore[2].gameObject.SetActive(false);
				botMore[3].gameObject.SetActive(false);
				lineRight.gameObject.SetActive(false);
			}
		}
		else {
			// The item cannot be crafted, so only the top slot remains, with the label explaining
			// there is no recipe.
			noMakeLabel.gameObject.SetActive(true);
			middleItemSet[0].gameObject.SetActive(false);
			middleItemSet[1].gameObject.SetActive(false);

			bottomItemSet[0].gameObject.SetActive(false);
			bottomItemSet[1].gameObject.SetActive(false);
			bottomItemSet[2].gameObject.SetActive(false);
			bottomItemSet[3].gameObject.SetActive(false);

			lineTop.gameObject.SetActive(false);
			lineLeft.gameObject.SetActive(false);
			lineRight.gameObject.SetActive(false);

			botMore[0].gameObject.SetActive(false);
			botMore[1].gameObject.SetActive(false);
			botMore[2].gameObject.SetActive(false);
			botMore[3].gameObject.SetActive(false);
		}
	}

	public void update(ItemData data)
	{
		SetupMainItem(data);
		SetupTree(data);
		SetupHighRankList(data);
		SetupDropInfo(data);
	}

	public void SetupHighRankList(ItemData itemData)
	{
		dataList = itemData.GetSynthesizableItems();
		highRankLabel.text = Korean.ReplaceJosa(LocalizationDB.StringFormat("제작 : {0}(으)로 만들기", itemData.GetItemName()));

		// The wrap content reuses row objects and calls this as rows scroll. realIndex can be
		// negative, so its absolute value is used (-2 reads entry 2), and indices at or past the
		// list end leave the row unchanged.
		highRankContent.onInitializeItem = (GameObject go, int wrapIndex, int realIndex) => {
			ArchLogger.Debug("index: {0}", realIndex);
			int index = Mathf.Abs(realIndex);
			if(index  >= dataList.Count) return;
			HighRankInfo highRank = go.GetComponent<HighRankInfo>();
			if (highRank != null) {
				highRank.SetupInfo(dataList[index]);
			}
		};

		if (dataList.Count == 0) {
			noHighRankLabel.SetActive(true);

			// A range of -1 to 0 is also what a one-entry list gets below; the rows are hidden
			// instead.
			highRankContent.minIndex = -1;
			highRankContent.maxIndex = 0;
			for (int i = 0; i < 5; i++)
				highRankItems[i].SetActive(false);

			return;
		}
		else {
			noHighRankLabel.SetActive(false);
		}

		// The first five rows are filled directly, and rows beyond five are filled by the callback
		// as they scroll in.
		for (int i = 0; i < 5; i++)
		{
			if (i < dataList.Count)
			{
				highRankItems[i].SetActive(true);
				HighRankInfo info = highRankItems[i].GetComponent<HighRankInfo>();
				info.SetupInfo(dataList[i]);
			}
			else
			{
				highRankItems[i].SetActive(false);
			}
		}

		// With 3 items the range is 0..2; with 1 item maxIndex is 0, so minIndex becomes -1.
		highRankContent.maxIndex = dataList.Count > 0 ? dataList.Count - 1 : 0;
		highRankContent.minIndex = highRankContent.maxIndex == 0 ? -1: 0;
		highRankContent.SortBasedOnScrollMovement();
		highRankObject.ResetPosition();
	}

	/// <summary>
	/// Overload that looks the item up by code in GameDB.item and stores it in ciTempItem.
	/// </summary>
	public void SetupTree(int _Item) {
		ciTempItem = GameDB.item.Find(_Item);
		SetupTree(ciTempItem);
	}

	private void SetActiveAbilityDesc(bool _Flag)
	{
		currentItemAbility.SetActive(_Flag);
	}

	public void ChangeActiveAbilityDesc()
	{
		SetActiveAbilityDesc(!currentItemAbility.activeSelf);
	}

	/// <summary>
	/// Builds the "where to find" text from each field that places the item. A random-position
	/// entry is added when randomQuantity is positive. For example, fields A and B plus random give
	/// "A, B, &lt;random text&gt;", inserted into the localized template.
	/// </summary>
	public void SetupDropInfo(ItemData itemData)
	{
		ciTempItem = itemData;
		PlacedItemData placeData = GameDB.fieldType.FindPlacedItemData(ciTempItem.code);
		dropTitleLabel.text = Korean.ReplaceJosa(LocalizationDB.StringFormat("탐색: {0}(을)를 찾으려면...", ciTempItem.GetItemName()));
		dropDetailLabel.text = string.Empty;

		List<string> fieldNameList = new List<string>();
		for (int i = 0, iMax = placeData.Count; i < iMax; i++)
		{
			PlacedItemData.Entry entry = placeData.AtIndex(i);
			fieldNameList.Add(entry.GetFieldName());
		}
		if (itemData.randomQuantity > 0)
		{
			fieldNameList.Add(LocalizationDB.Dynamic("무작위위치"));
		}

		StringBuilder infoBuilder = new StringBuilder();
		StringBuilder fieldInfoBuilder = new StringBuilder();
		int fieldCount = fieldNameList.Count;
		if (fieldCount > 0)
		{
			for (int i = 0; i < fieldCount; i++) 
			{
				fieldInfoBuilder.Append(fieldNameList[i]);
				// Adds a separator between names but not after the last; a single name gets none.
				if (fieldCount > 1 && i != fieldCount-1)
					fieldInfoBuilder.Append(", ");
			}
			infoBuilder.Append(string.Format(LocalizationDB.Dynamic("에 등장합니다."), fieldInfoBuilder.ToString()));
			dropDetailLabel.text = infoBuilder.ToString();
		}
		
		// A supply box line takes precedence: a craft-only line is added only for items without a
		// box. Either line goes on a new line when field text already exists.
		if (itemData.supplyBoxType != SupplyBoxType.None) 
		{
			if (infoBuilder.Length > 0)
			{
				infoBuilder.Append(Environment.NewLine);
			}
			infoBuilder.Append(LocalizationDB.StringFormat("{0}에서 {1:0.00}% 확률로 등장합니다", itemData.GetSupplyBoxName(), ciTempItem.GetProbabilityFromBox()));
		}
		else if (itemData.IsHighRankItem())
		{
			if (infoBuilder.Length > 0)
			{
				infoBuilder.Append(Environment.NewLine);
			}
			infoBuilder.Append(LocalizationDB.Dynamic("제작으로만 만들 수 있습니다"));
		}
		
		dropDetailLabel.text = infoBuilder.ToString();
	}

	/// <summary>
	/// An unknown row name or an empty slot logs an error and leaves the current item and history
	/// unchanged. "Top" ignores nSelect.
	/// </summary>
	public void SetTreeItem(string name, int nSelect)
	{
		ItemData tempData = null;

		switch (name){
		case "Top":
			tempData = topItemSet.GetItem();
			break;
		case "Middle":
			tempData = middleItemSet[nSelect].GetItem();
			break;
		case "Bottom":
			tempData = bottomItemSet[nSelect].GetItem();
			break;
		}

		if(tempData == null)
		{
			ArchLogger.Error("[LobbyItemView.SetTreeItem] select ItemData is null");
			return;
		}

		// The previous item is pushed before being replaced, so OnClickBeforeItem can return to
		// it.
		PushItem(currentItemData);
		currentItemData = tempData;

		update(tempData);
	}

	/// <summary>
	/// Makes the chosen bottom slot's item current, after pushing the previous one, and redraws the
	/// whole popup around it.
	/// </summary>
	public void SelectLowItem(int selectedItemNum)
	{
		PushItem(currentItemData);
		currentItemData = bottomItemSet[selectedItemNum].GetItem();
	
		update(currentItemData);
	}

	public void OnClickBeforeItem()
	{
		// Restores the item shown before the last navigation and redraws the popup.
		currentItemData = PopItem();
		update(currentItemData);
	}

	/// <summary>
	/// Takes the item directly rather than from a tree slot, and keeps the same history so going
	/// back works.
	/// </summary>
	public void SelectHighRankItem(ItemData data)
	{
		PushItem(currentItemData);
		
		currentItemData = data;

		update (data);
	}
}
