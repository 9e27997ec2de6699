/*
 * Renders one attendance event: a cell for each reward except the last, a separate lastItem for
 * the final reward, the expiry date, a description and a timer to the next daily reset. Init marks
 * earlier days complete. The day equal to attendanceCount is marked complete, or, if it was just
 * granted, gets a backlight effect and stays unmarked. EventView later runs the SetComplete
 * coroutine after its reward popup closes. If the panel is disabled before that, OnDisable sets
 * the final mark and hides the effect.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BlackSurvival.Model;
using UnityEngine;

public class EventAttendanceTypeA : MonoBehaviour
{
    private GameObject effect;

    public Transform itemTable;
    public UILabel priod;
    public UILabel desc;
    public ExpiredTimeLabel resetTimer;
    private AttendanceEventRecord attendanceEventRecord;
    public AttendanceItem lastItem;
    /// <summary>
    /// Starts as the record's flag and is set to false once Init has handled a newly granted day,
    /// so OnDisable then marks that day complete and hides the effect.
    /// </summary>
    bool isActivatedNow;

    /// <summary>
    /// Holds every cell except the final reward. A search by Count that finds nothing means the
    /// current day is the last one.
    /// </summary>
    public List<AttendanceItem> itemList = new List<AttendanceItem>();

    void Awake()
    {
    }

    void OnEnable()
    {
        SetResetTimer();
    }

    private void OnDisable()
    {
        if (attendanceEventRecord == null)
        {
            return;
        }

        var current = itemList.Find(x => x.Count == attendanceEventRecord.attendanceCount);
        if (current != null)
        {
            current.SetComplete(isActivatedNow == false);
        }

        if (effect != null)
        {
            effect.SetActive(isActivatedNow);
        }

        var attendanceEvent = GameDB.attendanceEvent.Find(attendanceEventRecord.eventId);
        // The final reward's key equals the reward count, so an attendanceCount equal to that
        // count means the current day is lastItem.
        if (attendanceEvent != null && attendanceEventRecord.attendanceCount == attendanceEvent.rewards.Count)
        {
            lastItem.SetComplete(isActivatedNow == false);    
        }
    }

    public void Init(AttendanceEventRecord attendanceEventRecord)
    {
        if (attendanceEventRecord == null)
        {
            ArchLogger.Error("[EventAttendanceTypeA.Init] attendanceEventRecord is null");
            return;
        }

        this.attendanceEventRecord = attendanceEventRecord;
        isActivatedNow = this.attendanceEventRecord.isActivatedNow;

        //이벤트디비에서 Id, rewards(회차, 보상정보) 가져오기
        var attendanceEvent = GameDB.attendanceEvent.Find(this.attendanceEventRecord.eventId);

        if (attendanceEvent == null)
        {
            ArchLogger.Error("[EventAttendanceTypeA.Init] attendanceEvent is null");
            return;
        }

        // 출석 아이템 리스트 생성
        foreach (var reward in attendanceEvent.rewards)
        {
            // Only days strictly before attendanceCount are complete here; with a count of 3, days
            // 1 and 2 are marked.
            bool isCompleted = reward.Key < this.attendanceEventRecord.attendanceCount ? true : false;

            // The key equal to the reward count is treated as the final reward and goes to
            // lastItem with the skin texture for its subtype.
            if (reward.Key == attendanceEvent.rewards.Count)
            {
                lastItem.Init(
                    reward.Key,
                    LocalizationDB.StringFormat("{0}회차 보상", reward.Key.ToString()),
                    reward.Value.GetName(),
                    string.Empty);
                lastItem.SetItemTexture(GameDB.character.GetSkinTexture(reward.Value.GetIntSubType()));
                lastItem.SetComplete(isCompleted);
            }
            else
            {
                itemList.Add(
                    CreateAttendanceItem(itemTable, reward.Key, reward.Value, isCompleted));
            }
        }

        //만료일표기
        var expireTime = this.attendanceEventRecord.expireDtm;
        // Year, then zero-padded month and day, so month 3 and day 2 give ".03.02".
        var expireTimeText = string.Format("{0}.{1:00}.{2:00}", expireTime.Year, expireTime.Month, expireTime.Day);
        priod.text = string.Format("{0} : {1}", LocalizationDB.Dynamic("만료일"), expireTimeText);

        var current = itemList.Find(x => x.Count == this.attendanceEventRecord.attendanceCount);
        if (current == null)
        {
            if (this.attendanceEventRecord.attendanceCount == attendanceEvent.rewards.Count)
            {
                //마지막 날 모두 획득했으면 isActivatedNow는 항상 true
                //별칸 처리
                if (isActivatedNow)
                {
                    // lastItem stays unmarked so that the SetComplete coroutine can mark it with
                    // its tween after the popup.
                    isActivatedNow = false;
                }
                else
                {
                    lastItem.SetComplete(true);
                }
            }

            //마지막날에 시작하는 이벤트는 없다고 가정
        }
        else
        {
            // A day granted just now gets the effect and waits for the coroutine; a day claimed
            // earlier is marked at once.
            if (isActivatedNow)
            {
                isActivatedNow = false;
                effect = CreateEffect(current.transform);
            }
            else
            {
                current.SetComplete(true);
            }
        }

        // 설명표기
        // event Attendance Record에 있는 eventID 검색
        var key = string.Format("AttendanceEvent/Desc/{0}", this.attendanceEventRecord.eventId);
        desc.text = LocalizationDB.Dynamic(key);

        SetResetTimer();
    }

    private AttendanceItem CreateAttendanceItem(Transform parent, int day, Goods goods, bool isCompleted)
    {
        var go = Instantiate(Resources.Load<GameObject>("PoolPrefab/LobbyPrefab/AttendanceItem")) as GameObject;
        go.transform.SetParent(parent);
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;

        var attendanceItem = go.GetComponent<AttendanceItem>();

        // Goods types not listed keep the prefab's default labels and image, but are still marked
        // and returned.
        switch (goods.goodsType)
        {
            case GoodsType.POTENTIAL_SKILL:
            case GoodsType.BOOSTER:
            case GoodsType.BOOSTER_DURATION:
            case GoodsType.SUPPLY_BOX:
            case GoodsType.TICKET:
            case GoodsType.ASSET:
                attendanceItem.Init(day, LocalizationDB.StringFormat("{0}회차", day.ToString()),
                    string.Format(goods.GetAmountFmt(), goods.amount),
                    goods.GetName());
                attendanceItem.SetItemSprite(goods.GetSpriteAtlas(), goods.GetSpriteName());
                break;
            case GoodsType.CHARACTER:
                attendanceItem.Init(day, LocalizationDB.StringFormat("{0}회차", day.ToString()), goods.GetName(), string.Empty);
                var characterSkinType = GameDB.character.GetDefaultSkinType(goods.GetIntSubType());
                attendanceItem.SetItemTexture(GameDB.character.GetEventStatTexture(characterSkinType));
                break;
            default:
                break;
        }

        attendanceItem.SetComplete(isCompleted);

        return attendanceItem;
    }

    private GameObject CreateEffect(Transform parent)
    {
        var go = Instantiate(Resources.Load<GameObject>("Effect/UI_Effect/ui_backlight_blue")) as GameObject;
        go.transform.SetParent(parent);
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;

        return go;
    }

    private void SetResetTimer()
    {
        // Tomorrow's local midnight plus the API time-zone offset in hours, so an offset of 9
        // points the timer at 09:00 tomorrow.
        var nextDay = DateTime.Today.AddDays(1).AddHours(ApiConstants.GetTimeZoneOffsetHour());
        resetTimer.setDateTime(nextDay);
    }

    /// <summary>
    /// Waits, then marks the current day's cell, or lastItem when no cell matches, and plays its
    /// tween.
    /// </summary>
    public IEnumerator SetComplete(bool value, float waitForSec)
    {
        yield return new WaitForSeconds(waitForSec);
        var currentItem = itemList.Find(x => x.Count == attendanceEventRecord.attendanceCount);
        if (currentItem == null)
        {
            lastItem.SetComplete(value);
            lastItem.PlayTweenScale();
        }
        else
        {
            currentItem.SetComplete(value);
            currentItem.PlayTweenScale();
        }
    }
}
