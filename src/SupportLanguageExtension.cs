/*
 * Converts between SupportLanguage values, short app language codes, Unity's system language,
 * display names and name strings. It also narrows a language down to those handled for exception
 * text and voice. Every conversion falls back to English for input it does not list, and the
 * code-to-language and language-to-code switches are inverses for each listed language.
 */
using System.Collections.Generic;

public static class SupportLanguageExtension
{
    private static Dictionary<string, int> markSlasheReplacements;

    private static Dictionary<string, int> markAsteriskeReplacements;

    /// <summary>
    /// Matching is exact and case-sensitive. Chinese uses underscore region codes such as "zh_CN",
    /// and Indonesian uses "in". A null code goes to the default branch and gives English.
    /// </summary>
    public static SupportLanguage FromAppLanguageCode(this string code)
    {
        switch (code)
        {
            case "ko":
                return SupportLanguage.Korean;
            case "ja":
                return SupportLanguage.Japanese;
            case "th":
                return SupportLanguage.Thai;
            case "es":
                return SupportLanguage.Spanish;
            case "vi":
                return SupportLanguage.Vietnamese;
            case "ru":
                return SupportLanguage.Russian;
            case "in":
                return SupportLanguage.Indonesian;
            case "zh_CN":
                return SupportLanguage.ChineseSimplified;
            case "zh_TW":
                return SupportLanguage.ChineseTraditional;
            case "fr":
                return SupportLanguage.French;
            case "it":
                return SupportLanguage.Italian;
            case "pt":
                return SupportLanguage.Portuguese;
            case "de":
                return SupportLanguage.German;
            case "en":
            default:
                return SupportLanguage.English;
        }
    }

    /// <summary>
    /// Any value that is not listed, such as Turkish, gives "en". Passing the result back through
    /// FromAppLanguageCode then gives English, not the original language.
    /// </summary>
    public static string FromAppLanguage(this SupportLanguage language)
    {
        switch (language)
        {
            case SupportLanguage.English:
                return "en";
            case SupportLanguage.Japanese:
                return "ja";
            case SupportLanguage.Korean:
                return "ko";
            case SupportLanguage.Thai:
                return "th";
            case SupportLanguage.Spanish:
                return "es";
            case SupportLanguage.Vietnamese:
                return "vi";
            case SupportLanguage.Russian:
                return "ru";
            case SupportLanguage.Indonesian:
                return "in";
            case SupportLanguage.ChineseSimplified:
                return "zh_CN";
            case SupportLanguage.ChineseTraditional:
                return "zh_TW";
            case SupportLanguage.French:
                return "fr";
            case SupportLanguage.Italian:
                return "it";
            case SupportLanguage.Portuguese:
                return "pt";
            case SupportLanguage.German:
                return "de";
            default:
                return "en";
        }
    }

    /// <summary>
    /// Reads the device language from Unity. Languages that are not listed, including the generic
    /// Chinese value, map to English.
    /// </summary>
    public static SupportLanguage FromSystemLanguage()
    {
        switch (UnityEngine.Application.systemLanguage)
        {
            case UnityEngine.SystemLanguage.Japanese:
                return SupportLanguage.Japanese;
            case UnityEngine.SystemLanguage.Korean:
                return SupportLanguage.Korean;
            case UnityEngine.SystemLanguage.Thai:
                return SupportLanguage.Thai;
            case UnityEngine.SystemLanguage.Spanish:
                return SupportLanguage.Spanish;
            case UnityEngine.SystemLanguage.Vietnamese:
                return SupportLanguage.Vietnamese;
            case UnityEngine.SystemLanguage.Russian:
                return SupportLanguage.Russian;
            case UnityEngine.SystemLanguage.Indonesian:
                return SupportLanguage.Indonesian;
            case UnityEngine.SystemLanguage.ChineseSimplified:
                return SupportLanguage.ChineseSimplified;
            case UnityEngine.SystemLanguage.ChineseTraditional:
                return SupportLanguage.ChineseTraditional;
            case UnityEngine.SystemLanguage.French:
                return SupportLanguage.French;
            case UnityEngine.SystemLanguage.Italian:
                return SupportLanguage.Italian;
            case UnityEngine.SystemLanguage.Portuguese:
                return SupportLanguage.Portuguese;
            case UnityEngine.SystemLanguage.German:
                return SupportLanguage.German;
            case UnityEngine.SystemLanguage.English:
            default:
                return SupportLanguage.English;
        }
    }

