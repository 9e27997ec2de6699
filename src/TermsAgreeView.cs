/// <summary>
/// Popup view that fills its terms and privacy-policy labels with localized text on Awake. Its
/// data-request override has an empty body.
/// </summary>
public class TermsAgreeView : BigPopUpView
{
    public UILabel lbAccessTerms_Desc;
    public UILabel lbAccessTerms_PrivacyPolicy_Desc;

    public override void RequestData(System.Action<bool> responsedCallback)
    {
    }

	private void Awake()
    {
        lbAccessTerms_Desc.text = LocalizationControl.GetTextData(eTextPath_01.Lobby_LUI, eTextPath_02.Setting_Info, "Terms_Desc");
        lbAccessTerms_PrivacyPolicy_Desc.text = LocalizationControl.GetTextData(eTextPath_01.Lobby_LUI, eTextPath_02.Setting_Info, "Personal_Desc");
    }
}
