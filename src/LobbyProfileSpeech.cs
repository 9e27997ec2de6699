/*
 * Lets the player edit two speech lines of the play user, the watchword and the lastword. Enabling
 * the component runs Refresh, which copies the stored values into the labels and clears both
 * inputs. Each click handler validates its entry and calls RequestSpeech. RequestSpeech sends both
 * values in one modify request, and on success it updates the user and refreshes again. Validation
 * and the request both read the label text, not the input value.
 */
using System;
using UnityEngine;

public class LobbyProfileSpeech : MonoBehaviour
{
	private UILabel labelWatch;

	private UILabel labelLast;

	private UIInput inputlWatch;

	private UIInput inputlLast;

	private void Awake()
	{
		this.labelWatch = GameUtil.Bind<UILabel>(base.transform, "watchWord/Bg/Label");
		this.labelLast = GameUtil.Bind<UILabel>(base.transform, "LastWord/Bg/Label");
		this.inputlWatch = GameUtil.Bind<UIInput>(base.transform, "watchWord");
		this.inputlLast = GameUtil.Bind<UIInput>(base.transform, "LastWord");
	}

	private void OnEnable()
	{
		this.Refresh();
	}

	/// <summary>
	/// Resets the view to the server-side values; it also runs after every click path that does not
	/// return early.
	/// </summary>
	private void Refresh()
	{
		ArchLogger.DebugHighlight("[LobbyProfileSpeech.Refresh] watchword : {0}", new object[]
		{
			Lobby.inst.user.PlayUser.watchword
		});
		ArchLogger.DebugHighlight("[LobbyProfileSpeech.Refresh] lastword : {0}", new object[]
		{
			Lobby.inst.user.PlayUser.lastword
		});
		this.labelWatch.text = Lobby.inst.user.PlayUser.watchword;
		this.labelLast.text = Lobby.inst.user.PlayUser.lastword;
		this.inputlWatch.value = string.Empty;
		this.inputlLast.value = string.Empty;
	}

	public void OnClickWatchWord()
	{
		// Empty input just refreshes here, while the lastword handler also shows an alert for
		// empty input.
		if (0 < this.inputlWatch.value.Length)
		{
			if (!Lobby.inst.user.PlayUser.watchword.Equals(this.inputlWatch.value))
			{
				// A true result from IsValidSpeech rejects the entry: the input is cleared, an
				// alert is shown, and Refresh is skipped.
				if (StringUtil.IsValidSpeech(this.labelWatch.text))
				{
					this.inputlWatch.value = string.Empty;
					PopUpControl.inst.AlertNoCallback(LocalizationDB.Dynamic("특수문자가 포함되어 있습니다."));
					return;
				}
				if (SingletonMonoBehaviour<SwearWordManager>.Instance.IsSwearWordChat(this.labelWatch.text))
				{
					this.inputlWatch.value = string.Empty;
					PopUpControl.inst.Warning(LocalizationDB.Dynamic("금지 단어가 포함되어 있습니다."));
					return;
				}
				// The request is asynchronous; the Refresh below runs at once, and the callback
				// refreshes again once the response arrives.
				this.RequestSpeech(true);
			}
		}
		this.Refresh();
	}

	public void OnClickLastWord()
	{
		if (0 < this.inputlLast.value.Length)
		{
			if (!Lobby.inst.user.PlayUser.lastword.Equals(this.inputlLast.value))
			{
				if (StringUtil.IsValidSpeech(this.labelLast.text))
				{
					this.inputlLast.value = string.Empty;
					PopUpControl.inst.AlertNoCallback(LocalizationDB.Dynamic("특수문자가 포함되어 있습니다."));
					return;
				}
				if (SingletonMonoBehaviour<SwearWordManager>.Instance.IsSwearWordChat(this.labelLast.text))
				{
					this.inputlLast.value = string.Empty;
					PopUpControl.inst.Warning(LocalizationDB.Dynamic("금지 단어가 포함되어 있습니다."));
					return;
				}
				this.RequestSpeech(false);
			}
		}
		else
		{
			// An empty lastword is refused with an alert, while an empty watchword is silently
			// ignored.
			PopUpControl.inst.AlertNoCallback(LocalizationDB.Dynamic("유언으로 공백은 사용할 수 없습니다."));
		}
		this.Refresh();
	}

	/// <summary>
	/// isWatchWord picks which value comes from the edited label; the other value is taken from the
	/// current play user, so the unchanged line is resent as it is.
	/// </summary>
	public void RequestSpeech(bool isWatchWord)
	{
		string val;
		string val2;
		if (isWatchWord)
		{
			val = this.labelWatch.text;
			val2 = Lobby.inst.user.PlayUser.lastword;
		}
		else
		{
			val = Lobby.inst.user.PlayUser.watchword;
			val2 = this.labelLast.text;
		}
		UserModifyModel userModifyModel = new UserModifyModel(Lobby.inst.user.PlayUser);
		userModifyModel.SetProperty(UserSettingType.WatchWord, val);
		userModifyModel.SetProperty(UserSettingType.LastWord, val2);
		Valvador.Http.HttpRequest reqeust = UserApi.modify(Lobby.inst.user.PlayUser.userNum, userModifyModel);
		RequestDelegate.request<UserApi.ModifyResult>(reqeust, delegate(RequestDelegateError err, UserApi.ModifyResult res)
		{
			// On error the failure is only logged; the user and the labels are left unchanged.
			if (err != null)
			{
				ArchLogger.Error(err.message);
				return;
			}
			Lobby.inst.user.Update(res.user);
			this.Refresh();
			if (isWatchWord)
			{
				PopUpControl.inst.Alert(LocalizationDB.Dynamic("전투대사가 변경 되었습니다."), null);
			}
			else
			{
				PopUpControl.inst.Alert(LocalizationDB.Dynamic("유언이 변경되었습니다."), null);
			}
		});
	}
}
