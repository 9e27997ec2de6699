/*
 * Drives an observer's end-of-match result screen. It has two views: a basic view with one
 * character's rank, the participant count and kill counts, and a detail view listing up to ten
 * players in rank order. SetBasicPanel hides the basic labels and fills them, then OnResultBasic
 * fades that view in and, the first time, runs ShowRewardEffect, which reveals the labels in steps
 * before enabling the buttons. UpdatePlayerStatus fills the ten PlayStatusDetail rows and records
 * each shown player in playerList, which the roulette popup picks from after a shuffle. Nicknames
 * given to UserLeft are remembered so those rows turn grey on the next update.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BlackSurvival.Model;

public class Observer_Result : Ingame_Panel<Observer_Result>
{
	// 기본정보
	private Transform BasicResult;
	private Transform DetailResult;

	private Transform ThisTransform;

	private UILabel lbNickName;
	private UILabel lbRank;
	private UILabel[] lbInfoTitle; // 생존 인원, 플레이어 킬, 몬스터 킬 3개
	/// <summary>
	/// Values matching lbInfoTitle by index: 0 is the participant count, 1 is player kills and 2 is
	/// monster kills, as written by SetResult.
	/// </summary>
	private UILabel[] lbInfoValue;

	private SkinRenderer skinRenderer;

	private GameObject objChatBtn; // 채팅 버튼.
	private GameObject objDetailBtn; // 상세보기 버튼.
	private Transform transEndBtn; // 게임종료 버튼.

	/// <summary>
	/// Only stored and read back through SetServerClose and GetServerClose; nothing else in this
	/// class reads it.
	/// </summary>
	private bool isServerClose = false;

	/// <summary>
	/// Set at the start of ShowRewardEffect, so OnResultBasic starts the reveal only once unless
	/// the property is reset from outside.
	/// </summary>
	private bool isSawResultEffect = false;

	// 상세정보
	private GameObject tooltip;
	private UILabel detail_button_label;
	public GameObject roulette_btn;
	/// <summary>
	/// OnClickBackKey reads this to choose between leaving the detail view and asking to return to
	/// the lobby.
	/// </summary>
	private View currentView = View.BASIC;

	private PlayStatusDetail[] PlayStatusDetails;
	private List<string> leftUserNicknames = new List<string>();

	/// <summary>
	/// True while the per-row equipment detail is hidden and the button shows "장비조회". OnClickDetail
	/// flips it through setDetailLabel, and OnDisableDitail resets it to true.
	/// </summary>
	private bool flag = true;

	#region Private Member Variables

	/// <summary>
	/// Base step for ShowRewardEffect's timing, in seconds; the steps between the three info rows
	/// use 70% of it.
	/// </summary>
	private float activeDelayTime = 0.4f;

	#endregion
	/// <summary>
	/// Maps row position to skin and nickname. It stays null until UpdatePlayerStatus runs, and
	/// OnClickRoulette does nothing while it is null or empty.
	/// </summary>
	private Dictionary<int, PlayerInfo> playerList = null;
	/// <summary>
	/// One-way guard so repeated end clicks start only one LeftRoomAndGoToLobby coroutine; it is
	/// never cleared here.
	/// </summary>
	private bool isClickedGoToLobby = false;

	protected override void _Awake()
	{
		AddOption(Options.Static);

		ThisTransform = transform;

		BasicResult = ThisTransform.Find("BasicResult");
		DetailResult = ThisTransform.Find("DetailResult");

		// Needs DetailResult found above. It builds all ten rows that OnDisableDitail and
		// OnClickDetail later loop over, so it must run before either of them.
		InitDetailUI();

		objChatBtn = BasicResult.transform.Find("Btn_Chat").gameObject;
		objDetailBtn = BasicResult.transform.Find("Btn_Detail").gameObject;
		transEndBtn = BasicResult.transform.Find("Btn_End");
		lbNickName = BasicResult.Find("Label_NickName").GetComponent(typeof(UILabel)) as UILabel;
		lbRank = BasicResult.Find("Label_Rank").GetComponent(typeof(UILabel)) as UILabel;
		skinRenderer = GameUtil.Bind<SkinRenderer>(BasicResult, "SkinRenderer");

		lbInfoTitle = new UILabel[3];
		lbInfoTitle[0] = BasicResult.Find("InfoBack/Info_01/Label_Text").GetComponent(typeof(UILabel)) as UILabel;
		lbInfoTitle[1] = BasicResult.Find("InfoBack/Info_02/Label_Text").GetComponent(typeof(UILabel)) as UILabel;
		lbInfoTitle[2] = BasicResult.Find("InfoBack/Info_03/Label_Text").GetComponent(typeof(UILabel)) as UILabel;

		lbInfoValue = new UILabel[3];
		lbInfoValue[0] = BasicResult.Find("InfoBack/Info_01/Label_Value").GetComponent(typeof(UILabel)) as UILabel;
		lbInfoValue[1] = BasicResult.Find("InfoBack/Info_02/Label_Value").GetComponent(typeof(UILabel)) as UILabel;
		lbInfoValue[2] = BasicResult.Find("InfoBack/Info_03/Label_Value").GetComponent(typeof(UILabel)) as UILabel;

		detail_button_label = DetailResult.Find("Btn_Detail/Label_Detail").GetComponent<UILabel>();
		tooltip = DetailResult.Find("Panel_Rank/ToolTip").gameObject;

		leftUserNicknames = new List<string>();
	}

	public bool IsSawResultEffect
	{
		get
		{
			return isSawResultEffect;
		}

		set
		{
			isSawResultEffect = value;
		}
	}

	public void SetServerClose(bool _flag)
	{
		isServerClose = _flag;
	}

	public bool GetServerClose()
	{
		return isServerClose;
	}

	/// <summary>
	/// Sets the basic panel.
	/// </summary>
	/// <param name="character">Character.</param>
	/// <param name="playerCount">Player count.</param>
	public void SetBasicPanel(FieldCharacterStatus character, int playerCount)
	{
		// Hides the buttons and labels first so ShowRewardEffect can reveal them one by one later.
		InitBeforeResultEffect();
		SetInfoTitle();
		SetEndBtnPos();

		// defeat
		if (character == null)
		{
			SetResult(null, playerCount);
			SetMeijiTexture();
			return;
		}

		SetCharacterSkin(character.activeCharacterSkinType, character.activeLive2D);
		SetResult(character, playerCount);
	}

	/// <summary>
	/// Shows the basic result view.
	/// </summary>
	public void OnResultBasic()
	{
		// Fades the basic view in and the detail view out, then closes the tooltip and every row's
		// equipment detail. Re-entering the detail view therefore always starts with the details
		// hidden.
		CheckTween(BasicResult).PlayForward();
		CheckTween(DetailResult).PlayReverse();
		currentView = View.BASIC;
		OnDisableDitail();
		detail_button_label.text = LocalizationDB.Dynamic("장비조회");

		// Plays only the first time, because ShowRewardEffect sets IsSawResultEffect before its
		// first wait.
		if (!IsSawResultEffect)
		{
			StartCoroutine(ShowRewardEffect());
		}
	}

	private void OnDisableDitail()
	{
		flag = true;
		if(tooltip.activeSelf)
		{
			tooltip.SetActive(false);
		}
		for(int i=0; i<PlayStatusDetails.Length; i++)
		{
			PlayStatusDetails[i].DisableDetail();
		}
	}

	/// <summary>
	/// Clicks the back button.
	/// </summary>
	public void OnClickBackKey()
	{
		// In the detail view, a press while the equipment detail is open (flag false) closes it,
		// and a second press returns to the basic view. In the basic view it asks for confirmation
		// before handing off to Ingame_Result.inst.OnClickLeft.
		if(currentView == View.DETAIL)
		{
			if(!flag)
			{
				OnClickDetail();
			}
			else
			{
				OnResultBasic();
			}
		}
		else
		{
			PopUpControl.inst.TwoButtonAlert(LocalizationDB.Dynamic("종료"), LocalizationDB.Dynamic("로비로 이동하시겠습니까?"), delegate
			{
				Ingame_Result.inst.OnClickLeft();
			});
		}
	}

	/// <summary>
	/// Flips the label and flag, then toggles each row's detail object separately. Rows stay in
	/// step because OnDisableDitail leaves them all hidden beforehand. Hidden rows are toggled too.
	/// </summary>
	public void OnClickDetail()
	{
		flag = setDetailLabel(flag);
		if(tooltip.activeSelf)
		{
			tooltip.SetActive(false);
		}
		for(int i=0; i<PlayStatusDetails.Length; i++)
		{
			PlayStatusDetails[i].SetActiveDetail();
		}
	}

	/// <summary>
	/// Returns the new flag value. If before is true, the label becomes "결과조회" and false is
	/// returned; if before is false, the label goes back to "장비조회" and true is returned.
	/// </summary>
	private bool setDetailLabel(bool before)
	{
		if(!before)
		{
			detail_button_label.text = LocalizationDB.Dynamic("장비조회");
			return true;
		}
		else
		{
			detail_button_label.text = LocalizationDB.Dynamic("결과조회");
			return false;
		}
	}

	/// <summary>
	/// Clicks the detail button.
	/// </summary>
	public void OnResultDetail()
	{
		// Leaves flag and the row details alone; OnResultBasic has already reset them.
		CheckTween(DetailResult).PlayForward();
		CheckTween(BasicResult).PlayReverse();
		currentView = View.DETAIL;
	}

	/// <summary>
	/// Sets the meiji texture.
	/// </summary>
	private void SetMeijiTexture()
	{
		skinRenderer.SetMonsterSkin(9);
	}

	/// <summary>
	/// Gets the rank int and NickName and set label.
	/// </summary>
	public void SetResult(FieldCharacterStatus _Result, int count)
	{
		// Written on both paths, so the participant count shows even when no one survived.
		lbInfoValue[0].text = count.ToString();

		// ALL_LOSE. NOT OBSERVER.
		if (_Result == null)
		{
			lbNickName.text = LocalizationDB.Dynamic("살아남은 실험체가 없습니다.");
			lbRank.text = "END";
			// Clears the kill rows so values from an earlier call don't stay on screen.
			lbInfoTitle[1].text = string.Empty;
			lbInfoValue[1].text = string.Empty;
			lbInfoTitle[2].text = string.Empty;
			lbInfoValue[2].text = string.Empty;

			SetMeijiTexture();
			return;
		}

		// CHARACTER_WIN
		lbNickName.text = _Result.userNickname;
		lbRank.text = LocalizationDB.StringFormat("{0}위",_Result.rank);
		lbInfoValue[1].text = _Result.characterKillCount.ToString();
		lbInfoValue[2].text = _Result.monsterKillCount.ToString();
	}	

	/// <summary>
	/// Reuses an existing TweenAlpha or adds one, and resets from, to and duration on every call.
	/// PlayForward then fades from 0 to 1 over 0.2s, and PlayReverse fades from 1 to 0.
	/// </summary>
	public TweenAlpha CheckTween(Transform _Target)
	{
		TweenAlpha _Tween;

		if(_Target.GetComponent<TweenAlpha>() != null) // 트윈이 잇을 경우.
		{
			_Tween = _Target.GetComponent<TweenAlpha>();
		}
		else
		{
			_Tween = _Target.gameObject.AddComponent<TweenAlpha>();
		}

		_Tween.from = 0;
		_Tween.to = 1;
		_Tween.duration = 0.2f;

		return _Tween;
	}

	private void InitDetailUI()
	{
		PlayStatusDetails = new PlayStatusDetail[10];
		
		for (int i=1; i<=10; i++)
		{
			// {0:00} pads to two digits, so i=3 finds "Panel_Rank/Grid/Result_03" and stores it at
			// index 2.
			PlayStatusDetails[i-1] = new PlayStatusDetail(DetailResult.Find(string.Format("Panel_Rank/Grid/Result_{0:00}", i)));
		}
	}

	public void UpdatePlayerStatus(List<FieldCharacterStatus> _FieldCharacterStatus)
	{
		// Sorting by ascending rank makes the list position both the row index and the playerList
		// key.
		_FieldCharacterStatus =
			_FieldCharacterStatus.OrderBy(x => x.rank).ToList();

		playerList = new Dictionary<int, PlayerInfo>();

		// Always walks all ten rows. With 7 players, rows 7 to 9 are hidden and playerList gets
		// keys 0 to 6.
		for (int i = 0; i < 10; i++)
		{
			PlayStatusDetail item;

			try
			{
				item = PlayStatusDetails[i];
			}
			catch (System.Exception e)
			{
				ArchLogger.Exception(e);
				continue;
			}

			if (i >= _FieldCharacterStatus.Count)
			{
				item.GetParent().gameObject.SetActive(false);
				continue;
			}

			var data = _FieldCharacterStatus[i];
			if (data == null)
			{
				item.GetParent().gameObject.SetActive(false);
				continue;
			}

			item.GetParent().gameObject.SetActive(true);
			item.SetupInfo(data, i);

			// Must come after SetupInfo, which restores the original nickname color; otherwise the
			// grey would be overwritten.
			if (leftUserNicknames.Contains(item.nickname))
			{
				item.OnUserLeft();
			}

			playerList[i] = new PlayerInfo(_FieldCharacterStatus[i].activeCharacterSkinType, _FieldCharacterStatus[i].userNickname);
		}
	}

	/// <summary>
	/// Duplicates are ignored. This only records the name; the row turns grey on the next
	/// UpdatePlayerStatus call.
	/// </summary>
	public void UserLeft(string nickname)
	{
		if(!leftUserNicknames.Contains(nickname))
		{
			leftUserNicknames.Add(nickname);
		}
	}

	/// <summary>
	/// Inits the before result effect.
	/// </summary>
	private void InitBeforeResultEffect()
	{
		objDetailBtn.SetActive(false);
		objChatBtn.SetActive(false);
		transEndBtn.gameObject.SetActive(false);
		lbRank.gameObject.SetActive(false);
		lbInfoTitle[0].gameObject.SetActive(false);
		lbInfoTitle[1].gameObject.SetActive(false);
		lbInfoTitle[2].gameObject.SetActive(false);
		lbInfoValue[0].gameObject.SetActive(false);
		lbInfoValue[1].gameObject.SetActive(false);
		lbInfoValue[2].gameObject.SetActive(false);
	}

	public IEnumerator ShowRewardEffect()
	{
		IsSawResultEffect = true;

		// Fades in only when the panel is fully transparent, for example when this runs without
		// OnResultBasic having started the tween.
		if (BasicResult.GetComponent<UIPanel>().alpha == 0f)
		{
			CheckTween(BasicResult).PlayForward();
		}

		// Timeline: wait 0.4s, rank; wait 0.4s, row 0; wait 0.28s, row 1; wait 0.28s, row 2; wait
		// 0.4s, then the buttons appear. That is about 1.76s in total.
		yield return new WaitForSeconds(activeDelayTime);

		EffectControl.Text_Effect(lbRank, 0.4f);

		yield return new WaitForSeconds(activeDelayTime);

		EffectControl.Text_Effect(lbInfoTitle[0], activeDelayTime);
		EffectControl.Text_Effect(lbInfoValue[0], activeDelayTime);

		yield return new WaitForSeconds(activeDelayTime * 0.7f);

		EffectControl.Text_Effect(lbInfoTitle[1], activeDelayTime);
		EffectControl.Text_Effect(lbInfoValue[1], activeDelayTime);

		yield return new WaitForSeconds(activeDelayTime * 0.7f);

		EffectControl.Text_Effect(lbInfoTitle[2], activeDelayTime);
		EffectControl.Text_Effect(lbInfoValue[2], activeDelayTime);

		yield return new WaitForSeconds(activeDelayTime);

		objDetailBtn.SetActive(true);
		objChatBtn.SetActive(true);
		transEndBtn.gameObject.SetActive(true);
	}


	/// <summary>
	/// 끝나는 버튼 위치 설정
	/// </summary>
	private void SetEndBtnPos()
	{
		transEndBtn.localPosition = GlobalConfig.posV2_Result_EndBtn_Versus;
	}
	
	/// <summary>
	/// 캐릭터 스킨의 텍스쳐를 세팅합니다.
	/// </summary>
	/// <param name="skinType"></param>
	/// <param name="isLive2D"></param>
	private void SetCharacterSkin(int skinType, bool isLive2D)
	{
		skinRenderer.SetSkin(skinType, isLive2D);

		skinRenderer.PlayMotion("victory", 0.03f);
		SoundManager.Instance.GetVoice().PlaySoundVoice_Character_InGame(skinType, SoundTotalSituation.WIN, false);
	}

	private void SetInfoTitle()
	{
		lbInfoTitle[0].text = LocalizationDB.Dynamic("참가자 수");
		lbInfoTitle[1].text = LocalizationDB.Dynamic("플레이어 킬");
		lbInfoTitle[2].text = LocalizationDB.Dynamic("몬스터 킬");
	}

	/// <summary>
	/// Ignores clicks after the first one, so only one leave-and-destroy sequence runs.
	/// </summary>
	public void OnClickEndLastShow()
	{
		if (isClickedGoToLobby)
		{
			return;
		}

		isClickedGoToLobby = true;
		StartCoroutine(LeftRoomAndGoToLobby());
	}

	private IEnumerator LeftRoomAndGoToLobby()
	{
		// After a 0.5s pause, it leaves the room through the socket if one exists, or loads the
		// title scene if not. In both cases it then destroys Ingame if present.
		yield return new WaitForSeconds(0.5f);

		if(Ingame_Socket.Instance != null)
		{
			Ingame_Socket.Instance.LeftRoom(false);
		}
		else
		{
			GlobalData.LoadTitleScene();
		}

		if (Ingame.inst != null)
		{
			Ingame.inst.Destroy();
		}
	}

	public void OnClickChatBtn()
	{
		ArchLogger.Debug("[OnClickChatBtn] ");
		IngamePanelManager.inst.openPopupPanel(ChattingManager.inst);
	}	

	public void OnClickRoulette()
	{
		// Needs UpdatePlayerStatus to have filled playerList first.
		if(playerList == null || playerList.Count <= 0)
		{
			return;
		}

		PopUpControl.inst.InputPopup(UIInput.KeyboardType.NumberPad, string.Empty, "Select a Number. (1 ~  Number of players)", "확인", false, delegate
			{
				int selectNum = 0;
				try
				{
					// The input is 1-based, so "3" becomes 2. Text that can't be converted throws
					// and is turned into -1 below.
					selectNum = System.Convert.ToInt32(PopUpControl.inst.GetInputValue()) - 1;
				}
				catch(System.Exception e)
				{
					ArchLogger.Error(e.ToString());
					selectNum = -1;
				}

				// Anything outside 0 to Count-1 shows an error whose callback reopens this popup.
				if(selectNum < 0 || selectNum > playerList.Count-1)
				{
					PopUpControl.inst.Error("ERROR", "Please, Retry.", OnClickRoulette);
					return;
				}

				// The typed number is mapped through a fresh random permutation, so the player
				// shown is random whatever number is chosen.
				PlayerInfo playerInfo = playerList[ShuffleResult(selectNum)];
				Roulette_Effect.inst.Show(playerInfo.nick, playerInfo.skinType);
			});
	}

	/// <summary>
	/// Fisher–Yates shuffle: each position i swaps with a random index in [i, Count), because
	/// Random.Range with int arguments excludes the maximum. For 3 players this yields some
	/// permutation of 0, 1, 2 and returns the entry at select_num.
	/// </summary>
	private int ShuffleResult(int select_num)
	{
		List<int> randomResult = new List<int>();

		for(int i=0; i<playerList.Count; i++)
		{
			randomResult.Add(i);
		}

		for(int i=0; i<randomResult.Count; i++)
		{
			int ran = UnityEngine.Random.Range(i, randomResult.Count);
			int temp = randomResult[ran];
			randomResult[ran] = randomResult[i];
			randomResult[i] = temp;
		}

		return randomResult[select_num];
	}

	/// <summary>
	/// One rank row in the detail view. As a struct, every copy shares the same referenced UI
	/// objects, so calls through a copy change the shown row. Plain fields such as nickname and
	/// index change only on that copy.
	/// </summary>
	private struct PlayStatusDetail
	{
		public string nickname;

		private Transform Parent;
		private UISprite RankIcon;
		private UISprite SeasonRewardIcon;
		private UILabel RankLabel;
		private UITexture CharProfile;
		private UILabel NickName;
		private Color nickNameColor;
		private UILabel Description;
		private UILabel Level;
		private UILabel TopFaimilarityType;
		private UILabel TopFaimilarity;
		private UILabel UserKill;
		private UILabel UserDamage;
		private UILabel MonsterKill;
		private UILabel MonsterDamage;
		private GameObject ingIcon;

		private UILabel atk;
		private UILabel dfn;
		private GameObject detailObj;

		private ResultDetailItem[] equipments;
		private int index;


		public PlayStatusDetail(Transform _Target)
		{
			nickname = string.Empty;

			Parent = _Target;
			RankIcon = Parent.Find("RankIcon").GetComponent<UISprite>();
			SeasonRewardIcon = Parent.Find("Spr_SeasonReward").GetComponent<UISprite>();
			RankLabel = Parent.Find("Label_RankText").GetComponent<UILabel>();
			CharProfile = Parent.Find("Pic").GetComponent<UITexture>();
			NickName = Parent.Find("Label_NickName").GetComponent<UILabel>();
			// Keeps the prefab's nickname color so SetupInfo can undo the grey set by OnUserLeft.
			nickNameColor = NickName.color;
			Description = Parent.Find("Label_Description").GetComponent<UILabel>();
			Level = Parent.Find("Label_Level/Label_Value").GetComponent<UILabel>();
			TopFaimilarityType = Parent.Find("Label_Skill").GetComponent<UILabel>();
			TopFaimilarity = Parent.Find("Label_Skill/Label_Value").GetComponent<UILabel>();
			UserKill = Parent.Find("Label_UserKill/Label_KillCount").GetComponent<UILabel>();
			UserDamage = Parent.Find("Label_UserKill/Label_Damage").GetComponent<UILabel>();
			MonsterKill = Parent.Find("Label_MobKill/Label_KillCount").GetComponent<UILabel>();
			MonsterDamage = Parent.Find("Label_MobKill/Label_Damage").GetComponent<UILabel>();
			ingIcon = Parent.Find("GameJungIcon").gameObject;

			detailObj = Parent.Find("Detail").gameObject;
			atk = GameUtil.Bind<UILabel>(detailObj.transform, "Stat/Atk/Label");
			dfn = GameUtil.Bind<UILabel>(detailObj.transform, "Stat/Dfn/Label");
			// Six equipment slots, "Item (0)" to "Item (5)", each cleared with Init when it is
			// bound.
			equipments = new ResultDetailItem[6];
			for (int i = 0; i < 6; i++)
			{
				equipments[i] = GameUtil.Bind<ResultDetailItem>(detailObj.transform, string.Format("EquipList/Item ({0})", i));
				equipments[i].Init();
			}
			index = 0;
		}

		public void OnUserLeft()
		{
			NickName.color = Color.gray;
		}

		/// <summary>
		/// The index parameter shadows the field; this.index is updated only when the player has
		/// equipment.
		/// </summary>
		public void SetupInfo(FieldCharacterStatus _Data, int index)
		{
			CharProfile.mainTexture = GameDB.character.GetProfileSprite(_Data.activeCharacterSkinType);

			SetupRank(_Data.showRank);
			SetSeasonReward(_Data.leagueBorder);
			nickname = _Data.userNickname;

			NickName.text = _Data.userNickname;
			NickName.color = nickNameColor;

			Level.text = ((int)_Data.fieldCharacterLevel).ToString();

			TopFaimilarityType.text = _Data.bestFamiliarityWeaponType.GetName();
			TopFaimilarity.text = GameDB.battle.GetMasteryRankDataByWeaponType(_Data.bestFamiliarityWeaponType, _Data.bestFamiliarity).grade.GetName();

			UserKill.text = _Data.characterKillCount.ToString();
			UserDamage.text = LocalizationDB.StringFormat("( Damage : {0} )", (int)_Data.totalDamageToCharacter);

			MonsterKill.text = _Data.monsterKillCount.ToString();
			MonsterDamage.text = LocalizationDB.StringFormat("( Damage : {0} )", (int)_Data.totalDamageToMonster);

			SetupDeadReason(_Data);

			atk.text = _Data.offence.ToString();
			dfn.text = _Data.defence.ToString();
			// Clears every slot before filling, so a reused row doesn't keep items from the
			// previous player.
			for (int i = 0; i < equipments.Length; i++)
				equipments[i].Init();
			if (_Data.equipments != null && _Data.equipments.equips != null && _Data.equipments.equips.Count > 0)
			{
				foreach (int key in _Data.equipments.equips.Keys)
				{
					// The dictionary key is the item type. Weapons show offenceAdd and every other
					// type shows defenceAdd, and GetEquipSlotNumber picks which of the six slots
					// is used.
					ItemType itemType = (ItemType)key;
					float statValue = 0;
					if (itemType == ItemType.WEAPON)
					{
						statValue = _Data.equipments.equips[key].offenceAdd;
					}
					else
					{
						statValue = _Data.equipments.equips[key].defenceAdd;
					}
					equipments[itemType.GetEquipSlotNumber()].Set(_Data.equipments.equips[key].ItemData, statValue, index);
				}
				this.index = index;
			}
		}

		/// <summary>
		/// Flips the detail object's active state on each call.
		/// </summary>
		public void SetActiveDetail()
		{
			if(detailObj.activeSelf)
			{
				detailObj.SetActive(false);
			}
			else
			{
				detailObj.SetActive(true);
			}
		}

		public void DisableDetail()
		{
			if(detailObj.activeSelf)
			{
				detailObj.SetActive(false);
			}
		}

		public Transform GetParent()
		{
			return Parent;
		}

		private void SetSeasonReward(int leagueBorder)
		{
			// Zero hides the icon. Any other value builds the sprite name, so 2 becomes
			// "Ingame_Result_Icon_Season_2".
			if(leagueBorder == 0)
			{
				SeasonRewardIcon.gameObject.SetActive(false);
				return;
			}

			SeasonRewardIcon.gameObject.SetActive(true);
			SeasonRewardIcon.spriteName = string.Format("Ingame_Result_Icon_Season_{0}", leagueBorder);
		}

		private void SetupRank(int _Rank)
		{
			// Rows are reused and the default case hides this icon, so it is turned back on before
			// the switch.
			if(!RankIcon.gameObject.activeSelf)
			{
				RankIcon.gameObject.SetActive(true);
			}

			// Ranks 1 to 3 get their own sprite with no text. Ranks 4 to 10 share one sprite and
			// show the number. Any other value, such as 0 or 11, hides the icon and shows ingIcon.
			switch (_Rank)
			{
				case 1:
					RankLabel.text = string.Empty;
					RankIcon.spriteName = "Ingame_Result_Icon_1st";
					RankIcon.transform.localPosition = GlobalConfig.posV3_Result_Rank_Custom;
					ingIcon.SetActive(false);
					
					break;
				case 2:
					RankLabel.text = string.Empty;
					RankIcon.spriteName = "Ingame_Result_Icon_2nd";
					RankIcon.transform.localPosition = GlobalConfig.posV3_Result_Rank_Custom;
					ingIcon.SetActive(false);
					
					break;
				case 3:
					RankLabel.text = string.Empty;
					RankIcon.spriteName = "Ingame_Result_Icon_3nd";
					RankIcon.transform.localPosition = GlobalConfig.posV3_Result_Rank_Custom;
					ingIcon.SetActive(false);
					
					break;
				case 4:
				case 5:
				case 6:
				case 7:
				case 8:
				case 9:
				case 10:
					RankLabel.text = string.Format("{0}", _Rank);
					RankIcon.spriteName = "Ingame_Result_Icon_4nd";
					RankIcon.transform.localPosition = GlobalConfig.posV3_Result_Rank_Custom;
					ingIcon.SetActive(false);
					break;

				default:
					RankLabel.text = string.Empty;
					RankIcon.gameObject.SetActive(false);
					ingIcon.SetActive(true);
					break;
			}

			RankIcon.MakePixelPerfect();
		}

		private void SetupDeadReason(FieldCharacterStatus _Data)
		{
			// Rank 1 counts as the winner whatever deadReasonResult holds. Otherwise a null reason
			// means the player is still in the game.
			if (_Data.rank == 1)
			{
				Description.text = LocalizationDB.Dynamic("우승");
			}
			else if (_Data.deadReasonResult == null)
			{
				Description.text = LocalizationDB.Dynamic("게임중");
			}
			else
			{
				Description.text = _Data.deadReasonResult.GetDeadReasonString(DeadReasonResult.MsgType.GameOverMessage, _Data.userNickname);
			}
		}
	}

	private enum View
	{
		BASIC = 0,
		DETAIL = 1,
	}

	/// <summary>
	/// Fixed skin-and-nickname pair stored in playerList for the roulette.
	/// </summary>
	private class PlayerInfo
	{
		public readonly int skinType;
		public readonly string nick;

		public PlayerInfo(int skinType, string nick)
		{
			this.skinType = skinType;
			this.nick = nick;
		}
	}
}
