/*
 * Scrolling chat ticker for the observer, built from four pooled label objects under Grid.
 * ShowChatLog queues a message and starts PlayLog if it is not running. Every 0.25 s while
 * messages wait, PlayLog takes the oldest label, fills it, puts it back at the end of the pool and
 * tweens every label up by GAP_POS_Y. Init must run before ShowChatLog because it creates both
 * queues.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class Observer_ChatLog : MonoBehaviourInstance<Observer_ChatLog> {

    /// <summary>
    /// Pool of label objects in display order; the one at the front is the next to be reused.
    /// </summary>
    public Queue<GameObject> log;
    /// <summary>
    /// Messages waiting to be shown.
    /// </summary>
    Queue<ChatLog> chatQueue;

    public class ChatLog {
        public readonly string message;
        public readonly string emoji;

        public ChatLog(string message, string emoji = "") {
            this.message = message;
            this.emoji = emoji;
        }
    }

    private const float INIT_POS_Y = -40f;
    private const float GAP_POS_Y = 40f;
    /// <summary>
    /// Set before PlayLog starts, so repeated ShowChatLog calls start no more than one loop.
    /// </summary>
    bool isRunning;

    void OnDisable() {
        StopAllCoroutines();
    }

    GameObject dequeueObj;
    void Awake() {
        dequeueObj = null;
    }
    public void Init() {
        this.chatQueue = new Queue<ChatLog>();
        this.log = new Queue<GameObject>();
        // Finds the labels by the names "Grid/Label (1)" to "Grid/Label (4)", resets each one and
        // parks it at x -500, y -40.
        for (int i = 0; i < 4; i++) {
            log.Enqueue(transform.Find(string.Format("Grid/Label ({0})", i + 1)).gameObject);
        }
        GameObject[] logs = log.ToArray();
        for (int i = 0; i < logs.Length; i++) {
            logs[i].GetComponent<ChatObject>().Init();
            logs[i].transform.localPosition = new Vector3(-500, INIT_POS_Y, 0);
        }
        isRunning = false;
        if (this.chatQueue.Count > 0) {
            isRunning = true;
            StartCoroutine(PlayLog());
        }
    }

    public void ShowChatLog(AllLogType type, string message, string emoji = "") {
        chatQueue.Enqueue(new ChatLog(message, emoji));
        // The message is only queued; a new loop starts only if none is running.
        if (!isRunning) {
            isRunning = true;
            StartCoroutine(PlayLog());
        }
    }

    IEnumerator PlayLog() {
        while (isRunning) {
            // While nothing is queued, the loop yields once per frame.
            if(chatQueue.Count <= 0) {
                yield return null;
                continue;
            }
            try{
                dequeueObj = log.Dequeue();
                SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_CHAT);
                
            } catch(System.Exception e) { 
                ArchLogger.Error(e.ToString());
            }
            // The reused label moves to the back of the pool, so with four labels the fifth
            // message reuses the first message's label.
            try {
                dequeueObj.GetComponent<ChatObject>().SetObject(chatQueue.Dequeue());
                log.Enqueue(dequeueObj);
            } catch(System.Exception e) {
                ArchLogger.Error(e.ToString());
            }
            // Every label rises by 40 over 0.25 s, the same time as the wait below, so one message
            // is added per tween.
            GameObject[] logArray = log.ToArray();
            for (int i = 0; i < logArray.Length; i++)
                logArray[i].transform.DOLocalMoveY(logArray[i].transform.localPosition.y + GAP_POS_Y, 0.25f, true);

            yield return new WaitForSeconds(0.25f);
        }
    }
}
