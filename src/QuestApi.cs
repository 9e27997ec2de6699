/*
 * Builds requests to list quests and to collect rewards, either one quest at a time or all quests
 * of one renewal type at once; each is a GET with its argument in the path.
 */
using Valvador.Http;
using BlackSurvival.Model;
using System.Collections.Generic;

public static partial class QuestApi
{
  /// <summary> クエスト一覧取得</summary>
	public static HttpRequest List()
  {
    string url = ApiConstants.Url("/quest/all");
    return HttpRequestFactory.Get(url);
  }

  /// <summary>クエストを破棄して報酬を受け取る</summary>
  public static HttpRequest Clear(QuestProgress questProgress)
  {
    string url = ApiConstants.Url("/quest/clear/" + questProgress.questProgressId.ToString());
    return HttpRequestFactory.Get(url);
  }

  /// <summary> 系統別一括受け取り </summary>
  public static HttpRequest ClearAll(QuestRenewalType renewalType)
  {
    // The enum is cast to int, so the path carries its number, not its name.
    string url = ApiConstants.Url("/quest/allClear/" + ((int)renewalType).ToString());
    return HttpRequestFactory.Get(url);
  }
}

public static partial class QuestApi
{
  public class ListResult
  {
    public int rewardBearpoint;
    public List<QuestProgress> progressList;
  }

  public class ClearResult
  {
    public Goods reward;
    public QuestProgress progress;
  }

  /// <summary>
  /// Holds the same fields as ListResult: a bear point reward and the progress list.
  /// </summary>
  public class ClearAllResult
  {
    public int rewardBearpoint;
    public List<QuestProgress> progressList;
  }
}
