/*
 * Shows a corpse's portrait, its name and up to twelve lootable items, and lets the player take
 * one item or leave. The setup calls mark the corpse as a player's (EnemySkin) or a monster's
 * (MonsterType), and that marker decides which socket request GetSelectedItem or AbandonCorpse
 * sends. OnClickHaveItem records the selected slot and shows a get or memory button beside it;
 * GetSelectedItem then loots that slot. Closing while isGetItem is false abandons the corpse.
 */
using BlackSurvival.Model;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class Ingame_Corpse : Ingame_Panel<Ingame_Corpse> {

	private const int MAX_INVEN_FORM = 12;

	private Transform		ThisTransform;

	private CorpseInvenItem[]			InvenItem;
	private UITexture		CorpseFull;
	private UILabel			CorpseName;
	private UILabel			Title;
	
	private int EnemySkin;
	private int MonsterType;
	
	/// <summary>
	/// Set by GetSelectedItem and cleared on open and by Vibration; OnClosed abandons the corpse
	/// only while it is false.
	/// </summary>
	private bool isGetItem;

	public GameObject buttonGet, buttonMemory;
	public UpDownEffect buttonArrowEffect;

	Vector2 arrowUpPostion = new Vector2(0, 100);
	Vector2 arrowDownPostion = new Vector2(0, -78.5f);

	int nSelect = 0;
	/// <summary>
	/// -1 means no slot is selected. GetSelectedItem indexes InvenItem with this value, so
	/// OnClickHaveItem must have selected a slot first.
	/// </summary>
	private int selectedItemIndex = -1;

	protected override void _Awake()
	{
		SetOption(Options.Closable);

		ThisTransform = transform;

		Title = ThisTransform.Find("Label_Title").GetComponent<UILabel>();
		CorpseFull = ThisTransform.Find("Tx_Corpse").GetComponent<UITexture>();
		CorpseName = ThisTransform.Find("Label_Name").GetComponent<UILabel>();

		InvenItem = new CorpseInvenItem[MAX_INVEN_FORM];

		for( int i = 0 ; i < MAX_INVEN_FORM ; ++i )
		{
			// Slot paths are 1-based and zero-padded: i = 0 binds ItemParent/Inven_01, and i = 11
			// binds Inven_12.
			InvenItem[i] = GameUtil.Bind<CorpseInvenItem>( transform , string.Format("ItemParent/Inven_{0:00}" , i + 1 ) );
			InvenItem[i].SetInven(null);

			// Indices 9 to 11, the last three slots, place their action buttons above the icon
			// instead of below it.
			if(i > 8) {
				InvenItem[i].IsUpGetButton = true;
			}
		}
	}

	protected override void OnOpen()
	{
		Title.text = LocalizationDB.Dynamic("시체를 찾았다");
		isGetItem = false;
	}
	
	protected override void OnClosed()
	{
		buttonGet.SetActive(false);
		buttonMemory.SetActive(false);
		buttonArrowEffect.gameObject.SetActive(false);
		
		FocusOff();

		for( int i = 0 ; i < MAX_INVEN_FORM ; ++i )
		{
			InvenItem[i].UnloadAllAssests();
		}
		
		// If nothing was taken, the corpse is abandoned. After a take, only the portrait texture
		// is released.
		if(!isGetItem)
		{
			AbandonCorpse();
		}
		else
		{
			if(CorpseFull != null) {
				CorpseFull.mainTexture = null;
				CorpseFull.material.mainTexture = null;
			}
		}
	}

	void FocusOff()
	{
		for( int i = 0 ; i < MAX_INVEN_FORM ; ++i )
		{
			setFocusOff(i);
		}
	}

	public void Vibration(string _Text)
	{
		// Acts only while the panel is fully visible. It shows the text in red, shakes the panel,
		// and resets isGetItem so a later close abandons the corpse.
		if(uiPanel.alpha == 1)
		{
			Title.text = string.Format("[FF0000]{0}[-]", _Text);
			transform.DOShakePosition(0.5f, 5, 10, 90, false);
			isGetItem = false;
		}
	}
	
	public void SetupCorpseName(int _Monster, string _Killer)
	{
		ArchLogger.Debug("[몬스터 시체]::" + (MonsterClass)_Monster + " || [킬러]::" + _Killer);
		SetupCorpseName(GameDB.monster.GetName(_Monster), _Killer);
	}
	
	/// <summary>
	/// _Killer here is a monster class id, which GameDB resolves to a display name.
	/// </summary>
	public void SetupCorpseName(string _NickName, int _Killer)
	{
		MonsterClassData objKiller = GameDB.monster.FindClass(_Killer);
		ArchLogger.Debug("[유저 시체]::" + _NickName + " || [킬러]::" + (MonsterClass)_Killer);
		SetupCorpseName(_NickName, objKiller.GetName());
	}
	
	public void SetupCorpseName(string _NickName, string _Killer)
	{
		// With no killer name, the other localized format is used; both formats take the nickname
		// as {0}.
		if(string.IsNullOrEmpty(_Killer))
			CorpseName.text = LocalizationDB.StringFormat("삶을 포기한 {0}의 시체", _NickName, _Killer);
		else
			CorpseName.text = LocalizationDB.StringFormat("{1}(이)가 죽인 {0}의 시체", _NickName, _Killer);
	}
	
	public void SetupCorpseMonster(int monsterClass)
	{
		// A monster corpse sets MonsterType and zeroes EnemySkin, and SetupCorpsePlayer does the
		// reverse, so only one marker is set at a time.
		MonsterType = monsterClass;
		EnemySkin = 0;
		SetCorpseTexture(GameDB.monster.GetFullTexture(monsterClass));
	}
	
	public void SetupCorpsePlayer(int skinType)
	{
		MonsterType = 0;
		EnemySkin = skinType;
		SetCorpseTexture(GameDB.character.GetSkinTexture(skinType));
	}
	
	private void SetCorpseTexture(Texture2D _Texture)
	{
		CorpseFull.mainTexture = _Texture;
	}

	public void GetSelectedItem () {

		isGetItem = true;
		buttonGet.SetActive(false);
		buttonMemory.SetActive(false);
		
		string fieldItemCode = InvenItem[selectedItemIndex].GetItemInfo().fieldItemCode;

		// Player corpses are checked first. Each branch zeroes its marker before sending, so a
		// later AbandonCorpse finds no marker and sends nothing for this corpse.
		if (EnemySkin != 0)
		{
			EnemySkin = 0;
			if(Ingame_Socket.Instance != null)
			{
				Ingame_Socket.Instance.TakeEnemyItem(fieldItemCode);
			}
		}
		else if (MonsterType != 0)
		{
			MonsterType = 0;
			if(Ingame_Socket.Instance != null)
			{
				Ingame_Socket.Instance.TakeMonsterItem(fieldItemCode);
			}
			else
			{
				((ScenarioPlayerContext)Ingame.inst.player).AddItem(InvenItem[selectedItemIndex].GetItemInfo());
				
				// Reached with no socket: the item was just added to the local scenario player, so
				// the open panel is closed through the main collider and every slot is emptied.
				Ingame_MainCollider.Instance.Close();
				Ingame_Panel<Ingame_Corpse>.inst.ClearCorpseItem();
			}
		}

		// Clears the selection back to -1 and restores every slot's base scale and full alpha.
		InitCorpseUI();
	}

	public void AbandonCorpse () {
		ArchLogger.Debug("[AbandonCorpse]");
		if (EnemySkin != 0)
		{
			EnemySkin = 0;
			if(Ingame_Socket.Instance != null)
			{
				Ingame_Socket.Instance.AbandonDeadEnemy();
			}
		}
		else if (MonsterType != 0)
		{
			MonsterType = 0;
			if(Ingame_Socket.Instance != null)
			{
				Ingame_Socket.Instance.AbandonDeadMonster();
			}
		}
	}

	public void OnClickHaveItem(ButtonProperty property)
	{
		int clickIndex = property.optionNumber;
		
		// Clicks on empty slots are ignored.
		if(InvenItem[clickIndex].IsEmpty())
			return;
		
		// A true result focuses this slot and dims the others. A false result clears the selection
		// and hides both buttons.
		bool isSelect = InvenItem[clickIndex].SelectInvenItem();
		
		if(isSelect)
		{
			for( int i = 0 ; i < MAX_INVEN_FORM ; ++i ) 
			{
				if( i == clickIndex )
				{
					setSelectedIndex(i);
					setFocusOn(i);
					FieldItem itemInfo = InvenItem[i].GetItemInfo();
					// The get button is offered when the player's inventory can add the item;
					// otherwise the memory button and its arrow are shown.
					if(Ingame.inst.player.inventory.IsAddableItem(itemInfo)){
						ShowGetButton(InvenItem[i].GetTransform, InvenItem[i].IsUpGetButton);
					}
					else{
						ShowMemoryButton(InvenItem[i].GetTransform, InvenItem[i].IsUpGetButton);
					}
				}
				else setFocusOff(i);
			}
		}
		else
		{
			buttonGet.SetActive(false);
			buttonMemory.SetActive(false);
			buttonArrowEffect.gameObject.SetActive(false);
			InitCorpseUI();
		}
	}

	public void ShowGetButton(Transform itemPosition, bool isReverse)
	{
		buttonGet.SetActive(true);
		buttonMemory.SetActive(false);
		buttonArrowEffect.gameObject.SetActive(false);
		
		if(!isReverse)
		{
			// By default the button sits 100 units below the slot; reversed slots put it 100 units
			// above.
			buttonGet.transform.localPosition = new Vector2(itemPosition.localPosition.x, itemPosition.localPosition.y - 100);
		}
		else
		{
			buttonGet.transform.localPosition = new Vector2(itemPosition.localPosition.x, itemPosition.localPosition.y + 100);
		}
	}

	public void ShowMemoryButton(Transform itemPosition, bool isReverse)
	{
		buttonGet.SetActive(false);
		buttonMemory.SetActive(true);
		
		if(!isReverse)
		{
			// The memory button sits 150 units from the slot. The arrow plays at a fixed panel
			// position, pointing up when the button is below the slot and down when it is above.
			buttonArrowEffect.Play(arrowUpPostion, UpDownEffect.Direction.UP);
			buttonMemory.transform.localPosition = new Vector2(itemPosition.localPosition.x, itemPosition.localPosition.y - 150);
		}
		else
		{
			buttonArrowEffect.Play(arrowDownPostion, UpDownEffect.Direction.DOWN);
			buttonMemory.transform.localPosition = new Vector2(itemPosition.localPosition.x, itemPosition.localPosition.y + 150);
		}
		
		buttonArrowEffect.gameObject.SetActive(true);
	}

	void InitCorpseUI()
	{
		setSelectedIndex(-1);
		
		for( int i = 0 ; i < MAX_INVEN_FORM ; ++i ) 
		{
			InvenItem[i].SetLocalScale(GlobalConfig.scale_Init);
			InvenItem[i].SetAlpha(1);
		}
	}
	
	public void setFocusOn(int _index)
	{
		InvenItem[_index].SetLocalScale(GlobalConfig.scale_Big_ItemIcon);
		InvenItem[_index].SetDepthButton(true);
		InvenItem[_index].SetAlpha(1);
	}
	
	/// <summary>
	/// Returns quietly when the slot array or the slot is missing. An unfocused slot gets the base
	/// scale, the lower depth and 0.8 alpha, while InitCorpseUI restores alpha to 1.
	/// </summary>
	public void setFocusOff(int _index)
	{
		if(InvenItem == null || InvenItem[_index] == null)
			return;
		
		InvenItem[_index].SetLocalScale(GlobalConfig.scale_Init);
		InvenItem[_index].SetDepthButton(false);
		InvenItem[_index].SetAlpha(0.8f);
	}

	public void setSelectedIndex(int _index) {
		selectedItemIndex = _index;
	}

	public int GetSelectedIndex () {
		return selectedItemIndex;
	}
	
	public void SetupCorpseItems(List<FieldItem> _ItemList)
	{
		if(_ItemList == null)
			return;
		
		Title.text = string.Format(LocalizationDB.Dynamic("시체를 찾았다"));
		
		// Fills slots in list order; slots past the end of the list are emptied, and items past
		// the twelfth are not shown. Example: 5 items fill slots 0 to 4 and clear slots 5 to 11.
		for( int i = 0 ; i < MAX_INVEN_FORM ; ++i )
		{
			if( i < _ItemList.Count )
			{
				InvenItem[i].SetInven( _ItemList[i] );
			}
			else
			{
				InvenItem[i].SetInven( null );
			}
		}
	}
	
	public void ClearCorpseItem()
	{
		for( int i = 0 ; i < MAX_INVEN_FORM ; ++i )
		{
			InvenItem[i].SetInven( null );
		}
	}
}
