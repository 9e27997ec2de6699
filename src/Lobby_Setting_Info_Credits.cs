/*
 * Runs the credits screen, cycling through credit pages 1 to 11. Each page shows a localized
 * title, member names and, on pages 1–9, a cut-scene image. OnEnable loads the background and
 * starts an auto-rotation every 5 seconds. The left and right buttons step through the pages by
 * hand and restart that timer. Every page change runs SetTexture_CreditsCutScene and then
 * SetName_Creator_Member, and both read creditsNumb. Two cut-scene textures take turns, so each
 * page can cross-fade out of the one before. OnDisable stops the rotation and unloads the
 * background texture.
 */
using BlackSurvival.Model;
using UnityEngine;

public class Lobby_Setting_Info_Credits : Lobby_Panel<Lobby_Setting_Info_Credits>
{
    #region LOCAL_VARIABLE

    private UITexture texCreditsBg_Lab;
    private GameObject objNoneHaveCutScene;
    private UITexture texCreditsCutScene_1;
    private UITexture texCreditsCutScene_2;
    private UILabel lbCreditsTitle;
    private UILabel lbCreditsMemberNames_1;
    private UILabel lbCreditsMemberNames_2;
    /// <summary>
    /// Current page, kept in 1..11 once rotation has started. It is 0 only before the first auto
    /// tick.
    /// </summary>
    private byte creditsNumb;

    private const byte MAX_CREDITS_COUNT = 11;
    private const float INTERVAL_CREDITS_ROTATE = 5.0f;

    #endregion

    #region UNITY_BASE

    protected override void _Awake()
    {
        SetOption(Options.Closable);

        objNoneHaveCutScene = transform.Find("Obj_YN_Setting_Info_Credits_NoneHave_CutScene").gameObject;
        texCreditsBg_Lab = transform.Find("Texture_Setting_Info_Credits_Lab_Bg").GetComponent<UITexture>();

        texCreditsCutScene_1 = transform.Find("Texture_Setting_Info_Credits_CutScene_1").GetComponent<UITexture>();
        texCreditsCutScene_2 = transform.Find("Texture_Setting_Info_Credits_CutScene_2").GetComponent<UITexture>();
        lbCreditsTitle = transform.Find("Label_Setting_Info_Credits_Title").GetComponent<UILabel>();
        lbCreditsMemberNames_1 = transform.Find("Label_Setting_Info_Credits_Member_1").GetComponent<UILabel>();
        lbCreditsMemberNames_2 = transform.Find("Label_Setting_Info_Credits_Member_2").GetComponent<UILabel>();
    }

    void OnEnable()
    {
        // Takes field type entry 11 and uses its background image for the credits backdrop.
        FieldTypeData BG = GameDB.fieldType.Find(11);
        texCreditsBg_Lab.mainTexture = BG.Background;

        StartRotateCrediits();
    }

    void OnDisable()
    {
        CancelInvoke("AutoSetNextCreditNumbAndChange");
        ArchLogger.Debug("[OnDisable]"+texCreditsBg_Lab.mainTexture.name);
        // Frees the backdrop texture. OnEnable assigns it again the next time the panel opens.
        Resources.UnloadAsset(texCreditsBg_Lab.mainTexture);
    }

    #endregion

    #region Back_Rotate

    /// <summary>
    /// The 0 delay makes the first tick fire at once. That tick raises creditsNumb from 0 to 1, so
    /// page 1 shows straight away.
    /// </summary>
    public void StartRotateCrediits()
    {
        creditsNumb = 0;
        InvokeRepeating("AutoSetNextCreditNumbAndChange", 0.0f, INTERVAL_CREDITS_ROTATE);
    }

    /// <summary>
    /// Advances and wraps the page. Example: 11 → 12 → reset to 1.
    /// </summary>
    public void AutoSetNextCreditNumbAndChange()
    {
        ++creditsNumb;
        if (creditsNumb > MAX_CREDITS_COUNT) creditsNumb = 1;
        RatateNextCredits();
    }

