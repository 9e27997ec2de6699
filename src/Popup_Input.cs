/*
 * Sets up a popup's text input field for the loaded scene. Awake binds the input and its child
 * sprites and loads the atlases. Init sets the keyboard type and then applies one of three looks:
 * the Title scene gets the title atlas, the smaller lobby size and a 3D BoxCollider; the Lobby
 * scene gets the same size and hides the "Bg" image; every other scene gets the larger size and
 * the in-game frame and shows "Bg".
 */
using UnityEngine;
using BlackSurvival.Model;

public class Popup_Input : MonoBehaviour
{
	private UIInput input;
	private UILabel input_label;
	private UIAtlas titleAtlas;
	private UIAtlas ingameAtlas;

	private readonly Vector2 lobby_size = new Vector2 (354f, 46f);
	private readonly Vector2 ingame_size = new Vector2 (440, 80);

	private GameObject onlyImageObj;
	private UISprite input_sprite;

	void Awake ()
	{
		input = GetComponent<UIInput> ();
		input_label = GetComponent<UILabel> ();
		input_sprite = GameUtil.Bind<UISprite> (transform, "Bg_Sub");
		onlyImageObj = transform.Find ("Bg").gameObject;

		titleAtlas = Resources.Load ("Atlas/Title", typeof(UIAtlas)) as UIAtlas;
		// Outside the Lobby scene, ingameAtlas holds the in-game atlas; in the Title scene Init
		// uses titleAtlas instead.
		if (GlobalData.IsLoadedScene (SceneName.Lobby)) {
			ingameAtlas = Resources.Load ("Atlas/LobbyUI", typeof(UIAtlas)) as UIAtlas;
		} else {
			ingameAtlas = Resources.Load ("Atlas/IngameUI_1st", typeof(UIAtlas)) as UIAtlas;
		}
	}

	public void Init (PopupInputInfo input)
	{
		this.input.keyboardType = input.KeyboardType;
		if (GlobalData.IsLoadedScene (SceneName.Title)) {
			input_sprite.atlas = titleAtlas;
			input_sprite.spriteName = "Text_Box";
			input_sprite.SetDimensions ((int)lobby_size.x, (int)lobby_size.y);
			input_label.SetDimensions ((int)lobby_size.x, (int)lobby_size.y);

			gameObject.AddComponent<BoxCollider> ();
		} else if (GlobalData.IsLoadedScene (SceneName.Lobby)) {
			input_sprite.SetDimensions ((int)lobby_size.x, (int)lobby_size.y);
			input_label.SetDimensions ((int)lobby_size.x, (int)lobby_size.y);
			input_sprite.atlas = ingameAtlas;
			input_sprite.spriteName = "Text_Box";
			onlyImageObj.SetActive (false);
		} else {
			input_sprite.SetDimensions ((int)ingame_size.x, (int)ingame_size.y);
			input_label.SetDimensions ((int)ingame_size.x, (int)ingame_size.y);
			input_sprite.atlas = ingameAtlas;
			input_sprite.spriteName = "Ingame_Common_Frame";
			onlyImageObj.SetActive (true);
		}
	}

	public void SetCallback (EventDelegate callback)
	{
		// EventDelegate.Set replaces any existing submit actions with this one, unlike
		// Popup_Button.SetCallback, which adds to its list.
		EventDelegate.Set (input.onSubmit, callback);
	}
}
