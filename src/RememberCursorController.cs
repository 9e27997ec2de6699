/*
 * Cursor map for the remember box panel: an invisible entry node sends any arrow key to the first
 * of four boxes, which are chained left and right.
 */
using UnityEngine;
using BlackSurvival.Model;


// 테스트 스크립트.
public class RememberCursorController : BaseCursorController
{
	public CursorNode defaultNode = new CursorNode(Ingame_Panel<Ingame_RememberBox>.inst.transform);

	public RememberCursorController() : base() { }

	protected override void InitNodes()
	{
		this.defaultNode.invisibleCursor = true;
		
		CursorNode box1 = new CursorNode(Ingame_Panel<Ingame_RememberBox>.inst.transform.Bind("Remember_Box_Grid/Box_01/BG"));
		CursorNode box2 = new CursorNode(Ingame_Panel<Ingame_RememberBox>.inst.transform.Bind("Remember_Box_Grid/Box_02/BG"));
		CursorNode box3 = new CursorNode(Ingame_Panel<Ingame_RememberBox>.inst.transform.Bind("Remember_Box_Grid/Box_03/BG"));
		CursorNode box4 = new CursorNode(Ingame_Panel<Ingame_RememberBox>.inst.transform.Bind("Remember_Box_Grid/Box_04/BG"));
		
		// All four directions from the entry go to box1, so any first press selects it.
		defaultNode.LinkNode(CursorMover.UP, box1);
		defaultNode.LinkNode(CursorMover.DOWN, box1);
		defaultNode.LinkNode(CursorMover.RIGHT, box1);
		defaultNode.LinkNode(CursorMover.LEFT, box1);

		// Each direction is linked separately; box1 has no left link and box4 no right link, so
		// the chain does not wrap.
		box1.LinkNode(CursorMover.RIGHT, box2);
		box2.LinkNode(CursorMover.LEFT, box1);
		box2.LinkNode(CursorMover.RIGHT, box3);
		box3.LinkNode(CursorMover.LEFT, box2);
		box3.LinkNode(CursorMover.RIGHT, box4);
		box4.LinkNode(CursorMover.LEFT, box3);

		// Registers box1 under the tag "box1".
		SetTag("box1", box1);
	}

	protected override CursorNode GetDefaultNode()
	{
		return defaultNode;
	}
}
