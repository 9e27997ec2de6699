/*
 * Runs the lobby's tabbed main menu. Each tab button carries a name that ContainerTabExtension
 * maps to a ContainerTab; the matching entry of containers is activated and every other container
 * is hidden with its category reset. containers and tabButtons are paired by index. On awake the
 * menu resets the daily shop expiry if it has passed and sets the shop's new icon. Opening the
 * panel enables its child colliders and may show a promotion popup until the latest unbought
 * promotion ends.
 */
using System.Collections.Generic;
using DG.Tweening;
using System;

//로비 탭 메뉴
public class Lobby_MainMenu : Lobby_Panel<Lobby_MainMenu>
{
	/// <summary>
	/// The container last activated by ActiveContainer. ShowBackContainer reshows it, or falls back
	/// to the default tab while it is null.
	/// </summary>
	private ContainerView selctedContinerView;

	public UnityEngine.Transform table;								// 테이블 (UITable)
	public List<ContainerView> containers;
	public List<ArchMainTabButton> tabButtons;

	private ContainerTab currentTab;
	public UnityEngine.GameObject shopNewIcon;
	public UnityEngine.GameObject promoionPopup;
	/// <summary>
	/// Every BoxCollider2D under this panel, gathered once in _Awake; they are enabled on open and
	/// disabled on close.
	/// </summary>
	private UnityEngine.BoxCollider2D[] eventBoxList;
	public static class ContainerTabExtension
	{
		private const string DEFAULT 		= "Default";
		private const string CHARACTER 		= "Character";
		private const string SHOP 		    = "Shop";
		private const string DICTIONARY		= "Dictionary";
		private const string COLLECTION		= "Collection";
		private const string FRIEND			= "Friend";
		private const string MYSTERY_PC		= "MysteryPC";
		 
		private static Dictionary<string, int> cat;
		/// <summary>
		/// Maps a tab button's optionText to a tab. Any unknown string, including null, gives
		/// ContainerTab.None.
		/// </summary>
		public static ContainerTab convert(string name)
		{
			switch(name)
			{
			case DEFAULT:
				return ContainerTab.Default;
			case CHARACTER:
				return ContainerTab.Character;
			case SHOP:
				return ContainerTab.Shop;
			case DICTIONARY:
				return ContainerTab.Dictionary;
			case COLLECTION:
				return ContainerTab.Collection;
			case FRIEND:
				return ContainerTab.Friend;
			case MYSTERY_PC:
				return ContainerTab.MysteryPC;
			}
			return ContainerTab.None;
		}
	}
	protected override void _Awake()
	{
		SetOption(Options.Static);

		if (IsExpiredDailyShop())
			UpdateExpiredTime();

		UpdateShopwNewIcon();
		eventBoxList = GetComponentsInChildren<UnityEngine.BoxCollider2D>();
	}

	protected override void OnOpen()
	{
		LobbyBackground.inst.SetBackround(LobbyBackground.BGType.MAIN);
		for(int i = 0; i < eventBoxList.Length; ++i)
			eventBoxList[i].enabled = true;
		UpdateNewPromotionPopup();
	}

	protected override void OnClose()
	{
		for (int i = 0; i < eventBoxList.Length; ++i)
			eventBoxList[i].enabled = false;
	}

	/// <summary>
	/// Expired when the stored time is on an earlier UTC date, or on today with an hour not later
	/// than the current UTC hour. For example, a stored time of today 09:00 with the UTC clock at
	/// 10:xx gives 9 &lt;= 10, so it is expired.
	/// </summary>
	private bool IsExpiredDailyShop()
	{
		DateTime dailyTime = GlobalData.GetDailyDateTime();
		if (dailyTime.Date == DateTime.UtcNow.Date)
		{
			if (dailyTime.Hour <= DateTime.UtcNow.Hour)
			{
				return true;
			}
		}

		if(dailyTime.Date < DateTime.UtcNow.Date)
			return true;

		return false;
	}

	private void UpdateExpiredTime()
	{
		// The next expiry is tomorrow at local midnight plus the API time-zone offset; an offset
		// of 9 gives tomorrow at 09:00. Both new-item flags are cleared with it.
		DateTime expiredTime = DateTime.Today.AddDays(1).AddHours(ApiConstants.GetTimeZoneOffsetHour());
		GlobalData.SetDailyDateTime(expiredTime);
		GlobalData.SaveNewDailyItem(false);
		GlobalData.SaveNewShop(false);
	}

    public void UpdateShopwNewIcon()
    {
        shopNewIcon.SetActive(!GlobalData.IsReadNewShop());
    }

	public void OnClick(ButtonProperty obj)
	{
		ContainerTab para = ContainerTabExtension.convert(obj.optionText);
		// Clicking the current tab again returns early, so the popup and the shop icon are left as
		// they are.
		if(currentTab == para) return;
		currentTab = para;
		
		promoionPopup.SetActive(false);
		
		// The shop icon is hidden on any tab change. Entering the shop marks it read, recomputes
		// the icon, and sets isReadPromotionPopup so later promotion checks return at once.
		shopNewIcon.SetActive(false);
		switch(para)
		{
			case ContainerTab.Shop:
				if(!GlobalData.IsReadNewShop())
				GlobalData.SaveNewShop(true);
				UpdateShopwNewIcon();
				isReadPromotionPopup = true;
				break;
			case ContainerTab.Default:
				UpdateNewPromotionPopup();
				break;
		}	
		ArchLogger.LogTrace("Lobby_MainMenu", "OnClick", para.ToString());
		ShowContainer(para);
	}

