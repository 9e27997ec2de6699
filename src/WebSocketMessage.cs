/*
 * Every incoming socket frame is read into this one shape, keyed by short JSON names. A frame with
 * a method name is treated as a server-pushed notification, and any other frame as a reply judged
 * by its code.
 */
using Newtonsoft.Json;

/// <summary>
/// This class represents a message that is sent back from the websocket server. This is used to parse
/// incoming messages, to separate regular messages from error messages.
/// </summary>
public class WebSocketMessage {
	// The actually received json text.
	[JsonIgnore]
	public string json = string.Empty;
	
	[JsonProperty("mtd")]
	public string method;
	
	[JsonProperty("rid")]
	public long id;
	
	[JsonProperty("tme")]
	public long time;
	
	[JsonProperty("cod")]
	public int code;
	
	[JsonProperty("msg")]
	public string msg;

	public WebSocketMessage() {
	}

	public bool IsNotification {
		get {
			// A null method and an empty method both mean the frame is not a notification.
			return !string.IsNullOrEmpty(method);
		}
	}
}
