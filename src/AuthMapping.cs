using BlackSurvival.Model;
using Newtonsoft.Json;

/// <summary>
/// 유저 인증 정보.
/// </summary>
public class AuthMapping
{
	/// <summary>
	/// 유저 번호.
	/// </summary>
	[JsonProperty("unm")]
	public int userNum;
	
	/// <summary>
	/// 인증 방식.
	/// </summary>
	[JsonProperty("apd")]
	public AuthProvider authProvider;
	
	/// <summary>
	/// 인증 방식에 따른 고유 식별자.
	/// </summary>
	[JsonProperty("pid")]
	public string providerId;
}
