/*
 * Popup view for one character's story and record entries. SetCharacterStory must be called before
 * data is requested. For a locked character the request completes at once; otherwise the character
 * record is fetched and built first. Opening shows the story page and enables or greys out the
 * record tab by the unlock flag. The record tab fills a pooled button list from the character's
 * diary data, and a pick shows that record in the detail pane. Visibility follows widget alpha: 1
 * once data is ready, 0 on close.
 */
using BlackSurvival.Model;
using Valvador.Http;
using UnityEngine;
using System.Collections.Generic;
using System;

public class LobbyStoryView : BigPopUpView
{
    private UIWidget widget;
    public UIGrid list;
    public StoryDetail detail;
    private int characterCode;
    private bool unlocked;
    private CharacterRecord record;

    /// <summary>
    /// Buttons are reused across openings. The pool grows to the largest diary size seen, and
    /// surplus buttons are disabled.
    /// </summary>
    private List<LobbyRecordButton> recordButtons;
    private GameObject buttonPrefab;
    private const string BUTTON_NORMAL = "PopupTabButton_Normal";
    private const string BUTTON_SELECT = "PopupTabButton_Select";

    public GameObject recordNewIcon;
    public UILabel recordNewLabel;
    public StoryViewTab tabs;
    
    private void Awake()
    {
        widget = GetComponent<UIWidget>();
        buttonPrefab = Resources.Load<GameObject>("PoolPrefab/LobbyPrefab/Exp_Bg_Button");
        recordButtons = new List<LobbyRecordButton>();
    }

    public override void RequestData(Action<bool> responsedCallback)
    {
        // Locked characters skip the server call and never get a record, which is why the record
        // tab is disabled for them.
        if (!unlocked)
        {
            widget.alpha = 1f;
            responsedCallback(true);
            return;
        }

        HttpRequest req = CharacterApi.SelectCharacterRecord(characterCode);
        MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOn();
        RequestDelegate.request<CharacterRecord>(req, (err, res) =>
        {
            // The loading overlay is turned off before the error check, so it hides on both
            // success and failure.
            MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOff();

            if (err != null)
            {
                ArchLogger.Error(err.message);
                // On error the callback receives false, alpha stays unchanged and record keeps its
                // previous value.
                responsedCallback(false);
                return;
            }

            record = res;
            record.createRecord();
            widget.alpha = 1f;
            responsedCallback(true);
        });
    }

    protected override void OnOpen()
    {
        Init();
    }

    protected override void OnClose()
    {
        Close();
    }

    private void Init()
    {
        // The story page and the record list share one area, so the list is hidden while the story
        // shows.
        list.gameObject.SetActive(false);
        detail.ViewStory(characterCode);
        tabs.CheckAvailableCharacter(unlocked);
        CheckRecordIcon();
    }

    private void CheckRecordIcon()
    {
        recordNewIcon.SetActive(false);
    }


    private void Close()
    {
        widget.alpha = 0f;
    }

    public void SetCharacterStory(int charCode, bool unlocked)
    {
        this.characterCode = charCode;
        this.unlocked = unlocked;
    }

    public void OnClickTab(ButtonProperty property)
    {
        // Any tab whose optionText is not exactly "Story" opens the record list.
        if (property.optionText.Equals("Story"))
        {
            Init();
        }
        else
        {
            ViewList();
        }
    }


    public void OnToggle(UISprite button, bool value)
    {
        if (value)
        {
            button.spriteName = BUTTON_SELECT;
        }
        else
        {
            button.spriteName = BUTTON_NORMAL;
        }
    }

    private void ViewList()
    {
        detail.gameObject.SetActive(false);
        list.gameObject.SetActive(true);
        CharacterDiaryData data = GameDB.character.FindDiaryData(characterCode);
        // Existing button n is reused when present; otherwise the prefab is added under the grid
        // and named with its index. With 3 cached buttons and 5 entries, buttons 0–2 are reused
        // and 3–4 are created.
        for (int n = 0; n < data.size; n++)
        {
            LobbyRecordButton button = null;
            if (n < recordButtons.Count)
            {
                recordButtons[n].gameObject.SetActive(true);
                button = recordButtons[n];
            }
            else
            {
                GameObject child = NGUITools.AddChild(list.gameObject, buttonPrefab);
                child.name = string.Format("{0} {1}", child.name, n);
                button = child.GetComponent<LobbyRecordButton>();
                recordButtons.Add(button);
            }
            // Each button's click calls viewRecord with its index, which viewRecord casts to
            // RecordType for the detail pane.
            button.CreateRecordButton(record.RecordCompletions[n], false, record.GetString(n, data.characterDiaries[n].factor, data.characterDiaries[n].GetRecordString()), GameUtil.MakeEventDelegate(this, "viewRecord", n));
        }
        // With 5 cached buttons and 3 entries, buttons 3 and 4 stay in the pool but are disabled.
        for (int n = data.size; n < recordButtons.Count; n++)
        {
            recordButtons[n].DisableButton();
        }
        // The grid is repositioned after the set of active buttons changes.
        list.Reposition();
    }

    public void OnClickReturn()
    {
        list.gameObject.SetActive(true);
    }

    public void viewRecord(int number)
    {
        list.gameObject.SetActive(false);
        // The index is both the button position and the RecordType value passed to the detail
        // pane.
        recordButtons[number].Check();
        detail.ViewRecord(characterCode, (RecordType)number);
    }
}
