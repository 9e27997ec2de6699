/*
 * Requests notices of one type in one language; ToString("F") puts the language enum's member
 * name, not its number, into the path.
 */
using Valvador.Http;
using BlackSurvival.Model;
using System.Collections.Generic;

public static partial class NoticeApi
{
  /// <summary> お知らせ </summary>
  public static HttpRequest notice(NoticeType noticeType, SupportLanguage supportLanguage)
  {
    string url = ApiConstants.Url("/notices/{0}/locale/{1}", noticeType, supportLanguage.ToString("F"));
    return HttpRequestFactory.Get(url);
  }
}

public static partial class NoticeApi
{
  public class NoticeResult
  {
    public List<Notice> notices;
  }
}
