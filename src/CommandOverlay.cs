/*
 * Drives the in-game overlay that shows which key or pad button triggers each action, and which
 * popup is visible for the current game state. CachedKeyCode fills keyCode once per input type: it
 * asks ArchInputManager for each action's key names and turns them into short captions through
 * RenameKeyCode or RenameCustomKeyCode. Apply then copies those captions into the named labels in
 * labelList, shows each label's Frame only when its caption is non-empty, and tints it through
 * ApplyFrameColor. SelectInputType and SetActivePopup switch the popups in popupList by
 * IngameState, and SetParent moves several popups under the matching in-game panels.
 */
using System.Collections.Generic;
using UnityEngine;

using BlackSurvival.Model;

public class CommandOverlay : MonoBehaviour
{
    static CommandOverlay instance;
    GameObject popupMutiItem;
    GameObject popupSingleItem;
    GameObject itemFrameBasic;
    GameObject fieldCommand;
    GameObject popupCharItem;
    GameObject popupCasting;
    GameObject smartCommand;
    GameObject popup;
    /// <summary>
    /// Panels keyed by name; GAME_OVER and RESULT fade every one of them to alpha 0.
    /// </summary>
    Dictionary<string, UIPanel> panelList = new Dictionary<string, UIPanel>();
    UIPanel panelPopup;
    /// <summary>
    /// Labels keyed by the names Apply looks up; GetLabel returns null for a name that is not here,
    /// which ApplyLabel logs and skips.
    /// </summary>
    Dictionary<string, UILabel> labelList = new Dictionary<string, UILabel>();
    /// <summary>
    /// One popup object per IngameState; SetActivePopup leaves at most one of them active.
    /// </summary>
    Dictionary<IngameState, GameObject> popupList = new Dictionary<IngameState, GameObject>();
    /// <summary>
    /// Frame tints keyed by caption: "Default" for keyboard, and the face-button captions that
    /// RenameKeyCode produces for pad.
    /// </summary>
    Dictionary<string, Color> cachedColor = new Dictionary<string, Color>();
    /// <summary>
    /// Index 0 holds keyboard captions and index 1 pad captions, each keyed by action;
    /// CachedKeyCode expects both dictionaries to exist before it runs.
    /// </summary>
    List<Dictionary<ArchActionCode, string>> keyCode = new List<Dictionary<ArchActionCode, string>>();
    /// <summary>
    /// Every KeyCode name, so GetKeycode can test a key string before Enum.Parse, which throws on
    /// an unknown name.
    /// </summary>
    List<string> cachedCode = new List<string>(System.Enum.GetNames(typeof(KeyCode)));
    bool isVisible = true;
    
    Transform invenFrame;
    /// <summary>
    /// Inventory frame alpha below this hides the cursor label and snaps the frame back to its home
    /// slot.
    /// </summary>
    const float StandardAlphaValue = 0.9f;

    public static CommandOverlay Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// KeyCode values at or above this count as pad buttons; lower values count as keyboard or
    /// mouse keys.
    /// </summary>
    const int joystickStartIndex = 330;
    /// <summary>
    /// Keyboard (0) and pad (1); CachedKeyCode builds one caption table per type.
    /// </summary>
    const int inputTypeCount = 2;
    bool isUsingPad = false;

