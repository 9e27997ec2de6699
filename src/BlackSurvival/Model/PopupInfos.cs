/*
 * Builds a popup's body from a description held in one mutable object. Callers first store parts
 * through the Set methods (a title, text entries, buttons, an input field, an image, a tooltip),
 * then call one Create variant to create those parts as NGUI children of the transforms they pass
 * in. Each Create variant adds parts in a fixed order, so the child order under each parent
 * follows that order. The same instance can be created more than once, because creating a popup
 * reads the stored parts but does not clear them. The other classes here are the small data
 * holders and style lookups that the popup components read when they set themselves up.
 */
using UnityEngine;
using System.Collections.Generic;
using BlackSurvival.Model;

namespace BlackSurvival.Model
{
	public class PopupInfos
	{
		/// <summary>
		/// Prefabs are loaded once per instance in the constructor and are reused by every Create
		/// call on that instance.
		/// </summary>
		private GameObject buttonPrefab;
		private GameObject substancePrefab;
		private GameObject inputPrefab;
		private GameObject timerPrefab;
		private GameObject imagePrefab;
		private GameObject tooltipPrefab;

		/// <summary>
		/// Both lists start empty rather than null, so createButton and createSubstance add nothing
		/// until the Set methods supply entries; a later SetButton(null) or SetSubstance(null) is
		/// also treated as no entries.
		/// </summary>
		private List<PopupButtonInfo> buttons;
		private List<PopupSubstanceInfo> substances;
		private PopupInputInfo input;
		private PopupImageInfo image;
		private PopupTitleInfo title;
		private PopupTooltipInfo tooltip;

		public PopupInfos ()
		{
			buttons = new List<PopupButtonInfo> ();
			substances = new List<PopupSubstanceInfo> ();
			buttonPrefab = Resources.Load<GameObject> ("PoolPrefab/Popup/PopupButton");
			substancePrefab = Resources.Load<GameObject> ("PoolPrefab/Popup/PopupSubstance");
			inputPrefab = Resources.Load<GameObject> ("PoolPrefab/Popup/PopupInput");
			timerPrefab = Resources.Load<GameObject> ("PoolPrefab/Popup/PopUpTimerDesc");
			imagePrefab = Resources.Load<GameObject> ("PoolPrefab/Popup/PopupImage");
			tooltipPrefab = Resources.Load<GameObject> ("PoolPrefab/Popup/PopupTooltip");
		}

		/// <summary>
		/// Stores the caller's list by reference, so later changes to that list before Create are
		/// seen.
		/// </summary>
		public void SetButton (List<PopupButtonInfo> buttons)
		{
			this.buttons = buttons;
		}

		public void SetSubstance (List<PopupSubstanceInfo> substances)
		{
			this.substances = substances;
		}

		public void SetImage (PopupImageInfo image)
		{
			this.image = image;
		}

		public void SetInput (PopupInputInfo input)
		{
			this.input = input;
		}

		public void SetTitle (PopupTitleInfo title)
		{
			this.title = title;
		}

		public void SetTooltipContents (PopupTooltipInfo popupTooltipInfo)
		{
			this.tooltip = popupTooltipInfo;
		}

		/// <summary>
		/// Adds the tooltip first, then the title, then the buttons, then the substances; because
		/// the title is added to content_parent before the substances, it comes ahead of them among
		/// content_parent's children.
		/// </summary>
		public void Create (Transform content_parent, Transform button_parent, Transform tooltip_parent, List<EventDelegate> callbacks, bool isException)
		{
			createTooltip (tooltip_parent);
			createTitle (content_parent);
			createButton (button_parent, callbacks, isException);
			createSubstance (content_parent);
		}

		/// <summary>
		/// Adds no title, text, tooltip or input, and passes onlyButton so the buttons get the
		/// fixed two- or four-button widths and none responds to the Return key.
		/// </summary>
		public void CreateOnlyButtons (Transform button_parent, List<EventDelegate> callbacks, bool isException)
		{
			createButton (button_parent, callbacks, isException, true);
		}

		/// <summary>
		/// Needs at least one callback, since callbacks[0] serves both as the first button's action
		/// and as the input's submit action; it also needs SetInput to have been called, because
		/// Popup_Input.Init reads the stored input.
		/// </summary>
		public UIInput CreateWithInput (Transform content_parent, Transform button_parent, List<EventDelegate> callbacks, bool isException)
		{
			createTitle (content_parent);
			createButton (button_parent, callbacks, isException);
			createSubstance (content_parent);
			return createInput (content_parent, callbacks [0]);
		}

		/// <summary>
		/// Adds the timer label after the text entries and hands it back, so the caller can write
		/// the countdown text into it.
		/// </summary>
		public UILabel CreateWithTimerLabel (Transform content_parent, Transform button_parent, List<EventDelegate> callbacks, bool isException)
		{
			createTitle (content_parent);
			createButton (button_parent, callbacks, isException);
			createSubstance (content_parent);
			return createTimerLabel (content_parent);
		}

