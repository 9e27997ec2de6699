/*
 * Registers the device for push notifications through Helpshift and stores the player's push
 * setting on the server, with one handler per platform behind IPushHandler. Callers start work
 * with RegisterForPush or UpdatePushState and then poll IsDone, because the server reply, the
 * error popup or the iOS wait finishes later. The base component marks Helpshift users as testers
 * in debug builds, and each path sets the EnablePush property to the chosen state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public interface IPushHandler
{
    bool IsDone();
    void Done();
    bool IsCheckableRestered();
    bool IsRegistered();
    void RegisterForPush();
	void UpdatePushState(bool isOn, System.Action callback);
}


public class ArchPushHandler : MonoBehaviour
{
	void Start()
	{
		if (Debug.isDebugBuild)
		{
			HelpShiftObject.inst.AddProperty("Tester", true);
		}
		else
		{
			HelpShiftObject.inst.AddProperty("Tester", false);
		}
	}
}


public class ArchPushHandler_Android : ArchPushHandler, IPushHandler
{
	public bool isDone;


	/// <summary>
	/// Marks itself done right after the Helpshift call, without waiting for any result.
	/// </summary>
	public void RegisterForPush()
	{
		HelpShiftObject.inst.RegisterForPush();
		HelpShiftObject.inst.AddProperty("EnablePush", true);
		this.Done();
	}


	public bool IsDone()
	{
		return this.isDone;
	}


	public void Done()
	{
		this.isDone = true;
	}


	public bool IsCheckableRestered()
	{
		return false;
	}


	public bool IsRegistered()
	{
		return false;
	}


	public void UpdatePushState(bool isOn, System.Action callback)
	{
		// Clearing isDone first lets a caller poll IsDone until the server reply or the error
		// popup sets it again.
		this.isDone = false;

		ArchLogger.Debug("[GameInitializeEntry_Push.ModifyPushState] isOn = {0}", isOn);

		UserModifyModel model = new UserModifyModel(Lobby.inst.user.PlayUser);
		model.SetProperty(UserSettingType.Push, isOn);

		Valvador.Http.HttpRequest request = UserApi.modify((long)Lobby.inst.user.PlayUser.userNum, model);
		RequestDelegate.request<UserApi.ModifyResult>(request, (RequestDelegateError err, UserApi.ModifyResult res) => {
			// On error, closing the popup is what marks done, and callback is never invoked, so
			// only a successful reply runs it.
			if (err != null)
			{
				PopUpControl.inst.Error(LocalizationDB.Dynamic("알림"), LocalizationDB.Dynamic("푸시 등록에 실패했습니다. 로비 - 설정 - 푸시알림을 통해 변경해주세요."), () => {
					// 푸시 등록에 실패해도 유저의 불이익이 없기 때문에 계속 진행 시키도록 함
					this.Done();
				});
				return;
			}

			HelpShiftObject.inst.AddProperty("EnablePush", isOn);

			Lobby.inst.user.Update(res.user);
			this.Done();
			if (callback != null) callback();
		});
	}
}


public class ArchPushHandler_Ios : ArchPushHandler, IPushHandler
{
	public bool isDone;
	
	/// <summary>
	/// Set when the app resumes while no choice has been recorded yet; Done clears it again.
	/// </summary>
	private bool isSelectedAgreement;


	public bool IsDone()
	{
		return this.isDone;
	}


	public void Done()
	{
		this.isSelectedAgreement = false;
		this.isDone = true;
	}


	public bool IsCheckableRestered()
	{
		return false;
	}


	public bool IsRegistered()
	{
		return false;
	}


	public void RegisterForPush()
	{
		ArchLogger.Debug("[GameInitializeEntry_Push.ResisterForPush] isCheckableRegistered = {0}", this.IsCheckableRestered());
		ArchLogger.Debug("[GameInitializeEntry_Push.ResisterForPush] isRegisteredApple = {0}", this.IsRegistered());

		HelpShiftObject.inst.AddProperty("EnablePush", true);

		// IsCheckableRestered always returns false, so this first branch is the one taken:
		// register, then mark done.
		if (IsCheckableRestered() == false)
		{
			HelpShiftObject.inst.RegisterForPush();
			this.Done();
		}
		else if (this.IsRegistered())
		{
			HelpShiftObject.inst.AddProperty("EnablePush", true);
			this.Done();
		}
		else
		{
			this.StartCoroutine(this.WaitSelectedAgreement(2f));
			HelpShiftObject.inst.RegisterForPush();
		}
	}


	/// <summary>
	/// Polls once per frame until isSelectedAgreement is set or maxWaitingTime seconds of frame
	/// time pass, then marks done unless something already has.
	/// </summary>
	private IEnumerator WaitSelectedAgreement(float maxWaitingTime)
	{
		float currentTime = 0;
		while (!this.isSelectedAgreement)
		{
			currentTime += Time.deltaTime;
			if (currentTime > maxWaitingTime)
			{
				ArchLogger.Warning("[GameInitializeEntry_Push.WaitSelectedAgreement] wait time out");
				
				if (!this.IsDone())
				{
					this.Done();
				}
				yield break;
			}
			else
			{
				yield return new WaitForEndOfFrame();
			}
		}

		ArchLogger.Debug("[GameInitializeEntry_Push.WaitSelectedAgreement] isSelectedAgreement ");
		if (!this.IsDone())
		{
			this.Done();
		}
	}


	private void OnApplicationPause(bool pause)
	{
		ArchLogger.Debug("[GameInitializeEntry_Push.OnApplicationPause] isRegisteredApple = {0}", this.IsRegistered());
		ArchLogger.Debug("[GameInitializeEntry_Push.OnApplicationPause] pause = {0}", pause);

		// Resuming from the background counts as a choice. Because Done resets
		// isSelectedAgreement, a running WaitSelectedAgreement keeps polling until its timeout,
		// where the IsDone check prevents a second Done.
		if (!pause && this.isSelectedAgreement == false)
		{
			this.isSelectedAgreement = true;
			if (!this.IsDone())
			{
				this.Done();
			}
		}
	}


	public void UpdatePushState(bool isOn, System.Action callback)
	{
		this.isDone = false;

		ArchLogger.Debug("[GameInitializeEntry_Push.ModifyPushState] isOn = {0}", isOn);

		UserModifyModel model = new UserModifyModel(Lobby.inst.user.PlayUser);
		model.SetProperty(UserSettingType.Push, isOn);

		Valvador.Http.HttpRequest request = UserApi.modify((long)Lobby.inst.user.PlayUser.userNum, model);
		RequestDelegate.request<UserApi.ModifyResult>(request, (RequestDelegateError err, UserApi.ModifyResult res) => {
			// This follows the same flow as the Android handler: an error marks done only after
			// the popup closes and skips callback.
			if (err != null)
			{
                // 푸시 등록에 실패해도 유저의 불이익이 없기 때문에 계속 진행 시키도록 함
                PopUpControl.inst.Error(LocalizationDB.Dynamic("알림"), LocalizationDB.Dynamic("푸시 등록에 실패했습니다. 로비 - 설정 - 푸시알림을 통해 변경해주세요."), () => {
                    this.Done();					
                });
                return;
			}

			HelpShiftObject.inst.AddProperty("EnablePush", isOn);

			Lobby.inst.user.Update(res.user);
			this.Done();
			if (callback != null) callback();
		});
	}
}
