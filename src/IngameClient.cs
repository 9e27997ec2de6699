/*
 * Extension methods test a client's state, and the exception turns a server error message into a
 * thrown error that carries the numeric code, the same code read as a battle-action error type,
 * and a logged line.
 */
using System;
using BlackSurvival.Model;
using UnityEngine;

public static class IngameClientStatesExtensions {
	public static bool IsConnecting(this IngameClientStates state) {
		return state == IngameClientStates.Connecting;
	}
	
	public static bool IsClosed(this IngameClientStates state) {
		return state == IngameClientStates.Closed;
	}
}

public class IngameException : Exception {
	public int Code { get; private set; } 
	public BattleActionErrorType ErrorType { get; private set; }
	public IngameException(WebSocketMessage msg) : base(msg.msg) {
		Code = msg.code;
		// Casting an int to an enum never throws, so a code with no named member still gives an
		// ErrorType that holds the raw number.
		ErrorType = (BattleActionErrorType)Code;
		ArchLogger.Error("[ERROR] "+Code+" || "+ErrorType);
	}
}
