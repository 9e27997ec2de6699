/*
 * Delivers a notification to its target by SendMessage right away, or holds it in a queue while
 * the in-game scene is searching or mid-battle. ExecuteNotification later drains the queue in a
 * coroutine, sending one message per frame. A running flag keeps a second drain from starting
 * while one is active.
 */
using UnityEngine;
using System.Collections;

public class NotificationsQueueMananger : SingletonMonoBehaviour<NotificationsQueueMananger> {

	private Queue notiQue;

	private bool isRunningDeque;

	/// <summary>
	/// Holds the target object, method name and argument for one deferred SendMessage call.
	/// </summary>
	public class Model {
		public GameObject target;
		public object param;
		public string method;
		public Model(GameObject target, string method, object param) {
			this.target = target;
			this.param = param;
			this.method = method;
		}
	}

	void Awake(){
		notiQue = new Queue ();
	}

	
    public bool IsRemainQue()
    {
        if (notiQue == null)
        {
            return false;
        }

        if (notiQue.Count > 0)
        {
            return true;
        }

        return false;
    }

    public void EnqueueNoti(Model model) {
        bool nowSync = false;
        // Deferral happens only in the in-game scene: during Searching, or during Battle when the
        // mode is a surprise attack or the sequence is Fighting.
        if ( GlobalData.IsLoadedScene(SceneName.Ingame) )
        {
            if (Ingame.inst.game.gameStatus == GameContext.IngameStatus.Searching)
            {
                nowSync = true;
            }

            if (Ingame.inst.game.gameStatus == GameContext.IngameStatus.Battle)
            {
                if (BattleManager.Instance.GetBattleMode() == BattleMode.SurpriseAttack)
                {
                    nowSync = true;
                }
                else if (BattleManager.Instance.GetSequence() == BattleManager.Sequence.Fighting)
                {
                    nowSync = true;
                }
            }
        }

        if (nowSync)
        {
            notiQue.Enqueue(model);
        }
        else
        {
            // Sent immediately; a target without a receiver for the method is not treated as an
            // error.
            model.target.SendMessage(model.method, model.param,SendMessageOptions.DontRequireReceiver);
        }
	}


    /// <summary>
    /// 대기중인 노티파이 실행.
    /// </summary>
    public void ExecuteNotification()
    {
        if (!isRunningDeque)
        {
            StartCoroutine(DequeueNoti());
        }
    }

	IEnumerator DequeueNoti () {
        isRunningDeque = true;
		while (notiQue.Count > 0 && notiQue != null) {
			var noti = (Model)notiQue.Dequeue ();
			// A receiver that throws is logged, and the loop then goes on to the next queued item.
			try {
				noti.target.SendMessage (noti.method, noti.param, SendMessageOptions.DontRequireReceiver);
			} catch (System.Exception e) {
                isRunningDeque = false;
				ArchLogger.Error ("[Noti_Que] Dequeue.Exception = " + e.Message);
				e = null;
			}
			yield return new WaitForEndOfFrame ();
		}
        isRunningDeque = false;
	}


}
