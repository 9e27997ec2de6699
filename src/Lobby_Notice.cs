/*
 * Shows a carousel of promotional notices one at a time, with a row of indicator dots, the notice
 * image and up to two action buttons. Each time the panel is enabled, it rebuilds the dots if the
 * notice count changed, starts swipe detection and refreshes from Selected_Notice_Index. Arrows,
 * swipes and OnClickNotice all step that index and refresh again. Images come from a local cache
 * first and are downloaded otherwise. A button target is either a web link or the name of a method
 * on this component, such as the GoTo methods that switch the main menu tab and close this panel.
 */
using UnityEngine;
using System.Collections;
using BlackSurvival.Model;
using System.Collections.Generic;
using Valvador.Http;

public class Lobby_Notice : Lobby_Panel<Lobby_Notice>
{
    private GameObject objNotice_Btn1;
    private GameObject objNotice_Btn2;

    private UILabel lbNotice_Btn1;
    private UILabel lbNotice_Btn2;

    /// <summary>
    /// Must be filled before the panel is enabled. RefeshTotalUIDataInThisPanel indexes it
    /// directly, so an empty list throws there.
    /// </summary>
    public List<Notice> promotions = new List<Notice>();
    private UITexture textureNotcie;
    
    private Notice selectedNotice;
    public Notice Selected_Notice
    {
        get { return selectedNotice; }
        set { selectedNotice = value; }
    }
        
    private int selectedNoticeIndex;
    /// <summary>
    /// The setter has no range check, so callers must keep the value between 0 and promotions.Count
    /// - 1.
    /// </summary>
    public int Selected_Notice_Index
    {
        get { return selectedNoticeIndex; }
        set { selectedNoticeIndex = value; }
    }
    
    /// <summary>
    /// Reused for every click: GoBtnEvent1 and GoBtnEvent2 clear and retarget these before each
    /// run.
    /// </summary>
    EventDelegate btnEvent1 = new EventDelegate();
    EventDelegate btnEvent2 = new EventDelegate();

    private GameObject iconActiveForm;
    private GameObject[] selectedIcons;
    /// <summary>
    /// Horizontal spacing of the indicator dots in local units. FADE_SPEED is the dot fade duration
    /// in seconds.
    /// </summary>
    private const float ICON_DISTANCE = 30f;
    private const float FADE_SPEED = 0.1f;

    public Transform parentIcons;
    private NoticeTextureLoader textureLoader;

    protected override void _Awake()
    {
        // Replaces all options with Closable alone. This makes the panel a popup that is not
        // static and is closed by closeAllPopupPanel.
        SetOption(Options.Closable);

        objNotice_Btn1 = transform.Find("Btn_Notice_Event1").gameObject;
        objNotice_Btn2 = transform.Find("Btn_Notice_Event2").gameObject;

        lbNotice_Btn1 = transform.Find("Btn_Notice_Event1/Label_Btn_Noice_Event").GetComponent<UILabel>();
        lbNotice_Btn2 = transform.Find("Btn_Notice_Event2/Label_Btn_Noice_Event").GetComponent<UILabel>();

        textureNotcie = transform.Find("Texture_Notice").GetComponent<UITexture>();

        // Dot template loaded from Resources. MakeIcons instantiates one copy per notice.
        iconActiveForm = Resources.Load("PoolPrefab/LobbyUI/iconActive_MiniNotice") as GameObject;
        textureLoader = gameObject.AddComponent<NoticeTextureLoader>();
    }

    public TouchGesture.GestureSettings GestureSetting;

    private TouchGesture touch;

    void OnEnable()
    {
        if (promotions == null)
        {
            ArchLogger.Error("[Lobby_Notice] promotions is null");
            return;
        }

        ArchLogger.DebugHighlight("[Lobby_Notice] promotions count = {0}", promotions.Count);

        // A null list returns early above, but an empty list still passes on to MakeIcons and the
        // refresh.
        MakeIcons(promotions.Count);

        // The gesture component is found or added once and then kept. A new swipe coroutine still
        // starts on every enable.
        if (touch == null)
        {
            if (GetComponent<TouchGesture>() != null)
            {
                touch = gameObject.GetComponent<TouchGesture>();
            }
            else
            {
                touch = gameObject.AddComponent<TouchGesture>();
            }
        }

        StartCoroutine(touch.CheckHorizontalSwipes(
            () =>
            {
                // The first callback steps forward and the second steps back, with the same flag
                // meaning as the arrow buttons in OnClickNotice.
                OnClickChangeNextNotice(true);

            },
            () =>
            {
                OnClickChangeNextNotice(false);
            }));

        RefeshTotalUIDataInThisPanel();
    }
    
