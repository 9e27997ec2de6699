/*
 * Builds GETs for scenario progress: cleared scenarios, one scenario's reward and clear count,
 * starting and clearing a scenario, and the cleared task list. Where a scenario number applies, it
 * goes in the path. The nested classes hold the reply fields.
 */
using System.Collections.Generic;
using Valvador.Http;
using BlackSurvival.Model;

public class ScenarioApi
{

	/// <summary>
	/// 戦果情報一覧取得
	/// </summary>
	public static HttpRequest GetTaskList()
	{
		string url = ApiConstants.Url("/scenario/clearedScenario");
		return HttpRequestFactory.Get(url);
	}

	/// <summary>
	/// 戦果情報取得/受get
	/// </summary>
	public static HttpRequest GetTaskStatus(int taskNum)
	{
		// The path is formatted here with string.Format and passed to Url whole, while the other
		// methods pass taskNum to Url for the placeholder.
		string url = ApiConstants.Url(string.Format("/scenario/{0}/rewardAndClearedCount", taskNum));
		return HttpRequestFactory.Get(url);
	}

	/// <summary>
	/// 戦果プレイ開始
	/// </summary>
	public static HttpRequest ScenarioStart(int taskNum)
	{
		string url = ApiConstants.Url("/scenario/{0}/start", taskNum);
		return HttpRequestFactory.Get(url);
	}

  /// <summary>
  /// 戦果展開
  /// </summary>
  public static HttpRequest ScenarioClear(int taskNum)
  {
    string url = ApiConstants.Url("/scenario/{0}/clear", taskNum);
    return HttpRequestFactory.Get(url);
  }

  /// <summary>
  /// クリアした戦果一覧取得
  /// </summary>
  public static HttpRequest ScenarioClearedTask()
  {
    string url = ApiConstants.Url("/scenario/clearedTask");
    return HttpRequestFactory.Get(url);
  }

  public class TaskResult
	{
		public List<TaskSummary> tasks;
	}

	public class TaskInfoResult
	{
		public TaskInfo clearedTask;
	}

	public class StagePlayStatusResult
	{
		public List<TaskSummary> tasks;
	}

	public class ScenarioClearResult
	{
		public TaskReward taskReward;
		public bool serverCheck;
	}

	public class ServerTimeResult
	{
		public bool serverCheck;
		public bool beforeServerCheck;
		public string serverCheckMessage;
	}

	public class ScenarioClearedTaskResult
	{
		/// <summary>
		/// Only the numbers of cleared tasks come back, not TaskSummary objects.
		/// </summary>
		public List<int> clearedTask;
	}
}