		/// <summary>
		/// Places the input field directly after the first text entry instead of after all of them;
		/// for example, with three entries the child order is Substance_0, input, Substance_1,
		/// Substance_2.
		/// </summary>
		public UIInput CreateTransferInput (Transform content_parent, Transform button_parent, List<EventDelegate> callbacks, bool isException)
		{
			createTitle (content_parent);
			createButton (button_parent, callbacks, isException);
			UIInput popupInput = null;

			if (substances != null && substances.Count > 0) {
				for (int i = 0; i < substances.Count; i++) {
					GameObject substance = NGUITools.AddChild (content_parent.gameObject, substancePrefab);
					substance.name = string.Format ("Substance_{0}", i);
					substance.GetComponent<Popup_Substance> ().Init (substances [i]);
					if (i == 0) {
						popupInput = createInput (content_parent, callbacks [0]);
					}
				}
			} else {
				popupInput = createInput (content_parent, callbacks [0]);
			}

			return popupInput;
		}

		private UIInput createInput (Transform parent, EventDelegate callback)
		{
			GameObject popupInput = NGUITools.AddChild (parent.gameObject, inputPrefab);
			Popup_Input comp = popupInput.GetComponent<Popup_Input> ();
			comp.Init (input);
			comp.SetCallback (callback);

			return popupInput.GetComponent<UIInput> ();
		}

		private UILabel createTimerLabel (Transform parent)
		{
			GameObject label = NGUITools.AddChild (parent.gameObject, timerPrefab);
			return label.GetComponent<UILabel> ();
		}

		/// <summary>
		/// Buttons are added from the last index down to index 0, and each button i is paired with
		/// callbacks[i].
		/// </summary>
		private void createButton (Transform button_parent, List<EventDelegate> callbacks, bool isException, bool onlyButton = false)
		{
			if (buttons == null) {
				return;
			}

			for (int i = buttons.Count - 1; i >= 0; --i) {
				GameObject popupButton = NGUITools.AddChild (button_parent.gameObject, buttonPrefab);
				// The names count down from zero in creation order: with three buttons, i=2 gives
				// "Button_0", i=1 gives "Button_-1" and i=0 gives "Button_-2".
				popupButton.name = string.Format ("Button_{0}", i - (buttons.Count - 1));
				Popup_Button comp = popupButton.GetComponent<Popup_Button> ();
				comp.Init (buttons [i]);

				// A button without a matching callback is still shown, but it gets no click
				// action, no close action, no Return key and no size change.
				if (callbacks != null && callbacks.Count > i) {
					// Unless isException is set, ClosePopUp is added to the button's click list
					// before the caller's callback, so one click both closes the popup and runs
					// the caller's action.
					if (!isException) {
						comp.SetCallback ((EventDelegate)new EventDelegate (PopUpControl.inst.ClosePopUp));
					}

					comp.SetCallback (callbacks [i]);

					// Only button 0 responds to the Return key, and only in the full popup
					// layouts.
					if (i == 0 && !onlyButton) {
						comp.SetReturnKey (true);
					}

					if (onlyButton) {
						// More than two buttons use the narrower four-button width (234); one or
						// two buttons use the wider two-button width (306). Both have a height of
						// 90.
						if (buttons.Count > 2) {
							comp.Set4ButtonSize ();
						} else {
							comp.Set2ButtonSize ();
						}
					}
				}
			}
		}

		private void createSubstance (Transform content_parent)
		{
			if (substances == null) {
				return;
			}

			for (int i = 0; i < substances.Count; i++) {
				GameObject substance = NGUITools.AddChild (content_parent.gameObject, substancePrefab);
				substance.name = string.Format ("Substance_{0}", i);
				substance.GetComponent<Popup_Substance> ().Init (substances [i]);
			}
		}

		private void createTitle (Transform content_parent)
		{
			if (title == null) {
				return;
			}
			// No title is added in the Ingame, Observer or Story scenes, even when one is set.
			if (GlobalData.IsLoadedScene (SceneName.Ingame) || GlobalData.IsLoadedScene (SceneName.Observer) || GlobalData.IsLoadedScene (SceneName.Story)) {
				return;
			}

			if (title.TitleType == PopupTitleType.NOTITLE) {
				return;
			}

			// The title reuses the substance prefab; the PopupTitleInfo overload of
			// Popup_Substance.Init formats it instead of a text entry.
			GameObject substance = NGUITools.AddChild (content_parent.gameObject, substancePrefab);
			substance.name = "firstTitle";
			substance.GetComponent<Popup_Substance> ().Init (title);
		}

