/*
 * Sets up one popup button from a PopupButtonInfo. Awake picks the atlas, sprite type and collider
 * for the loaded scene. Init then sets the sprite, size, colors and labels from the button's
 * style. SetCallback adds click actions, and Update runs those actions when the Return key is
 * released on a button that has been marked with SetReturnKey.
 */
using UnityEngine;
using BlackSurvival.Model;

public class Popup_Button : MonoBehaviour 
{
	public readonly Vector3 button_label_default_pos = new Vector3 (4f, 0f, 0f); 
	public readonly Vector3 button_label_buy_pos = new Vector3 (9f, 13f, 0f); 

	private UISprite buttonSprite;
	private UILabel buttonLabel;
	private UISprite optionIcon;
	private UILabel optionLabel;

	private UIAtlas titleAtlas;
	private UIAtlas ingameAtlas;
	private ArchTweenButton button;

	private bool isReturnKey;

	void Awake ()
	{
		buttonSprite = GetComponent<UISprite> ();
		button = GetComponent<ArchTweenButton> ();
		buttonLabel = GameUtil.Bind<UILabel> (transform, "Button_Label");
		optionIcon = GameUtil.Bind<UISprite> (transform, "Option_Icon");
		optionLabel = GameUtil.Bind<UILabel> (transform, "Option_Label");
		// Awake runs when NGUITools.AddChild creates the button, so the scene-specific setup is
		// done before PopupInfos calls Init.
		titleAtlas = Resources.Load ("Atlas/Title", typeof(UIAtlas)) as UIAtlas;

		if (GlobalData.IsLoadedScene (SceneName.Lobby)) {
			buttonSprite.type = UIBasicSprite.Type.Sliced;
			ingameAtlas = Resources.Load ("Atlas/LobbyUI", typeof(UIAtlas)) as UIAtlas;
		} else {
			// Every scene except Lobby turns off the button's tween effect, and that includes the
			// Title scene.
			button.enabledFx = false;
			ingameAtlas = Resources.Load ("Atlas/IngameUI_1st", typeof(UIAtlas)) as UIAtlas;
		}

		// The Title scene uses the Title atlas and a 3D BoxCollider; all other scenes use the
		// atlas chosen above and a BoxCollider2D.
		if (GlobalData.IsLoadedScene (SceneName.Title)) {
			buttonSprite.atlas = titleAtlas;
			gameObject.AddComponent<BoxCollider> ();
		} else {
			buttonSprite.atlas = ingameAtlas;
			gameObject.AddComponent<BoxCollider2D> ();
		}

		buttonSprite.autoResizeBoxCollider = true;
		buttonSprite.ResizeCollider ();
	}

	public void SetReturnKey (bool isTrue)
	{
		this.isReturnKey = isTrue;
	}

	void Update ()
	{
			// Runs the same click actions a tap would run, including the close action if
			// PopupInfos added one.
			if (Input.GetKeyUp (KeyCode.Return) && isReturnKey) {
				EventDelegate.Execute (button.onClick);
			}
	}

	public void Init (PopupButtonInfo info)
	{
		// Buy buttons hide the main label and show the option icon and label; all other styles do
		// the opposite.
		if (info.style == PopupButtonStyle.BUY_GEM_BUTTON || info.style == PopupButtonStyle.BUY_GOLD_BUTTON) {
			setButton (false);
		} else {
			setButton (true);
		}

		buttonSprite.spriteName = info.style.GetSpriteName ();

		if(info.style == PopupButtonStyle.NEGATIVE_SMALL && GlobalData.IsLoadedScene(SceneName.Lobby)) {
			buttonSprite.GrayScale (true);
		}

		// MakePixelPerfect runs first, and SetDimensions on the next line then replaces that size
		// with the style's size.
		buttonSprite.MakePixelPerfect ();
		buttonSprite.SetDimensions ((int)info.style.GetButtonSize ().x, (int)info.style.GetButtonSize ().y);
		buttonSprite.color = info.style.GetButtonColor ();
		button.color = info.style.GetButtonColor ();

		buttonLabel.text = info.GetButtonLabel ();
		buttonLabel.effectColor = info.style.GetEffectColor ();
		buttonLabel.color = info.style.GetFontColor ();

		optionIcon.spriteName = info.GetOptionIcon ();
		// Without an icon, the option label is centered; with an icon, it is left-aligned and
		// moved left so it sits next to the icon.
		if (string.IsNullOrEmpty (info.GetOptionIcon ())) {
			optionLabel.pivot = UIWidget.Pivot.Center;
			optionLabel.transform.localPosition = new Vector3 (10f, 0f, 0f);
		} else {
			optionLabel.pivot = UIWidget.Pivot.Left;
			optionLabel.transform.localPosition = new Vector3 (-13f, 0f, 0f);
		}
		optionLabel.text = info.GetOptionLabel ();
		optionLabel.effectColor = info.style.GetEffectColor ();
	}

	public void SetCallback (EventDelegate callback)
	{
		// Adds to the existing actions instead of replacing them, so actions pile up in the order
		// they are added.
		button.onClick.Add (callback);
	}

	/// <summary>
	/// Wraps the callback in a closure that holds property, so the click calls the callback with
	/// that same property every time.
	/// </summary>
	public void SetCallback (ArchButtonClickEvent callback, ButtonProperty property)
	{
		button.onClick.Add (new EventDelegate (() => {
			callback (property);
		}));
	}

	public void setButton (bool isDefault)
	{
		buttonLabel.gameObject.SetActive (isDefault);
		optionIcon.gameObject.SetActive (!isDefault);
		optionLabel.gameObject.SetActive (!isDefault);
	}

	public void Set2ButtonSize ()
	{
		buttonSprite.SetDimensions (306, 90);
	}

	public void Set4ButtonSize ()
	{
		buttonSprite.SetDimensions (234, 90);
	}

}
