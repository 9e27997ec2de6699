/*
 * Fills one line of popup text, either a plain text entry or a title, and both kinds share one
 * prefab.
 */
using UnityEngine;
using BlackSurvival.Model;

public class Popup_Substance : MonoBehaviour
{
	private UILabel substance;
	private GameObject bg;
	private UISprite icon;
	private UILabel mailLabel;

	void Awake ()
	{
		substance = GetComponent<UILabel> ();
		bg = transform.Find ("Bg").gameObject;
		icon = GameUtil.Bind<UISprite> (bg.transform, "Icon");
		mailLabel = GameUtil.Bind<UILabel> (bg.transform, "Label");
	}

	public void Init (PopupSubstanceInfo info)
	{
		if (GlobalData.IsLoadedScene (SceneName.Ingame) || GlobalData.IsLoadedScene (SceneName.Observer) || GlobalData.IsLoadedScene(SceneName.Story)) {
			// The label's own text holds a format template for a moment; in the in-game scenes the
			// template wraps the entry in an NGUI color tag.
			substance.text = "[B9B1A3FF]{0}[-]";
		} else {
			substance.text = "{0}";
		}

		// A mail entry turns on the "Bg" group and shows its text in the inner label, leaving the
		// main label empty.
		if (info.IsMailContent) {
			bg.SetActive (true);
			substance.text = string.Empty;
			mailLabel.text = info.text;
		} else {
			mailLabel.text = string.Empty;
			substance.text = string.Format (substance.text, info.text);
		}

		// The width is fixed at 580, and the height the label already had is kept.
		substance.SetDimensions (580, (int)substance.localSize.y);
		substance.fontSize = info.FontSize;
		icon.spriteName = info.Icon;       
	}

	public void Init (PopupTitleInfo info)
	{
		substance.SetDimensions (580, (int)substance.localSize.y);
		// The title is wrapped in an NGUI color tag whose color comes from its title type.
		substance.text = string.Format ("[{0}]{1}[-]", info.TitleType.GetFontColor (), info.Title);
		substance.fontSize = 30;
	}
}
