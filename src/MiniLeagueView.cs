/*
 * Popup for the current mini league. RequestData fetches the league, refreshes the guide, player
 * list, own rank and expiry label, then broadcasts the league through the lobby event manager.
 * While the popup is open, it listens for that broadcast so that updates from elsewhere refresh it
 * too.
 */
using BlackSurvival.Model;
using Valvador.Http;
using System;
using UnityEngine;

public class MiniLeagueView : BigPopUpView
{
	public MiniLeaguePlayerList playerList;

	public MiniLeagueMyRank myRank;

	public MiniLeagueGuide guide;

	public ExpiredTimeLabel expiredTimeLabel;

	public GameObject tooltip;

	private void Awake()
	{
	}

	private void UpdateExpireTime(MiniLeague minileague)
	{
		// A null league clears the countdown label instead of setting a time.
		if (minileague == null)
		{
			this.expiredTimeLabel.clear();
			return;
		}
		// The callback handed to the label shows an alert; confirming it closes the big popup.
		this.expiredTimeLabel.setDateTime(minileague.group.getExpireDtmAsUTC(), delegate
		{
			PopUpControl.inst.Alert(LocalizationDB.Dynamic("이번 주 모의실험이 갱신되었습니다."), new EventDelegate.Callback(Lobby_Panel<BigPopupControl>.inst.close));
		});
	}

	public void OnClickModeDescTooltip()
	{
		this.tooltip.SetActive(!this.tooltip.activeSelf);
	}

	protected override void OnOpen()
	{
		Lobby.inst.eventManager.OnUpdateMiniLeague += new LobbyEventManager.UpdateMiniLeagueHandler(this.UpdateMiniLeague);
	}

	protected override void OnClose()
	{
		// Removing with a new delegate works because delegates compare by target and method.
		Lobby.inst.eventManager.OnUpdateMiniLeague -= new LobbyEventManager.UpdateMiniLeagueHandler(this.UpdateMiniLeague);
		this.tooltip.SetActive(false);
	}

	public override void RequestData(Action<bool> responsedCallback)
	{
		// The loading indicator is switched off first thing in the callback, on both the error
		// path and the success path.
		MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOn(null, 0.5f);
		HttpRequest request = MiniLeagueApi.GetCurrentLeague();
		RequestDelegate.request<MiniLeagueApi.GetCurrentLeagueResult>(request, delegate(RequestDelegateError err, MiniLeagueApi.GetCurrentLeagueResult res)
		{
			MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOff(null);
			if (err != null)
			{
				ArchLogger.Error(err.message);
				responsedCallback(false);
				return;
			}
			this.UpdateMiniLeague(res.miniLeague);
			// The view updates itself directly here; the broadcast then informs other listeners of
			// the same league.
			Lobby.inst.eventManager.UpdateMiniLeague(res.miniLeague);
			responsedCallback(true);
		});
	}

	private void UpdateMiniLeague(MiniLeague miniLeague)
	{
		ArchLogger.DebugHighlight("[MiniLeagueView.UpdateMiniLeague]");
		this.guide.UpdateGuide(miniLeague);
		this.playerList.UpdatePlayers(miniLeague);
		this.myRank.UpdateMyRank(miniLeague);
		this.UpdateExpireTime(miniLeague);
	}
}
