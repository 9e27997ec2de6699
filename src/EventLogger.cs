/*
 * Routes account, download, purchase, matchmaking and gameplay events to two sinks: the ArchFabric
 * singleton and the GoogleAnalyticsV4 handle. Every analytics call is wrapped in a null check and
 * is silently skipped while the handle is unset, while most ArchFabric calls run unconditionally.
 * Many methods branch on a success flag, sending only a Success pair on success and adding
 * Cause-style pairs on failure, passed as alternating key and value arguments. Some methods read
 * shared game state from Lobby, Ingame, GameDB and GlobalData. NewUserEvent also changes
 * GlobalData.IsNewUser, so its later calls depend on earlier ones.
 */
using System;
using UnityEngine;
using BlackSurvival.Model;

public class EventLogger : Singleton<EventLogger>
{
	/// <summary>
	/// While null, every analytics call in this class is skipped and IsInitialized returns false;
	/// ArchFabric calls are not affected.
	/// </summary>
	private GoogleAnalyticsV4 analytics;

	public bool IsInitialized()
	{
		return analytics != null;
	}

	public void LogInitSucceed()
	{
		Singleton<ArchFabric>.inst.logCustom(ArchFabric.CustomLog.InitApp,
										"Success", "true");
	}

	/// <summary>
	/// Adds the Android SDK level from GlobalData to the failure pairs alongside the reason, device
	/// model and location.
	/// </summary>
	public void LogInitFailed(string failReason, string deviceModel, string location)
	{
		Singleton<ArchFabric>.inst.logCustom(ArchFabric.CustomLog.InitApp,
										"Success", "false",
										"Cause", failReason,
										"failedDeviceModel", deviceModel,
										"failedLocation", location,
										"androidLevel", GlobalData.AndroidSDKVer);
	}

	/// <summary>
	/// On failure the reason is attached as a Cause pair; on success failReason is ignored, so its
	/// empty default only matters when isSuccess is false.
	/// </summary>
	public void LogLogin(string authProvider, bool isSuccess, string failReason = "")
	{
		if (isSuccess)
		{
			Singleton<ArchFabric>.inst.logLogin(authProvider,
										isSuccess);
		}
		else
		{
			Singleton<ArchFabric>.inst.logLogin(authProvider,
										isSuccess,
										"Cause", failReason);
		}
	}

	public void LogSignUp(string authProvider, bool isSuccess, string failReason = "")
	{
		if (isSuccess)
		{
			Singleton<ArchFabric>.inst.logSignUp(authProvider, 
										isSuccess);
		}
		else
		{
			Singleton<ArchFabric>.inst.logSignUp(authProvider, 
										isSuccess,
										"Cause", failReason);
		}
	}

	/// <summary>
	/// Here the location is the key and the selected name is its value, unlike the fixed Success
	/// and Cause keys used elsewhere; LogChangeCDN pairs location with the reason the same way.
	/// </summary>
	public void LogSelectCDN(string selectedName, string location)
	{
		Singleton<ArchFabric>.inst.logCustom(ArchFabric.CustomLog.SelectCDN,
										location, selectedName);
	}

	public void LogChangeCDN(string location, string failReason)
	{
		Singleton<ArchFabric>.inst.logCustom(ArchFabric.CustomLog.ChangeCDN,
										location, failReason);
	}
	
	/// <summary>
	/// The retry count is sent only on success, and the reason and failed location only on failure,
	/// so each branch ignores the other branch's arguments.
	/// </summary>
	public void LogChangedResultCDN(bool isSuccess, int reTryDownloadCount = 0,
									string failReason = "", string failedLocation = "")
	{
		if (isSuccess)
		{
			Singleton<ArchFabric>.inst.logCustom(ArchFabric.CustomLog.ChangedResultCDN,
											"Success", "true",
											"ReTryCountForSuccess", reTryDownloadCount);
		}
		else
		{
			Singleton<ArchFabric>.inst.logCustom(ArchFabric.CustomLog.ChangedResultCDN,
											"Success", "false",
											"Cause", failReason,
											"failedLocation", failedLocation);
		}
	}