    void OnDisable()
    {
        if (textureNotcie != null)
        {
            textureNotcie.mainTexture = null;
        }
        // Releases the cleared notice texture along with any other assets that are no longer
        // referenced.
        Resources.UnloadUnusedAssets();

        // 미수령 보상 받기
        if (Lobby.inst.lobby.lastRewardBP > 0)
        {
            Goods goods = new Goods(GoodsType.ASSET, AssetType.BEARPOINT.ToString(), Lobby.inst.lobby.lastRewardBP);
            string contents = Korean.ReplaceJosa(LocalizationDB.StringFormat("미수령 보상 {0} {1}개를 획득했습니다.",LocalizationDB.Dynamic("베어포인트"), goods.amount));
            PopUpControl.inst.RewardPopup(string.Empty, contents, goods.GetSpriteAtlas(), goods.GetSpriteName());
            Lobby.inst.lobby.lastRewardBP = 0;
        }
    }

    public void RefeshTotalUIDataInThisPanel()
    {
        // Order matters: selectedNotice must be set before LoadTexture and SetButtonFormat read
        // it.
        selectedNotice = promotions[selectedNoticeIndex];
        ChangeSelectedIcon(promotions.Count, selectedNoticeIndex);
        StartCoroutine(LoadTexture());
        SetButtonFormat();
    }

    void ChangeSelectedIcon(int noticeCount, int selectIndex)
    {
        for (int index = 0; index < noticeCount; index++)
        {
            if (index == selectIndex)
            {
                // Only the Icon child of each dot fades, to full alpha for the selected index and
                // to zero for the rest.
                TweenAlpha.Begin(selectedIcons[index].transform.Find("Icon").gameObject, FADE_SPEED, 1f);
            }
            else
            {
                TweenAlpha.Begin(selectedIcons[index].transform.Find("Icon").gameObject, FADE_SPEED, 0f);
            }
        }
    }

    private void MakeIcons(int noticeCount)
    {
        // Dots are reused while their count matches the notice count; otherwise they are all
        // rebuilt.
        if (selectedIcons != null && selectedIcons.Length == noticeCount)
        {
            ArchLogger.Debug("alreday exist selectedIcons");
            return;
        }

        // Centres the row on zero. With 3 notices, startPosX = -(2 × 0.5 × 30) = -30, so the dots
        // sit at -30, 0 and 30.
        float startPosX = -((noticeCount - 1) * 0.5f * ICON_DISTANCE);

        selectedIcons = new GameObject[noticeCount];

        if (parentIcons.childCount > 0)
        {
            // Old dots are removed first. Destroy takes effect at the end of the frame, so
            // childCount stays stable during this loop.
            for (int i = 0; i < parentIcons.childCount; i++)
            {
                Destroy(parentIcons.GetChild(i).gameObject);
            }
        }

        for (int index = 0; index < noticeCount; index++)
        {
            selectedIcons[index] = Instantiate(iconActiveForm);
            selectedIcons[index].transform.parent = parentIcons;
            selectedIcons[index].transform.localScale = Vector3.one * 1.3f;
            selectedIcons[index].transform.localPosition = new Vector3(startPosX + (index * ICON_DISTANCE), 0f, 0f);
            selectedIcons[index].name = string.Format("Selected_Icon_{0}", index);
        }
    }

    public void OnClickChangeNextNotice(bool isChangeLeft)
    {
        SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_SLIDE);

