/*
 * Drives the season roulette screen. It shows the price of a single pull and an eleven pull, shows
 * a banner taken from the lobby's gacha notice, and handles the pull buttons. OnInit adds the
 * NoticeTextureLoader that LoadTexture later uses, so OnInit has to run before OnShow. OnShow
 * starts a coroutine that looks for a locally cached texture first and downloads one only when
 * none is found. StartGacha passes through several early-return checks before it looks at currency
 * and asks the player to confirm. If the currency check fails, the player is offered the shop
 * instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BlackSurvival.Model;

public class MysteryPCGacha : ContainerSubView
{
	#region 상수
	/// <summary>
	/// StartGacha compares ButtonProperty.optionText against these values to tell which pull button
	/// was pressed.
	/// </summary>
	const string GACHA_ONE = "ONE";
	const string GACHA_ELEVEN = "ELEVEN";
	#endregion

	#region 퍼블릭 필드
	[SerializeField]
	UITexture gachaWebTexture;

	[SerializeField]
	MysteryPCGachaPreview preview;

	[SerializeField]
	MysteryPCGachaInfo ratioInfo;

	[SerializeField]
	UILabel oneGachaLabel;

	[SerializeField]
	UILabel elevenGachaLabel;
	#endregion

	#region 프라이빗 필드
	/// <summary>
	/// OnInit adds this loader and OnShow's coroutine depends on it, so it is null until OnInit has
	/// run.
	/// </summary>
	NoticeTextureLoader textureLoader;
	#endregion

	protected override void OnInit()
	{
		ArchLogger.DebugHighlight("MysteryPCGacha OnInit");
		textureLoader = gameObject.AddComponent<NoticeTextureLoader>();

		// Both prices come from the product table's season roulette entries with counts 1 and 11.
		oneGachaLabel.text = LocalizationDB.StringFormat("{0} 소모", GameDB.product.FindRoulett(RouletteType.SEASON_ROULETTE.ToString(), 1).price);
		elevenGachaLabel.text = LocalizationDB.StringFormat("{0} 소모", GameDB.product.FindRoulett(RouletteType.SEASON_ROULETTE.ToString(), 11).price);
	}

	protected override void OnShow()
	{
		gameObject.SetActive(true);
		ArchLogger.DebugHighlight("MysteryPCGacha OnShow");

		// If there are no notices, or none of type GACHA, nothing is loaded and the texture keeps
		// whatever it showed before.
		if (Lobby.inst.lobby.GachaNotices != null && Lobby.inst.lobby.GachaNotices.Count > 0)
		{
			Notice gachaNotice = Lobby.inst.lobby.GachaNotices.Find(x => x.type == NoticeType.GACHA);

			if (gachaNotice != null)
			{
				StartCoroutine(LoadTexture(gachaNotice));
			}
		}

	}

	/// <summary>
	/// Loads in two stages. The callback of the local lookup sets isUpdate when no texture was
	/// found, and isUpdate is read only after that lookup has been awaited. A download starts only
	/// in that case.
	/// </summary>
	IEnumerator LoadTexture(Notice gachaNotice)
	{
		string downloadURL = textureLoader.GetDowloadURL(gachaNotice);
		bool isUpdate = false;

		yield return textureLoader.GetLocalTexture(gachaNotice, (Texture2D texture) =>
		{
			if (texture != null)
			{
				SetGachaWebTexture(texture);
			}
			else
			{
				isUpdate = true;
			}
		});

		if (isUpdate)
		{
			// If the download returns null, the current texture is left unchanged.
			yield return textureLoader.DownLoadTexture(downloadURL, gachaNotice, false, (WebTextureCache.WebTexture webTexture) =>
			{
				if (webTexture != null)
				{
					SetGachaWebTexture(webTexture.texture);
				}
			});
		}
	}

	void SetGachaWebTexture(Texture2D texture)
	{
		if (gachaWebTexture.mainTexture != null)
		{
			gachaWebTexture.mainTexture = null;
		}

		gachaWebTexture.mainTexture = texture;
	}

	/// <summary>
	/// Also hides the preview and ratio panels, so neither is still open the next time this view is
	/// shown.
	/// </summary>
	protected override void OnClose()
	{
		gameObject.SetActive(false);
		preview.HidePreview();
		ratioInfo.HideInfo();
		ArchLogger.DebugHighlight("MysteryPCGacha OnClose");
	}

	/// <summary>
	/// The comparisons are strict and use local time, so this returns false at exactly startDtm or
	/// exactly endDtm.
	/// </summary>
	bool CheckGachaTime()
	{
		RouletteData rrd = GameDB.product.FindRouletteData(RouletteType.SEASON_ROULETTE.ToString());
		return rrd.startDtm < DateTime.Now && DateTime.Now < rrd.endDtm;
	}

	/// <summary>
	/// The checks run in a fixed order and each returns early. For example, a pending match shows
	/// its blocking popup even when the sale period has already ended.
	/// </summary>
	public void StartGacha(ButtonProperty buttonProperty)
	{
		if (Lobby_Panel<Lobby_WaitingMatch>.Instance.IsWaiting())
		{
			Lobby_Panel<Lobby_WaitingMatch>.Instance.ShowBlockingPopUp();
			return;
		}

		if (Lobby_Panel<LobbyWebResource>.Instance.IsDownloading())
		{
			Lobby_Panel<LobbyWebResource>.Instance.ShowBlockingPopUp();
			return;
		}

		if (Lobby_Panel<LobbyWebResource>.Instance.CheckUpdateRequire())
		{
			Lobby_Panel<LobbyWebResource>.Instance.WebResourceUpdate(null);
			return;
		}

		if (!CheckGachaTime())
		{
			PopUpControl.inst.AlertNoCallback(LocalizationDB.Dynamic("판매 기간 종료"));
			return;
		}

		switch (buttonProperty.optionText)
		{
			case GACHA_ONE:
				// A single pull needs 10 access codes and an eleven pull needs 100. With enough, a
				// confirm popup opens the gacha panel, and the return skips the shop popup.
				if (Lobby.inst.user.IsEnoughCurrency(PurchaseMethod.ACCESS_CODE, 10))
				{
					PopUpControl.inst.CustomSimplePopup(ButtonCountType.TWO, PopupTitleType.DEFAULT, LocalizationDB.Dynamic("알림"),
						LocalizationDB.StringFormat("엑세스코드를 소모하여 뽑기 시도", 1), "확인", "취소", () =>
					{
						Lobby_Panel<LobbyGachaManager>.inst.OpenGachaPanel(LobbyGachaManager.GachaType.ONCE);
					});

					return;
				}
				// Both insufficient currency and an optionText that matches neither case reach
				// GoToShopPopup.
				break;
			case GACHA_ELEVEN:
				if (Lobby.inst.user.IsEnoughCurrency(PurchaseMethod.ACCESS_CODE, 100))
				{
					PopUpControl.inst.CustomSimplePopup(ButtonCountType.TWO, PopupTitleType.DEFAULT, LocalizationDB.Dynamic("알림"),
						LocalizationDB.StringFormat("엑세스코드를 소모하여 뽑기 시도", 11), "확인", "취소", () =>
					{
						Lobby_Panel<LobbyGachaManager>.inst.OpenGachaPanel(LobbyGachaManager.GachaType.ELEVEN);
					});

					return;
				}
				break;
		}

		GoToShopPopup();
	}

	/// <summary>
	/// The confirm button switches the main menu to the Shop tab on the left wing.
	/// </summary>
	void GoToShopPopup()
	{
		PopUpControl.inst.CustomSimplePopup(ButtonCountType.TWO, PopupTitleType.DEFAULT, LocalizationDB.Dynamic("알림"),
					LocalizationDB.Dynamic("액세스코드 부족"), "구매하기", "취소", () =>
				{
					Lobby_Panel<Lobby_MainMenu>.inst.ShowContainer(ContainerTab.Shop, Wing.Left);
				});
	}
}
