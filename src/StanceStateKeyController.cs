/*
 * Handles the stance panel: one key closes it and three keys switch the character stance to
 * attack, normal or hide, each with the weak button sound. Unlike the rest panel, its actions are
 * defined once in the constructor, and EnterState and ExitState do nothing. The state stays STANCE
 * while Ingame_Stance is open and becomes BASIC once it closes.
 */
using UnityEngine;

class StanceStateKeyController : BaseKeyController
{
    public StanceStateKeyController()
    {
        DefAction(ArchActionCode.STANCE_CLOSE, delegate (ArchInput input)
        {
            if (input.isKeyDown)
            {
                SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_BTN_WEAK);
                Singleton<IngamePanelManager>.inst.closeOpenedPanel();
                return false;
            }
            return true;
        });
        DefAction(ArchActionCode.STANCE_SELECT_ATTACK, delegate (ArchInput input)
        {
            if (input.isKeyDown)
            {
                SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_BTN_WEAK);
                // Each selector passes its stance straight to OnClickChangeStance and consumes the
                // key. Here it is ATTACK, and the next two handlers pass NORMAL and HIDE.
                Ingame_Panel<Ingame_Stance>.inst.OnClickChangeStance(BlackSurvival.Model.CharacterStance.ATTACK);
                return false;
            }
            return true;
        });
        DefAction(ArchActionCode.STANCE_SELECT_NOMAL, delegate (ArchInput input)
        {
            if (input.isKeyDown)
            {
                SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_BTN_WEAK);
                Ingame_Panel<Ingame_Stance>.inst.OnClickChangeStance(BlackSurvival.Model.CharacterStance.NORMAL);
                return false;
            }
            return true;
        });
        DefAction(ArchActionCode.STANCE_SELECT_HIDE, delegate (ArchInput input)
        {
            if (input.isKeyDown)
            {
                SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_BTN_WEAK);
                Ingame_Panel<Ingame_Stance>.inst.OnClickChangeStance(BlackSurvival.Model.CharacterStance.HIDE);
                return false;
            }
            return true;
        });
    }

    public override void EnterState()
    {
    }

    public override IngameState CheckState()
    {
        // Polled to decide the state, so closing the panel by any route, including the close key,
        // returns control to BASIC.
        if (Ingame_Panel<Ingame_Stance>.inst.IsOpened())
        {
            return IngameState.STANCE;
        }

        return IngameState.BASIC;
    }

    public override void ExitState()
    {
    }
}