        // Steps with wraparound. With 3 notices, true moves index 2 to 0 and false moves index 0
        // to 2.
        if (isChangeLeft)
        {
            if (selectedNoticeIndex == promotions.Count - 1)
            {
                Selected_Notice_Index = 0;
            }
            else
            {
                Selected_Notice_Index++;
            }
        }
        else
        {
            if (Selected_Notice_Index == 0)
            {
                Selected_Notice_Index = promotions.Count - 1;
            }
            else
            {
                Selected_Notice_Index--;
            }
        }
        RefeshTotalUIDataInThisPanel();
    }

    private IEnumerator LoadTexture()
    {
        // The notice is captured so the callbacks can tell whether the user has moved on. A
        // texture that arrives after the selection changes is dropped instead of replacing the
        // newer image.
        var notice = selectedNotice;
        var downloadURL = textureLoader.GetDowloadURL(notice);

        bool isUpdate = false;

        yield return textureLoader.GetLocalTexture(notice, (texture) =>
        {
            if (texture != null)
            {
                if (notice == selectedNotice)
                {
                    SetMainTexture(texture);
                }
            }
            else
            {
                // A null texture from the local lookup means the image must be fetched from the
                // download URL.
                isUpdate = true;
            }
        });

        if (isUpdate)
        {
            yield return textureLoader.DownLoadTexture(
                downloadURL,
                notice, false,
                (webTexture) =>
                {
                    if (notice == selectedNotice)
                    {
                        SetMainTexture(webTexture.texture);
                    }
                });
        }
    }

    private void SetMainTexture(Texture2D texture)
    {
        // A null texture clears the displayed image.
        if (texture == null)
        {
            if (textureNotcie.mainTexture != null)
            {
                textureNotcie.mainTexture = null;
            }

            return;
        }
        if (textureNotcie.mainTexture != null)
        {
            textureNotcie.mainTexture = null;
        }

        textureNotcie.mainTexture = texture;
        // Toggling enabled off and on re-enables the widget with the new texture assigned.
        textureNotcie.enabled = false;
        textureNotcie.enabled = true;
    }
    
    private void SetButtonFormat()
    {
        // buttonValue is compared against NoticeActive values. Any other value leaves both buttons
        // as the previous notice set them.
        switch (Selected_Notice.buttonValue)
        {
            case (byte)NoticeActive.NEITHER:
                {
                    SetActiveButton1(false);
                    SetActiveButton2(false);
                    break;
                }
            case (byte)NoticeActive.FIRST_BUTTON_ACTIVE:
                {
                    SetActiveButton1(true);
                    SetActiveButton2(false);
                    SetLabelBtn1(Selected_Notice.firstButtonInText);
                    SetPosBtn1(Selected_Notice.posXButtonFirst, Selected_Notice.posYButtonFirst);
                    break;
                }
            case (byte)NoticeActive.BOTH_ACTIVE:
                {
                    SetActiveButton1(true);
                    SetActiveButton2(true);
                    SetLabelBtn1(Selected_Notice.firstButtonInText);
                    SetLabelBtn2(Selected_Notice.secondButtonInText);
                    SetPosBtn1(Selected_Notice.posXButtonFirst, Selected_Notice.posYButtonFirst);
                    SetPosBtn2(Selected_Notice.posXButtonSecond, Selected_Notice.posYButtonSecond);

                    break;
                }
        }
    }

    void SetActiveButton1(bool _activeOn)
    {
        objNotice_Btn1.SetActive(_activeOn);
    }

    void SetActiveButton2(bool _activeOn)
    {
        objNotice_Btn2.SetActive(_activeOn);
    }

    public void SetPosBtn1(float _x, float _y)
    {
        objNotice_Btn1.transform.localPosition = new Vector2(_x, _y);
    }

    public void SetPosBtn2(float _x, float _y)
    {
        objNotice_Btn2.transform.localPosition = new Vector2(_x, _y);
    }

    public void SetLabelBtn1(string _content)
    {
        lbNotice_Btn1.text = _content;
    }
    public void SetLabelBtn2(string _content)
    {
        lbNotice_Btn2.text = _content;
    }

    public void OnClickBtnEvent1()
    {
        SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_BTN);

        if (Selected_Notice.linkInformationButtonFirst.Contains("http://") || Selected_Notice.linkInformationButtonFirst.Contains("https://"))
        {
            GoBtnLink1();
        }
        else
        {
            GoBtnEvent1();
        }
    }

    public void OnClickBtnEvent2()
    {
        SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_BTN);

        if (Selected_Notice.linkInformationButtonSecond.Contains("http://") || Selected_Notice.linkInformationButtonSecond.Contains("https://"))
        {
            GoBtnLink2();
        }
        else
        {
            GoBtnEvent2();
        }
    }

	/// <summary>
	/// Response body of the key request; only key is read.
	/// </summary>
	public class TransferKey
	{
		public string key;
	}

    public void GoBtnLink1()
    {
        // A link with a {0} placeholder needs a key from the server first. The link is formatted
        // with the URL-escaped key as {0} and the escaped nickname as {1}. A failed request shows
        // an alert and opens nothing.
        if (Selected_Notice.linkInformationButtonFirst.Contains("{0}"))
        {
            string url = ApiConstants.Url("/esoul/registration/issue");
            RequestDelegate.request<TransferKey>(
				HttpRequestFactory.Get(url, null),
				(RequestDelegateError err, TransferKey res) =>
			    {
			        if (err != null)
			        {
					    PopUpControl.inst.AlertNoCallback(LocalizationDB.Dynamic("연동이 실패했습니다."));
			            return;
			        }

					string linkUrl = string.Format(Selected_Notice.linkInformationButtonFirst, WWW.EscapeURL(res.key), WWW.EscapeURL(Lobby.inst.user.PlayUser.nickname));
					Application.OpenURL(linkUrl);
			    });
        }
        else
        {
            Application.OpenURL(Selected_Notice.linkInformationButtonFirst);
        }
    }

    public void GoBtnLink2()
    {
        Application.OpenURL(Selected_Notice.linkInformationButtonSecond);
    }

    public void GoBtnEvent1()
    {
        btnEvent1.Clear();
        // The link text serves as the method name, so a value of GoToShop calls GoToShop on this
        // panel.
        btnEvent1.Set(GetComponent<Lobby_Notice>(), Selected_Notice.linkInformationButtonFirst);
        btnEvent1.Execute();
    }

    public void GoBtnEvent2()
    {
        btnEvent2.Clear();
        btnEvent2.Set(GetComponent<Lobby_Notice>(), Selected_Notice.linkInformationButtonSecond);
        btnEvent2.Execute();
    }

    public void GoToShop()
    {
        // Each GoTo method opens a main menu tab with a sub-index, then closes this notice.
        Lobby_Panel<Lobby_MainMenu>.inst.ShowContainer(ContainerTab.Shop, -1);
        close();
    }

    public void GoToGacha()
    {
        Lobby_Panel<Lobby_MainMenu>.inst.ShowContainer(ContainerTab.MysteryPC, 0);
        close();
    }

    public void GoToMileageShop()
    {
        Lobby_Panel<Lobby_MainMenu>.inst.ShowContainer(ContainerTab.MysteryPC, 1);
        close();
    }

    public void GoToCreditShop()
    {
        Lobby_Panel<Lobby_MainMenu>.inst.ShowContainer(ContainerTab.MysteryPC, 2);
        close();
    }

    public void GoToHomeShop()
    {
        Lobby_Panel<Lobby_MainMenu>.inst.ShowContainer(ContainerTab.Shop, 0);
        close();
    }

    public void GoToIAPShop()
    {
        Lobby_Panel<Lobby_MainMenu>.inst.ShowContainer(ContainerTab.Shop, 1);
        close();
    }

    public void GoToItemShop()
    {
        Lobby_Panel<Lobby_MainMenu>.inst.ShowContainer(ContainerTab.Shop, 2);
        close();
    }

    public void GoToSkinShop()
    {
        Lobby_Panel<Lobby_MainMenu>.inst.ShowContainer(ContainerTab.Shop, 3);
        close();
    }

    public void GoToPotenShop()
    {
        Lobby_Panel<Lobby_MainMenu>.inst.ShowContainer(ContainerTab.Shop, 4);
        close();
    }

    public void GoToInven()
    {
        Lobby_Panel<Lobby_MainMenu>.inst.ShowContainer(ContainerTab.Collection, 0);
        close();
    }

    public void GoToStory()
    {
        Lobby_Panel<Lobby_MainMenu>.inst.ShowContainer(ContainerTab.Collection, 1);
        close();
    }

    public void GoToFAQ()
    {
        // -> HS: FAQScreen
        Singleton<HelpShiftObject>.inst.onShowFAQsClick();
    }

    public void GoToNotice()
    {
        // -> HS: NoticeScreen
        Singleton<HelpShiftObject>.inst.onShowFAQSection("17");
    }

    public void OnClickNotice(ButtonProperty _gameObj)
    {
        // The pressed button's optionText picks the action; unknown values do nothing.
        switch (_gameObj.optionText)
        {
            case "Close":
                {
            SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_BTN);

            // Closes through the panel manager, which calls close on the registered panel that is
            // this one.
            Singleton<LobbyPanelManager>.inst.closePanel(this);
                    break;
                }
            case "Event1":
                {
                    OnClickBtnEvent1();
                    break;
                }
            case "Event2":
                {
                    OnClickBtnEvent2();
                    break;
                }
            case "ArrowLeft":
                {
                    // The left arrow passes true, which moves to the next notice.
                    OnClickChangeNextNotice(true);
                    break;
                }
            case "ArrowRight":
                {
                    OnClickChangeNextNotice(false);
                    break;
                }
        }
    }
}