	public void LogInviteAI(bool isSuccess, string failReason = "")
	{
		if (isSuccess)
		{
			Singleton<ArchFabric>.inst.logCustom(ArchFabric.CustomLog.InviteAI,
											"Success", "true");
		}
		else
		{
			Singleton<ArchFabric>.inst.logCustom(ArchFabric.CustomLog.InviteAI,
											"Success", "false",
											"Cause", failReason);
		}
	}

	public void LogErrorGameDB(string method, string failReason)
	{
		Singleton<ArchFabric>.inst.logCustom("GameDBError",
											"Method", method,
											"Cause", failReason);
	}

	/// <summary>
	/// Count is reported only when the download fails; a successful download logs just the Success
	/// pair.
	/// </summary>
	public void LogAssetBundleDownload(bool isSuccess, int count, string failReason = "")
	{
		if (isSuccess)
		{
			Singleton<ArchFabric>.inst.logCustom(ArchFabric.CustomLog.AssetBundleDownload,
											"Success", "true");
		}
		else
		{
			Singleton<ArchFabric>.inst.logCustom(ArchFabric.CustomLog.AssetBundleDownload,
											"Success", "false",
											"Count", count,
											"Cause", failReason);
		}
	}

	public void LogAbuse(string processName, string location)
	{
		Singleton<ArchFabric>.inst.logCustom(ArchFabric.CustomLog.AbuseProcessDetected,
											"processName", processName,
											"location", location);
	}

	public void LogBattleResume(bool isSuccess, string failReason = "")
	{
		if (isSuccess)
		{
			Singleton<ArchFabric>.inst.logCustom(ArchFabric.CustomLog.BattleResumeTitle,
											"Success", "true");
		}
		else
		{
			Singleton<ArchFabric>.inst.logCustom(ArchFabric.CustomLog.BattleResumeTitle,
											"Success", "false",
											"Cause", failReason);
		}
	}


	public void LogScreen(string _Title)
	{
		if (analytics != null)
		{
			analytics.LogScreen(_Title);
		}
	}



	/// <summary>
	/// Joins nickname, item id and token with underscores, e.g. nickname nick, item 7 and token T
	/// give nick_7_T. Lobby.inst.user.PlayUser is dereferenced, so it must exist when analytics is
	/// set.
	/// </summary>
	public void LogPurchaseMakeToken(PurchasableItem _Item,string _Token)
	{
		if (analytics != null)
		{
			analytics.LogEvent("Purchase", "MakeTokenSuccess", string.Format("{0}_{1}_{2}",
																								Lobby.inst.user.PlayUser.nickname,
																								_Item.Id,
																								_Token), 1);
		}
	}

	public void LogPurchaseMakeTokenFailed(PurchasableItem _Item)
	{
		if (analytics != null)
		{
			analytics.LogEvent("Purchase", "MakeTokenFailed", _Item.Id, 1);
		}
	}

	/// <summary>
	/// The action name carries the product id, and the label joins nickname, order id, signature
	/// and signed data with newlines.
	/// </summary>
	public void LogPurchaseOnPurchased(BlackSurvival.Model.InAppReceipt _Receipt)
	{
		if (analytics != null)
		{
			analytics.LogEvent("Purchase",
								string.Format("OnPurchased_{0}", _Receipt.productId),
								string.Format("{0}\n{1}\n{2}\n{3}", 
								Lobby.inst.user.PlayUser.nickname,
								_Receipt.orderId,
								_Receipt.signature,
								_Receipt.signedData), 1);
		}
	}

	public void LogPurchaseOnDeferred(PurchasableItem _Item)
	{
		if (analytics != null)
		{
			analytics.LogEvent("Purchase", "OnDeferred", _Item.LocalId, 1);
		}
	}

