/*
 * Acts as the default field state. CheckState walks a fixed priority list of panels and
 * conditions, returns the state of the first one that holds, and returns BASIC if none does. The
 * NONE action returns false while a search runs or the main collider is active. The other keys
 * search, move the inventory cursor, open panels, or use the potential or field skill. Most of
 * these keys call ResetCursor first. Colliders captured during construction gate the rest, map,
 * stance, potential and field-skill keys, and IsUsedPotential links the potential key to the
 * field-skill key.
 */
using UnityEngine;

class IdleStateKeyController : BaseKeyController
{
	ICursorController cursorController = new IdleCursorController();

	//------------------------------------------------------
	// return state
	public override IngameState CheckState()
	{
		// Order decides ties: game over comes first and battle comes before the panels. For
		// example, with CharInfo and Corpse both open, CHARACTER is returned.
		if (Ingame_Panel<GameOverEffect>.inst.IsOpened() || Ingame_Panel<GameWinEffect>.inst.IsOpened())
		{
			return IngameState.GAME_OVER;
		}
		else if (Ingame_Panel<Ingame_ItemPopup>.inst.IsOpened())
		{
			return IngameState.ITEMPOPUP;
		}
		else if (Ingame_Panel<Ingame_MiniMap>.inst.IsOpened())
		{
			return IngameState.MINI_MAP;
		}
		else if (Ingame.inst.game.gameStatus == GameContext.IngameStatus.Battle)
		{
			return IngameState.BATTLE;
		}
		else if (Ingame_Panel<Ingame_RememberBox>.inst.IsOpened())
		{
			return IngameState.REMAMBER_BOX;
		}
		else if (Ingame_Panel<Ingame_AliveList>.inst.IsOpened())
		{
			return IngameState.ALIVE_LIST;
		}
		else if (Ingame_Panel<Ingame_CharInfo>.inst.IsOpened())
		{
			return IngameState.CHARACTER;
		}
		else if (Ingame_Panel<Ingame_Rest>.inst.IsOpened())
		{
			return IngameState.REST;
		}
		else if (Ingame_Panel<Ingame_Stance>.inst.IsOpened())
		{
			return IngameState.STANCE;
		}
		else if (Ingame_Panel<Ingame_MakeItem>.inst.IsOpened())
		{
			return IngameState.MAKE_ITEM;
		}
		else if (MonoBehaviourInstance<Ingame_TreeNavigator>.inst.targetSelectList.gameObject.activeSelf)
		{
			return IngameState.NAVIGATOR;
		}
		else if (Ingame_Panel<Ingame_Corpse>.inst.IsOpened())
		{
			return IngameState.CORPSE;
		}
		else if (Ingame_Panel<ChattingManager>.inst.IsOpened())
		{
			return IngameState.CHAT;
		}
		else if (Ingame_Panel<PanelSkillCasting>.inst.IsOpened())
		{
			return IngameState.CASTRING;
		}
		else if (Ingame_Panel<Ingame_Choices>.inst.IsOpened())
		{
			return IngameState.HACKING;
		}
		else
		{
			return IngameState.BASIC;
		}
	}

	// Operation by state
	public override void ExitState()
	{
		// Leaving this state cancels the inventory cursor.
		cursorController.Cancel();
	}

	ArchInput smartStick;
	ArchInput smartKeyboard;