    /// <summary>
    /// Gives the label a player sees for each language. Every language except English, Japanese and
    /// Korean carries a "(BETA)" suffix.
    /// </summary>
    public static string FromDesc(this SupportLanguage language)
    {
        switch (language)
        {
            case SupportLanguage.English       : return "English";
            case SupportLanguage.Japanese      : return "日本語";
            case SupportLanguage.Korean        : return "한국어";
            case SupportLanguage.Thai          : return "ภาษาไทย(BETA)";
            case SupportLanguage.Spanish       : return "Español(BETA)";
            case SupportLanguage.Vietnamese    : return "tiếng Việt(BETA)";
            case SupportLanguage.Russian       : return "Pусский(BETA)";
            case SupportLanguage.Indonesian    : return "Indonesian(BETA)";
            case SupportLanguage.ChineseSimplified : return "简体中文(BETA)";
            case SupportLanguage.ChineseTraditional: return "繁體中文(BETA)";
            case SupportLanguage.French        : return "Français(BETA)";
            case SupportLanguage.Italian       : return "Italiano(BETA)";
            case SupportLanguage.Portuguese    : return "Português(BETA)";
            case SupportLanguage.German        : return "Deutsch(BETA)";
            default: return "English";
        }
    }

    /// <summary>
    /// Matches the enum member names exactly. For example, "korean" in lower case falls through to
    /// English.
    /// </summary>
    public static SupportLanguage FromStringCode(string code)
    {
        switch(code)
        {
            case "Korean"             : return SupportLanguage.Korean;
            case "Japanese"           : return SupportLanguage.Japanese;
            case "Thai"               : return SupportLanguage.Thai;
            case "Spanish"            : return SupportLanguage.Spanish;
            case "Vietnamese"         : return SupportLanguage.Vietnamese;
            case "Russian"            : return SupportLanguage.Russian;
            case "Indonesian"         : return SupportLanguage.Indonesian;
            case "ChineseSimplified"  : return SupportLanguage.ChineseSimplified;
            case "ChineseTraditional" : return SupportLanguage.ChineseTraditional;
            case "French"             : return SupportLanguage.French;
            case "Italian"            : return SupportLanguage.Italian;
            case "Portuguese"         : return SupportLanguage.Portuguese;
            case "German"             : return SupportLanguage.German;
            case "English"            : 
            default                   : return SupportLanguage.English;
        }
    }

    /// <summary>
    /// Korean and Japanese are returned unchanged. Every other language, English included, becomes
    /// English.
    /// </summary>
    public static SupportLanguage GetSupportedException(this SupportLanguage language)
    {
        switch (language)
        {
            case SupportLanguage.Korean:
            case SupportLanguage.Japanese:
                return language;
            default:
                return SupportLanguage.English;
        }
    }

    /// <summary>
    /// Only Turkish is reported as unsupported, while every other enum value passes.
    /// </summary>
    public static bool IsSupportedLanguage(this SupportLanguage language)
    {
        if (language == SupportLanguage.Turkish) return false;
        return true;
    }

    /// <summary>
    /// Uses the same narrowing as GetSupportedException: Korean and Japanese pass through, and
    /// every other value becomes English.
    /// </summary>
    public static SupportLanguage GetSupportedVoice(this SupportLanguage language)
    {
        switch ( language )
        {
            case SupportLanguage.Korean:
            case SupportLanguage.Japanese:
                return language;
            default:
                return SupportLanguage.English;
        }
    }

}
