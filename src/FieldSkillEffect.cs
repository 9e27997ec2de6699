/*
 * Shows the looping visual effect for certain field-status skills as children of this object,
 * driven by the in-game event manager. OnEnable subscribes Play, Stop and ForceStop to the
 * field-status events, but only when the in-game effect option is on and Ingame.inst exists. For a
 * non-observer, it also replays the statuses the player already has. Each skill id gets one effect
 * instance, loaded from Resources on first use, cached in effList and reused afterwards. EffObject
 * gives each instance three ways to end: Play restarts it, Stop lets it wind down in place, and
 * ForceStop clears and hides it.
 */
using BlackSurvival.Model;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FieldSkillEffect : MonoBehaviour
{
    /// <summary>
    /// Wraps one spawned effect instance. The instance must have a child named "Effect", and both
    /// the particle system and the animator are read from that child.
    /// </summary>
    public class EffObject
    {
        Transform t;
        ParticleSystem ps;
        Animator anim;

        const string START_FIELD_STATUS = "start";
        const string STOP_FIELD_STATUS = "end";

        public EffObject(Transform trans)
        {
            t = trans;
            ps = t.Find("Effect").GetComponent<ParticleSystem>();
            anim = t.Find("Effect").GetComponent<Animator>();
        }

        /// <summary>
        /// Reactivates an object that ForceStop hid, restarts the particles and puts the animator
        /// into the "start" state.
        /// </summary>
        public void Play()
        {
            if (t == null)
                return;

            if (!t.gameObject.activeSelf)
                t.gameObject.SetActive(true);
            
            if (ps != null)
            {
                // Stopping first makes a repeated activation restart the particles from the
                // beginning instead of continuing the running cycle.
                if (ps.isPlaying)
                    ps.Stop();
                ps.Play();
            }
            
            if (anim != null)
                anim.Play(START_FIELD_STATUS);                
        }

        /// <summary>
        /// Graceful end: emission stops and the animator plays "end", but the object stays active.
        /// An already hidden instance is left untouched.
        /// </summary>
        public void Stop()
        {
            if (t == null || !t.gameObject.activeSelf)
                return;

            if (ps != null)
                ps.Stop();

            if (anim != null)
                anim.Play(STOP_FIELD_STATUS);
        }

        public void ForceStop()
        {
            if (t == null || !t.gameObject.activeSelf)
                return;

            if (ps != null)
                ps.Clear();

            t.gameObject.SetActive(false);
        }        
    }

    /// <summary>
    /// One cached effect per skill id, created on its first activation. Entries are never removed,
    /// so later activations reuse the same child.
    /// </summary>
    private Dictionary<int, EffObject> effList;

    void Awake()
    {
        effList = new Dictionary<int, EffObject>();
    }

    void OnEnable()
    {
        if (!GlobalData.GetIngameEffectOption())
            return;

        if (Ingame.inst == null)
            return;

        Ingame.inst.eventManager.OnFieldStatusActivated += Play;
        Ingame.inst.eventManager.OnFieldEffectDeactivated += Stop;
        Ingame.inst.eventManager.OnFieldEffectForceDeactivated += ForceStop;

        // Observers skip the replay, since fieldStatusSet belongs to the local player.
        if (Ingame.inst == null || Ingame.inst.observer != null)
            return;

        if (Ingame.inst.player.fieldStatusSet == null || Ingame.inst.player.fieldStatusSet.Count <= 0)
            return;

        // Replays statuses that were already active before this component was enabled, so their
        // effects show at once.
        for (int i = 0; i < Ingame.inst.player.fieldStatusSet.Count; i++)
            Play(new FieldStatusNoti(Ingame.inst.player.fieldStatusSet[i]));
    }

    void OnDisable()
    {
        if (Ingame.inst == null)
            return;

        // Removing a handler that was never added is a no-op for C# events, so this is harmless
        // when OnEnable returned early.
        Ingame.inst.eventManager.OnFieldStatusActivated -= Play;
        Ingame.inst.eventManager.OnFieldEffectDeactivated -= Stop;
        Ingame.inst.eventManager.OnFieldEffectForceDeactivated -= ForceStop;
    }

    void OnDestroy()
    {
        if (Ingame.inst == null)
            return;

        if (!GlobalData.GetIngameEffectOption())
            return;

        Ingame.inst.eventManager.OnFieldStatusActivated -= Play;
        Ingame.inst.eventManager.OnFieldEffectDeactivated -= Stop;
        Ingame.inst.eventManager.OnFieldEffectForceDeactivated -= ForceStop;
    }

    public void Play(FieldStatusNoti noti)
    {
        if (effList == null)
            effList = new Dictionary<int, EffObject>();

        bool isShowEffect = false;
        // Only the three listed skills have effects. Any other skill id returns without creating
        // or playing anything.
        switch ((Skill)noti.fieldStatusSet.skillId)
        {
            case Skill.ARSON_E:
            case Skill.NO_EXCAVATION_E:
            case Skill.PEACEMAKER_E:
                isShowEffect = true;
                break;
        }

        if (!isShowEffect)
            return;

        EffObject thiz = null;
        if (effList.ContainsKey(noti.fieldStatusSet.skillId))
        {
            thiz = effList[noti.fieldStatusSet.skillId];
        }
        else
        {
            // The prefab path is built from the id. For example, skill id 12 loads
            // "Effect/Skill/fieldStatus_12".
            GameObject eff = NGUITools.AddChild(gameObject, Resources.Load<GameObject>(string.Format("Effect/Skill/fieldStatus_{0}", noti.fieldStatusSet.skillId)));
            thiz = new EffObject(eff.transform);
            effList.Add(noti.fieldStatusSet.skillId, thiz);
        }

        thiz.Play();
    }

    public void Stop(FieldStatusNoti noti)
    {
        if (effList == null || effList.Count <= 0)
            return;

        // Only cached effects can be stopped. A skill that was never played has nothing to stop.
        if (effList.ContainsKey(noti.fieldStatusSet.skillId))
            effList[noti.fieldStatusSet.skillId].Stop();
    }

    IEnumerator DisableObject()
    {
        yield return new WaitForSeconds(2f);
        foreach (EffObject elem in effList.Values)
        {
            elem.ForceStop();
        }
    }

    /// <summary>
    /// Clears and hides every cached effect, whatever skill raised the event.
    /// </summary>
    public void ForceStop()
    {
        if (effList == null || effList.Count <= 0)
            return;

        foreach (EffObject elem in effList.Values)
        {
            elem.ForceStop();
        }
    }
}
