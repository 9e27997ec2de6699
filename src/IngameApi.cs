/*
 * Builds POST requests for normal and ranked matchmaking and for creating or joining a private
 * room, each passing the battle options to the request factory. The play mode goes into the create
 * URL as its integer value, and the room key goes into the join URL path.
 */
using BlackSurvival.Model;
using Valvador.Http;

public static class IngameApi
{
	public class IngameRequestResult
	{
		public IngameServerInfo ingameServerInfo;
		public bool isChatRestricted;

		public IngameRequestResult()
		{
		}
	}

	public static HttpRequest RequestMatchingNormal(BattleOptionParam param)
	{
		var url = ApiConstants.Url("/battle/matching/normal");
		return HttpRequestFactory.Post(url, param);
	}

	public static HttpRequest RequestMatchingRank(BattleOptionParam param)
	{
		var url = ApiConstants.Url("/battle/matching/rank");
		return HttpRequestFactory.Post(url, param);
	}

	public static HttpRequest RequestCreatePrivateRoom(BattleOptionParam param, PlayMode playMode)
	{
		var url = ApiConstants.Url("/battle/privateRoom/{0}", (int)playMode);
		return HttpRequestFactory.Post(url, param);
	}

	public static HttpRequest RequestJoinPrivateRoom(BattleOptionParam param, string roomKey)
	{
		var url = ApiConstants.Url("/battle/privateRoom/join/{0}", roomKey);
		return HttpRequestFactory.Post(url, param);
	}
}
