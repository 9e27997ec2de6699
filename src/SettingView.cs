/*
 * Drives the lobby settings popup: language, voice and resolution combo boxes, toggle buttons,
 * volume sliders, tab switching, help and community links, account transfer between devices, and a
 * key-binding editor. Toggles either flip a locally stored option through GlobalData or send a
 * user-modify request and update the button once the server answers. Language and voice changes
 * are saved on the server first, then applied locally, and finally reload the title scene. The key
 * editor loads bindings from the input manager into a dictionary and two parallel lists. It writes
 * edits back as text in PlayerPrefs and reloads the input manager from there.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using BlackSurvival.Model;
using Valvador.Http;

/// <summary>
/// Awake builds the combo boxes and buttons once. OnEnable syncs their state each time the popup
/// opens, and OnClose undoes the event subscription made in OnEnable.
/// </summary>
public class SettingView : BigPopUpView
{
	static readonly Color32 onColor = new Color32(0x00, 0x8E, 0xD7, 0xFF);
	static readonly Color32 offColor = new Color32(0x53, 0x54, 0x53, 0xFF);
	static readonly Color32 googleTextColor = new Color32(0x75, 0x75, 0x75, 0xFF);

	public ArchComboBox languageBox;
	public ArchComboBox voiceBox;
	public ArchComboBox resolutionBox;

	/// <summary>
	/// Looked up by buttonType in GetSettingButton, so each UserSettingType should appear at most
	/// once for lookups to be predictable.
	/// </summary>
	public List<LobbySettingButton> buttons;

	public GameObject newFAQIcon;
	public GameObject tooltipOverlay;

	public GameObject basicTab; //!! reference 값은 유니티 OnClick 이벤트를 통해서 참조가능.
	public GameObject gameTab; //!! reference 값은 유니티 OnClick 이벤트를 통해서 참조가능.
	public GameObject gameTabButton;

	public GameObject steamTab;
	public GameObject steamTabButton;


	public UISprite spriteBasicButton;
	public UISprite spritesteamButton;
	public UISlider bgmVolume;
	public UISlider fxVolume;
	public UISprite spriteSteamButton;
	public UISprite spriteGameButton;

	//temp
	public UILabel sendDeviceDesc;
	public GameObject buttonSendDevice;
	public GameObject buttonGetDevice;

	const string GOOGLE_BUTTON = "btn_google_button";
	const string DEFAULT_BUTTON = "Popup_Button";

	/// <summary>
	/// Shared by all three combo boxes in Awake.
	/// </summary>
	Vector2 comboSize = new Vector2(339.4f, 70f);

	#region KeySetting
	ArchTweenButton resetButton;
	ArchTweenButton applyButton;
	ArchTweenButton cancelButton;
	Transform      table;
	UIScrollView   keySettingScrollView;


	/// <summary>
	/// Working copy of every action's key list, filled by SetKeys and edited in place by ChangeKey
	/// before it is written out in SaveSettingFile.
	/// </summary>
	Dictionary<ArchActionCode, List<string>> newKeys = new Dictionary<ArchActionCode, List<string>>(); // ArchActionCode, keyName


	/// <summary>
	/// Holds only the key rows, not the category headers, so index i here lines up with index i in
	/// newKeyInfo and oriKeyInfo.
	/// </summary>
	List<LobbyKeySettingItem> keySettingItem = new List<LobbyKeySettingItem>();

	/// <summary>
	/// newKeyInfo is edited as keys are reassigned, while oriKeyInfo keeps the key each row had
	/// when loaded; SaveSettingFile pairs them by index to know which code to replace.
	/// </summary>
	List<KeyInfo> newKeyInfo = new List<KeyInfo>();
	List<KeyInfo> oriKeyInfo = new List<KeyInfo>();

	List<CatagoryInfo> catagoryInfo = new List<CatagoryInfo>();

	const string      keySetting         = "keySetting";
	/// <summary>
	/// Total rows in the table: 5 category headers plus 26 key rows. This must stay in step with
	/// the header indices in CreateCatagoryInfo and the AddKey calls in SetItemInfo.
	/// </summary>
	const int         itemCount          = 31;
	/// <summary>
	/// Key codes whose numeric KeyCode value is at or above this are treated as joystick codes and
	/// never shown or edited here.
	/// </summary>
	const int         joystickStartIndex = 330;
	/// <summary>
	/// Names of every UnityEngine.KeyCode member, used by AddKey to skip stored codes that are not
	/// KeyCode names before parsing them.
	/// </summary>
	List<string>      cachedCode         = new List<string>(Enum.GetNames(typeof(KeyCode)));

	/// <summary>
	/// One editable binding row: the action, its category label and the single key name currently
	/// shown for it.
	/// </summary>
	class KeyInfo
	{
		public KeyInfo(ArchActionCode archActionCode, string catagory, string key)
		{
			ArchActionCode = archActionCode;
			Catagory       = catagory;
			Key            = key;
		}

		public ArchActionCode ArchActionCode{ get; set; }
		public string         Catagory{ get; set; }

		public string Key{ get; set; }
	}

	/// <summary>
	/// A header row placed at table position Index, with its name localized when it is built.
	/// </summary>
	class CatagoryInfo
	{
		public CatagoryInfo(int index, string name)
		{
			Index = index;
			Name  = LocalizationDB.Dynamic(name);
		}

		public int    Index{ get; set; }
		public string Name{ get; set; }
	}

	/// <summary>
	/// CreateCatagoryInfo must run before CreateItem, because CreateItem decides which rows become
	/// headers from catagoryInfo.
	/// </summary>
	void InitKeySetting()
	{
		resetButton         = transform.Bind<ArchTweenButton>("Steam/KeySetting/ResetButton");
		applyButton         = transform.Bind<ArchTweenButton>("Steam/KeySetting/ApplyButton");
		cancelButton        = transform.Bind<ArchTweenButton>("Steam/KeySetting/CancelButton");
		table               = transform.Bind<Transform>("Steam/KeySetting/ScrollView/Table");
		keySettingScrollView = transform.Bind<UIScrollView>("Steam/KeySetting/ScrollView");

		CreateCatagoryInfo();
		CreateItem();
		SetButton();
	}

	/// <summary>
	/// Clears each row's highlight frame and then reloads. SetKeys has to come first so the input
	/// manager holds the latest saved file before SetItemInfo reads keys from it.
	/// </summary>
	void SetKeySetting()
	{
		foreach (var item in keySettingItem)
		{
			item.SetFrame(false);
		}
		SetKeys();
		SetItemInfo();
	}

	/// <summary>
	/// Header positions 0, 10, 14, 23 and 27 leave 9, 3, 8, 3 and 3 key rows after them, which
	/// matches the AddKey groups in SetItemInfo.
	/// </summary>
	private void CreateCatagoryInfo()
	{
		if (catagoryInfo == null)
		{
			catagoryInfo = new List<CatagoryInfo>();
		}

		catagoryInfo.Clear();
		catagoryInfo.Add(
			new CatagoryInfo(
				0,
				"기본"
				)
			);

		catagoryInfo.Add(
			new CatagoryInfo(
				10,
				"조우"
				)
			);

		catagoryInfo.Add(
			new CatagoryInfo(
				14,
				"아이템"
				)
			);

		catagoryInfo.Add(
			new CatagoryInfo(
				23,
				"휴식"
				)
			);

		catagoryInfo.Add(
			new CatagoryInfo(
				27,
				"태세"
				)
			);
	}

	/// <summary>
	/// Walks positions 0 to 30, creating a header prefab where a category index matches and a key
	/// row prefab otherwise. Only key rows are kept in keySettingItem.
	/// </summary>
	void CreateItem()
	{
		if (keySettingItem == null)
		{
			keySettingItem = new List<LobbyKeySettingItem>();
		}

		keySettingItem.Clear();
		for (int i = 0; i < itemCount; i++)
		{
			GameObject obj = null;

			if (catagoryInfo.Exists(x => x.Index == i))
			{
				obj = Instantiate(Resources.Load<GameObject>("PoolPrefab/LobbyPrefab/KeySettingCatagoryItem"));
				// SetParent keeps the world transform by default, so scale and local position are
				// reset afterwards to lay the row out under the table.
				obj.transform.SetParent(table);
				obj.transform.localScale    = Vector3.one;
				obj.transform.localPosition = Vector3.zero;
				KeySettingCatagoryItem.Create(obj.transform, catagoryInfo.Find(x => x.Index == i).Name);
			}
			else
			{
				obj = Instantiate(Resources.Load<GameObject>("PoolPrefab/LobbyPrefab/KeySettingItem"));
				obj.transform.SetParent(table);
				obj.transform.localScale    = Vector3.one;
				obj.transform.localPosition = Vector3.zero;
				LobbyKeySettingItem item = LobbyKeySettingItem.Create(obj.transform);

				keySettingItem.Add(item);
			}
		}
	}

	/// <summary>
	/// Handlers are cleared before adding, so calling this again does not stack duplicate click
	/// handlers.
	/// </summary>
	void SetButton()
	{
		resetButton.onClick.Clear();
		resetButton.onClick.Add(new EventDelegate(() => { Reset(); }));

		applyButton.onClick.Clear();
		applyButton.onClick.Add(new EventDelegate(() => { Apply(); }));

		cancelButton.onClick.Clear();
		cancelButton.onClick.Add(new EventDelegate(() => { Lobby_Panel<BigPopupControl>.inst.OnClickClose(); }));
	}

	/// <summary>
	/// Reloads the input manager from the "keySetting" pref and rebuilds newKeys with one entry for
	/// every action except NONE that has an input. If the manager is missing, newKeys is left as it
	/// was.
	/// </summary>
	void SetKeys()
	{
		if (SingletonMonoBehaviour<ArchInputManager>.Instance == null || newKeys == null)
		{
			return;
		}

		SingletonMonoBehaviour<ArchInputManager>.Instance.LoadSettingFile(keySetting);
		newKeys.Clear();

		// Dictionary 초기화
		ArchActionCode[] archActionCodeList = (ArchActionCode[]) Enum.GetValues(typeof(ArchActionCode));
		for (int i = 0; i < archActionCodeList.Length; i++)
		{
			if (archActionCodeList[i] == ArchActionCode.NONE)
			{
				continue;
			}

			if (SingletonMonoBehaviour<ArchInputManager>.Instance.GetInput(archActionCodeList[i]) != null)
			{
				newKeys.Add(archActionCodeList[i], SingletonMonoBehaviour<ArchInputManager>.Instance.GetInput(archActionCodeList[i]).GetKeyCodes());
			}
		}
	}

	/// <summary>
	/// Rebuilds both key lists in table order and labels each row. If any AddKey adds nothing, the
	/// counts differ from the 26 rows and the rows keep their old labels, because the method
	/// returns early.
	/// </summary>
	void SetItemInfo()
	{
		newKeyInfo.Clear();
		oriKeyInfo.Clear();

		AddKey("Basic", ArchActionCode.BASIC_SEARCH);
		AddKey("Basic", ArchActionCode.BASIC_OPEN_MINIMAP);
		AddKey("Basic", ArchActionCode.BASIC_OPEN_ALIVELIST);
		AddKey("Basic", ArchActionCode.BASIC_OPEN_CHARACTER);
		AddKey("Basic", ArchActionCode.BASIC_OPEN_MEMORY_BOX);
		AddKey("Basic", ArchActionCode.BASIC_OPEN_REST);
		AddKey("Basic", ArchActionCode.BASIC_OPEN_STANCE);
		AddKey("Basic", ArchActionCode.BASIC_USE_FIELD_SKILL);
		AddKey("Basic", ArchActionCode.BASIC_USE_POTENTIAL);

		AddKey("Battle", ArchActionCode.BATTLE_ATTACK);
		AddKey("Battle", ArchActionCode.BATTLE_COMBAT_ATTACK);
		AddKey("Battle", ArchActionCode.BATTLE_RUNAWAY);

		AddKey("Item", ArchActionCode.ITEM_POPUP_USE);
		AddKey("Item", ArchActionCode.ITEM_POPUP_MAKE);
		AddKey("Item", ArchActionCode.ITEM_POPUP_ABANDON);
		AddKey("Item", ArchActionCode.ITEM_MAKE_SELECT_1);
		AddKey("Item", ArchActionCode.ITEM_MAKE_SELECT_2);
		AddKey("Item", ArchActionCode.ITEM_MAKE_SELECT_3);
		AddKey("Item", ArchActionCode.ITEM_MAKE_SELECT_4);
		AddKey("Item", ArchActionCode.ITEM_MAKE_CONFIRM);

		AddKey("Rest", ArchActionCode.REST_SELECT_SLEEP);
		AddKey("Rest", ArchActionCode.REST_SELECT_RECOVERY);
		AddKey("Rest", ArchActionCode.REST_SELECT_FIRST_AID);

		AddKey("Stance", ArchActionCode.STANCE_SELECT_ATTACK);
		AddKey("Stance", ArchActionCode.STANCE_SELECT_NOMAL);
		AddKey("Stance", ArchActionCode.STANCE_SELECT_HIDE);

		if (keySettingItem.Count != newKeyInfo.Count)
			return;

		for (int i = 0; i < newKeyInfo.Count; i++)
		{
			// Row names come from localization entries numbered by row index, so reordering AddKey
			// calls also requires reordering those entries.
			keySettingItem[i].SetName(LocalizationDB.Dynamic("Lobby_UI/KeySetting/" + i));
			keySettingItem[i].SetKey(newKeyInfo[i].Key);
			keySettingItem[i].SetCatagory(newKeyInfo[i].Catagory);
		}
	}

	/// <summary>
	/// Shows one key per action: the first stored code that is a KeyCode name below the joystick
	/// range. For example, a list of a joystick button followed by "F" yields "F". A list holding
	/// only joystick codes adds no row at all.
	/// </summary>
	void AddKey(string catagory, ArchActionCode archActionCode)
	{
		List<string> keyCodeList = SingletonMonoBehaviour<ArchInputManager>.Instance.GetInput(archActionCode).GetKeyCodes();
		if (keyCodeList == null)
		{
			ArchLogger.Error("[SettingView.keySetting.AddKey] keyName is null");
			return;
		}

		// 조이스틱은 저장하지 않는다., 조이스틱 기본값은 넣어준다.
		for (int i = 0; i < keyCodeList.Count; i++)
		{
			if (cachedCode.Contains(keyCodeList[i]))
			{
				var keyCode = (int) System.Enum.Parse(typeof(KeyCode), keyCodeList[i]);
				if (keyCode < joystickStartIndex)
				{
					oriKeyInfo.Add(new KeyInfo(archActionCode, catagory, keyCodeList[i]));
					newKeyInfo.Add(new KeyInfo(archActionCode, catagory, keyCodeList[i]));
					// Only the first usable key is taken; any further keyboard codes for the
					// action remain in newKeys unchanged.
					break;
				}
			}
		}
	}

	/// <summary>
	/// Copies the default binding text from the streaming assets file into the "keySetting" pref
	/// and reloads it. This takes effect at once without going through Apply or its confirmation.
	/// </summary>
	void Reset()
	{
		string path = Application.streamingAssetsPath + @"/BaseKeySetting.dat";
		String line;
		using (StreamReader sr = new StreamReader(path))
			line = sr.ReadToEnd();

		PlayerPrefs.SetString(keySetting, line);

		SetKeySetting();
		PopUpControl.inst.Alert(LocalizationDB.Dynamic("단축키가 변경되었습니다."));
	}

	/// <summary>
	/// Refuses to save while any row still shows the localized unassigned placeholder that
	/// CheckOverlap writes. Otherwise it asks for confirmation and saves through SaveSettingFile.
	/// </summary>
	private void Apply()
	{
		for (int i = 0; i < newKeyInfo.Count; i++)
		{
			if (newKeyInfo[i].Key == LocalizationDB.Dynamic("단축키 미지정"))
			{
				PopUpControl.inst.Error(LocalizationDB.Dynamic("경고"), LocalizationDB.Dynamic("미지정 상태인 단축키가 있습니다."));
				return;
			}
		}

		PopUpControl.inst.TwoButtonAlert(LocalizationDB.Dynamic("알림"), LocalizationDB.Dynamic("변경 내용을 저장하시겠습니까?"), SaveSettingFile);
	}

	/// <summary>
	/// Assumes newKeyInfo and oriKeyInfo have the same length and order, which SetItemInfo
	/// guarantees by adding to both together.
	/// </summary>
	public void SaveSettingFile()
	{
		for (int i = 0; i < newKeyInfo.Count; i++)
		{
			ArchActionCode actionCode = newKeyInfo[i].ArchActionCode;
			string oriKey = oriKeyInfo[i].Key;
			string newKey = newKeyInfo[i].Key;

			ChangeKey(actionCode, oriKey, newKey);
		}

		// 지도 열기와 닫기는 같은 키
		ChangeConnectKey(ArchActionCode.BASIC_OPEN_MINIMAP, ArchActionCode.MINI_MAP_CLOSE);
		ChangeConnectKey(ArchActionCode.BASIC_OPEN_ALIVELIST, ArchActionCode.ALIVELIST_CLOSE);
		ChangeConnectKey(ArchActionCode.BASIC_OPEN_CHARACTER, ArchActionCode.CHARACTER_CLOSE);
		ChangeConnectKey(ArchActionCode.BASIC_OPEN_MEMORY_BOX, ArchActionCode.REMEMBER_BOX_CLOSE);
		ChangeConnectKey(ArchActionCode.BASIC_OPEN_REST, ArchActionCode.REST_CLOSE);
		ChangeConnectKey(ArchActionCode.BASIC_OPEN_STANCE, ArchActionCode.STANCE_CLOSE);

		// The unequip action is tied to the item-use key in the same way.
		ChangeConnectKey(ArchActionCode.ITEM_POPUP_USE, ArchActionCode.CHARACTER_UNEQUIP);


		// Serializes every action as "ACTION=code1,code2," plus a newline. For example, an action
		// with keys [F, JoystickButton2] becomes "BASIC_SEARCH=F,JoystickButton2,". An empty or
		// null list still writes "ACTION=".
		var sb = new System.Text.StringBuilder();
		sb.Length = 0;
		foreach (var set in newKeys)
		{
			if (set.Key == ArchActionCode.NONE)
				continue;

			sb.Append(set.Key);
			sb.Append("=");				
			if(set.Value != null && set.Value.Count > 0 )
			{
				foreach (var keyCode in set.Value)
				{
					sb.Append(keyCode);
					sb.Append(",");
				}
			}
						
			sb.Append("\n");
		}

		// The text is stored first and then loaded by the input manager, so the new bindings are
		// live before the rows are rebuilt by SetKeySetting.
		PlayerPrefs.SetString(keySetting, sb.ToString());
		SingletonMonoBehaviour<ArchInputManager>.Instance.LoadSettingFile(keySetting);

		PopUpControl.inst.Alert(LocalizationDB.Dynamic("단축키가 변경되었습니다."));
		SetKeySetting();
	}

	/// <summary>
	/// Replaces every occurrence of oriKey in the action's list with newKey. Actions missing from
	/// newKeys are ignored.
	/// </summary>
	void ChangeKey(ArchActionCode actionCode, string oriKey, string newKey)
	{
		if (newKeys.ContainsKey(actionCode))
		{
			for (int j = 0; j < newKeys[actionCode].Count; j++)
			{
				if (newKeys[actionCode][j] == oriKey)
				{
					newKeys[actionCode][j] = newKey;
				}
			}
		}
	}

	/// <summary>
	/// Finds the row for standardCode and applies that row's old-to-new key change to AimCode's
	/// list.
	/// </summary>
	void ChangeConnectKey(ArchActionCode standardCode, ArchActionCode AimCode)
	{
		for (int i = 0; i < newKeyInfo.Count; i++)
		{
			if (newKeyInfo[i].ArchActionCode == standardCode)
			{
				ChangeKey(AimCode, oriKeyInfo[i].Key, newKeyInfo[i].Key);
			}
		}
	}

	/// <summary>
	/// Runs the callback only when no row is currently selected, so a second row cannot start
	/// capturing while another one is waiting for a key.
	/// </summary>
	public void OnClickItem(Action callback = null)
	{
		foreach (var item in keySettingItem)
		{
			if (item.isSelected())
			{
				return;
			}
		}

		if (callback != null)
		{
			callback();
		}
	}

	/// <summary>
	/// Clears any row in the same category as the selected row that already uses keyCode, setting
	/// it to the unassigned placeholder. For example, if two Item rows both end up on F, one is
	/// blanked. A Basic row using F keeps it, because duplicates across categories are allowed.
	/// </summary>
	void CheckOverlap(KeyCode keyCode, int selectedIndex, Action callback = null)
	{
		for (int i = 0; i < newKeyInfo.Count; i++)
		{
			if (newKeyInfo[i].Key == keyCode.ToString() && keySettingItem[i].GetCatagory() == keySettingItem[selectedIndex].GetCatagory())
			{
				newKeyInfo[i].Key = LocalizationDB.Dynamic("단축키 미지정");
				keySettingItem[i].SetKey(newKeyInfo[i].Key);
			}
		}

		if (callback != null)
		{
			callback();
		}
	}
	#endregion

	/// <summary>
	/// No data is requested before this popup opens; the callback is never invoked.
	/// </summary>
	public override void RequestData(Action<bool> responsedCallback)
	{
	}

	void Awake()
	{
		languageBox.Init();
		languageBox.SetSize(comboSize);
		languageBox.SetMaxRow(8);
		languageBox.SetFontSize(24);

		// Only languages reporting IsSupportedLanguage are offered; each item's action captures
		// its own loop value.
		foreach(SupportLanguage type in Enum.GetValues(typeof(SupportLanguage)))
		{
			if(false == type.IsSupportedLanguage())
			{
				continue;
			}

			ArchLogger.DebugHighlight("[SettingView.Awake] add tool = "+type);
			languageBox.tool.AddItem(type.FromDesc(), () => ChangeLangeage(type));
		}

		languageBox.tool.UpdateSelection(LocalizationDB.language.FromDesc());

		voiceBox.Init();
		voiceBox.SetSize(comboSize);
		voiceBox.SetFontSize(24);

		// The voice list is fixed to these three languages regardless of the text-language list.
		voiceBox.tool.AddItem(SupportLanguage.Japanese.FromDesc(), () => ChangeVoice(SupportLanguage.Japanese));
		voiceBox.tool.AddItem(SupportLanguage.English.FromDesc(), () => ChangeVoice(SupportLanguage.English));
		voiceBox.tool.AddItem(SupportLanguage.Korean.FromDesc(), () => ChangeVoice(SupportLanguage.Korean));

		voiceBox.tool.UpdateSelection(LocalizationDB.voiceLanguage.FromDesc());

		resolutionBox.Init();
		resolutionBox.SetSize(comboSize);
		resolutionBox.SetFontSize(24);

		// Resolution choices start with the current screen, marked selected. AddResolution drops
		// presets equal to one already listed, so running at 1920x1080 fullscreen gives four
		// entries instead of five.
		resolutions = new List<ArchResolutionModel>();

		// Screens shorter than 720 pixels are switched to 1280x720 windowed before the current
		// size is read.
		if (Screen.height < 720)
		{
			Screen.SetResolution(1280, 720, false);
		}

		AddResolution(new ArchResolutionModel()
		{
			isFullScreen = Screen.fullScreen,
			width        = Screen.width,
			height       = Screen.height,
			isSelected   = true
		});

		AddResolution(new ArchResolutionModel()
		{
			isFullScreen = true,
			width        = 1920,
			height       = 1080
		});

		AddResolution(new ArchResolutionModel()
		{
			isFullScreen = true,
			width        = 1280,
			height       = 720
		});

		AddResolution(new ArchResolutionModel()
		{
			isFullScreen = false,
			width        = 1920,
			height       = 1080
		});

		AddResolution(new ArchResolutionModel()
		{
			isFullScreen = false,
			width        = 1280,
			height       = 720
		});

		// Both popup buttons reload the title scene, so a resolution change always restarts into
		// the title.
		Action<ArchResolutionModel> changedCallback = (model) =>
		{
			model.isSelected = true;
			resolutionBox.UpdateSelection(model.GetDesc());

			PopUpControl.inst.CustomSimplePopup(ButtonCountType.ONE, PopupTitleType.NOTITLE, LocalizationDB.Dynamic("알림"), LocalizationDB.StringFormat("{0}로 변경되었습니다.\\n게임을 재시작 합니다.", model.GetDesc()),
				"확인", "취소", GlobalData.LoadTitleScene, GlobalData.LoadTitleScene);
		};

		foreach (var item in resolutions)
		{
			resolutionBox.AddItem(item.GetDesc(), () => item.SetResolution(changedCallback));
		}

		// Highlights the first entry matching the live screen size and mode.
		foreach (var item in resolutions)
		{
			if (item.IsSame(Screen.width, Screen.height, Screen.fullScreen))
			{
				resolutionBox.UpdateSelection(item.GetDesc());
				break;
			}
		}

		GetSettingButton(UserSettingType.Local_Social).Init(LocalizationDB.Dynamic("켜짐"), LocalizationDB.Dynamic("꺼짐"), onColor, offColor);
		GetSettingButton(UserSettingType.Push).Init(LocalizationDB.Dynamic("켜짐"), LocalizationDB.Dynamic("꺼짐"), onColor, offColor);
		GetSettingButton(UserSettingType.Local_Overlay).Init(LocalizationDB.Dynamic("켜짐"), LocalizationDB.Dynamic("꺼짐"), onColor, offColor);
		// The cache button uses the same label and colour for both states, so it acts as a
		// one-shot action rather than an on/off toggle.
		GetSettingButton(UserSettingType.Local_Cache).Init(LocalizationDB.Dynamic("실행"), LocalizationDB.Dynamic("실행"), onColor, onColor);
		GetSettingButton(UserSettingType.Live2D).Init(LocalizationDB.Dynamic("켜짐"), LocalizationDB.Dynamic("꺼짐"), onColor, offColor);
		GetSettingButton(UserSettingType.MatchingVibration).Init(LocalizationDB.Dynamic("켜짐"), LocalizationDB.Dynamic("꺼짐"), onColor, offColor);
		// Local_Social is initialized twice: first as a toggle, then with the login auth provider.
		GetSettingButton(UserSettingType.Local_Social).Init_Social(GameInitializeEntry_Login.GetAuthProvider());
		GetSettingButton(UserSettingType.SkillEffect).Init(LocalizationDB.Dynamic("켜짐"), LocalizationDB.Dynamic("꺼짐"), onColor, offColor);

		// Overlay, cache, resolution and the extra tab button are hidden even though they are
		// built above.
		GetSettingButton(UserSettingType.Push).gameObject.SetActive(true);
		GetSettingButton(UserSettingType.Local_Overlay).gameObject.SetActive(false);
		GetSettingButton(UserSettingType.Local_Cache).gameObject.SetActive(false);
		resolutionBox.gameObject.SetActive(false);

		steamTabButton.SetActive(false);
	}

	/// <summary>
	/// Button states are synced only when the lobby exists; volumes and tab layout are reset on
	/// every open. Each open adds an FAQ handler, which OnClose removes again.
	/// </summary>
	void OnEnable()
	{
		if (Lobby.inst != null)
		{
			//푸시 설정 갱신
			GetSettingButton(UserSettingType.Push).SetEnable(Lobby.inst.user.PlayUser.receivePushMsg);
			// The social button shows as on whenever any auth provider is linked.
			GetSettingButton(UserSettingType.Local_Social).SetEnable(Lobby.inst.lobby.UserIdentity.authProvider != AuthProvider.NONE);
			GetSettingButton(UserSettingType.Live2D).SetEnable(GlobalData.GetLive2DOption());
			GetSettingButton(UserSettingType.MatchingVibration).SetEnable(GlobalData.GetMatchingVibration());
			GetSettingButton(UserSettingType.SkillEffect).SetEnable(GlobalData.GetIngameEffectOption());

			UpdateNewFAQ(Lobby.inst.lobby.HelpshiftNotiCount);
			Lobby.inst.eventManager.OnUpdateNewFAQ += UpdateNewFAQ;
		}

		bgmVolume.value = (GlobalData.GetVolumeBGM());
		fxVolume.value = (GlobalData.GetVolumeFX());

		basicTab.SetActive(true);
		gameTab.SetActive(false);
		steamTab.SetActive(false);

		spriteBasicButton.GrayScale(false);
		spriteGameButton.GrayScale(true);
	}

	/// <summary>
	/// Unsubscribing here pairs with the subscription in OnEnable. Without it, each reopen would
	/// add another handler.
	/// </summary>
	protected override void OnClose()
	{
		tooltipOverlay.SetActive(false);

		if (Lobby.inst != null)
		{
			Lobby.inst.eventManager.OnUpdateNewFAQ -= UpdateNewFAQ;
		}

		Helpshift.HelpshiftSdk.getInstance().requestUnreadMessagesCount(false);
	}

	void UpdateNewFAQ(int notiCount)
	{
		// The badge shows for any positive count and hides for zero.
		newFAQIcon.SetActive(notiCount > 0);
	}

	#region ResolutionChange
	List<ArchResolutionModel> resolutions;

	/// <summary>
	/// Keeps the list free of entries that IsSame reports as equal to one already added.
	/// </summary>
	void AddResolution(ArchResolutionModel model)
	{
		if (resolutions.Exists(x => x.IsSame(model)))
		{
			return;
		}

		resolutions.Add(model);
	}
	#endregion

	/// <summary>
	/// Returns the first button of that type, or null when none is assigned in the inspector.
	/// </summary>
	public LobbySettingButton GetSettingButton(UserSettingType buttonType)
	{
		return buttons.Find(x => x.buttonType == buttonType);
	}

	/// <summary>
	/// 오버레이 툴팁을 보여주고 끈다.
	/// </summary>
	public void OnClickOverlayTooltip()
	{
		tooltipOverlay.SetActive(!tooltipOverlay.activeSelf);
	}

	/// <summary>
	/// Flips the stored overlay option and shows the button from the re-read value, so the button
	/// always reflects what was actually stored.
	/// </summary>
	public void OnClickOverlay()
	{
		var overlayOption = !GlobalData.GetOverlayOption();
		GlobalData.SetOverlayOption(overlayOption);
		GetSettingButton(UserSettingType.Local_Overlay).SetEnable(GlobalData.GetOverlayOption());
		PopUpControl.inst.Alert(LocalizationDB.Dynamic("오버레이 설정이 변경되었습니다."));
	}

	/// <summary>
	/// After confirmation, wipes every PlayerPrefs entry, including key bindings and local options,
	/// and then quits.
	/// </summary>
	public void OnClickCache()
	{
		PopUpControl.inst.TwoButtonAlert(LocalizationDB.Dynamic("알림"), LocalizationDB.Dynamic("캐시를 삭제하시겠습니까?게임 재시작이 필요합니다."), delegate()
		{
			PlayerPrefs.DeleteAll();
			GameUtil.QuitApplication();
		});
	}

	/// <summary>
	/// Picking the current language is rejected. Cancelling the confirmation puts the combo back on
	/// the current language, since it already shows the new choice.
	/// </summary>
	private void ChangeLangeage(SupportLanguage toLangugae)
	{
		if(LocalizationDB.language == toLangugae)
		{
			PopUpControl.inst.AlertNoCallback(LocalizationDB.Dynamic("같은 언어로 변경할 수 없습니다."));
			return;
		}

		PopUpControl.inst.TwoButtonAlert(LocalizationDB.Dynamic("알림"), LocalizationDB.Dynamic("정말로 언어 설정을 변경할까요?"),
			()=>
			{
			SetLanguage(toLangugae);
			},
			()=>
			{
				languageBox.tool.UpdateSelection(LocalizationDB.language.FromDesc());
			}
			);
	}

	private void ChangeVoice(SupportLanguage voice)
	{
		if(LocalizationDB.voiceLanguage == voice)
		{
			PopUpControl.inst.AlertNoCallback(LocalizationDB.Dynamic("같은 음성으로 변경할 수 없습니다."));
			return;
		}

		PopUpControl.inst.TwoButtonAlert(LocalizationDB.Dynamic("알림"), LocalizationDB.Dynamic("정말로 음성 설정을 변경할까요?"),
			()=>
			{
				SetVoice(voice);
			},
			()=>
			{
				voiceBox.tool.UpdateSelection(LocalizationDB.voiceLanguage.FromDesc());
			}
			);
	}

	/// <summary>
	/// The voice language is saved on the server before it is applied locally. Either popup button
	/// then stops music, unloads sounds, fades out for 0.5 seconds, unloads the localized sound
	/// bundles and reloads the title scene.
	/// </summary>
	private void SetVoice(SupportLanguage voice)
	{
		ArchLogger.DebugHighlight("[SettingVIew.SetLanguage] toVoice = {0}", voice);

		Action onfinishedCallback = ()=>
		{
			if(SoundManager.Instance != null)
				SoundManager.Instance.GetFx().StopSoundBGM();

			// Loaded sounds are unloaded before the fade, so none stay cached for the old voice
			// language.
			MonoBehaviourInstance<SoundLoader>.inst.Unload();

			MonoBehaviourInstance<Lobby_Fade>.inst.FadeOut(0.5f, Lobby_Fade.Curve.EaseIn, ()=>
			{
				SingletonMonoBehaviour<AssetBundleManager>.Instance.UnLoadLocalizedAssets(AssetBundles.Instance.GetSoundAssets());
				GlobalData.LoadTitleScene();
			});
		};

		RequestUserSetting(UserSettingType.VoiceLanguage, voice.FromAppLanguage(), ()=>
		{
			LocalizationDB.SetVoiceLanguage(voice);
			voiceBox.tool.UpdateSelection(LocalizationDB.voiceLanguage.FromDesc());

			PopUpControl.inst.CustomSimplePopup(ButtonCountType.ONE, PopupTitleType.NOTITLE, LocalizationDB.Dynamic("알림"), LocalizationDB.Dynamic("음성이 변경되었습니다."),
							"확인", string.Empty, ()=>{onfinishedCallback();}, ()=>{onfinishedCallback();});
		});
	}

	/// <summary>
	/// Same flow as SetVoice, but saves the app language and clears the localized asset bundles and
	/// their records before reloading the title scene.
	/// </summary>
	private void SetLanguage(SupportLanguage language)
	{
		ArchLogger.DebugHighlight("[SettingVIew.SetLanguage] toLanague = {0}", language);

		Action onfinishedCallback = ()=>
		{
			if(SoundManager.Instance != null)
				SoundManager.Instance.GetFx().StopSoundBGM();

			MonoBehaviourInstance<Lobby_Fade>.inst.FadeOut(0.5f, Lobby_Fade.Curve.EaseIn, ()=>
			{
				SingletonMonoBehaviour<AssetBundleManager>.Instance.UnLoadLocalizedAssets(AssetBundles.Instance.GetLocalizedAssets());
				AssetBundles.Instance.RemoveLocalizedAssets();
				GlobalData.LoadTitleScene();
			});
		};

		RequestUserSetting(UserSettingType.AppLanguage, language.FromAppLanguage(), ()=>
		{
			LocalizationDB.SetLanguage(language);
			languageBox.tool.UpdateSelection(LocalizationDB.language.FromDesc());

			PopUpControl.inst.CustomSimplePopup(ButtonCountType.ONE, PopupTitleType.NOTITLE, LocalizationDB.Dynamic("알림"), LocalizationDB.Dynamic("언어가 변경되었습니다."),
				"확인", string.Empty, ()=>{onfinishedCallback();}, ()=>{onfinishedCallback();});
		});
	}

	public void OnClickTermAgree()
	{
		ArchLogger.DebugHighlight("[SettingView..OnClickTermAgree]");
		Lobby_Panel<BigPopupControl>.inst.open(BigPopupCategory.TermsAgree);
	}

	public void OnClickCreator()
	{
		ArchLogger.DebugHighlight("[SettingView..OnClickCreator]");
		Lobby_Panel<Lobby_Setting_Info_Credits>.inst.open();
	}

	/// <summary>
	/// Slider handlers pass the new volume straight to the sound manager; OnEnable reads the stored
	/// values back into the sliders.
	/// </summary>
	public void OnClickVolumeBgm(float volume)
	{
		ArchLogger.DebugHighlight("[SettingView.OnClickVolumeBgm] volume = "+volume);
		SoundManager.Instance.SetVolumeBGM(volume);
	}

	public void OnClickVolumeFx(float volume)
	{
		ArchLogger.DebugHighlight("[SettingView.OnClickVolumeFx] volume = "+volume);
		SoundManager.Instance.SetVolumeFX(volume);
	}


	#region TEMP

	/// <summary>
	/// The description text is built before the request. The server returns a code for this user
	/// that is shown on screen to be typed on the other device.
	/// </summary>
	public void OnClickSendDevice()
	{
		ArchLogger.DebugHighlight("[SettingView..OnClickSendDevice]");

		var desc = string.Format("{0}\n{1}", LocalizationDB.StringFormat("이 화면을 유지한 상태에서,\\n새 {0} 기기에서 \"가져오기\"를 선택해주세요.", GetTargetDeviceText()),
			LocalizationDB.Dynamic("새 기기에 다음 코드를 입력하세요."));

		var path = "/users/{0}/sendValidationCode";
		var urlpath = string.Format(path, Lobby.inst.user.PlayUser.userNum);
		RequestDelegate.request<ValidationCode>(HttpRequestFactory.Get(ApiConstants.Url(urlpath), null)
			, (err, res) =>
			{
				if (err != null)
				{
					PopUpControl.inst.Error(err.message, LocalizationDB.Dynamic("서버 연결에 실패 했습니다. 잠시 후 다시 시도해 주세요."));
					return;
				}

				PopUpControl.inst.TransferCodeViewPopup(LocalizationDB.Dynamic("다른 기기로 보내기"), desc, res.validationCode, LocalizationDB.Dynamic("계정연동경고문"));
			});
	}

	/// 구글 플레이 사용중일때 이전 받을 타겟 기기 명 반환
	private string GetTargetDeviceText()
	{
		return "IOS, Steam";
	}
	
	/// <summary>
	/// Maps true to the localized Android label and false to "IOS".
	/// </summary>
	string GetAuthProvider(bool isCurrentlyUse)
	{
		if(isCurrentlyUse)
		{
			return LocalizationDB.Dynamic("안드로이드");
		}
		else
		{
			return "IOS";
		}
	}

	/// 구글 플레이 기기 이전 가져오기
	public void OnClickGetDevice()
	{
		ArchLogger.DebugHighlight("[SettingView..OnClickGetDevice]");

		PopUpControl.inst.TransferCodeInputPopup(UIInput.KeyboardType.NumberPad, LocalizationDB.Dynamic("다른 기기에서 가져오기"),
			LocalizationDB.StringFormat("{0} 기기 화면에 표시 된 인증코드를 입력해주세요.", GetTargetDeviceText()),
			LocalizationDB.StringFormat("[eb3d3e]주의: 다른 기기에서 데이터를 가져올 경우, 현재 {0}({1})의 데이터는 사라집니다.\\n 한 기기마다 하나의 계정만 연동되며 취소될 수 없습니다.[-]",
				Lobby.inst.user.PlayUser.nickname, Lobby.inst.user.PlayUser.league),
			"입력", SubmitCode);
	}

	/// 인증코드 전송
	private void SubmitCode()
	{
		var path = "/users/{0}/receiveValidationCode/{1}";
		var urlpath = string.Format(path, Lobby.inst.user.PlayUser.userNum, PopUpControl.inst.GetInputValue());
		RequestDelegate.request<ReceiveValidation>(HttpRequestFactory.Get(ApiConstants.Url(urlpath), null), (err, res) =>
		{
			if (err != null)
			{
				PopUpControl.inst.Error(err.message, LocalizationDB.Dynamic("서버 연결에 실패했습니다. 잠시 후 다시 시도해주세요."));
				return;
			}

			if (!res.success)
			{
				PopUpControl.inst.Error(LocalizationDB.Dynamic("실패"), LocalizationDB.Dynamic("코드가 맞지 않습니다. 잘못 입력했거나 유효기간이 지났는지 확인해주세요."));
				return;
			}

			// The stored encrypted user number is removed before restarting, so the title scene
			// starts with no saved user.
			GlobalData.RemoveEncryptedUserNum();
			PopUpControl.inst.Error(LocalizationDB.Dynamic("성공"), LocalizationDB.Dynamic("계정 이전에 성공했습니다. 게임을 재시작합니다."), () => GlobalData.LoadTitleScene());
		});
	}

	/// <summary>
	/// Response shape read by OnClickSendDevice; the code defaults to empty.
	/// </summary>
	class ValidationCode
	{
		public string validationCode = string.Empty;
	}

	/// <summary>
	/// Response shape read by SubmitCode; success tells whether the code was accepted.
	/// </summary>
	private class ReceiveValidation
	{
		public bool success;
	}

	#endregion

	/// <summary>
	/// Offers two community destinations: a web page opened in the browser and GameUtil.GoToCafe.
	/// </summary>
	public void OnClickCummunity()
	{
		PopUpControl.inst.Only2ButtonsPopup("그 외", "네이버카페",
			() => { Application.OpenURL("https://www.reddit.com/r/BlackSurvival/wiki/index"); }, GameUtil.GoToCafe);
		ArchLogger.DebugHighlight("[SettingView..OnClickCummunity]");
	}

	/// <summary>
	/// The two report buttons both open a Helpshift conversation; the others open the FAQ list or
	/// the translation conversation.
	/// </summary>
	public void OnClickFAQ()
	{
		ArchLogger.DebugHighlight("[SettingView..OnClickFAQ]");
		PopUpControl.inst.Only4ButtonsPopup("불량이용자 신고", "게임문제 제보", "자주묻는질문", "Improving Translation", ViewHelpShift, ViewHelpShift, ViewFAQ,
			ViewLocalizationSuggest);
	}

	/// <summary>
	/// Each Helpshift entry point clears the unread badge first by passing a count of 0.
	/// </summary>
	private void ViewLocalizationSuggest()
	{
		UpdateNewFAQ(0);
		Singleton<HelpShiftObject>.inst.onShowConversationClick("localization");
	}

	private void ViewHelpShift()
	{
		UpdateNewFAQ(0);

		Singleton<HelpShiftObject>.inst.onShowConversationClick();
	}

	private void ViewFAQ()
	{
		UpdateNewFAQ(0);

		ArchLogger.Debug("Go FAQ");
		Singleton<HelpShiftObject>.inst.onShowFAQsClick();
	}

	/// <summary>
	/// Opens the Helpshift web page in Korean or Japanese when that is the current language, and in
	/// English for every other language.
	/// </summary>
	void OpenHelpshiftWeb()
	{
		switch (LocalizationDB.language)
		{
		case SupportLanguage.Korean:
			Application.OpenURL("https://brinovan.helpshift.com/a/blacksurvival/?p=all");
			break;
		case SupportLanguage.Japanese:
			Application.OpenURL("https://brinovan.helpshift.com/a/blacksurvival/?p=all&l=ja");
			break;
		default:
			Application.OpenURL("https://brinovan.helpshift.com/a/blacksurvival/?p=all&l=en");
			break;
		}
	}

	public void OnClickSocial()
	{
		ArchLogger.DebugHighlight("[SettingView..OnClickSocial]");
		MonoBehaviourInstance<LobbySocialManager>.inst.ConnectSocial();
	}

	IPushHandler pushHandler;
	/// <summary>
	/// Works only on mobile platforms. The target state is the opposite of the user's current push
	/// setting.
	/// </summary>
	public void OnClickPush()
	{
		if (UnityEngine.Application.isMobilePlatform == false)
		{
			PopUpControl.inst.AlertNoCallback(LocalizationDB.Dynamic("모바일 기기에서만 클릭하세요"));
			return;
		}
		bool isOn = !Lobby.inst.user.PlayUser.receivePushMsg;

		// Adds the Android push handler on first use and reuses it afterwards.
		if (!gameObject.GetComponent<ArchPushHandler_Android>())
			gameObject.AddComponent<ArchPushHandler_Android>();

		pushHandler = gameObject.GetComponent<ArchPushHandler_Android>();
		if (pushHandler == null)
		{
			ArchLogger.Error("[Lobby_Setting_Main.OnClickPushOn] handler is null / isOn = {0}", isOn);
			return;
		}

		// Sends the new push state and updates the button only after the handler reports back, so
		// a failed update leaves the button unchanged.
		Action onFinishedCallback = ()=>
		{
			MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOn();
			pushHandler.UpdatePushState(isOn , ()=>
			{
				GetSettingButton(UserSettingType.Push).SetEnable(isOn);
				MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOff();

				if(isOn)
					{
				PopUpControl.inst.AlertNoCallback(LocalizationDB.Dynamic("푸시 알림을 켰습니다. 기기의 설정을 통해\\n블랙서바이벌의 알림을 허용으로 변경해주세요"));
					}
			});
		};

		// Turning push on first waits for registration to finish; turning it off sends the update
		// straight away.
		if(isOn)
		{
			StartCoroutine(WaitRegisterPush(pushHandler, onFinishedCallback));
		}
		else
		{
			onFinishedCallback();
		}
	}

	/// <summary>
	/// After the alert closes, the lobby character is refreshed so the Live2D change shows at once.
	/// </summary>
	public void OnClickLive2D()
	{
		var live2dOption = !GlobalData.GetLive2DOption();
		GlobalData.SetLive2DOption(live2dOption);
		GetSettingButton(UserSettingType.Live2D).SetEnable(GlobalData.GetLive2DOption());
		PopUpControl.inst.Alert(LocalizationDB.Dynamic("Live2D 설정이 변경되었습니다."), () => { Lobby.inst.eventManager.UpdateEnterCharacter(); });
	}

	public void OnClickMatchingVibration()
	{
		var matchingVibration = !GlobalData.GetMatchingVibration();
		GlobalData.SetMatchingVibration(matchingVibration);
		GetSettingButton(UserSettingType.MatchingVibration).SetEnable(GlobalData.GetMatchingVibration());

		// Vibrates once when the option is switched on so the user can feel the effect.
		if (matchingVibration)
		{
			GlobalData.Vibrate();
		}
		
		PopUpControl.inst.Alert(LocalizationDB.Dynamic("매칭진동알림 설정이 변경되었습니다."));
	}

	public void OnClickSkillEffect()
	{
		var skillEffectOption = !GlobalData.GetIngameEffectOption();
		GlobalData.SetIngameEffectOption(skillEffectOption);
		GetSettingButton(UserSettingType.SkillEffect).SetEnable(GlobalData.GetIngameEffectOption());
		PopUpControl.inst.Alert(LocalizationDB.Dynamic("필드스킬효과 설정이 변경되었습니다."));
	}
	/// <summary>
	/// Shows the loading indicator, starts registration, and then checks IsDone once per frame end
	/// until it reports true before running the callback.
	/// </summary>
	IEnumerator WaitRegisterPush(IPushHandler pushHandler, Action callback)
	{
		MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOn();
		this.pushHandler.RegisterForPush();
		while (!pushHandler.IsDone())
		{
			yield return new WaitForEndOfFrame();
		}

		if (callback != null)
		{
			callback();
		}
	}


	/// <summary>
	/// Saves a boolean setting on the server and changes the button only after a successful
	/// response.
	/// </summary>
	private void SetServerSetting(UserSettingType settingType, bool isOn, Action callback)
	{
		RequestUserSetting(settingType, isOn, () =>
		{
			GetSettingButton(settingType).SetEnable(isOn);
			if (callback != null)
			{
				callback();
			}
		});
	}

	/// <summary>
	/// Copies the current user into a modify model, changes one property and sends it. On error,
	/// both language combos go back to the current values. On success, the local user is replaced
	/// by the server's copy before the callback runs.
	/// </summary>
	void RequestUserSetting(UserSettingType settingType, object value, Action callback)
	{
		UserModifyModel model = new UserModifyModel(Lobby.inst.user.PlayUser);
		model.SetProperty(settingType, value);

		var request = UserApi.modify(Lobby.inst.user.PlayUser.userNum, model);
		RequestDelegate.request<UserApi.ModifyResult>(request, (err, res) =>
		{
			// Loading is turned off before checking for an error, so the indicator clears on both
			// failure and success.
			MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOff();

			if (err != null)
			{
				ArchLogger.Error(err.message);
				PopUpControl.inst.Error(err.message, LocalizationDB.Dynamic("서버 연결에 실패했습니다. 잠시 후 다시 시도해주세요."));
				languageBox.tool.UpdateSelection(LocalizationDB.language.FromDesc());
				voiceBox.tool.UpdateSelection(LocalizationDB.voiceLanguage.FromDesc());
				return;
			}

			Lobby.inst.user.Update(res.user);
			if (callback != null)
			{
				callback();
			}
		});
    }

    /// <summary>
    /// Hides and grays every tab, then shows the one named by optionText. An unknown name leaves
    /// all tabs hidden.
    /// </summary>
    public void OnClickTab(ButtonProperty property)
	{
		basicTab.SetActive(false);
		gameTab.SetActive(false);
		steamTab.SetActive(false);

		spriteBasicButton.GrayScale(true);
		spriteGameButton.GrayScale(true);
		spriteSteamButton.GrayScale(true);

		switch(property.optionText)
		{
		case "Basic":
			basicTab.SetActive(true);
			spriteBasicButton.GrayScale(false);
			break;
		case "Game":
			gameTab.SetActive(true);
			spriteGameButton.GrayScale(false);
			break;
		case "Steam":
			steamTab.SetActive(true);
			// The key-binding list scrolls back to the top each time this tab is opened.
			keySettingScrollView.ResetPosition();
			spriteSteamButton.GrayScale(false);
			break;
		}
	}
}
