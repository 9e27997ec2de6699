/*
 * Wraps one preset slot transform. The constructor binds the icon, the name and point labels, and
 * the Info and Blank children, then shows either the item or the blank state. SetupInfo can be
 * called again to change what the slot shows, and GetItem returns the item last set.
 */
using BlackSurvival.Model;
using UnityEngine;

class PresetItem
{
	UITexture itemIcon;
	UILabel itemName;
	UILabel point;
	ItemData itemData;
	GameObject info;
	GameObject blank;

	/// <summary>
	/// The child paths Info/Tx_Icon, Info/Label_Name, Info/Label_Point, Info and Blank must exist
	/// under target. Transform.Find returns null for a missing path, and the next member access
	/// then throws.
	/// </summary>
	public PresetItem(Transform target, ItemData itemData, int index)
	{
		this.ThisGameObject = target.gameObject;
		this.ThisTransform = target;
		this.Index = index;
		this.itemIcon = target.Find("Info/Tx_Icon").GetComponent<UITexture>();
		this.itemName = target.Find("Info/Label_Name").GetComponent<UILabel>();
		this.point = target.Find("Info/Label_Point").GetComponent<UILabel>();
		this.info = target.Find("Info").gameObject;
		this.blank = target.Find("Blank").gameObject;

		SetupInfo(itemData);
	}

	public GameObject ThisGameObject { get; set; }
	public Transform ThisTransform { get; set; }

	/// <summary>
	/// Button is not assigned anywhere in this class.
	/// </summary>
	public ArchTweenButton Button { get; set; }
	public int Index { get; set; }


	public static PresetItem Create(Transform target, ItemData itemData, int index)
	{
		PresetItem presetItem = new PresetItem(target, itemData, index);
		return presetItem;
	}

	public void SetupInfo(ItemData itemData)
	{
		// With a null item the blank state is shown, both labels are cleared, and the icon is
		// cleared through disposeRf.
		if (itemData == null)
		{
			blank.SetActive(true);
			info.SetActive(false);
			this.itemData = null;
			itemName.text = string.Empty;
			point.text = string.Empty;
			SetItemIcon(itemData);
		}
		else
		{
			blank.SetActive(false);
			info.SetActive(true);

			this.itemData = itemData;

			SetItemIcon(itemData);
			// The grade color goes in square brackets before the name, which NGUI reads as a color
			// tag.
			itemName.text = string.Format("[{1}]{0}", itemData.GetDicItemName(), itemData.GetGradeColor(false));
			point.text = itemData.GetCompletePoint();
		}


	}

	public ItemData GetItem()
	{
		return itemData;
	}

	void SetItemIcon(ItemData itemData)
	{
		if (itemData != null)
		{
			itemIcon.mainTexture = itemData.GetIconTexture();
		}
		else
		{
			disposeRf();
		}
	}

	/// <summary>
	/// Clears the material's texture as well as the widget's mainTexture, so the old icon is
	/// removed from both.
	/// </summary>
	public void disposeRf()
	{
		if (itemIcon.material != null)
		{
			itemIcon.material.mainTexture = null;
		}
		itemIcon.mainTexture = null;
	}
}