    /// <summary>
    /// Applies the UI layout for a state: BASIC and BATTLE toggle the field command bar and memory
    /// list directly, while the other states route through SetActivePopup.
    /// </summary>
    public void SelectInputType(IngameState state)
    {
        switch (state)
        {
            case IngameState.BASIC:
                // Hides every popup so returning to the field clears any popup left open.
                foreach (KeyValuePair<IngameState, GameObject> popup in popupList)
                    popup.Value.SetActive(false);
                fieldCommand.SetActive(true);
                GetLabel("memoryList").gameObject.SetActive(true);
                // The smart command bar is tied to pad use, so it is shown or hidden only when
                // isUsingPad is set.
                if (isUsingPad)
                {
                    smartCommand.SetActive(true);
                }
                break;
            case IngameState.BATTLE:
                // Only a basic-mode battle shows the BATTLE popup; other popups are not hidden
                // here, so whatever was active stays as it was.
                if (SingletonMonoBehaviour<BattleManager>.Instance.GetBattleMode() == BattleMode.BASIC)
                {
                    foreach (KeyValuePair<IngameState, GameObject> popup in popupList)
                    {
                        if (popup.Key == state)
                            popup.Value.SetActive(true);
                    }
                }
                fieldCommand.SetActive(false);
                GetLabel("memoryList").gameObject.SetActive(false);
                if (isUsingPad)
                {
                    smartCommand.SetActive(false);
                }
                break;
            case IngameState.ITEMPOPUP:
                // Exactly one of the two item popups is shown: the single-item one when
                // itemFrameBasic is active, the multi-item one otherwise.
                popupMutiItem.SetActive(!itemFrameBasic.activeSelf);
                popupSingleItem.SetActive(itemFrameBasic.activeSelf);
                SetActivePopup(state);
                break;
            case IngameState.GAME_OVER:
                // Fades every overlay panel to invisible before the game-over popup is shown.
                foreach (KeyValuePair<string, UIPanel> panel in panelList)
                    panel.Value.alpha = 0;
                SetActivePopup(state);
                break;
            case IngameState.RESULT:
                foreach (KeyValuePair<string, UIPanel> panel in panelList)
                    panel.Value.alpha = 0;
                SetActivePopup(state);
                break;
            default:
                SetActivePopup(state);
                break;
        }
    }

    /// <summary>
    /// Activates the popup whose key equals state and deactivates all others; a state with no entry
    /// hides them all.
    /// </summary>
    public void SetActivePopup(IngameState state)
    {
        foreach (KeyValuePair<IngameState, GameObject> popup in popupList)
        {
            bool isActive = popup.Key == state ? true : false;
            popup.Value.SetActive(isActive);
        }
    }

    public void CastingLabel(bool isOpen)
    {
        popupCasting.SetActive(isOpen);
    }

    /// <summary>
    /// Builds the caption for one action and input type from ArchInputManager's key names. When
    /// several names qualify, the last one wins, and an empty string means there is no binding for
    /// that type.
    /// </summary>
    string GetKeycode(ArchActionCode archActionCode, int inputType)
    {
        if (SingletonMonoBehaviour<ArchInputManager>.Instance == null || SingletonMonoBehaviour<ArchInputManager>.Instance.GetInput(archActionCode) == null) return string.Empty;
        List<string> keycodes = SingletonMonoBehaviour<ArchInputManager>.Instance.GetInput(archActionCode).GetKeyCodes();
        if (keycodes == null) return string.Empty;
        string str = string.Empty;

        for (int index = 0; index < keycodes.Count; index++)
        {
            // Real KeyCode names are split by value: below joystickStartIndex for keyboard, at or
            // above it for pad. For example, keys ["Alpha1", "JoystickButton0"] give "1" for type
            // 0 and "A" for type 1.
            if (cachedCode.Contains(keycodes[index]))
            {
                int kCode = (int)System.Enum.Parse(typeof(KeyCode), keycodes[index]);
                if (inputType == 0 && kCode < joystickStartIndex)
                    str = RenameKeyCode(keycodes[index]);
                else if (inputType != 0 && kCode >= joystickStartIndex)
                    str = RenameKeyCode(keycodes[index]);
            }
            else
            {
                // A name that is not a KeyCode gets a caption only for pad, taken from the fixed
                // per-action table in RenameCustomKeyCode.
                if (inputType > 0)
                    str = RenameCustomKeyCode(archActionCode);
            }
        }
        return str;
    }

