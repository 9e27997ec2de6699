/*
 * Defines a chainable initialization step. A caller injects the coroutine helper and progress
 * callbacks with Init, then calls Start. The step finishes by calling Done, which sets isDone for
 * whoever polls IsDone. The safety-check step reports a detected tool to the server and the event
 * log, and finishes only after its error popup closes.
 */
using System.Collections;
using UnityEngine;


using BlackSurvival.Model;

public abstract class GameInitializeEntryBase {
	protected GameInitializeHelper helper = null;
	protected InitializeProgressUIDelegate progress = null;
	
	public bool isDone = false;
	public string title;
	public GameInitializeEntryBase nextEntry;
	
	protected GameInitializeEntryBase() {
	}
	
	public void SetNext(GameInitializeEntryBase next) {
		nextEntry = next;
	}
	
	public void Reset() {
		isDone = false;
		_Reset();
	}
	
	public bool IsDone() {
		return isDone;
	}
	
	public void Done() {
		isDone = true;
	}

	/// <summary>
	/// Must be called before Start or DelayCall, since both use these fields.
	/// </summary>
	public void Init(GameInitializeHelper helper, InitializeProgressUIDelegate progress) {
		this.helper = helper;
		this.progress = progress;
	}
	
	protected void DelayCall(System.Action delayAction, float delay = 1.0f) {
		// The action runs on the helper's coroutine after the delay, one second by default. If the
		// helper returns null without starting the coroutine, the action never runs.
		helper._Coroutine(DelayActionCoroutine (delayAction, delay));
	}
	
	private IEnumerator DelayActionCoroutine(System.Action action, float delay) {
		yield return new WaitForSeconds (delay);
		action ();
	}
	
	public virtual void _Reset() {}
	public abstract void Start ();
}

public class GameInitializeEntry_HackingDetection : GameInitializeEntryBase
{
	public GameInitializeEntry_HackingDetection() : base() {
	}
	
	public override void Start() {
		progress.SetDebugMsg ("Check Safety");
		string hackProcess = string.Empty;
		if(ArchHackProcessDetector.check(out hackProcess)) {
			// 해킹 프로세스 감지 로그를 서버로 보낸다.
			RequestDelegate.request(UserApi.usehack(Lobby.inst.user.PlayUser.userNum, hackProcess));
			// Log - 어뷰징 
			Singleton<EventLogger>.inst.LogAbuse(hackProcess, "title");
			// Done is passed as the popup's callback, so the step stays unfinished until the popup
			// invokes it.
			PopUpControl.inst.Error(LocalizationDB.Dynamic("알림"), ArchHackProcessDetector.popupMessage, Done);
		}else{
			Done();
		}
	}
}
