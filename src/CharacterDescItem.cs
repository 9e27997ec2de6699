/*
 * Shows a character class's trait text and opens its help page in the browser. SetDesc builds the
 * label from the class name and the Guide_play lines, and picks a URL from helpData.invenUrl by
 * the current language. OnClickWikiButton then checks the language, the match waiting state and
 * the URL before it opens anything. Init runs from Awake, so buttonUrl stays empty until SetDesc
 * is called.
 */
using System.Text;
using BlackSurvival.Model;
using UnityEngine;

public class CharacterDescItem : MonoBehaviour
{
    private UILabel label;
    private string buttonUrl;

    private void Awake()
    {
        Init();
    }

    public void Init()
    {
        label = GameUtil.Bind<UILabel>(transform, "Label");
        buttonUrl = string.Empty;
    }

    public void SetDesc(CharacterClassData characterClassData)
    {
        SetDescLabel(characterClassData);
        SetButtonLink(characterClassData.helpData);
    }

    private void SetDescLabel(CharacterClassData characterClassData)
    {
        var sb = new StringBuilder();
        sb.Append(Korean.ReplaceJosa(LocalizationDB.StringFormat("{0}의 특성",
            characterClassData.Name)));
        sb.Append('\n');
        // The title ends with one newline and each guide line starts with another, so two lines
        // give the title, a blank line, line one, then line two.
        var descArray = characterClassData.Guide_play;
        for (var i = 0; i < descArray.Length; i++)
        {
            sb.Append('\n');
            sb.Append(descArray[i]);
        }

        label.text = sb.ToString();
    }

    private void SetButtonLink(CharacterHelpData characterHelpData)
    {
        // All language values above 3 read invenUrl[1], and values 1 to 3 read index value minus
        // one, so value 2 also reads invenUrl[1].
        if ((int)LocalizationDB.language > 3)
        {
            buttonUrl = characterHelpData.invenUrl[1];
        }
        else
        {
            buttonUrl = characterHelpData.invenUrl[(int)LocalizationDB.language - 1];
        }
    }

    public void OnClickWikiButton()
    {
        if (LocalizationDB.language == SupportLanguage.Japanese)
        {
            PopUpControl.inst.Warning(LocalizationDB.Dynamic("준비중입니다"));
            return;
        }

        if (Lobby_Panel<Lobby_WaitingMatch>.Instance.IsWaiting())
        {
            Lobby_Panel<Lobby_WaitingMatch>.Instance.ShowBlockingPopUp();
            return;
        }

        if (string.IsNullOrEmpty(buttonUrl))
        {
            PopUpControl.inst.Warning(
                LocalizationDB.Dynamic("URL이 존재하지 않거나 \\n 올바르지 않습니다."));
            return;
        }


        Application.OpenURL(buttonUrl);
    }
}
