/*
 * Shows a cursor sprite, moves it to world positions and turns it into UI clicks. Visibility is
 * the sprite's alpha, and Move always shows the cursor.
 */
using UnityEngine;
using BlackSurvival.Model;

public class Ingame_Cursor : MonoBehaviourInstance <Ingame_Cursor>{
	UISprite cursor;
	UICamera uiCamera;
	protected override void _Awake()
	{
		cursor = GameUtil.Bind<UISprite>(transform, "CursorSprite");
		uiCamera = Camera.main.GetComponent<UICamera>();
	}

	public void Show()
	{
		cursor.alpha = 1f;
	}

	public void Move(Vector2 pos)
	{
		Show();
		cursor.transform.position = pos;
	}

	public void Hide()
	{
		cursor.alpha = 0;
	}

	public bool isVisible
	{
		get{ return cursor.alpha != 0;}
	}

	public void Click()
	{
		// The sprite's world position is converted to a screen point, and two FakeInput calls with
		// different flags are sent there to simulate the click.
		Vector2 screenPosition = Camera.main.WorldToScreenPoint(cursor.transform.position);
		ArchLogger.Debug("[CursorUI]FakeInput : {0}", screenPosition);
		uiCamera.FakeInput(screenPosition, true, false, true, false);
		uiCamera.FakeInput(screenPosition, false, true, false, false);
	}
}
