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

	[Fact]
	public void TheCodesValidityKeepsItsMinutesAndSeconds()
	{
		LocalizationDB.Init();
		LocalizationDB.SetLanguage(SupportLanguage.English);
		string remain = LocalizationDB.StringFormat("몇분남음", 4) + " " + LocalizationDB.StringFormat("몇초남음", 5);
		Assert.Equal("Code valid for: 4m 5s", LocalizationDB.StringFormat("코드 유효시간: {0}", remain));
	}
}