    /// <summary>
    /// The timer is scheduled again only when nothing is pending. On an auto tick it is still
    /// running, so nothing changes. After NextCredit cancels it, this restarts it with a full 5
    /// second delay, so the next auto step waits 5 seconds after a button press.
    /// </summary>
    public void RatateNextCredits()
    {

        SetTexture_CreditsCutScene();
        SetName_Creator_Member();

        if (!IsInvoking("AutoSetNextCreditNumbAndChange"))
        {
            InvokeRepeating("AutoSetNextCreditNumbAndChange", INTERVAL_CREDITS_ROTATE, INTERVAL_CREDITS_ROTATE);
        }
    }

    public void SetTexture_CreditsCutScene()
    {
        bool isClear = IsClearTask();
        // The localized CutSceneNumb value for this page must parse as a byte, or Convert.ToByte
        // throws. A value of 0 means the texture currently in the slot is kept.
        byte textureNumb = System.Convert.ToByte(LocalizationControl.GetTextData(eTextPath_01.Credits, eTextPath_02.CutSceneNumb, creditsNumb.ToString()));

        switch (creditsNumb)
        {
            // Pages 10 and 11 have no cut scene, so both textures and the placeholder fade to 0.
            case 11:
            case 10:
                EffectControl.Play_Alpha(objNoneHaveCutScene, 1.0f, 0.0f, UITweener.Style.Once);
                TweenAlpha.Begin(texCreditsCutScene_1.gameObject, 1.0f, 0.0f);
                TweenAlpha.Begin(texCreditsCutScene_2.gameObject, 1.0f, 0.0f);
                break;

            default:
                // Even pages draw into texture 2 and odd pages into texture 1. The new slot starts
                // at alpha 0 and fades in while the other slot fades out, which gives a
                // cross-fade. Example: page 3 is odd, so it loads into texture 1 and fades texture
                // 2 out.
                if (creditsNumb % 2 == 0)
                {
                    if (isClear)
                    {
                        // The new texture is set to alpha 0 before the tween begins, so it fades
                        // in from nothing and does not pop in.
                        if (textureNumb != 0)
                        {
                            texCreditsCutScene_2.mainTexture = ModelEncoder.GetCutSceneTexture(textureNumb);
                            texCreditsCutScene_2.alpha = 0.0f;
                        }

                        EffectControl.Play_Alpha(objNoneHaveCutScene, 1.0f, 0.0f, UITweener.Style.Once);
                        TweenAlpha.Begin(texCreditsCutScene_2.gameObject, 1.0f, 1.0f);
                    }
                    else
                    {
                        // This branch shows the placeholder object in place of an image. With
                        // IsClearTask returning true, it does not run.
                        EffectControl.Play_Alpha(objNoneHaveCutScene, 1.0f, 1.0f, UITweener.Style.Once);
                    }

                    TweenAlpha.Begin(texCreditsCutScene_1.gameObject, 1.0f, 0.0f);
                }
                else
                {
                    if (isClear)
                    {
                        if (textureNumb != 0)
                        {
                            texCreditsCutScene_1.mainTexture = ModelEncoder.GetCutSceneTexture(textureNumb);
                            texCreditsCutScene_1.alpha = 0.0f;
                        }

                        EffectControl.Play_Alpha(objNoneHaveCutScene, 1.0f, 0.0f, UITweener.Style.Once);
                        TweenAlpha.Begin(texCreditsCutScene_1.gameObject, 1.0f, 1.0f);
                    }
                    else
                    {
                        EffectControl.Play_Alpha(objNoneHaveCutScene, 1.0f, 1.0f, UITweener.Style.Once);
                    }

                    TweenAlpha.Begin(texCreditsCutScene_2.gameObject, 1.0f, 0.0f);
                }
                break;
        }
    }