	/// <summary>
	/// Once the shop has been visited this stays true for the panel's lifetime; nothing in this
	/// class clears it.
	/// </summary>
	private bool isReadPromotionPopup;
	private void UpdateNewPromotionPopup()
	{
		if (isReadPromotionPopup)
			return;

		// Nothing is shown until the product manager exists and holds user promotions.
		if (MonoBehaviourInstance<Lobby_Product_Manager>.inst == null || MonoBehaviourInstance<Lobby_Product_Manager>.inst.GetUserPromotions == null)
			return;

		MonoBehaviourInstance<Lobby_Product_Manager>.inst.UpdateAllProduct((res) => {
			if (res.purchaseHistories == null || res.userPromotions == null)
				return;

			float waitForSec = 0.0f;

			// A promotion counts as new when no purchase history has its productId. Each new one
			// shows the popup and the icon, and the hide delay becomes the longest time left until
			// their end times; ends 30 s and 120 s away give 120 s. A missing endDtm leaves the
			// delay as it was, and a past end gives a negative value that cannot lower it.
			foreach(var promotion in res.userPromotions)
			{			
				if (!res.purchaseHistories.Exists(x=>x.productId == promotion.productId))
				{
					if (promoionPopup != null)
						promoionPopup.SetActive(true);

					if (shopNewIcon != null)
						shopNewIcon.SetActive(true);

					var product = MonoBehaviourInstance<Lobby_Product_Manager>.inst.GetPromotion(promotion.productId);

					if (product != null)
					{
						if (product.endDtm != null)
						{
							DateTime endDtm = (product.endDtm != null) ? product.endDtm.Value : default(DateTime);
							DateTime endLocalTime = endDtm.AddHours(ApiConstants.GetTimeZoneOffsetHour());
							TimeSpan diff = endLocalTime - DateTime.UtcNow;

							waitForSec = UnityEngine.Mathf.Max(waitForSec, (float)diff.TotalSeconds);
						}
					}
				}
			}

			// Starts even when no promotion was new; a zero delay then hides the popup and the
			// icon after a zero wait.
			StartCoroutine(HidePromotionPopup(waitForSec));
		});
	}
	private System.Collections.IEnumerator HidePromotionPopup(float waitForSec)
	{
		yield return new UnityEngine.WaitForSeconds(waitForSec);

		if (promoionPopup != null )
		{
			if (promoionPopup.activeSelf)
				promoionPopup.SetActive(false);
		}

		if (shopNewIcon != null)
		{
			if (shopNewIcon.activeSelf)
				shopNewIcon.SetActive(false);
		}
	}
	/// <summary>
	/// Opens the panel first if it is closed. A category of -1 keeps the container's remembered
	/// category.
	/// </summary>
	public void ShowContainer(ContainerTab containerTab, int category = -1)
	{
		if(Lobby_Panel<Lobby_MainMenu>.inst != null && !Lobby_Panel<Lobby_MainMenu>.inst.IsOpened()) // if not opened yet -> open it
			Lobby_Panel<Lobby_MainMenu>.inst.open();
		
		ActiveContainer(containerTab, category);
	}

	public void ShowBackContainer()
	{
		if(selctedContinerView == null)
		{
			ShowContainer(ContainerTab.Default);
			return;
		}

		if(!Lobby_Panel<Lobby_MainMenu>.inst.IsOpened()) Lobby_Panel<Lobby_MainMenu>.inst.open();
		
		for(int i = 0; i < containers.Count; i++)
		{
			if(containers[i] == selctedContinerView)
			{
				// The remembered container is shown through ShowBack only if it was hidden; if it
				// is already active it is left unchanged.
				if(containers[i].gameObject.activeSelf == false)
				{
					containers[i].gameObject.SetActive(true);
					tabButtons[i].PushButton();
					containers[i].ShowBack();
				}
			}
			else
			{
				// Hidden containers go back to category 0, so a later show with category -1 starts
				// at 0.
				containers[i].gameObject.SetActive(false);
				containers[i].selectedCategory = 0;
			}
		}
	}

	private void ActiveContainer(ContainerTab tab, int category)
	{
		for(int i=0; i<containers.Count; ++i)
		{
			if(containers[i].containerType == tab)
			{
				// A negative category uses the stored one. For example, Shop on category 2 stays
				// on 2 only while it remains active, because hiding it resets it to 0.
				category = 
				   category < 0 ? containers[i].selectedCategory : category;
				
				if ( containers[i].gameObject.activeSelf == false )
				{
					selctedContinerView = containers[i];
					containers[i].gameObject.SetActive(true);
					selctedContinerView.Show(category);
				}
				else if ( selctedContinerView != null && selctedContinerView.selectedCategory != category )
				{
					selctedContinerView.Show(category);
				}
				
				tabButtons[i].PushButton();
			}
			else
			{
				containers[i].gameObject.SetActive(false);
				containers[i].selectedCategory = 0;
			}
		}
	}

	public void CloseContainers()
	{
		for(int i=0; i<containers.Count; ++i)
		{
			if( containers[i].gameObject.activeSelf )
			{
				containers[i].gameObject.SetActive(false);
			}
		}
	}
	public void OnClickAdmin()
	{
		// The admin popup opens only in debug builds.
		if (!UnityEngine.Debug.isDebugBuild)
			return;

		Lobby_Panel<BigPopupControl>.inst.open(BigPopupCategory.Admin);
	}

	public ContainerTab GetCurrentTab()
	{
		return currentTab;
	}
}