    /// <summary>
    /// Shortens key names for display: number-row keys drop the "Alpha" prefix ("Alpha3" becomes
    /// "3"), the first eight pad buttons become their face, shoulder or menu names, and anything
    /// else passes through unchanged.
    /// </summary>
    string RenameKeyCode(string keyCode)
    {
        if (keyCode.Contains("Alpha"))
            return keyCode.Substring(5, 1);
        else
        {
            switch (keyCode)
            {
                case "JoystickButton0":
                    return "A";
                case "JoystickButton1":
                    return "B";
                case "JoystickButton2":
                    return "X";
                case "JoystickButton3":
                    return "Y";
                case "JoystickButton4":
                    return "LB";
                case "JoystickButton5":
                    return "RB";
                case "JoystickButton6":
                    return "Back";
                case "JoystickButton7":
                    return "Start";
                default:
                    return keyCode;
            }
        }
    }

    /// <summary>
    /// Captions for pad actions bound to something other than a KeyCode: triggers for item-slot
    /// scrolling and arrows for the four direction-mapped menus. Any other action yields an empty
    /// string.
    /// </summary>
    string RenameCustomKeyCode(ArchActionCode archActionCode)
    {
        switch (archActionCode)
        {
            case ArchActionCode.BASIC_DOWN_ITEM_SLOT:
                return "LT";
            case ArchActionCode.BASIC_UP_ITEM_SLOT:
                return "RT";
            case ArchActionCode.BASIC_OPEN_MINIMAP:
                return "↑";
            case ArchActionCode.BASIC_OPEN_STANCE:
                return "↓";
            case ArchActionCode.BASIC_OPEN_REST:
                return "←";
            case ArchActionCode.BASIC_OPEN_NAVIGATION:
                return "→";
        }

        return string.Empty;
    }

    /// <summary>
    /// Fills both caption tables for every action. Starting at 1 skips ArchActionCode value 0, and
    /// the loop assumes the enum's values run without gaps up to its count minus one.
    /// Dictionary.Add throws if an action is already cached, so this can run only once per table.
    /// </summary>
    void CachedKeyCode()
    {
        for (int index = 1; index < System.Enum.GetNames(typeof(ArchActionCode)).Length; index++)
        {
            ArchActionCode key = (ArchActionCode)System.Enum.ToObject(typeof(ArchActionCode), index);
            for (int value = 0; value < inputTypeCount; value++)
                keyCode[value].Add(key, GetKeycode(key, value));
        }
    }

    void CachedColor()
    {
        // Only "Default" is used for keyboard; the other keys match pad captions, so each face
        // button's frame gets its own color.
        cachedColor.Add("Default", new Color(0.41f, 0.42f, 0.42f, 1));
        cachedColor.Add("X", new Color(0, 0.66f, 1));
        cachedColor.Add("B", new Color(1, 0, 0, 1));
        cachedColor.Add("A", new Color(0, 1, 0.33f, 1));
        cachedColor.Add("Y", new Color(1, 0.6f, 0));
    }

    delegate void ApplyDelegate(UILabel label, int type);

