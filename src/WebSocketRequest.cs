/*
 * Outgoing socket requests serialize with the same short keys that incoming messages use: method,
 * request id, time and a parameter table. Either constructor fills all four fields; the second
 * builds the table from a flat argument list.
 */
using System.Collections;
using Newtonsoft.Json;
using Valvador.Http;

/// <summary>
/// This class can be used to create a request message for web sockets.
/// </summary>
public class WebSocketRequest {
	[JsonProperty("mtd")]
	public string method;		// The requested method on the host.

	[JsonProperty("rid")]
	public long id;				// Request-ID, helps indentifying Response and Request.

	[JsonProperty("tme")]
	public long time;			// Request time.

	[JsonProperty("prm")]
	public Hashtable param;			// The parameters being sent to the host.

	public WebSocketRequest(string method, long id, long time, Hashtable param) {
		this.method = method;
		this.id     = id;
		this.time   = time;
		this.param  = param;
	}

	/// <summary>
	/// When the only extra argument is a Hashtable, C# overload resolution picks the first
	/// constructor, so the table is not wrapped again.
	/// </summary>
	public WebSocketRequest(string method, long id, long time, params object[] param) {
		this.method = method;
		this.id     = id;
		this.time   = time;
		// The arguments go through KeyValueList, so both constructors end with a Hashtable in
		// param.
		this.param  = new KeyValueList(param).ToHashtable();
	}
}
