using UnityEngine;
using Xunit;

public class LocalizationTests
{
	[Fact]
	public void LookupFollowsTheLanguageAndFallsBackToTheKey()
	{
		LocalizationDB.Init();
		LocalizationDB.SetLanguage(SupportLanguage.English);
		Assert.Equal("DMM session expired", LocalizationDB.Dynamic("DMM 세션 만료"));
		Assert.Equal("no such key", LocalizationDB.Dynamic("no such key"));

		LocalizationDB.Merge("KEY,Korean,English,Japanese\nDMM 세션 만료,,Session over,\n");
		Assert.Equal("Session over", LocalizationDB.Dynamic("DMM 세션 만료"));
		LocalizationDB.SetLanguage(SupportLanguage.Korean);
		Assert.Equal("DMM 세션 만료", LocalizationDB.Dynamic("DMM 세션 만료"));
		LocalizationDB.SetLanguage(SupportLanguage.English);
	}
}
