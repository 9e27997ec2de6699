/*
 * Shows one slot of a corpse's inventory. SetInven either fills the icon, broken-weapon mark, name
 * with quantity and completion point from a FieldItem, or clears them and shows the "none" label
 * for null. SelectInvenItem and IsEmpty report that state, and GetItemInfo returns the last item
 * stored.
 */
using UnityEngine;
using BlackSurvival.Model; 

public class CorpseInvenItem : MonoBehaviour 
{
	//==================================================//
	//Declaration public 
	//==================================================//
	
	public UIWidget 		InvenItemWidget;
	public UITexture	 	InvenItemIcon;
    public UILabel 			InvenItemName;
    public UILabel InvenItemPoint;
    public UISprite			MainBG;
	public GameObject		brokenMark;
	public GameObject		LabelNone;
	
	//===========================================================//
	//Declaration private 
	//===========================================================//

	private BlackSurvival.Model.FieldItem		ItemInfo;
	
	//bool 
	//==================================================//
	
	private bool			isUpGetButton;
	private bool			isEmpty;


	/// <summary>
	/// Starts as an empty slot with a placeholder item holding item 0 and an empty code, so
	/// GetItemInfo does not return null before the first SetInven.
	/// </summary>
	private void			Awake()
	{
		ItemInfo = new BlackSurvival.Model.FieldItem();
		ItemInfo.item				= 0;
		ItemInfo.fieldItemCode		= "";
		
		isUpGetButton				= false;
		isEmpty						= true;
	}

	public Transform GetTransform
	{
		get { return gameObject.transform; }
	}
	
	public bool IsUpGetButton
	{
		get { return isUpGetButton; }
		set { isUpGetButton = value; }
	}

	public void SetLocalScale( Vector3 _Scale )
	{
		gameObject.transform.localScale = _Scale;
	}
	
	public void SetAlpha( float _Alpha )
	{
		InvenItemWidget.alpha = _Alpha;
	}
	
	public void SetInven(BlackSurvival.Model.FieldItem fieldItem)
	{		
		// A null item clears the display but leaves ItemInfo as it was, so GetItemInfo still
		// returns the previous item.
		if ( fieldItem == null )
		{
			isEmpty = true;
			SetItemIcon(null);
			InvenItemIcon.enabled = false;
			brokenMark.SetActive( false );
			LabelNone.SetActive( true );
			InvenItemName.text = string.Empty;
            InvenItemPoint.text = string.Empty;                      
            return;
		}

		isEmpty	= false;
		SetItemIcon(fieldItem.ItemData);
		ItemInfo			= fieldItem;
		InvenItemIcon.enabled	= true;
		brokenMark.SetActive( fieldItem.weaponAlmostBroken );
		LabelNone.SetActive( false );
        // For example, an item named "Knife" with quantity 2 shows "Knife x2".
        InvenItemName.text      = string.Format("{0} x{1}", fieldItem.ItemData.GetItemName(), fieldItem.quantity);
        InvenItemPoint.text     = fieldItem.GetFieldCompletePoint();
    }
	
	private void				SetItemIcon( ItemData itemData )
	{
		if (InvenItemIcon == null)
		{
			return;
		}

		if (itemData == null)
		{
			InvenItemIcon.mainTexture	= null;
			return;
		}

		InvenItemIcon.mainTexture		= itemData.GetIconTexture();
	}

	public void UnloadAllAssests()
	{
		InvenItemIcon.mainTexture = null;
	}
	
	/// <summary>
	/// NGUI draws higher depth on top, so true lifts the background above widgets of depth 2 to 5
	/// in the same panel, and false drops it below them.
	/// </summary>
	public void SetDepthButton( bool isDepthHigh )
	{
		if ( isDepthHigh == true )
		{
			MainBG.depth = 6;
		}
		else
		{
			MainBG.depth = 1;
		}		
	}
	
	/// <summary>
	/// Selectable only while the none label is hidden, which follows a non-null SetInven.
	/// </summary>
	public bool				SelectInvenItem()
	{
		if( LabelNone.activeSelf == true )
			return false;
		
		return true;
	}
	
	public BlackSurvival.Model.FieldItem				GetItemInfo()
	{
		return ItemInfo;
	}
	
	public bool				IsEmpty()
	{
		return isEmpty;
	}	
}
