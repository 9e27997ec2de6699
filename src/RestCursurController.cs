/*
 * Cursor controller for the rest panel with no links, so the cursor only has a default node bound
 * to the panel root.
 */
using UnityEngine;
using BlackSurvival.Model;

// 테스트 스크립트.
public class RestCursurController : BaseCursorController
{
	private CursorNode defaultNode = new CursorNode(Ingame_Panel<Ingame_Rest>.inst.transform);

	public RestCursurController() : base() { }

	protected override void InitNodes()
	{
	}

	protected override CursorNode GetDefaultNode()
	{
		return defaultNode;
	}
}