	/// <summary>
	/// ArchFabric gets the failure before the analytics check, so it is recorded even when
	/// analytics is unset; the reason enum is sent as text with the success flag false.
	/// </summary>
	public void LogPurchaseOnFailed(Unibill.PurchaseFailedEvent _Item)
	{
		PurchasableItem item = _Item.PurchasedItem;

		Singleton<ArchFabric>.inst.logPurchase(item.priceInLocalCurrency,
											item.isoCurrencySymbol,
											false,
											item.localizedTitle,
											item.PurchaseType.ToString(),
											item.Id,
											"FailureReason", _Item.Reason.ToString());

		if (analytics != null)
		{
			analytics.LogEvent("Purchase", "OnFailed",
								string.Format("{0}_{1}_{2}_{3}",
								Lobby.inst.user.PlayUser.nickname,
								_Item.PurchasedItem.localizedTitle,
								_Item.Reason,
								_Item.Message), 1);
		}
	}

	/// <summary>
	/// Records a completed purchase in both sinks: analytics as an item with quantity 1 and the
	/// localized price cast to double, and ArchFabric with the success flag true.
	/// </summary>
	public void LogPurchase(PurchasableItem _Item, string transactionId)
	{
		if (analytics != null)
		{
			analytics.LogItem(transactionId, 
								_Item.localizedTitle, _Item.Id, _Item.PurchaseType.ToString(),
								(double)_Item.localizedPrice, 1);
		}

		Singleton<ArchFabric>.inst.logPurchase(_Item.priceInLocalCurrency,
											_Item.isoCurrencySymbol,
											true,
											_Item.localizedTitle,
											_Item.PurchaseType.ToString(),
											_Item.Id);
	}

	public void LogPurchaseResult(bool isSuccess, string productId,
									string failReason)
	{
		if (isSuccess)
		{
			Singleton<ArchFabric>.inst.logCustom(ArchFabric.CustomLog.PurchaseResult,
											"Success", "true");
		}
		else
		{
			Singleton<ArchFabric>.inst.logCustom(ArchFabric.CustomLog.PurchaseResult,
											"Success", "false",
											"FailureReason", failReason,
											"FailureProduct", productId);
		}
	}

	public void LogMatchingApiError(string reason)
	{
		Singleton<ArchFabric>.inst.logCustom(ArchFabric.CustomLog.MatchingError,
											"ApiError", reason);
	}

	public void LogMatchingSocketError(string reason)
	{
		Singleton<ArchFabric>.inst.logCustom(ArchFabric.CustomLog.MatchingError,
											"SocketError", reason);
	}

	public void LogSocketDisconnected(string method)
	{
		Singleton<ArchFabric>.inst.logCustom(ArchFabric.CustomLog.SocketDisconnected,
											"RequestMethod", method);
	}

	/// <summary>
	/// A null analytics handle or missing Ingame returns before anything is logged, including the
	/// ArchFabric battle result. The class is looked up from the in-game player's skin, not from
	/// _Skin, and an unknown skin also ends the method.
	/// </summary>
	public void LogGameResult(int _Skin, int Rank)
	{
		if (analytics == null)
		{
			return;
		}
		if (Ingame.inst == null)
		{
			return;
		}

		CharacterClassData type = GameDB.character.FindClassDataBySkinType(
			Ingame.inst.player.SkinType);
		if (type == null)
		{
			return;
		}

		// Rank becomes the event's numeric value, so rank 3 is sent as 3 under the class name.
		analytics.LogEvent("Versus", "Result", type.Name, 
							Convert.ToInt64(Rank));

		// Stays 0 when there is no lobby or entered character. The ArchFabric key is the grade
		// followed by a fixed suffix, with the class name as its value.
		int grade = 0;
		if (Lobby.inst != null 
			&& Lobby.inst.lobby.EnterCharacter != null
		   )
		{
			grade = (int)Lobby.inst.lobby.EnterCharacter.characterGrade;
		}

		Singleton<ArchFabric>.inst.logCustom(ArchFabric.CustomLog.BattleResult,
											(grade.ToString() + "위"), type.Name);
	}

