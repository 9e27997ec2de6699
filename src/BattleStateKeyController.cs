/*
 * Chooses the next in-game state while a battle may be running and maps the battle keys to actions
 * on the basic in-game panel. CheckState tests the minimap first, then skill casting, then the
 * battle status, and falls back to BASIC. EnterState records the entry time, and the NONE action
 * uses it to return false for 0.12 s after entering. The attack, runaway and combat-skill keys act
 * only on key-down and only outside the SurpriseAttack and CounterAttack battle modes. Each of
 * these keys plays a button sound, calls an Ingame_Basic handler and returns false.
 */
using UnityEngine;

class BattleStateKeyController : BaseKeyController
{
	Transform combatCommand;
	BoxCollider2D combatSkillCol;

	ArchTweenButton attackBtn;
	ArchTweenButton runaway;

	float enterTime;

	//------------------------------------------------------
	// return state
	public override IngameState CheckState()
	{
		// The minimap is tested first, so it wins even while casting or in battle.
		if (Ingame_Panel<Ingame_MiniMap>.inst.IsOpened())
		{
			return IngameState.MINI_MAP;
		}

		if (Ingame_Panel<PanelSkillCasting>.inst.IsOpened())
		{
			return IngameState.CASTRING;
		}
		else if (Ingame.inst.game.gameStatus == GameContext.IngameStatus.Battle)
		{
			return IngameState.BATTLE;
		}
		else
		{
			return IngameState.BASIC;
		}
	}
	
	// Operation by state
	public override void EnterState()
	{
		// Stores the entry time that the NONE guard in the constructor compares against.
		enterTime = Time.time;
	}

	public override void ExitState() { }

	//------------------------------------------------------
	ICursorController cursorController = new BattleCursorContorller();

	// navigate key set
	public BattleStateKeyController() : base()
	{
		DefAction(ArchActionCode.NONE, (ArchInput input) =>
		{
			// Example: entered at 10.00 s and input at 10.05 s gives 10.12 > 10.05, so false;
			// input at 10.20 s returns true.
			if (enterTime + .12f > Time.time)
			{
				return false;
			}
			return true;
		});

		BindCursor(cursorController);

		// Looked up once during construction, so the Ingame_Basic panel must already exist when
		// this controller is built.
		combatCommand = Ingame_Panel<Ingame_Basic>.inst.transform.Bind<Transform>("CombatCommand");

		// Attack without items
		DefAction(ArchActionCode.BATTLE_ATTACK, (ArchInput input) =>
		{
			// In SurpriseAttack or CounterAttack mode, and on anything but key-down, the key is
			// not handled and the lambda returns true.
			if (input.isKeyDown && BattleManager.Instance.GetBattleMode() != BattleMode.SurpriseAttack && BattleManager.Instance.GetBattleMode() != BattleMode.CounterAttack)
			{
				SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_BTN_WEAK);
				Ingame_Panel<Ingame_Basic>.inst.OnClickAttack1();
				return false;
			}
			return true;
		});

		// runaway
		DefAction(ArchActionCode.BATTLE_RUNAWAY, (ArchInput input) =>
		{
			if (input.isKeyDown && BattleManager.Instance.GetBattleMode() != BattleMode.SurpriseAttack && BattleManager.Instance.GetBattleMode() != BattleMode.CounterAttack)
			{
				SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_BTN_WEAK);
				Ingame_Panel<Ingame_Basic>.inst.OnClickRunAway();
				return false;
			}
			return true;
		});

		// Use CombatSkill
		combatSkillCol = combatCommand.Bind<BoxCollider2D>("Skill/SkillBtn");
		DefAction(ArchActionCode.BATTLE_COMBAT_ATTACK, (ArchInput input) =>
		{
			if (input.isKeyDown && BattleManager.Instance.GetBattleMode() != BattleMode.SurpriseAttack && BattleManager.Instance.GetBattleMode() != BattleMode.CounterAttack)
			{
				// The collider is bound once, but its null, active and enabled state is checked at
				// each press, so the key only fires while the skill button can be used.
				if (combatSkillCol != null && combatSkillCol.gameObject.activeSelf && combatSkillCol.enabled)
				{
					SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_BTN_WEAK);
					Ingame_Panel<Ingame_Basic>.inst.OnUseCombatSkill();
					return false;
				}
			}
			return true;
		});
	}
}
