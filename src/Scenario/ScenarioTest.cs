/*
 * Editor helper that wraps the inspector's textXml in a c element, loads it into a new JobQueue
 * and binds that queue to the ScenarioManager, triggered from the context menu or by ticking run.
 */
using UnityEngine;
using Scenario;

namespace Scenario
{
	public class ScenarioTest : MonoBehaviour
	{
		public string textXml;
		public bool run = false;

		void Update()
		{
			if(run)
			{
				test();
				run = false;
			}
		}

		[ContextMenu("Run Test")]
		void test()
		{
			JobQueue jobQueue = new JobQueue();

			jobQueue.LoadString("<c>" + textXml + "</c>");

			MonoBehaviourInstance<ScenarioManager>.Instance.BindQueue(jobQueue);
		}
	}
}
