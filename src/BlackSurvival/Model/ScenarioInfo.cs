/*
 * Holds one practice scenario's text and reads or sets its cleared flag in the lobby task list,
 * matching id, parsed as an int, to each task's taskNum. If no task matches, IsClearedScenario
 * returns false and SetClear reloads the list from the server before marking it.
 */
using System;

namespace BlackSurvival.Model
{
	public class ScenarioInfo
	{
		public readonly string id;

		public readonly string sceneName;

		public readonly string goal;

		public readonly string desc;

		public readonly string data;

		public ScenarioInfo(string id, string sceneName, string goal, string desc, string data)
		{
			this.id = id;
			this.sceneName = sceneName;
			this.goal = goal;
			this.desc = desc;
			this.data = data;
		}


		public bool IsClearedScenario()
		{
			try
			{
				// A non-numeric id, or a task missing from the list so that Find returns null,
				// both land in the catch.
				return Lobby.inst.lobby.Tasks.Find((TaskSummary x) => x.taskNum == Convert.ToInt32(this.id)).cleared;
			}
			catch
			{
				for (int i = 0; i < Lobby.inst.lobby.Tasks.Count; i++)
				{
					ArchLogger.Error("리스트 : {0}", Lobby.inst.lobby.Tasks[i].taskNum);
				}
			}
			return false;
		}

		public void SetClear()
		{
			try
			{
				Lobby.inst.lobby.Tasks.Find((TaskSummary x) => x.taskNum == Convert.ToInt32(this.id)).cleared = true;
				// Scenario 10101 also logs the TutorialEnd new-user event, both here and in the
				// retry below.
				if (id == "10101")
				{
					Singleton<EventLogger>.inst.NewUserEvent(EventLogger.NewUserEventType.TutorialEnd);
				}
			}
			catch
			{
				// The reloaded list replaces the lobby's tasks only when the request succeeds; on
				// error a popup is shown and nothing is marked.
				RequestDelegate.request(ScenarioApi.GetTaskList(), delegate(RequestDelegateError err, ScenarioApi.TaskResult res)
				{
					if (err != null)
					{
						PopUpControl.inst.CustomSimplePopup(ButtonCountType.ONE, PopupTitleType.ERROR, "[ERROR]" + err.errorType.ToString(), LocalizationDB.Dynamic("서버 요청이 실패했습니다.\\n네트워크 상태를 점검해주세요."), "확인", "취소", null, null);
					}
					else
					{
						Lobby.inst.lobby.Tasks = res.tasks;
						Lobby.inst.lobby.Tasks.Find((TaskSummary x) => x.taskNum == Convert.ToInt32(this.id)).cleared = true;
						if (id == "10101")
						{
							Singleton<EventLogger>.inst.NewUserEvent(EventLogger.NewUserEventType.TutorialEnd);
						}
					}
				});
			}
		}
	}
}
