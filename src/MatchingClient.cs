/*
 * A matching-server request records its reply just once. A reply set while the request is not yet
 * final counts as success when its code is 200; otherwise it becomes an exception that carries the
 * code and prints as the matching-error name.
 */
using System;
using UnityEngine;
using BlackSurvival.Model;
using Valvador.Http;

public class MatchingException : Exception {
	public int code;
	public MatchingException(int code) { this.code = code; }

	public override string ToString() {
		return ((MatchingError)code).ToString();
	}
}

public class MatchingRequest : IngameRequest {

	public MatchingRequest(WebSocketRequest req, Type responseType) : base(req, responseType) { }

	public WebSocketMessage Response {
		get { return this.response; }
		internal set {
			// Any assignment made after the state is final is ignored completely.
			if (!State.IsFinal()) {
				response = value;
				if (response == null)
					Exception = new Exception("Null response");
				else if (response.code == 200)
					State = IngameRequestStates.Done;
				else
					Exception = new MatchingException (response.code);
			}
		}
	}

	public int getCode()
	{
		if (response == null)
		{
			// -1 means that no reply has been recorded.
			return -1;
		}
		else
		{
			return response.code;
		}
	}
}
