/*
 * Maps each normal matching mode to display text: a localized name, a star-limit label,
 * restriction and opponent descriptions, the leagues it joins, and a notice when a character's
 * grade is above the mode's cap. Normal1 and Normal2 always share the same texts, Normal5 has no
 * grade cap, and any other value gives an empty string. The Korean strings are the keys passed to
 * LocalizationDB.
 */
using UnityEngine;

public static class NormalMatchingModeExt
{
	public static string GetName(this NormalMatchingMode normalMatchingMode)
	{
		switch(normalMatchingMode)
		{
			case NormalMatchingMode.Normal1:
			case NormalMatchingMode.Normal2:
				return LocalizationDB.Dynamic("입문");

			case NormalMatchingMode.Normal3:
				return LocalizationDB.Dynamic("초보");

			case NormalMatchingMode.Normal4:
				return LocalizationDB.Dynamic("견습");

			case NormalMatchingMode.Normal5:
				return LocalizationDB.Dynamic("숙련");

			default:
				return string.Empty;

		}
	}

	/// <summary>
	/// These labels are fixed strings and are not localized.
	/// </summary>
	public static string GetLimitedStar(this NormalMatchingMode normalMatchingMode)
	{
		switch(normalMatchingMode)
		{
			case NormalMatchingMode.Normal1:
			case NormalMatchingMode.Normal2:
				return "★★ LIMITED";
			case NormalMatchingMode.Normal3:
				return "★★★ LIMITED";
			case NormalMatchingMode.Normal4:
				return "★★★★ LIMITED";
			case NormalMatchingMode.Normal5:
				return "UNLIMITED";
			default:
				return string.Empty;
		}
	}

	public static string GetLimitedDesc(this NormalMatchingMode normalMatchingMode)
	{
		switch(normalMatchingMode)
		{
			case NormalMatchingMode.Normal1:
			case NormalMatchingMode.Normal2:
				return LocalizationDB.Dynamic("모든 캐릭터가 2성 이하로 출전됩니다.");
			case NormalMatchingMode.Normal3:
				return LocalizationDB.Dynamic("모든 캐릭터가 3성 이하로 출전됩니다.");
			case NormalMatchingMode.Normal4:
				return LocalizationDB.Dynamic("모든 캐릭터가 4성 이하로 출전됩니다.");
			case NormalMatchingMode.Normal5:
				return LocalizationDB.Dynamic("2성부터 5성까지 모든 캐릭터가 출전 가능합니다.");
			default:
				return string.Empty;
		}
	}

	public static string GetModeDesc(this NormalMatchingMode normalMatchingMode)
	{
		switch(normalMatchingMode)
		{
			case NormalMatchingMode.Normal1:
			case NormalMatchingMode.Normal2:
			// The key holds a literal backslash followed by n, not a newline character.
			return LocalizationDB.Dynamic("2성(★★)이하의\\n캐릭터들과 싸웁니다");
			
			case NormalMatchingMode.Normal3:
			return LocalizationDB.Dynamic("3성(★★★)이하의\\n캐릭터들과 싸웁니다.");
			
			case NormalMatchingMode.Normal4:
			return LocalizationDB.Dynamic("4성(★★★★)이하의\\n캐릭터들과 싸웁니다.");

			case NormalMatchingMode.Normal5:
			return	LocalizationDB.Dynamic("모든 등급의\\n캐릭터들과 싸웁니다.");
			
			default:
				return string.Empty;
		}
	}

	public static string GetLeagueDesc(this NormalMatchingMode normalMatchingMode)
	{
		switch(normalMatchingMode)
		{
			case NormalMatchingMode.Normal1:
			case NormalMatchingMode.Normal2:
				return LocalizationDB.Dynamic("쥐, 토끼 리그 참가");

			case NormalMatchingMode.Normal3:
				return LocalizationDB.Dynamic("토끼, 말, 물소 리그 참가");

			case NormalMatchingMode.Normal4:
				return LocalizationDB.Dynamic("말, 물소, 코끼리, 여우 리그 참가");

			case NormalMatchingMode.Normal5:
				return LocalizationDB.Dynamic("코끼리, 육식 리그 참가");

			default:
				return string.Empty;
		}
	}

	/// <summary>
	/// Returns the grade notice only when the character's grade is above the mode's cap of 2, 3 or
	/// 4, with the cap filled into both placeholders. For example, grade 4 in Normal3 gives the
	/// notice formatted with 3. Normal5, other modes and grades within the cap return an empty
	/// string.
	/// </summary>
	public static string IsSublatedToEnter(this NormalMatchingMode normalMatchingMode, int characterGrade)
	{
		string desc = "{0}성을 넘는 캐릭터는\\n모두 {0}성으로 바뀌어 출전해요!";
		string eventDesc = string.Empty;
        switch (normalMatchingMode)
        {
            case NormalMatchingMode.Normal1:
            case NormalMatchingMode.Normal2:
                if (characterGrade > 2)
                {
                    eventDesc = LocalizationDB.StringFormat(desc, 2);
                }
                break;
            case NormalMatchingMode.Normal3:
                if (characterGrade > 3)
                {
                    eventDesc = LocalizationDB.StringFormat(desc, 3);
                }
                break;
            case NormalMatchingMode.Normal4:
                if (characterGrade > 4)
                {
                    eventDesc = LocalizationDB.StringFormat(desc, 4);
                }
                break;
        }
        return eventDesc;
    }
}