	/// <summary>
	/// The label joins the localized skin name and field name with an underscore. The field lookup
	/// runs even when analytics is unset.
	/// </summary>
	public void LogMoveEvent(int _Field,int _Skin)
	{
		FieldTypeData field = GameDB.fieldType.Find(_Field);
		if (analytics != null)
		{
			analytics.LogEvent("Command", "Move", string.Format("{0}_{1}", LocalizationDB.CharacterSkinName(_Skin), field.Name), 1);
		}
	}

	public void LogWaitingTime(long _Time, BlackSurvival.Model.League _League, PlayMode playMode)
	{
		if (analytics != null)
		{
			// _Time is multiplied by 1000 for the timing call, so 45 is sent as 45000, while the
			// ArchFabric events below get the raw 45 cast to int.
			analytics.LogTiming("Match", _Time * 1000, "대기시간", _League.ToString());
		}

		string leagueGroup = _League.ToLeagueGroup();
		Singleton<ArchFabric>.inst.logCustom(ArchFabric.CustomLog.BattleLobby,
											"WaitingTime", (int)_Time,
											"Rank", leagueGroup,
											"Mode", playMode.ToString());

		// A second event name is formed by appending the play mode to BattleLobby. In that event
		// the league group also serves as a key whose value is the raw time as text.
		Singleton<ArchFabric>.inst.logCustom(ArchFabric.CustomLog.BattleLobby + playMode.ToString(),
											"WaitingTime", (int)_Time,
											"Rank", leagueGroup, leagueGroup, _Time.ToString());
	}

	public enum NewUserEventType
	{
		TutorialBegin,
		TutorialEnd,
		GoogleLoginSuccess,
		GoogleLoginFailed,
		BattleJoin,
		BattleStart,
		BattleEnd,
	}

	/// <summary>
	/// Logs only while GlobalData.IsNewUser is true. BattleEnd clears that flag after logging, so
	/// after the first finished battle no further new-user events are sent.
	/// </summary>
	public void NewUserEvent(NewUserEventType eventType)
	{
		if (GlobalData.IsNewUser == false)
		{
			return;
		}

		Singleton<ArchFabric>.inst.logCustom(ArchFabric.CustomLog.NewUserEvent,
											"Event", eventType.ToString());

		if (eventType == NewUserEventType.BattleEnd)
		{
			GlobalData.IsNewUser = false;
		}
	}

	public void LogBattleStart(PlayMode playMode)
	{
		Singleton<ArchFabric>.inst.logLevelStart(playMode.ToString());
	}

	/// <summary>
	/// Always reports the level as completed; only scenarios report a failed end.
	/// </summary>
	public void LogBattleEnd(PlayMode playMode)
	{
		Singleton<ArchFabric>.inst.logLevelEnd(playMode.ToString(), true);
	}

	/// <summary>
	/// Start, clear and fail build the same name from id and scene, e.g. id 12 and scene Intro give
	/// 12_Intro, so the logged start and end carry identical identifiers.
	/// </summary>
	public void LogScenarioStart(BlackSurvival.Model.ScenarioInfo scenario)
	{
		string name = string.Format("{0}_{1}", scenario.id, scenario.sceneName);
		if (analytics != null)
		{
			analytics.LogEvent("Scenario", "Try", name, 1);
		}

		Singleton<ArchFabric>.inst.logLevelStart(name);
	}

	public void LogScenarioClear(BlackSurvival.Model.ScenarioInfo scenario)
	{
		string name = string.Format("{0}_{1}", scenario.id, scenario.sceneName);
		if (analytics != null)
		{
			analytics.LogEvent("Scenario", "Clear", name, 1);
		}

		Singleton<ArchFabric>.inst.logLevelEnd(name, true);
	}

