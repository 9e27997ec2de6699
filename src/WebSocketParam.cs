/*
 * Generic wrappers that put a typed payload under the prm key for parameters or the rst key for
 * results.
 */
using Newtonsoft.Json;

public class WebSocketParam <T> {
	[JsonProperty("prm")]
	public T param;
	public WebSocketParam() {
	}
}

public class WebSocketResult <T> {
	[JsonProperty("rst")]
	public T result;
	public WebSocketResult() {
	}
}
