/*
 * Pairs a task's reward definition with its summary, including its cleared state.
 */
namespace BlackSurvival.Model
{
	public class Task
	{
		public TaskInfo info;

		public TaskSummary summary;
	}
}
