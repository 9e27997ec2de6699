/// <summary>
/// Handles the rest panel: one key closes it and three keys start a rest of a given casting type,
/// each with the weak button sound. The state stays REST while the Ingame_Rest panel is open and
/// reverts to BASIC afterwards.
/// </summary>
class RestStateKeyController : BaseKeyController
{
    public RestStateKeyController()
    {
    }

    public override void EnterState()
    {
        // The actions are defined on each entry, and the constructor defines none, so this
        // controller registers no rest keys before the first EnterState.
        DefAction(ArchActionCode.REST_CLOSE, delegate (ArchInput input)
        {
            if (input.isKeyDown)
            {
                SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_BTN_WEAK);
                Singleton<IngamePanelManager>.inst.closeOpenedPanel();
                return false;
            }
            return true;
        });
        DefAction(ArchActionCode.REST_SELECT_SLEEP, delegate (ArchInput input)
        {
            if (input.isKeyDown)
            {
                SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_BTN_WEAK);
                // Sleep maps to ST_CURE, recovery to HP_CURE and first aid to BANDAGE. The sound
                // plays before the rest starts.
                Ingame_Panel<Ingame_Rest>.inst.StartRest(BlackSurvival.Model.CastingType.ST_CURE);
                return false;
            }
            return true;
        });
        DefAction(ArchActionCode.REST_SELECT_RECOVERY, delegate (ArchInput input)
        {
            if (input.isKeyDown)
            {
                SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_BTN_WEAK);
                Ingame_Panel<Ingame_Rest>.inst.StartRest(BlackSurvival.Model.CastingType.HP_CURE);
                return false;
            }
            return true;
        });
        DefAction(ArchActionCode.REST_SELECT_FIRST_AID, delegate (ArchInput input)
        {
            if (input.isKeyDown)
            {
                SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_BTN_WEAK);
                Ingame_Panel<Ingame_Rest>.inst.StartRest(BlackSurvival.Model.CastingType.BANDAGE);
                return false;
            }
            return true;
        });
    }

    public override IngameState CheckState()
    {
        if (Ingame_Panel<Ingame_Rest>.inst.IsOpened())
        {
            return IngameState.REST;
        }

        return IngameState.BASIC;
    }

    /// <summary>
    /// Nothing to undo, since no cursor is bound in this state.
    /// </summary>
    public override void ExitState()
    {
    }
}