    /// <summary>
    /// Rewrites every overlay caption for keyboard (false) or pad (true). ResetLabel clears all
    /// labels first, so any label this pass does not reach, such as an unused skill slot, is left
    /// blank. Requires CachedKeyCode to have filled both tables.
    /// </summary>
    void Apply(bool useJoystick)
    {
        ResetLabel();

        int type = useJoystick ? 1 : 0;
        ApplyDelegate AfterApply = new ApplyDelegate(ApplyFrameColor);

        ApplyLabel(GetLabel("map"), type, ArchActionCode.BASIC_OPEN_MINIMAP, AfterApply);
        ApplyLabel(GetLabel("rest"), type, ArchActionCode.BASIC_OPEN_REST, AfterApply);
        ApplyLabel(GetLabel("stance"), type, ArchActionCode.BASIC_OPEN_STANCE, AfterApply);
        ApplyLabel(GetLabel("memoryList"), type, ArchActionCode.BASIC_OPEN_MEMORY_BOX, AfterApply);
        ApplyLabel(GetLabel("aliveList"), type, ArchActionCode.BASIC_OPEN_ALIVELIST, AfterApply);
        ApplyLabel(GetLabel("navigation"), type, ArchActionCode.BASIC_OPEN_NAVIGATION, AfterApply);
        // Skill labels are filled and shown only for the activation types the player's skills
        // actually have; labels for missing types keep their cleared text.
        for (int index = 0; index < Ingame.inst.player.characterSkillContextList.Count; index++)
        {
            CharacterSkillContext characterSkillContext = Ingame.inst.player.characterSkillContextList[index];
            switch (characterSkillContext.GetActivateType())
            {
                case SkillActivateType.Field:
                    ApplyLabel(GetLabel("skill"), type, ArchActionCode.BASIC_USE_FIELD_SKILL, AfterApply);
                    GetLabel("skill").gameObject.SetActive(true);
                    break;
                case SkillActivateType.Combat:
                    ApplyLabel(GetLabel("battle_combat_attack"), type, ArchActionCode.BATTLE_COMBAT_ATTACK, AfterApply);
                    GetLabel("battle_combat_attack").gameObject.SetActive(true);
                    break;
                case SkillActivateType.Potential:
                    ApplyLabel(GetLabel("potential"), type, ArchActionCode.BASIC_USE_POTENTIAL, AfterApply);
                    GetLabel("potential").gameObject.SetActive(true);
                    break;
                default:
                    break;
            }
        }

        ApplyLabel(GetLabel("remember_1"), type, ArchActionCode.REMEMBER_BOX_SELECT_1, AfterApply);
        ApplyLabel(GetLabel("remember_2"), type, ArchActionCode.REMEMBER_BOX_SELECT_2, AfterApply);
        ApplyLabel(GetLabel("remember_3"), type, ArchActionCode.REMEMBER_BOX_SELECT_3, AfterApply);
        ApplyLabel(GetLabel("remember_4"), type, ArchActionCode.REMEMBER_BOX_SELECT_4, AfterApply);

        ApplyLabel(GetLabel("item_1"), type, ArchActionCode.ITEM_POPUP_SELECT_1, AfterApply);
        ApplyLabel(GetLabel("item_2"), type, ArchActionCode.ITEM_POPUP_SELECT_2, AfterApply);
        ApplyLabel(GetLabel("item_3"), type, ArchActionCode.ITEM_POPUP_SELECT_3, AfterApply);
        ApplyLabel(GetLabel("item_use"), type, ArchActionCode.ITEM_POPUP_USE, AfterApply);
        ApplyLabel(GetLabel("item_make"), type, ArchActionCode.ITEM_POPUP_MAKE, AfterApply);
        ApplyLabel(GetLabel("item_abandon"), type, ArchActionCode.ITEM_POPUP_ABANDON, AfterApply);
        ApplyLabel(GetLabel("item_close"), type, ArchActionCode.ITEM_POPUP_CLOSE, AfterApply);

        ApplyLabel(GetLabel("makeitem_confirm"), type, ArchActionCode.ITEM_MAKE_CONFIRM, AfterApply);
        ApplyLabel(GetLabel("makeitem_close"), type, ArchActionCode.ITEM_MAKE_CLOSE, AfterApply);
        ApplyLabel(GetLabel("makeitem_back"), type, ArchActionCode.ITEM_MAKE_BACK_SELECT_GOAL, AfterApply);

        ApplyLabel(GetLabel("stance_attack"), type, ArchActionCode.STANCE_SELECT_ATTACK, AfterApply);
        ApplyLabel(GetLabel("stance_normal"), type, ArchActionCode.STANCE_SELECT_NOMAL, AfterApply);
        ApplyLabel(GetLabel("stance_hide"), type, ArchActionCode.STANCE_SELECT_HIDE, AfterApply);
        ApplyLabel(GetLabel("stance_close"), type, ArchActionCode.STANCE_CLOSE, AfterApply);

        ApplyLabel(GetLabel("rest_sleep"), type, ArchActionCode.REST_SELECT_SLEEP, AfterApply);
        ApplyLabel(GetLabel("rest_recovery"), type, ArchActionCode.REST_SELECT_RECOVERY, AfterApply);
        ApplyLabel(GetLabel("rest_firstAid"), type, ArchActionCode.REST_SELECT_FIRST_AID, AfterApply);
        ApplyLabel(GetLabel("rest_close"), type, ArchActionCode.REST_CLOSE, AfterApply);

        ApplyLabel(GetLabel("battle_attack"), type, ArchActionCode.BATTLE_ATTACK, AfterApply);
        ApplyLabel(GetLabel("battle_runaway"), type, ArchActionCode.BATTLE_RUNAWAY, AfterApply);

        ApplyLabel(GetLabel("character_unequip"), type, ArchActionCode.CHARACTER_UNEQUIP, AfterApply);
        ApplyLabel(GetLabel("character_make"), type, ArchActionCode.CHARACTER_MAKE, AfterApply);
        ApplyLabel(GetLabel("character_close"), type, ArchActionCode.CHARACTER_CLOSE, AfterApply);
        // Both character close labels share CHARACTER_CLOSE, so they always show the same caption.
        ApplyLabel(GetLabel("charInfo_close"), type, ArchActionCode.CHARACTER_CLOSE, AfterApply);
        ApplyLabel(GetLabel("charInfo_select_giveup"), type, ArchActionCode.CHARACTER_SELECT_GIVE_UP, AfterApply);

        ApplyLabel(GetLabel("skillCasting"), type, ArchActionCode.CASTRING_CANCLE, AfterApply);
        ApplyLabel(GetLabel("casting"), type, ArchActionCode.CASTRING_CANCLE, AfterApply);

        ApplyLabel(GetLabel("inven_frame"), type, ArchActionCode.CURSOR_SELECT, AfterApply);
        // The inventory cursor label starts hidden; SetInvenFrameAlpha shows it once the frame is
        // opaque enough.
        GetLabel("inven_frame").gameObject.SetActive(false);

        ApplyLabel(GetLabel("inven_up"), type, ArchActionCode.BASIC_UP_ITEM_SLOT, AfterApply);
        ApplyLabel(GetLabel("inven_down"), type, ArchActionCode.BASIC_DOWN_ITEM_SLOT, AfterApply);

        ApplyLabel(GetLabel("popup_close"), type, ArchActionCode.RESULT_CLOSE, AfterApply);
        ApplyLabel(GetLabel("popup_confirm"), type, ArchActionCode.RESULT_CONFIRM, AfterApply);

        ApplyLabel(GetLabel("result_view"), type, ArchActionCode.RESULT_VIEW, AfterApply);
        ApplyLabel(GetLabel("result_confirm"), type, ArchActionCode.RESULT_CONFIRM, AfterApply);
        ApplyLabel(GetLabel("result_win"), type, ArchActionCode.GAMEOVER_CONFIRM, AfterApply);
        ApplyLabel(GetLabel("result_lose"), type, ArchActionCode.GAMEOVER_CONFIRM, AfterApply);
    }