	public void LogScenarioFailed(BlackSurvival.Model.ScenarioInfo scenario)
	{
		string name = string.Format("{0}_{1}", scenario.id, scenario.sceneName);
		if (analytics != null)
		{
			analytics.LogEvent("Scenario", "Fail", name, 1);
		}

		// A failed scenario closes the level started in LogScenarioStart with the success flag
		// false.
		Singleton<ArchFabric>.inst.logLevelEnd(name, false);
	}

	public void AchievedRank(BlackSurvival.Model.League league)
	{
		
	}

	public enum ItemActionType
	{
		NONE,
		GOT,
		NO_GOT,
		MADE,
		DUMPED,
		CREATED,
	}

	/// <summary>
	/// Takes the part before the first dash as the item code, e.g. 1203-7 becomes 1203, then looks
	/// it up. Null, empty or non-numeric codes fail TryParse, and codes unknown to GameDB are
	/// dropped without logging.
	/// </summary>
	public void LogItemEvent(ItemActionType _Type, string fieldItemCode)
	{
		if (!string.IsNullOrEmpty(fieldItemCode))
		{
			fieldItemCode = fieldItemCode.Split(new char[] { '-' })[0];
		}

		int code = 0;
		if (int.TryParse(fieldItemCode, out code) == true)
		{
			ItemData data = GameDB.item.Find(code);
			if (data != null)
			{
				if (analytics != null)
				{
					analytics.LogEvent("Item", _Type.ToString(), data.name, 1);
				}
			}
		}
	}

	/// <summary>
	/// A failure adds the reason and the event token; a success sends only the flag.
	/// </summary>
	public void AdjustEventResult(bool isSuccess, string eventToken, 
									string failReason)
	{
		if (isSuccess)
		{
			Singleton<ArchFabric>.inst.logCustom(ArchFabric.CustomLog.Adjust,
											"EventSucess", "true");
		}
		else
		{
			Singleton<ArchFabric>.inst.logCustom(ArchFabric.CustomLog.Adjust,
											"EventSucess", "false",
											"EventCause", failReason,
											"FailEventToken", eventToken);
		}
	}

	public void AdjustException(string eventToken, string failReason)
	{
		Singleton<ArchFabric>.inst.logCustom(ArchFabric.CustomLog.Adjust,
											"Exception", failReason);
	}

	/// <summary>
	/// The token itself is the value of the Disable pair.
	/// </summary>
	public void AdjustDisable(string eventToken)
	{
		Singleton<ArchFabric>.inst.logCustom(ArchFabric.CustomLog.Adjust,
											"Disable", eventToken);
	}
	
	/// <summary>
	/// Only three status strings are logged, and any other value reaches default and records
	/// nothing. For the two error statuses errors.Length is read, so errors must not be null there;
	/// an empty errors string drops the detail pair.
	/// </summary>
	public void LogUnibillInitialize(string failReason, string errors)
	{
		switch (failReason)
		{
			case "SUCCESS":
				Singleton<ArchFabric>.inst.logCustom(ArchFabric.CustomLog.UnibillInitialize,
									"Success", "true");
				break;
			case "SUCCESS_WITH_ERRORS":
				if (0 < errors.Length)
				{
					Singleton<ArchFabric>.inst.logCustom(ArchFabric.CustomLog.UnibillInitialize,
										"Success", "false",
										"Cause", failReason,
										"SUCCESS_WITH_ERRORS", errors);
				}
				else
				{
					Singleton<ArchFabric>.inst.logCustom(ArchFabric.CustomLog.UnibillInitialize,
											"Success", "false",
											"Cause", failReason);
				}
				break;
			case "CRITICAL_ERROR":
				if (0 < errors.Length)
				{
					Singleton<ArchFabric>.inst.logCustom(ArchFabric.CustomLog.UnibillInitialize,
										"Success", "false",
										"Cause", failReason,
										"CRITICAL_ERROR", errors);
				}
				else
				{
					Singleton<ArchFabric>.inst.logCustom(ArchFabric.CustomLog.UnibillInitialize,
											"Success", "false",
											"Cause", failReason);
				}
				break;
			default:
				break;
		}
	}
}
