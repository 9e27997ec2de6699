/*
 * Loads the game database, then makes sure the user has agreed to the terms, loads promotion
 * notices and the first notice's image, then the task list, and calls Done. Each step starts the
 * next one from its completion callback and raises progress to 14, 18 and 19 along the way. Every
 * failed server request shows a retry subtitle and tries again after 1 second with no limit. If
 * the terms are not yet agreed, the chain pauses until the user turns on both toggles.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BlackSurvival.Model;

public class GameInitializeEntry_LobbyApi : GameInitializeEntryBase
{
	GameObject accessTermsPanel;
	ArchToggleButton toggleAccessTerm;
	ArchToggleButton togglePrivacyPolicy;
	UILabel accessTermsDesc;
	UILabel accessTermsPrivacyPolicyDesc;
    NoticeTextureLoader textureLoader;

	public GameInitializeEntry_LobbyApi()
	{
		// The texture loader's GameObject is created when this entry is constructed, not when
		// Start runs.
		this.textureLoader = new GameObject("NoticeTexutureLoader").AddComponent<NoticeTextureLoader>();
	}

	public override void Start()
    {
        this.progress.SetDebugMsg.Invoke( "Load LobbyInfo");

		// Finds the terms panel and its controls by hierarchy path under SceneTitle's UI panel;
		// both toggles call OnToggle.
		accessTermsPanel = MonoBehaviourInstance<SceneTitle>.Instance.UIPanel.Find("Panel_AccessTerms").gameObject;

		toggleAccessTerm = accessTermsPanel.transform.Find("Toggle_AccessTerms").GetComponent<ArchToggleButton>();
		togglePrivacyPolicy = accessTermsPanel.transform.Find("Toggle_AccessTerms_PrivacyPolicy").GetComponent<ArchToggleButton>();

		accessTermsDesc = accessTermsPanel.transform.Find("Scroll_AccessTerms_Desc/Table_AccessTerms_Desc/Label_AccessTerms_Desc").GetComponent<UILabel>();
		accessTermsPrivacyPolicyDesc = accessTermsPanel.transform.Find("Scroll_AccessTerms_PrivacyPolicy_Desc/Table_AccessTerms_PrivacyPolicy_Desc/Label_AccessTerms_PrivacyPolicy_Desc").GetComponent<UILabel>();

		EventDelegate.Add(toggleAccessTerm.onSelect, new EventDelegate.Callback(OnToggle));
		EventDelegate.Add(togglePrivacyPolicy.onSelect, new EventDelegate.Callback(OnToggle));

		this.helper._Coroutine(LoadGrpameDB());

	}

	IEnumerator LoadGrpameDB()
	{
		this.progress.SetDebugMsg.Invoke("Load Database");
		SingletonMonoBehaviour<GameDBLoader>.Instance.Load();
		this.progress.SetDebugMsg.Invoke( "Database Loaded");

		// Waits each frame until the database reports it is initialized, then waits a further half
		// second.
		while (SingletonMonoBehaviour<GameDBLoader>.Instance.isInitialized == false)
		{
			yield return null;
		}

		yield return new WaitForSeconds(0.5f);
		this.progress.SetProgressValue.Invoke( 14);

		CheckTermsAgree();
	}

	void CheckTermsAgree()
	{
		// Users who already agreed skip the panel; otherwise the panel is filled and shown, and
		// the chain resumes only through OnToggle.
		if (Lobby.inst.user.TermsAgree())
		{
			LoadPromotionInfo();
		}
		else
		{
			this.accessTermsDesc.text = LocalizationControl.GetTextData(eTextPath_01.Lobby_LUI, eTextPath_02.Setting_Info, "Terms_Desc");
			this.accessTermsPrivacyPolicyDesc.text = LocalizationControl.GetTextData(eTextPath_01.Lobby_LUI, eTextPath_02.Setting_Info, "Personal_Desc");
			accessTermsPanel.SetActive(true);
		}
	}

	public void OnToggle()
	{
		// Continues only when both toggles are pushed; it then fades the panel out and sends the
		// agreement to the server.
		if (this.toggleAccessTerm.IsPushed() && this.togglePrivacyPolicy.IsPushed())
		{
			FadeControl fadeControl = this.accessTermsPanel.GetComponent<FadeControl>();
			fadeControl.FadeOut();
			this.ModifyAccessTerms();
		}
	}

	void ModifyAccessTerms()
	{
		this.progress.SetDebugMsg.Invoke( "Load Terms");

		// Copies the current user into a modify model with only the terms-agreed setting changed.
		UserModifyModel model = new UserModifyModel(Lobby.inst.user.PlayUser);
		model.SetProperty(UserSettingType.TermArgee, true);

		var req = UserApi.modify(Lobby.inst.user.PlayUser.userNum, model);
        RequestDelegate.request<UserApi.ModifyResult>(req, false, delegate(RequestDelegateError err, UserApi.ModifyResult res)
        {
			if (err != null)
			{
				this.progress.SetSubTitle.Invoke(LocalizationDB.Dynamic("재시도중, 네트워크 연결을 확인해주세요."));
				DelayCall(ModifyAccessTerms, 1);
			}
			else
			{
				this.progress.SetSubTitle.Invoke(string.Empty);
				this.progress.SetDebugMsg.Invoke( "Load Terms Done");
				// Stores the user returned by the server before moving on, so the local terms flag
				// matches the server.
				Lobby.inst.user.Update(res.user);
				LoadPromotionInfo();
			}
		});
	}

	void LoadPromotionInfo()
	{
		this.progress.SetDebugMsg.Invoke( "Load Promotions");

		var noticeReq = NoticeApi.notice(NoticeType.PROMOTION, LocalizationDB.language);
		RequestDelegate.request<NoticeApi.NoticeResult>(noticeReq, false, delegate(RequestDelegateError err, NoticeApi.NoticeResult res) 
		{
			if (err != null)
			{
				this.progress.SetSubTitle.Invoke(LocalizationDB.Dynamic("재시도중, 네트워크 연결을 확인해주세요."));
				DelayCall(LoadPromotionInfo, 1);
			}
			else
			{
				this.progress.SetSubTitle.Invoke(string.Empty);
				this.progress.SetDebugMsg.Invoke( "Load Promotions Done");

				Lobby.inst.lobby.PromotionNotice = res.notices;
				this.progress.SetProgressValue.Invoke( 18);

				if (Lobby.inst.lobby.PromotionNotice != null && Lobby.inst.lobby.PromotionNotice.Count > 0)
				{
					// Numbers notices by list position, 0, 1, 2 and so on, before loading the
					// image of the first one.
					int idx = 0;
					foreach (Notice notice in Lobby.inst.lobby.PromotionNotice)
					{
						notice.id = idx++;
					}
					this.helper._Coroutine(LoadNoticeTexutre(Lobby.inst.lobby.PromotionNotice[0]));
				}
				else
				{
					LoadTaskList();
				}
			}
		});
	}

	IEnumerator LoadNoticeTexutre(Notice notice)
	{
		this.progress.SetDebugMsg.Invoke( "Load PImages");

		bool isUpdate = false;
		// A cached texture continues the chain from this callback; a null texture only sets
		// isUpdate, which is read after this yield, so the callback must have run by then for the
		// download to start.
		yield return this.textureLoader.GetLocalTexture(notice,delegate(Texture2D texture)
		{
			if (texture == null)
			{
				isUpdate = true;
			}
			else
			{
				LoadTaskList();
			}
		});

		this.progress.SetDebugMsg.Invoke( "Load PImages Done");

		if (isUpdate)
		{
			this.progress.SetDebugMsg.Invoke( "Download PImages");
			// LoadTaskList runs from this callback even when the download failed, so a missing
			// image never blocks startup.
			yield return this.textureLoader.DownLoadTexture(this.textureLoader.GetDowloadURL(notice),notice,true,delegate(WebTextureCache.WebTexture texture)
			{
				if (texture == null)
				{
					ArchLogger.Error("[GameInitializeEntry_LobbyApi] failed download notice texture");
				}

				this.progress.SetDebugMsg.Invoke( "Download PImages Done");
				LoadTaskList();
			});
		}



        
    }

    void LoadTaskList()
	{
		this.progress.SetDebugMsg.Invoke( "Load Task Progress");

		var taskReq = ScenarioApi.GetTaskList();

        RequestDelegate.request<ScenarioApi.TaskResult>(taskReq, false, delegate(RequestDelegateError err, ScenarioApi.TaskResult res) 
		{
			if (err != null)
			{
				this.progress.SetSubTitle.Invoke(LocalizationDB.Dynamic("재시도중, 네트워크 연결을 확인해주세요."));
				DelayCall(LoadTaskList, 1);
			}
			else
			{
				this.progress.SetSubTitle.Invoke(string.Empty);
				this.progress.SetProgressValue.Invoke( 19);
				// Stores the task list on the lobby model and ends this initialization step.
				Lobby.inst.lobby.Tasks = res.tasks;

				this.progress.SetDebugMsg.Invoke( "Load Task Done");

				this.Done();
			}
		});
	}
}
