/*
 * Queues event effect requests and plays them on a pool of five UI rows taken from the children
 * Anchor/EventStat_0 to EventStat_4. Adding a request starts a repeating check every 0.3 seconds.
 * Each tick takes one request from the queue and gives it to an idle row. When three rows are
 * already showing, the oldest row is pushed out first. The check cancels itself once the queue is
 * empty. lastDequeTime records the last dequeue, and IsPlayingEvent uses it to report busy for
 * three more seconds.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

public class EventEffect : Ingame_Panel<EventEffect>
{
    private Queue<EventEffectData> queEventEffect;
    private DateTime lastDequeTime;
    private EventEffectUI[] arrEventEffectForm;
    /// <summary>
    /// Rows in on-screen order, oldest at index 0; a row's index here picks its Y slot when the
    /// rows are repositioned.
    /// </summary>
    List<EventEffectUI> curEffectList = new List<EventEffectUI>();  // 현재 출력중인 연출

    private const float INTERVAL_EVENT_WAIT_TIME = 0.3f;

    public EventEffect() { }

    protected override void _Awake()
    {
        // Starting at MinValue keeps the three-second check in IsPlayingEvent false until the
        // first effect is dequeued.
        lastDequeTime = DateTime.MinValue;

        SetOption(Options.Static);

        queEventEffect = new Queue<EventEffectData>();

        arrEventEffectForm = new EventEffectUI[5];
        for(int i = 0; i < arrEventEffectForm.Length; i++)
        {
            arrEventEffectForm[i] = new EventEffectUI
                (
                    transform.Find(string.Format("Anchor/EventStat_{0}", i)).gameObject,
                    i
                );
        }
    }

    public bool IsPlayingEvent()
    {
        // 큐에 연출이 남은 상태거나 이전 연출 실행 시간이 3초 이내일 경우
        if(queEventEffect.Count > 0)
        {
            return true;
        }

        if (lastDequeTime + TimeSpan.FromSeconds(3) > DateTime.Now)
        {
            return true;
        }

        return false;
    }

    public void AddNewEventEffect(EventEffectType effectType)
    {
        if (effectType == EventEffectType.NONE)
            return;

        queEventEffect.Enqueue(new EventEffectData(effectType, 0));
        // The guard stops a second repeater from stacking, which would drain the queue twice as
        // fast; the zero delay makes the first check run right away.
        if (!IsInvoking("CheckRemainQueueEventEffectAndExcute"))
            InvokeRepeating("CheckRemainQueueEventEffectAndExcute", 0, INTERVAL_EVENT_WAIT_TIME);
    }

    public void AddNewEventEffect(EventEffectType effectType, int _Type, string nickname, int damage, int skill = 0)
    {
        if (effectType == EventEffectType.NONE)
            return;

        queEventEffect.Enqueue(new EventEffectData(effectType, _Type, nickname, damage, skill));
        if (!IsInvoking("CheckRemainQueueEventEffectAndExcute"))
            InvokeRepeating("CheckRemainQueueEventEffectAndExcute", 0, INTERVAL_EVENT_WAIT_TIME);
    }

    private void CheckRemainQueueEventEffectAndExcute()
    {
        if (queEventEffect.Count > 0)
        {
            // Rows whose step has finished are dropped before counting, so effects that ended on
            // their own free a slot.
            curEffectList.RemoveAll(x => x.GetEventEffectStep().IsEndExcute);
            // 현재 출력 줄이 3줄 미만 일 경우 정상 출력
            if (curEffectList.Count < 3) {
                ExcuteNextEventEffect();
            }
            // 현재 출력 줄이 최대(3줄)일 경우
            // 현재 출력 줄 중 최상위 줄 제거 후 출력.
            // 출력 이후 정렬
            else if (curEffectList.Count >= 3) {
                // The oldest row leaves first. If no pool row is idle, ExcuteNextEventEffect
                // returns without dequeuing, and the request waits for the next tick.
                curEffectList[0].MoveExit();
                curEffectList.RemoveAt(0);
                ExcuteNextEventEffect();

            }
        }
        else
        {
            if (IsInvoking("CheckRemainQueueEventEffectAndExcute"))
                CancelInvoke("CheckRemainQueueEventEffectAndExcute");
        }
    }

    /// <summary>
    /// Counts every pool row whose step has not finished, whether or not it is still in
    /// curEffectList.
    /// </summary>
    private int GetWorkingEventUICount()
    {
        int count = 0;
        for (int i = 0; i < arrEventEffectForm.Length; i++)
        {
            if (arrEventEffectForm[i].GetEventEffectStep().IsEndExcute == false)
                count++;
        }
        return count;
    }

    private EventEffectUI GetIdelEventUI()
    {
        for (int i = 0; i < arrEventEffectForm.Length; i++)
        {
            // A row is reused only when it is both finished and inactive; this returns null when
            // none qualifies.
            if (arrEventEffectForm[i].GetEventEffectStep().IsEndExcute &&
                !arrEventEffectForm[i].GetGameObject().activeSelf)
                return arrEventEffectForm[i];
        }
        return null;
    }

    private void ExcuteNextEventEffect()
    {
        var targetEffectUI = GetIdelEventUI();
        if (targetEffectUI == null)
            return;

        // 연출 이펙트 생성 및 초기값 설정
        var targetEvent = queEventEffect.Dequeue();

        var pos = new Vector2();
        pos.x = -200;
        // The Y position is 110 times the count of running rows, minus 40, capped at 180. So 0
        // rows gives -40, 1 gives 70, and 2 or more give 180.
        pos.y = Mathf.Min(110 * GetWorkingEventUICount() - 40, 180);

        // 현재 출력줄 위치 정렬
        EffectRowPositionUpdate();
        // The new row is added after repositioning, so the tween only moves rows that were already
        // showing.
        curEffectList.Add(targetEffectUI);

        targetEffectUI.SetActive(true);
        targetEffectUI.SetEventEffectTypeAndShowEffect(targetEvent, pos);
        // IsPlayingEvent measures its three-second window from this time.
        lastDequeTime = DateTime.Now;
    }
    /// <summary>
    /// 현재 실행중인 이펙트의 위치를 재배치합니다.
    /// </summary>
    private void EffectRowPositionUpdate()
    {
        // 이펙트리스트의 실행 상태에 따라 위치를 재정렬
        for (int i = 0; i < curEffectList.Count; ++i)
        {
            if (!curEffectList[i].GetEventEffectStep().IsEndExcute)
            {
                Transform trans = curEffectList[i].GetGameObject().transform;
                // The row at index i tweens over 0.2 seconds to 110*i-40, so index 0 goes to -40,
                // 1 to 70 and 2 to 180.
                trans.DOLocalMoveY(110 * i - 40, 0.2f);
            }
        }
    }
}
