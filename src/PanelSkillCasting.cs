/*
 * Displays a cast bar with an icon and a text that fills over a given duration. StartProgress arms
 * it. Update then fills it each frame, and once elapsed time passes the duration it closes the
 * panel and runs the end callback once. Hide aborts the cast: it rolls back the game status and
 * the active-action flag, then stops the timer through Reset, so the callback never runs.
 */
using System;
using UnityEngine;
using BlackSurvival.Model;

public class PanelSkillCasting : Ingame_Panel<PanelSkillCasting>
{
    public UIProgressBar progressBar;
    public UILabel label;
    public UISprite icon;

    private Action endCallback;
    private float duration;
    private float progressValue;
    private bool isEnable;

    protected override void _Awake()
    {
        SetOption(Options.Closable);
        AddOption(Options.BlockBackEvent);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Stops Update and leaves the bar full; Hide relies on it. Unity also calls a method of this
    /// name in the editor when the component is reset.
    /// </summary>
    private void Reset()
    {
        isEnable = false;
        SetProgressBar(1);
    }

    private void Update()
    {
        if (isEnable)
        {
            progressValue += Time.deltaTime;

            if (progressValue > duration)
            {
                progressValue = duration;
                isEnable = false;

                SetProgressBar(1);
                // The panel closes before the callback, so the callback runs with it already
                // closed.
                close();

                if (endCallback != null)
                {
                    endCallback();
                    endCallback = null;
                }
            }
            else
            {
                SetProgressBar(progressValue/duration);
            }
        }
    }

    private void SetProgressBar(float value)
    {
        value = Mathf.Clamp(value, 0f, 1f);
        progressBar.value = value;
    }

    public void StartProgress(float duration, string icon, string text, Action endCallback)
    {
        openPopup();
        this.label.text = text;
        this.icon.spriteName = icon;
        gameObject.SetActive(true);
        isEnable = true;
        progressValue = 0;
        this.duration = duration;

        this.endCallback = endCallback;
    }

    public void Hide()
    {
        // Battle is force-ended and FieldCasting drops to Idle; any other status is left
        // unchanged.
        if (Ingame.inst.game.gameStatus == GameContext.IngameStatus.Battle)
        {
            BattleManager.Instance.ForceEndBattle();
        }
        if (Ingame.inst.game.gameStatus == GameContext.IngameStatus.FieldCasting)
        {
            Ingame.inst.game.gameStatus = GameContext.IngameStatus.Idle;
        }
        if (Ingame_Panel<Ingame_Basic>.inst != null && Ingame_Panel<Ingame_Basic>.inst.GetActiveAction())
        {
            Ingame_Panel<Ingame_Basic>.inst.SetActiveAction(false);
        }
        Reset();
        close();
    }
}