    public void SetName_Creator_Member()
    {
        switch (creditsNumb)
        {
            // Page 10 uses two name columns. The localized Member_Name text must contain '_',
            // because index [1] is read; the part before it goes to the left column and the part
            // after it to the right.
            case 10:
                SetLabelPivot(UIWidget.Pivot.Top);
                SetLabelSpacingY(34);
                lbCreditsMemberNames_2.gameObject.SetActive(true);

                lbCreditsTitle.transform.localPosition = new Vector2(0.0f, 280.0f);
                lbCreditsMemberNames_1.transform.localPosition = new Vector2(-290.0f, 158f);
                lbCreditsMemberNames_2.transform.localPosition = new Vector2(228.0f, 158f);

                lbCreditsTitle.text = LocalizationControl.GetTextData(eTextPath_01.Credits, eTextPath_02.Title,
                    creditsNumb.ToString());
                lbCreditsMemberNames_1.text = LocalizationControl.GetTextData(eTextPath_01.Credits, eTextPath_02.Member_Name,
                    creditsNumb.ToString()).Split('_')[0];
                lbCreditsMemberNames_2.text = LocalizationControl.GetTextData(eTextPath_01.Credits, eTextPath_02.Member_Name,
                    creditsNumb.ToString()).Split('_')[1];
                break;

            // Page 11 uses a single centered column, so the second label is hidden.
            case 11:
                SetLabelPivot(UIWidget.Pivot.Top);
                SetLabelSpacingY(34);
                lbCreditsMemberNames_2.gameObject.SetActive(false);

                lbCreditsTitle.transform.localPosition = new Vector2(0.0f, 280.0f);
                lbCreditsMemberNames_1.transform.localPosition = new Vector2(0.0f, 100f);

                lbCreditsTitle.text = LocalizationControl.GetTextData(eTextPath_01.Credits, eTextPath_02.Title,
                    creditsNumb.ToString());
                lbCreditsMemberNames_1.text = LocalizationControl.GetTextData(eTextPath_01.Credits, eTextPath_02.Member_Name,
                    creditsNumb.ToString());
                break;

            // Pages 1–9 use a top-left layout with tighter line spacing. It sits lower on the
            // screen, beside the cut scene.
            default:
                SetLabelPivot(UIWidget.Pivot.TopLeft);
                SetLabelSpacingY(20);
                lbCreditsMemberNames_2.gameObject.SetActive(false);

                lbCreditsTitle.transform.localPosition = new Vector2(-444.0f, -175.0f);
                lbCreditsMemberNames_1.transform.localPosition = new Vector2(162.41f, -175f);

                lbCreditsTitle.text = LocalizationControl.GetTextData(eTextPath_01.Credits, eTextPath_02.Title,
                    creditsNumb.ToString());
                lbCreditsMemberNames_1.text = LocalizationControl.GetTextData(eTextPath_01.Credits, eTextPath_02.Member_Name,
                    creditsNumb.ToString());
                break;
        }
    }

    private void SetLabelPivot(UIWidget.Pivot _pivot)
    {
        lbCreditsMemberNames_1.pivot = _pivot;
        lbCreditsMemberNames_2.pivot = _pivot;
        lbCreditsTitle.pivot = _pivot;
    }

    private void SetLabelSpacingY(int _spacingY)
    {
        lbCreditsTitle.spacingY = _spacingY;
        lbCreditsMemberNames_1.spacingY = _spacingY;
        lbCreditsMemberNames_2.spacingY = _spacingY;
    }

    /// <summary>
    /// Returns true, so SetTexture_CreditsCutScene always takes its image branches.
    /// </summary>
    public bool IsClearTask()
    {
        return true;
    }
    #endregion

    #region BUTTONS_EVENT

    public void OnClickLeft()
    {
        NextCredit(true);
    }

    public void OnClickRight()
    {
        NextCredit(false);
    }

    /// <summary>
    /// Stops the auto timer first so an auto tick can't step the page again. Left wraps 1 → 11 and
    /// right wraps 11 → 1.
    /// </summary>
    private void NextCredit(bool isArrowLeft)
    {
        CancelInvoke("AutoSetNextCreditNumbAndChange");

        if (isArrowLeft)
        {
            --creditsNumb;
            if (creditsNumb == 0) creditsNumb = MAX_CREDITS_COUNT;
        }
        else
        {
            ++creditsNumb;
            if (creditsNumb > MAX_CREDITS_COUNT) creditsNumb = 1;
        }

        RatateNextCredits();
    }


    public void OnClickClose()
    {
        close();
    }

    #endregion
}
