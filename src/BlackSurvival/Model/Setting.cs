/*
 * User audio and push-notification toggles, mapped to short JSON keys.
 */
using Newtonsoft.Json;

namespace BlackSurvival.Model
{
	public class Setting
	{
		[JsonProperty("bgm")]
		public bool bgm;

		[JsonProperty("sef")]
		public bool soundEffect;

		[JsonProperty("rvp")]
		public bool recvPush;
	}
}