    /// <summary>
    /// Writes the cached caption into the label and shows its "Frame" child only when the caption
    /// is non-empty; the callback then styles that frame. An action missing from keyCode throws, as
    /// does a label without a "Frame" child.
    /// </summary>
    void ApplyLabel(UILabel label, int type, ArchActionCode actionCode, ApplyDelegate callback = null)
    {
        if (label == null)
        {
            ArchLogger.Error("[CommandOverlay.ApplyLabel] label is null! label : {0}", label);
            return;
        }
        label.text = keyCode[type][actionCode];
        bool value = 0 < label.text.Length ? true : false;
        label.transform.Find("Frame").gameObject.SetActive(value);
        if (callback != null)
            callback(label, type);
    }

    /// <summary>
    /// Clears text only; frames keep their current state until ApplyLabel sets them again.
    /// </summary>
    void ResetLabel()
    {
        foreach (KeyValuePair<string, UILabel> labels in labelList)
            labels.Value.text = string.Empty;
    }
    void ResetLabel(UILabel label)
    {
        label.text = string.Empty;
        label.transform.GetChild(0).gameObject.SetActive(false);
    }

    /// <summary>
    /// Keyboard frames always take the default grey. Pad frames are tinted only when the caption is
    /// a key in cachedColor (for example, "B" turns red); otherwise they keep their current color.
    /// </summary>
    void ApplyFrameColor(UILabel label, int type)
    {
        if (type == 0)
        {
            GameUtil.Bind<UISprite>(label.transform, "Frame").color = cachedColor["Default"];
        }
        else
        {
            string key = label.text.ToString();
            if (cachedColor.ContainsKey(key))
            {
                GameUtil.Bind<UISprite>(label.transform, "Frame").color = cachedColor[key];
            }
        }
    }


