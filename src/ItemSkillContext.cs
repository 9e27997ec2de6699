/*
 * ItemSkillContext tracks one active item skill on the client: its stack count, remaining duration
 * and remaining cooldown. It counts these down on every IngameProgress tick and asks the socket
 * for a fresh status when either one reaches zero. The factory chooses the class by skill id, and
 * only id 5029 gets the GPS subclass, whose disposable() returns true. Building a context
 * subscribes it to the tick event, and Deactivate removes that subscription, so a context keeps
 * ticking until it is deactivated. Activate, Update and Deactivate each raise the matching
 * eventManager notification after the state has changed.
 */
using System;
using BlackSurvival.Model;

public class ItemSkillContextFactory
{
    /// <summary>
    /// Any id other than 5029 falls through to the base context.
    /// </summary>
    public static ItemSkillContext Create(SkillData skillData)
    {
        switch (skillData.skillId)
        {
            case 5029: return new ItemSkillContext_GPS(skillData);
        }

        return new ItemSkillContext(skillData);
    }
}

public class ItemSkillContext
{
    public readonly SkillData data;

    public float cooltime;
    public float initialCooltime;

    public float duration;
    public float initialDuration;

    public int stackCount;
    public int maxStackCount;

    public ItemSkillContext(SkillData data)
    {
        // Subscribing here means the countdown starts as soon as the object exists, even before
        // Activate supplies any values.
        SingletonMonoBehaviour<IngameProgress>.Instance.UpdateObservers +=
            new IngameProgress.UpdateHandler(Progress);
        this.data = data;
    }

    /// <summary>
    /// Overwrites every tracked value with the server's status, so any local countdown progress is
    /// replaced, not merged.
    /// </summary>
    private void UpdateStatus(BlackSurvival.Model.SkillStatus skillStatus)
    {
        SetStack(skillStatus.stackCount, skillStatus.maxStack);
        duration = skillStatus.remainDuration;
        cooltime = skillStatus.remainCooltime;

        initialDuration = skillStatus.initialDuration;
        initialCooltime = skillStatus.initialCoolTime;
    }

    public void Activate(BlackSurvival.Model.SkillStatus skillStatus)
    {
        UpdateStatus(skillStatus);
        Ingame.inst.eventManager.ItemSkillActivated(this);
    }

    public void Update(BlackSurvival.Model.SkillStatus skillStatus)
    {
        UpdateStatus(skillStatus);
        Ingame.inst.eventManager.ItemSkillUpdated(this);
    }

    public void Deactivate()
    {
        // A new delegate over the same method and instance compares equal to the one added in the
        // constructor, so this removes it.
        SingletonMonoBehaviour<IngameProgress>.Instance.UpdateObservers -=
            new IngameProgress.UpdateHandler(Progress);

        Ingame.inst.eventManager.ItemSkillDeactivated(this);
    }

    private void SetStack(int stackCount, int maxStackCount)
    {
        this.stackCount = stackCount;
        this.maxStackCount = maxStackCount;
    }

    private void Progress(float tick)
    {
        // Duration is handled before cooldown in the same tick. Once a value is clamped to 0,
        // later ticks skip it, so each expiry sends one request. Example: duration 0.3 with tick
        // 0.5 gives -0.2, which is clamped to 0 and triggers FinishSkillDuration.
        if (duration > 0)
        {
            duration -= tick;
            if (duration < 0)
            {
                duration = 0;
                Ingame_Socket.Instance.FinishSkillDuration(data.skillId, (skillStatus) =>
                {
                    if (skillStatus.remainCooltime > 0)
                    {
                        cooltime = skillStatus.remainCooltime;
                    }
                    Update(skillStatus);
                });
            }
        }
        if (cooltime > 0)
        {
            cooltime -= tick;
            if (cooltime < 0)
            {
                cooltime = 0;
                // The cooldown expiry sends the same request as the duration expiry. A null status
                // leaves the values at zero and raises no update event.
                Ingame_Socket.Instance.FinishSkillDuration(data.skillId, (skillStatus) =>
                {
                    if (skillStatus == null) return;
                    Update(skillStatus);
                });
            }
        }
    }

    public virtual string GetSkillName()
    {
        return data.GetName();
    }

    public virtual string GetSkillIcon()
    {
        return data.GetIconSprite();
    }

    public virtual bool disposable()
    {
        return false;
    }
}

public class ItemSkillContext_GPS : ItemSkillContext
{
    public ItemSkillContext_GPS(SkillData skillData) : base(skillData)
    {
    }
    public override bool disposable()
    {
        return true;
    }
}
