/*
 * Shows log lines in a fixed pool of four labels. updateLog queues text and starts the PlayLog
 * coroutine if it is idle. PlayLog takes one queued line every 0.25 seconds, reuses the oldest
 * label for it, slides every label up by GAP_POS_Y and then fades the new one in. Clear and
 * OnDisable stop the coroutine, and Clear also drops queued text and blanks the labels.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class ObserverSearchLogUI : MonoBehaviour
{
    public UITable table;

    public readonly Vector3 INIT_POS = new Vector3(0f, -15f, 0f);

    private Queue<string> queLog;
    private Queue<UILabel> log;

    public const float GAP_POS_Y = 24f;

    private bool isRunning = false;
    private UILabel dequeueObj;

    private const int LOG_OBJECT_COUNT = 4;

    private void Awake()
    {
        queLog = new Queue<string>();
        log = new Queue<UILabel>();
        for (int i = 0; i < LOG_OBJECT_COUNT; i++)
        {
            // The labels are found by child path with indices 0 to 3.
            log.Enqueue(GameUtil.Bind<UILabel>(this.transform, string.Format("Table/CurrentState ({0})", i)));
        }

        ResetLog();
    }

    private void ResetLog()
    {
        isRunning = false;

        var arrLog = log.ToArray();
        for (int i = 0; i < arrLog.Length; i++)
        {
            arrLog[i].text = string.Empty;
            arrLog[i].transform.localPosition = INIT_POS;
        }
    }

    private void OnDisable()
    {
        this.StopCoroutine("PlayLog");
        isRunning = false;
    }

    public void updateLog(string log)
    {
        // Lines sent while the object is inactive are dropped, since a coroutine cannot start on
        // an inactive object.
        if (!this.gameObject.activeSelf) return;
        if (string.IsNullOrEmpty(log)) return;

        queLog.Enqueue(log);

        // isRunning keeps a second coroutine from starting. The coroutine keeps looping and waits
        // a frame whenever the queue is empty, until it is stopped.
        if (!isRunning)
        {
            isRunning = true;
            this.StartCoroutine("PlayLog");
        }
    }

    public void Clear()
    {
        this.StopCoroutine("PlayLog");
        queLog.Clear();
        ResetLog();
    }

    IEnumerator PlayLog()
    {
        while (isRunning)
        {
            if (queLog.Count <= 0)
            {
                yield return null;
            }
            else
            {
                try
                {
                    dequeueObj = log.Dequeue();
                }
                catch (System.Exception e)
                {
                    ArchLogger.Error(e.ToString());
                }

                dequeueObj.text = queLog.Dequeue();
                dequeueObj.gameObject.SetActive(true);
                dequeueObj.GetComponent<TweenAlpha>().ResetToBeginning();
                dequeueObj.transform.localPosition = INIT_POS;

                // The reused label goes back to the end of the queue, keeping it oldest first;
                // labels 0,1,2,3 become 1,2,3,0.
                log.Enqueue(dequeueObj);

                var currentObj = dequeueObj;
                foreach (var data in log)
                {
                    data.transform.DOLocalMoveY(data.transform.localPosition.y + GAP_POS_Y, 0.25f)
                        .OnComplete(delegate { currentObj.GetComponent<TweenAlpha>().PlayForward(); });
                }

                table.Reposition();

                yield return new WaitForSeconds(0.25f);
            }
        }
    }
}