		private void createTooltip (Transform content_parent)
		{
			if (tooltip == null || string.IsNullOrEmpty (tooltip.Contents)) {
				return;
			}

			// The tooltip is added at the local origin of the parent that is passed in, and it is
			// skipped when its text is null or empty.
			GameObject tooltip_obj = NGUITools.AddChild (content_parent.gameObject, tooltipPrefab);
			tooltip_obj.name = "tooltip";
			tooltip_obj.GetComponent<Popup_Tooltip> ().SetContents (tooltip.Contents);
			tooltip_obj.transform.localPosition = Vector3.zero;

		}

		/// <summary>
		/// Returns this whether or not an image was added, so it can be chained with other calls on
		/// the same instance.
		/// </summary>
		public PopupInfos AddImage (Transform parent)
		{
			if (image == null) {
				return this;
			}

			GameObject go = NGUITools.AddChild (parent.gameObject, imagePrefab);
			go.GetComponent<Popup_Image> ().Init (image);

			return this;
		}
	}
    
	public static class ImageAtlasTypeExtension
	{
		/// <summary>
		/// Gives the local scale that Popup_Image applies to a sprite after MakePixelPerfect:
		/// PRODUCT sprites are shown at 0.7 of their pixel size, POTENTIAL sprites at 0.8, and all
		/// other types at full size.
		/// </summary>
		public static Vector2 GetSpriteScale (this ImageAtlasType type)
		{
			switch (type) {
			case ImageAtlasType.PRODUCT:
				return Vector2.one * .7f;
			case ImageAtlasType.POTENTIAL:
				return Vector2.one * .8f;
			default:
				return Vector2.one;
			}
		}
	}

	public class PopupImageInfo
	{
		/// <summary>
		/// When set, this atlas is used instead of the atlas looked up from imageAtlasType; the
		/// atlas type still decides the sprite's scale.
		/// </summary>
		public UIAtlas uiAtlas;
		private ImageAtlasType imageAtlasType;
		private string spriteName;

		/// <summary>
		/// The default is a PRODUCT image with an empty sprite name.
		/// </summary>
		public PopupImageInfo ()
		{
			this.spriteName = string.Empty;
			this.imageAtlasType = ImageAtlasType.PRODUCT;
		}

		public PopupImageInfo (ImageAtlasType imageAtlasType, string spriteName)
		{
			this.spriteName = spriteName;
			this.imageAtlasType = imageAtlasType;
		}

		public PopupImageInfo (UIAtlas uiAtlas, string spriteName)
		{
			this.spriteName = spriteName;
			this.uiAtlas = uiAtlas;
		}

		public PopupImageInfo (ImageAtlasType imageAtlasType, UIAtlas uiAtlas, string spriteName)
		{
			this.imageAtlasType = imageAtlasType;
			this.spriteName = spriteName;
			this.uiAtlas = uiAtlas;
		}

		public string Sprite {
			get {
				return spriteName;
			}
		}

		public ImageAtlasType ImageAtlasType {
			get {
				return imageAtlasType;
			}
		}
	}

	public class PopupButtonInfo
	{
		public PopupButtonStyle style;
		private string label_text;
		private string option_icon;
		private string option_text;

		/// <summary>
		/// Only the label text is passed through LocalizationDB.Dynamic; the option text and icon
		/// name are stored exactly as given.
		/// </summary>
		public PopupButtonInfo (PopupButtonStyle style, string label_text, string option_text = "", string option_icon = "")
		{
			this.style = style;
			this.label_text = LocalizationDB.Dynamic (label_text);
			this.option_text = option_text;
			this.option_icon = option_icon;
		}

		public string GetButtonSprite ()
		{
			return style.GetSpriteName ();
		}

		public string GetButtonLabel ()
		{
			return this.label_text;
		}

		public string GetOptionIcon ()
		{
			return option_icon;
		}

		public string GetOptionLabel ()
		{
			return option_text;
		}
	}

	public static class PopupButtonStyleExtention
	{
		/// <summary>
		/// Returns the sprite name from the loaded scene alone; the style argument is not used.
		/// </summary>
		public static string GetSpriteName (this PopupButtonStyle style)
		{
			if (GlobalData.IsLoadedScene (SceneName.Ingame) 
				|| GlobalData.IsLoadedScene (SceneName.Observer) 
				|| GlobalData.IsLoadedScene (SceneName.Story)
				) {
				return "Ingame_Main_Btn_CommonPop";
			}

			return "Popup_Button";
		}