	// navigate key set
	public IdleStateKeyController() : base()
	{
		smartStick = ArchInputManager.Instance.GetInput(ArchActionCode.BASIC_OPEN_SMARTCOMMAND_JOYSTICK);
		smartKeyboard = ArchInputManager.Instance.GetInput(ArchActionCode.BASIC_OPEN_SMARTCOMMAND_KEYBOARD);
		// blocking input
		DefAction(ArchActionCode.NONE, (ArchInput input) =>
		{
			// if search now. or death animation exists.
			if (MonoBehaviourInstance<SearchManager>.inst.currentSequence == SearchManager.SequenceSearch.Searching ||
				MonoBehaviourInstance<Ingame_MainCollider>.inst.gameObject.activeSelf)
			{
				return false;
			}
			return true;
		});

		BindCursor(cursorController);

		// Esc
		DefAction(ArchActionCode.CASTRING_CANCLE, (ArchInput input) =>
		{
			// Esc is handled only while CastingUI is open; otherwise it returns true.
			if (input.isKeyDown && MonoBehaviourInstance<CastingUI>.inst.IsOpened())
			{
				SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_BTN_WEAK);
				MonoBehaviourInstance<CastingUI>.inst.OnEnd();
				return false;
			}
			return true;
		});

		// search
		DefAction(ArchActionCode.BASIC_SEARCH, (ArchInput input) =>
		{
			if (input.isKeyDown)
			{
				// When search is not ready, the key returns true instead of being consumed.
				if (Ingame_Panel<Ingame_Basic>.inst.IsReadySearch())
				{
					ResetCursor();
					MonoBehaviourInstance<SearchManager>.inst.Search();
					return false;
				}
			}
			return true;
		});

		// select slot
		DefAction(ArchActionCode.BASIC_UP_ITEM_SLOT, (ArchInput input) =>
		{
			if (input.isKeyDown)
			{
				// The first press moves the cursor onto the "inven" node; later presses move up
				// within it.
				if (cursorController.CheckNode("inven"))
				{
					cursorController.Move(CursorMover.UP);
				}
				else
				{
					cursorController.SetNode("inven");
				}

				return false;
			}
			return true;
		});

		DefAction(ArchActionCode.BASIC_DOWN_ITEM_SLOT, (ArchInput input) =>
		{
			if (input.isKeyDown)
			{
				// Works the same way as the up key, but moves down.
				if (cursorController.CheckNode("inven"))
				{
					cursorController.Move(CursorMover.DOWN);
				}
				else
				{
					cursorController.SetNode("inven");
				}

				return false;
			}
			return true;
		});

