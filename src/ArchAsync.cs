/*
 * Runs several callback-style tasks together and reports once all of them have finished. Each task
 * is handed the same finish callback; results are ANDed, and when the last report arrives the
 * OnSuccess actions run (only if every result was true), then the optional final callback gets the
 * combined result.
 */
using System;
using System.Collections.Generic;

public static class ArchAsync
{
	public class ParallelTask
	{
		readonly Action<Action<bool>>[] tasks;
		readonly List<Action> successActions = new List<Action>();

		public ParallelTask(Action<Action<bool>>[] tasks)
		{
			this.tasks = tasks;
		}

		public ParallelTask OnSuccess(Action action)
		{
			successActions.Add(action);
			return this;
		}

		public void Excute(Action<bool> callback = null)
		{
			int remain = tasks.Length;
			bool isSuccess = true;

			// Each call counts as one finished task, so a task that never calls finish stalls
			// completion, and one that calls it twice ends the count early.
			Action<bool> finish = (result) =>
			{
				isSuccess &= result;
				remain--;
				if (remain > 0)
				{
					return;
				}

				if (isSuccess)
				{
					foreach (Action action in successActions)
					{
						action();
					}
				}

				if (callback != null)
				{
					callback(isSuccess);
				}
			};

			// With zero tasks finish is never called, so neither the success actions nor the
			// callback fire.
			foreach (Action<Action<bool>> task in tasks)
			{
				task(finish);
			}
		}
	}

	public static ParallelTask Parallel(params Action<Action<bool>>[] tasks)
	{
		return new ParallelTask(tasks);
	}
}
