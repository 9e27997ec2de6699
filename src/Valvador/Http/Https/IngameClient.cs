/*
 * Runs the in-game request/response protocol over one WebSocket, and every socket callback arrives
 * on the main thread through the socket's dispatcher. Request turns a method name and alternating
 * key/value arguments into a numbered WebSocketRequest, keeps it as pending, and starts
 * WaitingResponse. That coroutine polls each frame until one of three things happens: OnMessage
 * matches the reply by id, a disconnect fails the request, or 30 seconds pass. It then invokes the
 * callback. Messages flagged as notifications are queued instead, for the caller to drain with
 * TryGetNextNotification. An unclean drop of an open connection starts one delayed rejoin through
 * Ingame_Socket, unless IsReconnecting is already true.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using BlackSurvival.Model;
using ICSharpCode.SharpZipLib.GZip;
using Newtonsoft.Json;
using UnityEngine;
using Valvador.WebSocket;

namespace Valvador.Http.Https
{
	public class IngameClient : MonoBehaviour
	{
		/// <summary>
		/// Receives a null result when the request could not be sent, failed, timed out, or carried
		/// no result. The exception is an object-typed request that succeeds, which receives a new
		/// object instead.
		/// </summary>
		public delegate void Response<T>(IngameRequest req, T result) where T : class;

		/// <summary>
		/// Seconds a sent request may wait in WaitingResponse before it is marked TimedOut.
		/// </summary>
		const float REQUEST_TIMEOUT = 30f;
		/// <summary>
		/// Seconds to wait after an unclean drop before asking Ingame_Socket to rejoin.
		/// </summary>
		const float RECONNECT_DELAY = 1f;

		/// <summary>
		/// Shared by all instances and only ever incremented, so request ids never repeat within
		/// the process. The first id sent is 1.
		/// </summary>
		private static long lastRequestId = 0;
		/// <summary>
		/// Method names for which GetExecuteType returns "Que". Any other name returns "Direct".
		/// </summary>
		private static readonly HashSet<string> queuedNotifications = new HashSet<string>
		{
			"Fight", "Dead", "Win", "NoisySound", "ScreamSound", "GunSound", "TrapBomb",
			"EnemyDetection", "EnemyMoved", "RestrictField", "Hacked",
			"CharacterAbilityUpdated", "StatUpdated", "ForceChangeStance", "VeteranUpdated",
			"SpecialtyActivated", "SpecialtyUpdated", "SpecialtyDeactivated", "SpecialtyLogActivated",
			"StatusEffectActivated", "StatusEffectUpdated", "StatusEffectDeactivated",
			"FieldControlActivated", "FieldControlDeactivated",
			"DisappearedSupplyItem", "TimeTrailExp", "HotComboUse",
		};

		private global::Valvador.WebSocket.WebSocket ws;
		/// <summary>
		/// Requests waiting for a reply. Each one leaves the list when its reply arrives, when it
		/// times out, or when the connection is released or dropped.
		/// </summary>
		private readonly List<IngameRequest> requests = new List<IngameRequest>();
		private readonly Queue<WebSocketMessage> notifications = new Queue<WebSocketMessage>();
		private Action onConnect;
		private string address;
		/// <summary>
		/// Seconds between sending a request and receiving its matched reply, for the most recent
		/// match. Starts at 0.
		/// </summary>
		private float latency;

		public IngameClientStates State { get; private set; }

		public bool IsReconnecting { get; set; }

		/// <summary>
		/// Releases any previous socket first, which fails that socket's pending requests, and then
		/// opens a new one. onConnect runs on the first OnOpen of the new socket.
		/// </summary>
		public void Connect(string address, Action onConnect)
		{
			ReleaseWebSocket();
			this.address = address;
			this.onConnect = onConnect;
			State = IngameClientStates.Connecting;
			ws = new global::Valvador.WebSocket.WebSocket();
			ws.OnOpen += OnOpen;
			ws.OnMessage += OnMessage;
			ws.OnBinary += OnBinary;
			ws.OnError += OnError;
			ws.OnClose += OnClose;
			ws.Open(address);
		}

		public void Close()
		{
			if (ws != null)
			{
				State = IngameClientStates.Closing;
			}
			// Handlers are detached before ws.Close, so the resulting close event never reaches
			// OnDisconnected, and no reconnect starts.
			ReleaseWebSocket();
			State = IngameClientStates.Closed;
		}

		public float getLatency()
		{
			return latency;
		}

		/// <summary>
		/// Notifications come out in arrival order. When the queue is empty, this returns false and
		/// sets msg to null.
		/// </summary>
		public bool TryGetNextNotification(out WebSocketMessage msg)
		{
			if (notifications.Count > 0)
			{
				msg = notifications.Dequeue();
				return true;
			}
			msg = null;
			return false;
		}

		public string GetExecuteType(string method)
		{
			return queuedNotifications.Contains(method) ? "Que" : "Direct";
		}

		public void Send(string method)
		{
			Request<object>(method, null);
		}

		/// <summary>
		/// Detaches and closes the socket when the GameObject is destroyed, so no socket handler
		/// runs on this component afterwards.
		/// </summary>
		private void OnDestroy()
		{
			ReleaseWebSocket();
			State = IngameClientStates.Closed;
		}

		private void OnOpen(global::Valvador.WebSocket.WebSocket sender)
		{
			State = IngameClientStates.Connected;
			if (onConnect != null)
			{
				// Cleared before the call, so it runs at most once per Connect, and a Connect made
				// inside the callback keeps its own new onConnect.
				Action callback = onConnect;
				onConnect = null;
				callback();
			}
		}

		private void OnMessage(global::Valvador.WebSocket.WebSocket sender, string message)
		{
			// The raw text is kept in msg.json so that IngameRequest.Result<T> can parse the
			// result later with its concrete type.
			WebSocketMessage msg = JsonConvert.DeserializeObject<WebSocketMessage>(message);
			msg.json = message;
			if (msg.IsNotification)
			{
				notifications.Enqueue(msg);
				return;
			}
			// Replies are matched by id. A reply whose request has already timed out or been
			// failed is no longer in the list, so it is ignored.
			IngameRequest req = requests.Find(r => r.RequestId == msg.id);
			if (req != null)
			{
				requests.Remove(req);
				// For example, a reply that arrives 0.12 s after RequestTime sets latency to 0.12.
				latency = (float)req.Elasped.TotalSeconds;
				// Setting Response moves the request to Done for code 200 and to Error otherwise.
				// WaitingResponse then leaves its loop on its next frame.
				req.Response = msg;
			}
		}

		private void OnBinary(global::Valvador.WebSocket.WebSocket sender, byte[] binary)
		{
			// Binary frames are read as gzip, inflated to UTF-8 text, and then handled exactly
			// like text frames.
			using (MemoryStream input = new MemoryStream(binary, false))
			using (MemoryStream output = new MemoryStream())
			{
				using (GZipInputStream gzip = new GZipInputStream(input))
				{
					gzip.CopyTo(output);
				}
				OnMessage(sender, System.Text.Encoding.UTF8.GetString(output.ToArray()));
			}
		}

		private void OnError(global::Valvador.WebSocket.WebSocket sender, Exception exception)
		{
			ArchLogger.Exception(exception);
			OnDisconnected(exception, false);
		}

		private void OnClose(global::Valvador.WebSocket.WebSocket sender, bool wasClean, WebSocketStatusCodes code, string reason)
		{
			ArchLogger.Log("[IngameClient] closed {0} {1}", code, reason);
			OnDisconnected(new Exception("WebSocket is closed"), wasClean);
		}

		private void OnDisconnected(Exception exception, bool wasClean)
		{
			// Captured before State is overwritten, because only a drop from Connected may start a
			// reconnect. A failed first connection therefore never does.
			bool wasConnected = State == IngameClientStates.Connected;
			State = IngameClientStates.Closed;
			CancelRequests(exception);
			// wasClean is true only when the server's close frame was received, so a
			// server-initiated close does not reconnect. IsReconnecting is set by Reconnect and
			// blocks further attempts while it stays true.
			if (wasConnected && !wasClean && !IsReconnecting)
			{
				StartCoroutine(Reconnect());
			}
		}

		private IEnumerator Reconnect()
		{
			IsReconnecting = true;
			yield return new WaitForSeconds(RECONNECT_DELAY);
			// The rejoin is handed to an Ingame_Socket on the same GameObject. Without one, the
			// coroutine just ends after the delay.
			Ingame_Socket socket = GetComponent<Ingame_Socket>();
			if (socket != null)
			{
				socket.StartRejoinRoom(address, false, Lobby.inst != null && Lobby.inst.lobby.IsChatRestricted);
			}
		}

		private void ReleaseWebSocket()
		{
			if (ws == null)
			{
				return;
			}
			// Pending requests are failed before the handlers are detached, so their coroutines
			// end with a null result on the next frame.
			CancelRequests(new Exception("WebSocket is closed"));
			ws.OnOpen -= OnOpen;
			ws.OnMessage -= OnMessage;
			ws.OnBinary -= OnBinary;
			ws.OnError -= OnError;
			ws.OnClose -= OnClose;
			ws.Close();
			ws = null;
		}

		private void CancelRequests(Exception exception)
		{
			// Setting Exception moves each unfinished request to Error. The list is cleared only
			// after the loop, because removing entries inside foreach would throw.
			foreach (IngameRequest req in requests)
			{
				req.Exception = exception;
			}
			requests.Clear();
		}

		private void Request<T>(string method, Response<T> callback, params object[] param) where T : class
		{
			// The method name is sent with its first letter lowercased, so "CreatePrivateRoom"
			// becomes "createPrivateRoom". An empty name throws here. param holds alternating
			// names and values, which become a Hashtable.
			WebSocketRequest wsRequest = new WebSocketRequest(char.ToLower(method[0]) + method.Substring(1), ++lastRequestId, 0, new KeyValueList(param).ToHashtable());
			IngameRequest req = new IngameRequest(wsRequest, typeof(T));
			// When not connected, the callback gets a null result at once, and nothing is sent or
			// tracked. The id is still used up.
			if (ws == null || State != IngameClientStates.Connected)
			{
				if (callback != null)
				{
					callback(req, null);
				}
				return;
			}
			// RequestTime is set only for requests that are actually sent. Elasped measures from
			// it for both the timeout and latency.
			req.RequestTime = DateTime.UtcNow;
			requests.Add(req);
			ws.Send(JsonConvert.SerializeObject(wsRequest));
			StartCoroutine(WaitingResponse(req, callback));
		}

		private IEnumerator WaitingResponse<T>(IngameRequest req, Response<T> callback) where T : class
		{
			// Polls once per frame. On timeout the request is removed from the pending list before
			// TimeOut, so a late reply finds nothing to match.
			while (!req.State.IsFinal())
			{
				if (req.Elasped.TotalSeconds > REQUEST_TIMEOUT)
				{
					requests.Remove(req);
					req.TimeOut();
					break;
				}
				yield return null;
			}
			if (callback == null)
			{
				yield break;
			}
			// When IsDone is false the callback gets a null result. req still carries the State
			// and Exception that explain why.
			if (!req.State.IsDone())
			{
				callback(req, null);
				yield break;
			}
			T result = req.Result<T>();
			// For Response<object> callers, a successful reply without a result field still yields
			// a non-null object. A null result for them therefore means the request did not
			// succeed.
			if (result == null && typeof(T) == typeof(object))
			{
				result = new object() as T;
			}
			callback(req, result);
		}

		/// <summary>
		/// Each wrapper passes its server method name to Request, followed by alternating parameter
		/// names and values. Those names are the keys the server receives.
		/// </summary>
		public void CreatePrivateRoom(string battleSeatKey, PlayMode playMode, Response<CreatePrivateRoomResult> callback)
		{
			Request("CreatePrivateRoom", callback, "battleSeatKey", battleSeatKey, "playMode", playMode);
		}

		public void JoinPrivateRoom(string roomKey, string battleSeatKey, Response<JoinPrivateRoomResult> callback)
		{
			Request("JoinPrivateRoom", callback, "roomKey", roomKey, "battleSeatKey", battleSeatKey);
		}

		public void JoinMatchedRoom(long userNum, string roomKey, string battleSeatKey, Response<JoinMatchedRoomResult> callback)
		{
			Request("JoinMatchedRoom", callback, "userNum", userNum, "roomKey", roomKey, "battleSeatKey", battleSeatKey);
		}

		public void ReJoinRoom(long userNum, Response<MyInfoData> callback)
		{
			Request("ReJoinRoom", callback, "userNum", userNum);
		}

		public void StartRoom(string roomKey, Response<object> callback)
		{
			Request("StartRoom", callback, "roomKey", roomKey);
		}

		public void JoinAI(Response<object> callback)
		{
			Request("JoinAI", callback);
		}

		/// <summary>
		/// Unlike most wrappers, this one takes the callback before its parameter.
		/// </summary>
		public void UserBan(Response<object> callback, string nick)
		{
			Request("UserBan", callback, "nick", nick);
		}

		/// <summary>
		/// isWaitRoom defaults to false and is sent on every call.
		/// </summary>
		public void LeftRoom(Response<object> callback, bool isWaitRoom = false)
		{
			Request("LeftRoom", callback, "isWaitRoom", isWaitRoom);
		}

		public void GameExit(Response<object> callback)
		{
			Request("GameExit", callback);
		}

		public void Ready(Response<ReadyResult> callback)
		{
			Request("Ready", callback);
		}

		public void ShowBattleStatus(Response<BattleStatusResult> callback)
		{
			Request("ShowBattleStatus", callback);
		}

		public void SendChatMessage(string msg, ChatType chatType, int chatSubType, Response<object> callback)
		{
			Request("SendChatMessage", callback, "msg", msg, "chatType", chatType, "chatSubType", chatSubType);
		}

		public void MuteChat(string name, int type, Response<ActionResult> callback)
		{
			Request("MuteChat", callback, "name", name, "type", type);
		}

		public void StartSearch(Response<BlackSurvival.Model.SearchResult> callback)
		{
			Request("StartSearch", callback);
		}

		public void StartItemSearch(FieldItem fieldItem, Response<BlackSurvival.Model.SearchResult> callback)
		{
			Request("StartItemSearch", callback, "fieldItem", fieldItem);
		}

		public void MoveMap(int fieldType, Response<ActionResult> callback)
		{
			Request("MoveMap", callback, "fieldType", fieldType);
		}

		public void UnlockMap(Response<object> callback)
		{
			Request("UnlockMap", callback);
		}

		public void EverythingLocation(int varietyLocation, Response<EverythingLocationResult> callback)
		{
			Request("EverythingLocation", callback, "varietyLocation", varietyLocation);
		}

		public void ChangeStance(CharacterStance stance, Response<ActionResult> callback)
		{
			Request("ChangeStance", callback, "stance", stance);
		}

		public void ChangeStartWeapon(WeaponType weapon, Response<ActionResult> callback)
		{
			Request("ChangeStartWeapon", callback, "weapon", weapon);
		}

		public void TakeStartEquip(int familiarity, Response<ActionResult> callback)
		{
			Request("TakeStartEquip", callback, "familiarity", familiarity);
		}

		public void Attack(string enemyUserNick, WeaponType weaponType, int skillId, Response<ActionResult> callback)
		{
			Request("Attack", callback, "enemyUserNick", enemyUserNick, "weaponType", weaponType, "skillId", skillId);
		}

		public void AttackMonster(WeaponType weaponType, int skillId, int monsterClass, Response<ActionResult> callback)
		{
			Request("AttackMonster", callback, "weaponType", weaponType, "skillId", skillId, "monsterClass", monsterClass);
		}

		public void TargetingEnemy(string nickname, Response<object> callback)
		{
			Request("TargetingEnemy", callback, "nickname", nickname);
		}

		public void MakeWound(Response<ActionResult> callback)
		{
			Request("MakeWound", callback);
		}

		public void TakeFindItem(string fieldItemCode, Response<ActionResult> callback)
		{
			Request("TakeFindItem", callback, "fieldItemCode", fieldItemCode);
		}

		public void TakeSupplyItem(string fieldItemCode, Response<ActionResult> callback)
		{
			Request("TakeSupplyItem", callback, "fieldItemCode", fieldItemCode);
		}

		public void DumpFindItem(string fieldItemCode, Response<ActionResult> callback)
		{
			Request("DumpFindItem", callback, "fieldItemCode", fieldItemCode);
		}

		public void FreeFieldItem(int itemCode, Response<ActionResult> callback)
		{
			Request("FreeFieldItem", callback, "itemCode", itemCode);
		}

		public void UseMyItem(string fieldItemCode, Response<UseInventoryItemResult> callback)
		{
			Request("UseMyItem", callback, "fieldItemCode", fieldItemCode);
		}

		public void UnEquip(string fieldItemCode, Response<ActionResult> callback)
		{
			Request("UnEquip", callback, "fieldItemCode", fieldItemCode);
		}

		public void DropMyItem(string fieldItemCode, Response<ActionResult> callback)
		{
			Request("DropMyItem", callback, "fieldItemCode", fieldItemCode);
		}

		public void MakeNewItem(int materialCode1, int materialCode2, int targetItemCode, Response<ActionResult> callback)
		{
			Request("MakeNewItem", callback, "materialCode1", materialCode1, "materialCode2", materialCode2, "targetItemCode", targetItemCode);
		}

		public void StartRest(CastingType type, Response<StartResetResult> callback)
		{
			Request("StartRest", callback, "type", type);
		}

		public void GetRestInfomation(Response<RestResult> callback)
		{
			Request("GetRestInfomation", callback);
		}

		public void EndRest(Response<ActionResult> callback)
		{
			Request("EndRest", callback);
		}

		public void UseFieldSkill(int skillId, Response<UseFieldSkillResult> callback)
		{
			Request("UseFieldSkill", callback, "skillId", skillId);
		}

		public void FinishSkillDuration(int skillId, Response<BlackSurvival.Model.FinishSkillDuration> callback)
		{
			Request("FinishSkillDuration", callback, "skillId", skillId);
		}

		public void PotentialDeactivate(Response<ActionResult> callback)
		{
			Request("PotentialDeactivate", callback);
		}

		public void CheckHackStatus(Response<object> callback)
		{
			Request("CheckHackStatus", callback);
		}

		public void EnterPassCode(Response<object> callback)
		{
			Request("EnterPassCode", callback);
		}

		public void CancelHackingProgress(Response<object> callback)
		{
			Request("CancelHackingProgress", callback);
		}

		public void TakeEnemyItem(string fieldItemCode, Response<ActionResult> callback)
		{
			Request("TakeEnemyItem", callback, "fieldItemCode", fieldItemCode);
		}

		public void AbandonDeadEnemy(Response<object> callback)
		{
			Request("AbandonDeadEnemy", callback);
		}

		public void TakeMonsterItem(string fieldItemCode, Response<ActionResult> callback)
		{
			Request("TakeMonsterItem", callback, "fieldItemCode", fieldItemCode);
		}

		public void AbandonDeadMonster(Response<object> callback)
		{
			Request("AbandonDeadMonster", callback);
		}

		public void ReviveForPractice(Response<ReviveForPracticeResult> callback)
		{
			Request("ReviveForPractice", callback);
		}

		public void AdminFamiliarity(WeaponType type, int addPoint, Response<ActionResult> callback)
		{
			Request("AdminFamiliarity", callback, "type", type, "addPoint", addPoint);
		}

		public void AdminLevel(int addPoint, Response<ActionResult> callback)
		{
			Request("AdminLevel", callback, "addPoint", addPoint);
		}

		public void AdminHp(int addPoint, Response<ActionResult> callback)
		{
			Request("AdminHp", callback, "addPoint", addPoint);
		}

		public void AdminExp(int addPoint, Response<ActionResult> callback)
		{
			Request("AdminExp", callback, "addPoint", addPoint);
		}

		public void AdminStamina(int setPoint, Response<ActionResult> callback)
		{
			Request("AdminStamina", callback, "setPoint", setPoint);
		}

		public void AdminHalfBrokenWeapon(Response<ActionResult> callback)
		{
			Request("AdminHalfBrokenWeapon", callback);
		}

		public void AdminRemoveHalfBrokenWeapon(Response<ActionResult> callback)
		{
			Request("AdminRemoveHalfBrokenWeapon", callback);
		}

		public void AdminBrokenWeapon(Response<ActionResult> callback)
		{
			Request("AdminBrokenWeapon", callback);
		}

		public void AdminWeakenWeapon(Response<ActionResult> callback)
		{
			Request("AdminWeakenWeapon", callback);
		}

		public void AdminEnchantWeapon(Response<ActionResult> callback)
		{
			Request("AdminEnchantWeapon", callback);
		}
	}
}
