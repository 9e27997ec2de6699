/*
 * Drives a two-state button in the settings view. Init stores the text and sprite color for the on
 * and off states, and SetEnable applies one of them. Init_Social first resets the sprite and label
 * to a centered default layout, then picks texts and colors for the login provider. For a Google
 * provider, SetEnable also switches the button to a left-aligned layout.
 */
using UnityEngine;

public class LobbySettingButton : MonoBehaviour
{
    public UserSettingType buttonType;
    public UISprite buttonSprite;
    public UILabel desc;

    private string onText;
    private string offText;

    private Color32 onColor;
    private Color32 offColor;

    /// <summary>
    /// Stays NONE unless Init_Social sets it; SetEnable checks it to apply the Google layout.
    /// </summary>
    private AuthProvider provider;

    private static readonly Color32 ON_COLOR = new Color32(0, 142, 215, (byte)255);
    private static readonly Color32 OFF_COLOR = new Color32(83, 84, 83, (byte)255);

    private static readonly Color32 GOOGLE_TEXT_COLOR = new Color32(117, 117, 117, (byte)255);

    private const string GOOGLE_BUTTON = "btn_google_button";
    private const string DEFAULT_BUTTON = "Popup_Button";

    private static readonly Vector2 googleButtonPos = new Vector2(59f, 115f);
    private static readonly Vector2 defaultButtonPos = new Vector2(276f, 115f);
    public void Awake()
    {
    }

    /// <summary>
    /// 버튼 초기 설정
    /// </summary>
    /// <param name="onText"></param>
    /// <param name="offText"></param>
    /// <param name="onColor"></param>
    /// <param name="offColor"></param>
    public void Init(string onText, string offText, Color32 onColor, Color32 offColor)
    {
        // Init also resets the provider to NONE, so calling Init after Init_Social drops the
        // Google layout.
        this.onText = onText;
        this.offText = offText;

        this.onColor = onColor;
        this.offColor = offColor;

        this.provider = AuthProvider.NONE;
    }

    public void Init_Social(AuthProvider provider)
    {
        buttonSprite.spriteName = DEFAULT_BUTTON;
        buttonSprite.pivot = UIWidget.Pivot.Center;
        buttonSprite.transform.localPosition = defaultButtonPos;

        desc.overflowMethod = UILabel.Overflow.ShrinkContent;
        desc.SetDimensions(346, 52);
        desc.color = Color.white;
        desc.pivot = UIWidget.Pivot.Center;
        desc.transform.localPosition = Vector2.zero;

        // Width is 88 plus the label's current width, so a label 200 wide gives a sprite 288 wide.
        buttonSprite.SetDimensions(88 + (int)desc.localSize.x, (int)buttonSprite.localSize.y);
        desc.trueTypeFont = LocalizationDB.googleFont;

        switch (provider)
        {
            case AuthProvider.EMAIL:
                Init(ApiConstants.connectEmail, ApiConstants.connectEmail, OFF_COLOR, ON_COLOR);
                break;
            case AuthProvider.GOOGLE:
                Init(LocalizationDB.Dynamic("구글연결됨"), LocalizationDB.Dynamic("구글연결안됨"), Color.white, Color.white);
                break;
            case AuthProvider.APPLE:
                // Passes the stored offColor and onColor in swapped order, reusing the colors from
                // an earlier Init call but reversed. Email instead passes the fixed OFF_COLOR as
                // its on color and ON_COLOR as its off color.
                Init(LocalizationDB.Dynamic("게임센터연결됨"), LocalizationDB.Dynamic("게임센터연결안됨"), offColor, onColor);
                break;
            case AuthProvider.STEAM:
                Init(LocalizationDB.Dynamic("스팀연결됨"), LocalizationDB.Dynamic("스팀연결안됨"), offColor, onColor);
                break;
            case AuthProvider.DMM:
                Init(LocalizationDB.Dynamic("DMM연결됨"), LocalizationDB.Dynamic("DMM연결안됨"), offColor, onColor);
                break;
        }

        // Assigned after the switch because each Init call resets provider to NONE. A provider
        // with no case skips Init but is still stored.
        this.provider = provider;
    }

    public void SetEnable(bool isOn)
    {
        ArchLogger.DebugHighlight("[LobbySettingButton.SetEnable] name = " + gameObject.name + " / isOn = " + isOn);

        if (isOn)
        {
            buttonSprite.color = onColor;
            desc.text = onText;
        }
        else
        {
            buttonSprite.color = offColor;
            desc.text = offText;
        }

        // The Google layout is reapplied after the text is set, so the sprite width is taken from
        // the label's width at that point.
        if (provider == AuthProvider.GOOGLE)
        {
            buttonSprite.pivot = UIWidget.Pivot.Left;
            buttonSprite.transform.localPosition = googleButtonPos;

            desc.overflowMethod = UILabel.Overflow.ResizeFreely;

            buttonSprite.spriteName = GOOGLE_BUTTON;
            // Replaces the white text color that Init_Social gave Google buttons.
            desc.color = GOOGLE_TEXT_COLOR;
            desc.pivot = UIWidget.Pivot.Left;
            desc.transform.localPosition = new Vector2(72f, 0f);
            buttonSprite.SetDimensions(88 + (int)desc.localSize.x, (int)buttonSprite.localSize.y);
            desc.trueTypeFont = LocalizationDB.googleFont;
        }
    }
}