    public void SetActiveItemPopup(bool value)
    {
        popupCharItem.SetActive(value);
    }

    public void SetInvenFramePosition(Vector3 position)
    {
        invenFrame.position = position;
    }

    /// <summary>
    /// Shows the inventory cursor label, then hides it again and moves the frame to the
    /// InvenScroll/Inven_02 slot when alpha is below 0.9. For example, 0.5 hides the label, while
    /// 0.9 keeps it shown.
    /// </summary>
    public void SetInvenFrameAlpha(float alpha)
    {
        invenFrame.GetComponent<UISprite>().alpha = alpha;
       
        GetLabel("inven_frame").gameObject.SetActive(true);
        if (alpha < StandardAlphaValue)
        {
            invenFrame.position = GameUtil.Bind<Transform>(InventoryRotate.inst.transform, "InvenScroll/Inven_02").position;
            GetLabel("inven_frame").gameObject.SetActive(false);
        }
        
    }
    /// <summary>
    /// Shows or hides the three overlay panels by child name; a missing child throws.
    /// </summary>
    void SetOverlay(bool value)
    {
        transform.Find("OverlayBasicUIPanel").gameObject.SetActive(value);
        transform.Find("OverlayBasicInnerUIPanel").gameObject.SetActive(value);
        transform.Find("OverlayTopPanel").gameObject.SetActive(value);
    }

    /// <summary>
    /// Moves the item, rest, stance and character-info popups under their in-game panels so they
    /// show and hide with those panels. SetParent keeps world scale by default, so each local scale
    /// is reset to one afterwards.
    /// </summary>
    void SetParent()
    {
        popupMutiItem.transform.SetParent(Ingame_Panel<Ingame_ItemPopup>.inst.transform);
        popupMutiItem.transform.localScale = Vector3.one;
        popupSingleItem.transform.SetParent(Ingame_Panel<Ingame_ItemPopup>.inst.transform);
        popupSingleItem.transform.localScale = Vector3.one;

        Transform rest = transform.Find("OverlayTopPanel/popupRest");
        rest.SetParent(Ingame_Panel<Ingame_Rest>.inst.transform);
        rest.localScale = Vector3.one;

        Transform stance = transform.Find("OverlayTopPanel/popupStance");
        stance.SetParent(Ingame_Panel<Ingame_Stance>.inst.transform);
        stance.localScale = Vector3.one;

        Transform charInfo = transform.Find("OverlayTopPanel/popupCharInfo");
        charInfo.SetParent(Ingame_Panel<Ingame_CharInfo>.inst.transform.Find("Info").transform);
        charInfo.localScale = Vector3.one;
    }

    public bool IsUsingPad()
    {
        return isUsingPad;
    }


    /// <summary>
    /// Returns null rather than throwing when the key is unknown.
    /// </summary>
    public UILabel GetLabel(string key)
    {
        if (labelList.ContainsKey(key))
        {
            return labelList[key];
        }
        else
            return null;
    }

    /// <summary>
    /// Same lookup as GetLabel, for panels; returns null when the key is absent.
    /// </summary>
    public UIPanel GetPanel(string key)
    {
        if (panelList.ContainsKey(key))
        {
            return panelList[key];
        }
        else
            return null;
    }

    static Dictionary<string, int> bei;
}
