/*
 * Cursor controller for the stance panel with no links, so the cursor only has a default node
 * bound to the panel root.
 */
using UnityEngine;
using BlackSurvival.Model;


// 테스트 스크립트.
public class StanceCursorController : BaseCursorController
{
	private CursorNode defaultNode = new CursorNode(Ingame_Panel<Ingame_Stance>.inst.transform);

	public StanceCursorController() : base() { }

	protected override void InitNodes()
	{
	}

	protected override CursorNode GetDefaultNode()
	{
		return defaultNode;
	}
}