		// open rememberbox
		DefAction(ArchActionCode.BASIC_OPEN_MEMORY_BOX, (ArchInput input) =>
		{
			if (input.isKeyDown)
			{
				ResetCursor();
				Ingame_Panel<Ingame_Basic>.inst.OnClickRememberButton();
				SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_BTN_WEAK);
				return false;
			}
			return true;
		});

		// open alive list
		DefAction(ArchActionCode.BASIC_OPEN_ALIVELIST, (ArchInput input) =>
		{
			if (input.isKeyDown)
			{
				ResetCursor();
				Ingame_Panel<Ingame_AliveList>.inst.openPopup();
				SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_BTN_WEAK);
				return false;
			}
			return true;
		});

		// The lambdas capture these colliders and read enabled at each press. A disabled button
		// still consumes the key-down but does nothing.
		BoxCollider2D rest = Ingame_Panel<Ingame_Basic>.inst.transform.Bind<BoxCollider2D>("FieldCommand/Button_02");
		// open rest
		DefAction(ArchActionCode.BASIC_OPEN_REST, (ArchInput input) =>
		{
			if (input.isKeyDown)
			{
				if (rest.enabled)
				{
					// An open casting UI is ended before the rest popup opens.
					if (MonoBehaviourInstance<CastingUI>.inst.IsOpened())
					{
						MonoBehaviourInstance<CastingUI>.inst.OnEnd();
					}
					ResetCursor();
					Ingame_Panel<Ingame_Rest>.inst.openPopup();
					SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_BTN_WEAK);
				}
				return false;
			}
			return true;
		});

		BoxCollider2D map = Ingame_Panel<Ingame_Basic>.inst.transform.Bind<BoxCollider2D>("FieldCommand/Button_01");
		// open map
		DefAction(ArchActionCode.BASIC_OPEN_MINIMAP, (ArchInput input) =>
		{
			if (input.isKeyDown)
			{
				if (map.enabled)
				{
					ResetCursor();
					Ingame_Panel<Ingame_Basic>.inst.OnClickMoveBtn();
					SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_BTN_WEAK);
				}
				return false;
			}
			return true;
		});

		BoxCollider2D stance = Ingame_Panel<Ingame_Basic>.inst.transform.Bind<BoxCollider2D>("FieldCommand/Button_03");
		// open stance window
		DefAction(ArchActionCode.BASIC_OPEN_STANCE, (ArchInput input) =>
		{
			if (input.isKeyDown)
			{
				if (stance.enabled)
				{
					ResetCursor();
					Ingame_Panel<Ingame_Stance>.inst.openPopup();
					SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_BTN_WEAK);
				}
				return false;
			}
			return true;
		});

		// open Charactor detail window
		DefAction(ArchActionCode.BASIC_OPEN_CHARACTER, (ArchInput input) =>
		{
			if (input.isKeyDown)
			{
				ResetCursor();
				Ingame_Panel<Ingame_CharInfo>.inst.openPopup();
				return false;
			}
			return true;
		});

		// open inspiration navigation
		DefAction(ArchActionCode.BASIC_OPEN_NAVIGATION, (ArchInput input) =>
		{
			if (input.isKeyDown)
			{
				ResetCursor();
				Ingame_TreeNavigator.Instance.OnOpenSelectPanel();
				SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_BTN_WEAK);
				return false;
			}
			return true;
		});

		BoxCollider2D potential = Ingame_Panel<Ingame_Basic>.inst.transform.Bind<BoxCollider2D>("FieldCommand/Potential/PotentialBtn");
		// open Potential
		DefAction(ArchActionCode.BASIC_USE_POTENTIAL, (ArchInput input) =>
		{
			if (input.isKeyDown)
			{
				if (potential.enabled)
				{
					ResetCursor();
					// Inside this branch enabled is true, so this sets the flag that the next
					// field-skill press consumes.
					IsUsedPotential = potential.enabled;
					Ingame_Panel<Ingame_Basic>.inst.OnUsePotential();
					SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_BTN_WEAK);
				}
				return false;
			}
			return true;
		});

		BoxCollider2D fieldSkill = Ingame_Panel<Ingame_Basic>.inst.transform.Bind<BoxCollider2D>("FieldCommand/Skill/SkillBtn");
		// open Skill
		DefAction(ArchActionCode.BASIC_USE_FIELD_SKILL, (ArchInput input) =>
		{
			if (input.isKeyDown)
			{
				if (fieldSkill.enabled)
				{
					if (MonoBehaviourInstance<CastingUI>.inst.IsOpened())
					{
						MonoBehaviourInstance<CastingUI>.inst.OnEnd();
					}

					// Example: after a potential is used, the next field-skill press only clears
					// the flag. A later press uses the skill if search is ready. The sound plays
					// both times.
					if (IsUsedPotential)
					{
						IsUsedPotential = false;
					}
					else if (Ingame_Panel<Ingame_Basic>.inst.IsReadySearch())
					{
						ResetCursor();
						Ingame_Panel<Ingame_Basic>.inst.OnUseFieldSkill();
					}

					SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_BTN_WEAK);
				}
				return false;
			}
			return true;
		});
	}

	bool IsUsedPotential;

	/// <summary>
	/// Does nothing when the cursor is hidden. Otherwise it parks the cursor on "inven", cancels it
	/// and dims the inventory frame to 0.3 alpha.
	/// </summary>
	void ResetCursor()
	{
		if (MonoBehaviourInstance<Ingame_Cursor>.inst.isVisible)
		{
			cursorController.SetNode("inven");
			cursorController.Cancel();
			CommandOverlay.Instance.SetInvenFrameAlpha(.3f);
		}
	}
}
