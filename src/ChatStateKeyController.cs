/*
 * Reports CHAT while the chat panel is open and BASIC otherwise.
 */
using UnityEngine;

class ChatStateKeyController : BaseKeyController
{
	public override IngameState CheckState()
	{
		if (Ingame_Panel<ChattingManager>.inst.IsOpened())
		{
			return IngameState.CHAT;
		}
		else
		{
			return IngameState.BASIC;
		}
	}
}