		public static Color32 GetEffectColor (this PopupButtonStyle style)
		{
			// In the Ingame, Observer and Story scenes every style gets the same outline color; in
			// other scenes the color depends on the style.
			if (GlobalData.IsLoadedScene (SceneName.Ingame) || GlobalData.IsLoadedScene (SceneName.Observer) || GlobalData.IsLoadedScene(SceneName.Story)) {
				return ColorUtil.HexToRGBA32 ("6B3525");
			}

			switch (style) {
			case PopupButtonStyle.POSITIVE_SMALL:
			case PopupButtonStyle.NEGATIVE_SMALL:
				return ColorUtil.HexToRGBA32 ("69ACBA");
			case PopupButtonStyle.BUY_GEM_BUTTON:
				return ColorUtil.HexToRGBA32 ("5A2A90");
			case PopupButtonStyle.BUY_GOLD_BUTTON:
				return ColorUtil.HexToRGBA32 ("894D0D");
			default:
				return Color.white;
			}
		}

		public static Color32 GetFontColor (this PopupButtonStyle style)
		{
			if (GlobalData.IsLoadedScene (SceneName.Ingame) || GlobalData.IsLoadedScene (SceneName.Observer) || GlobalData.IsLoadedScene(SceneName.Story)) {
				return ColorUtil.HexToRGBA32 ("D9C4B8");
			}

			return Color.white;
		}

		public static Color32 GetButtonColor (this PopupButtonStyle style)
		{
			if (GlobalData.IsLoadedScene (SceneName.Ingame) || GlobalData.IsLoadedScene (SceneName.Observer) || GlobalData.IsLoadedScene(SceneName.Story)) {
				return Color.white;
			}

			switch (style) {
			case PopupButtonStyle.POSITIVE_SMALL:
			case PopupButtonStyle.NEGATIVE_SMALL:
				return ColorUtil.HexToRGBA32 ("3CA3E6");
			case PopupButtonStyle.BUY_GEM_BUTTON:
				return ColorUtil.HexToRGBA32 ("AB5CE3");
			case PopupButtonStyle.BUY_GOLD_BUTTON:
				return ColorUtil.HexToRGBA32 ("F79444");
			default:
				return Color.white;
			}
		}

		/// <summary>
		/// These sizes are applied in Popup_Button.Init, and CreateOnlyButtons then replaces them
		/// through Set2ButtonSize or Set4ButtonSize.
		/// </summary>
		public static Vector2 GetButtonSize (this PopupButtonStyle style)
		{
			switch (style) {
			case PopupButtonStyle.POSITIVE_SMALL:
			case PopupButtonStyle.NEGATIVE_SMALL:
				return new Vector2 (180, 60);
			default:
				return new Vector2 (180, 80);
			}
		}
	}

	public class PopupSubstanceInfo
	{
		private string message;
		private int fontSize;
		private string iconSprite; 
		private bool mailContent;

		/// <summary>
		/// The constructor decides the kind of entry: this overload makes a plain text entry, and
		/// the overload with an icon makes a mail entry.
		/// </summary>
		public PopupSubstanceInfo (string message, int fontSize)
		{
			this.message = message;
			this.fontSize = fontSize;
			this.iconSprite = string.Empty;
			this.mailContent = false;
		}

		public PopupSubstanceInfo (string message, int fontSize, string iconSprite)
		{
			this.message = message;
			this.fontSize = fontSize;
			this.iconSprite = iconSprite;
			this.mailContent = true;
		}

		public int FontSize {
			get {
				return fontSize;
			}
		}

		public string text {
			get {
				return message;
			}
		}

		public string Icon {
			get {
				return iconSprite;
			}
		}

		public bool IsMailContent {
			get {
				return this.mailContent;
			}
		}
	}

	public class PopupInputInfo
	{
		private UIInput.KeyboardType keyboardType;

		public PopupInputInfo (UIInput.KeyboardType keyboardType)
		{
			this.keyboardType = keyboardType;
		}

		public UIInput.KeyboardType KeyboardType {
			get {
				return keyboardType;
			}
		}
	}

	public static class PopupTitleTypeExtension
	{
		/// <summary>
		/// Returns a hex color without a leading '#', which Popup_Substance places inside an NGUI
		/// color tag around the title text.
		/// </summary>
		public static string GetFontColor (this PopupTitleType type)
		{
			switch (type) {
			case PopupTitleType.DEFAULT:
				return "438AD3";
			case PopupTitleType.ERROR:
				return "DD3D3D";
			default:
				return "FFFFFF";
			}
		}
	}

	public class PopupTitleInfo
	{
		private string title;
		private PopupTitleType titleType;

		public PopupTitleInfo (string title, PopupTitleType titleType)
		{
			this.title = title;
			this.titleType = titleType;
		}

		public string Title {
			get {
				return title;
			}
		}

		public PopupTitleType TitleType {
			get {
				return this.titleType;
			}
		}
	}

	public class PopupTooltipInfo
	{
		private string contents;

		public PopupTooltipInfo (string contents)
		{
			this.contents = contents;
		}

		public string Contents {
			get {
				return contents;
			}
		}
	}
}
