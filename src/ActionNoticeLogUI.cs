/*
 * Shows notice messages raised by the game's event manager in a pool of labels, one every two
 * seconds with a chat sound. Each new label is placed at the bottom while visible ones scroll up
 * by its height. The handler is attached only while enabled, and a single coroutine drains the
 * queue.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class ActionNoticeLogUI : MonoBehaviour
{
    public UILabel[] log;

    Queue<int> queOrder;
    Queue<string> queLog;
    private float initPosY = -206;
    private float readyPosY;
    private float gapPosY = 60;
    /// <summary>
    /// Here true means the UpdateLog coroutine is running, so ShowLog starts at most one.
    /// </summary>
    bool moveEnd = false;

    const int widthSize = 440;

    Dictionary<int, float> posYList;
    int _index = 0;


    void Awake()
    {
        queLog = new Queue<string>();
        queOrder = new Queue<int>();
        posYList = new Dictionary<int, float>();
        readyPosY = initPosY;
        moveEnd = false;

        for (int i = 0; i < log.Length; i++)
        {
            if (log[i].gameObject.activeSelf) log[i].gameObject.SetActive(false);
        }
    }

    void OnEnable()
    {
        Ingame.inst.eventManager.OnSendNotiMsg += ShowLog;
        moveEnd = queLog.Count > 0;
        if (moveEnd)
        {
            StartCoroutine(UpdateLog());
        }

    }

    void OnDisable()
    {
        // The guard avoids a null dereference when Ingame.inst is null at disable time.
        if (Ingame.inst != null)
        {
            Ingame.inst.eventManager.OnSendNotiMsg -= ShowLog;

        }
    }

    private void ShowLog(string message)
    {
        // Wraps the message in an NGUI color tag before queueing.
        queLog.Enqueue("[ffdf48]" + message + "[-]");
        if (!moveEnd)
        {
            moveEnd = true;
            StartCoroutine(UpdateLog());
        }
    }

    private IEnumerator UpdateLog()
    {
        while (moveEnd == true)
        {
            string message = queLog.Dequeue();
            setLog(message);
            moveUpAllLog();
            SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_CHAT);
            yield return new WaitForSeconds(2.0f);

            // Messages queued during the two-second wait are taken on the next pass; the loop ends
            // only when the queue is empty after a wait.
            if (queLog.Count <= 0)
            {
                moveEnd = false;
            }
        }
    }

    void setLog(string message)
    {
        log[_index].text = message;
        // Scroll distance for this message is the label height plus 20.
        gapPosY = log[_index].height + 20f;
        log[_index].gameObject.SetActive(true);
        setPosY(_index, readyPosY);
        log[_index].GetComponent<TweenAlpha>().value = 1;
        log[_index].GetComponent<TweenAlpha>().ResetToBeginning();
        log[_index].GetComponent<TweenAlpha>().enabled = true;
        InsertPosYList(_index, gapPosY);
        log[_index].transform.GetChild(0).localPosition = new Vector2(log[_index].transform.GetChild(0).localPosition.x, -(log[_index].GetComponent<UILabel>().height * 0.5f));
        // Slots are used round-robin, overwriting the oldest; with three labels the order is 0, 1,
        // 2, 0.
        _index++;

        if (_index >= log.Length)
        {
            _index = 0;
        }
    }

    void InsertPosYList(int index, float pos)
    {
        if (posYList.ContainsKey(index))
        {
            posYList[index] = pos;
        }
        else
        {
            posYList.Add(index, pos);
        }
    }

    void setPosY(int _index, float posY)
    {
        log[_index].transform.localPosition = new Vector2(log[_index].transform.localPosition.x, posY);
    }

    void moveUpAllLog()
    {
        for (int i = 0; i < log.Length; i++)
        {
            if (log[i].gameObject.activeSelf)
            {
                log[i].transform.DOLocalMoveY(log[i].transform.localPosition.y + gapPosY, 0.05f, true);
            }
        }
    }
}
