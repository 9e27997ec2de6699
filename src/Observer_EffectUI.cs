/*
 * Event banner queue for the observer, covering death, siren, noise, gunshot, scream and hit
 * notices. Each Show overload skips NONE, enqueues an EffectQueue record and starts Run if it is
 * not running. Run takes one record every 0.25 s and shows it on the next ObserverEventEffect
 * slot, chosen in turn by NextCount. Init must be called first to create the queue. ResetAll stops
 * the loop and resets every slot but keeps the queued records.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Observer_EffectUI : MonoBehaviourInstance<Observer_EffectUI> {
    public ObserverEventEffect[] eventStats;

    /// <summary>
    /// Events waiting to be shown.
    /// </summary>
    Queue<EffectQueue> que;
    bool isRunning;
    /// <summary>
    /// Slot in eventStats for the next event; it advances in a cycle.
    /// </summary>
    int idx;

	public void Init() {
        que = new Queue<EffectQueue>();
        isRunning = false;
        idx = 0;

        for (int i = 0; i < eventStats.Length; i++)
            eventStats[i].Init();
    }

    /// <summary>
    /// Clearing isRunning lets the next Show start Run again; records already queued are kept.
    /// </summary>
    public void ResetAll() {
        StopAllCoroutines();
        isRunning = false;
        idx = 0;
        for (int i = 0; i < eventStats.Length; i++)
            eventStats[i].Reset();
    }


    /// <summary>
    /// Read-only record for one event. Fields a constructor does not take default to 0 or an empty
    /// string, and the skill name is looked up from its id when the record is built.
    /// </summary>
    private class EffectQueue {
        public readonly ObserverEffectType effectType;
        public readonly int skinType;
        public readonly string nickName;
        public readonly int damage;
        public readonly string skillName;

        public EffectQueue(ObserverEffectType effType) {
            this.effectType = effType;
            this.skinType = 0;
            this.nickName = string.Empty;
            this.damage = 0;
            this.skillName = string.Empty;
        }

        public EffectQueue(ObserverEffectType effectType, int skinType, string nickName) {
            this.effectType = effectType;
            this.skinType = skinType;
            this.nickName = nickName;
            this.damage = 0;
            this.skillName = string.Empty;
        }

        public EffectQueue(ObserverEffectType effectType, int skinType, string nickName, int damage, int skillId) {
            this.effectType = effectType;
            this.skinType = skinType;
            this.nickName = nickName;
            this.damage = damage;
            this.skillName = GameDB.skill.GetName(skillId);
        }

        /// <summary>
        /// Skin type 0 means no portrait, so null is returned.
        /// </summary>
        public Texture2D skinSprite() {
            if (skinType == 0) {
                return null;
            } else {
                return GameDB.character.GetEventStatTexture(skinType);
            }
        }
    }

    public enum ObserverEffectType {
        NONE,
        DEAD,
        SIREN,
        NOISY,
        SCREAM,
        GUN,
        HIT,
        HIT_CRITICAL,
    }

    public void Show(ObserverEffectType type) {
        if (type == Observer_EffectUI.ObserverEffectType.NONE)
            return;

        que.Enqueue(new EffectQueue(type));
        if (!isRunning) {
            isRunning = true;
            StartCoroutine(Run());
        }
    }

    public void Show(ObserverEffectType type, int skinType, string nickName) {
        if (type == Observer_EffectUI.ObserverEffectType.NONE)
            return;

        que.Enqueue(new EffectQueue(type, skinType, nickName));
        if (!isRunning) {
            isRunning = true;
            StartCoroutine(Run());
        }
    }

    public void Show(ObserverEffectType type, int skinType, string nickName, int damage, int skillId = 0) {
        if (type == Observer_EffectUI.ObserverEffectType.NONE)
            return;

        que.Enqueue(new EffectQueue(type, skinType, nickName, damage, skillId));
        if (!isRunning) {
            isRunning = true;
            StartCoroutine(Run());
        }
    }

    IEnumerator Run() {
        while (isRunning) {
            if (que.Count <= 0) {
                yield return null;
                continue;
            }
			try {
				EffectQueue deQue = que.Dequeue();

				switch (deQue.effectType) {
					case ObserverEffectType.DEAD:
						eventStats[idx].ShowDead(deQue.skinSprite(), deQue.nickName);
						break;
					// The siren banner also plays the siren sound effect.
					case ObserverEffectType.SIREN:
						eventStats[idx].ShowSiren();
						SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.EFFECT_SIREN);
						break;
					case ObserverEffectType.NOISY:
						eventStats[idx].ShowNoise();
						break;
					case ObserverEffectType.GUN:
						eventStats[idx].ShowGunSound();
						break;
					case ObserverEffectType.SCREAM:
						eventStats[idx].ShowScream();
						break;
					case ObserverEffectType.HIT:
						eventStats[idx].ShowHit(deQue.skinSprite(), deQue.nickName, deQue.damage, deQue.skillName);
						break;
					case ObserverEffectType.HIT_CRITICAL:
						eventStats[idx].ShowHitCritical(deQue.skinSprite(), deQue.nickName, deQue.damage, deQue.skillName);
						break;
					// For types with no case, continue skips both the slot advance and the 0.25 s
					// wait and goes straight to the next record.
					default:
						continue;
				}
			} catch(System.Exception e) {
                // A failed display is logged, and the slot still advances below.
                ArchLogger.Error(e.ToString());
			}

			idx = NextCount(idx);

			yield return new WaitForSeconds(0.25f);
        }
    }

    /// <summary>
    /// The next event goes to the first slot.
    /// </summary>
    public void ResetIndex() {
        idx = 0;
    }

    /// <summary>
    /// Wraps to 0 after the last slot; with 3 slots the index runs 0, 1, 2, 0.
    /// </summary>
    int NextCount(int idx) {
        if (idx >= eventStats.Length - 1)
            return idx = 0;

        return ++idx;
    }
}
