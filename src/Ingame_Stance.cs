/*
 * Shows a stance-selection panel: on open it highlights the player's current stance. A click asks
 * the server to switch stance when a socket exists, or applies the stance locally otherwise. The
 * changed flag lets only one request through per opening, and it is cleared on open and when the
 * server rejects the change.
 */
using BlackSurvival.Model;
using System.Collections.Generic;

public class Ingame_Stance : Ingame_Panel<Ingame_Stance>
{
    public List<CharacterStanceButton> stanceButtons;
    private CharacterStance selectedStance;
    /// <summary>
    /// Set by the first click and kept until the panel reopens or the server refuses, so repeated
    /// clicks while a request is pending are ignored.
    /// </summary>
    private bool changed;

    protected override void _Awake()
    {
        SetOption(Options.Closable);
        InitProperties();
    }

    protected override void OnOpen()
    {
        selectedStance = Ingame.inst.player.fieldCharacter.characterStance;
        SetStance(selectedStance);
        changed = false;
    }

    private void InitProperties()
    {
        foreach (var button in stanceButtons)
        {
            var data = GameDB.battle.GetStanceData((int)button.stance);
            button.SetDesc(data.offenceRate, data.deffenceRate, data.findEnemyRate, data.befindEnemyRate, data.itemFindRate);
        }
    }

    public void OnClickChangeStance(CharacterStance clickedStance)
    {
        if (changed)
        {
            return;
        }
        changed = true;
        // Passes the current offence and defence to the effect manager before any stance change is
        // applied.
        Ingame_Panel<EffectManager>.inst.SetPointBeforeChangeStance(Ingame.inst.player.fieldCharacter.CharacterOffence, Ingame.inst.player.fieldCharacter.CharacterDefence);
        if (Ingame_Socket.Instance != null)
        {
            Ingame_Socket.Instance.StartChangeStance(clickedStance, (result) =>
            {
                if (result == true)
                {
                    SetStance(clickedStance);
                    MonoBehaviourInstance<Ingame_MainCollider>.Instance.Close();
                }
                else
                {
                    // A rejected change clears the flag so the player can try another stance
                    // without reopening the panel.
                    changed = false;
                }
            });
        }
        else
        {
            // Without a socket the stance is applied at once, and the flag stays set until the
            // next open.
            SetStance(clickedStance);
            MonoBehaviourInstance<Ingame_MainCollider>.Instance.Close();
        }
    }

    private void SetStance(CharacterStance selectedStance)
    {
        // The parameter shadows the field, so the field must be written through this.
        this.selectedStance = selectedStance;
        foreach (var button in stanceButtons)
        {
            if (button.stance == selectedStance)
            {
                button.Select();
            }
            else
            {
                button.Cancel();
            }
        }
    }
}
