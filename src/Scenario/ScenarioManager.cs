/*
 * Runs scenario scripts: each frame it moves queued jobs from every bound JobQueue into pooled
 * JobContext slots, then ticks each active slot. Command classes are found by reflection in one
 * namespace and keyed by their GetID string, so CreateMethod can build one per command id. A job
 * marked block stops loading from its queue until the queue is idle again, while non-blocking jobs
 * let the next job load in the same call. Switches are a shared string map that choice commands
 * write and condition commands read. Reload and Release wait until end of frame before tearing
 * down.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Scenario {
	public class ScenarioManager : MonoBehaviourInstance<ScenarioManager> {
		/// <summary>
		/// Maps a command id from GetID to its class; a second class with the same id makes
		/// AddMethodGroup throw, because Dictionary.Add rejects repeated keys.
		/// </summary>
		private Dictionary<string, System.Type> methodTypes;
		/// <summary>
		/// Contexts are reused: GetJobContext hands out an inactive one before creating a new one,
		/// so the pool only grows until Reset.
		/// </summary>
		private List<JobContext> contextPool; // Job Context List
		/// <summary>
		/// LoadProcess removes a queue only when it is anonymous and fully drained; other queues
		/// stay bound until Reset.
		/// </summary>
		private List<JobQueue> jobLines; // Job Queue List
		public List<GameObject> managed = new List<GameObject>(); // Context에서 관리하진 않는 ScenarioManger 자식 오브젝트(기본적으로 Context에서 관리하는 오브젝트와 비관리 오브젝트는 Context의 Release 때 정리된다)
		private StringBuilder sb = new StringBuilder();

		private Dictionary<string, string> switchDic;
		/// <summary>
		/// Number of contexts Init preallocates; more are added on demand.
		/// </summary>
		private const int JOB_CONTEXT_MIN = 5;

		public void Awake() {
			methodTypes = new Dictionary<string, System.Type>();
			contextPool = new List<JobContext>();
			jobLines = new List<JobQueue>();
			switchDic = new Dictionary<string, string>();

			// DoorAnimation사용
			if(DoorAnimationManager.inst == null) {
				DoorAnimationManager.inst = GameUtil.Bind<DoorAnimationManager>(transform.parent,"Ingame_Door");
			}

			// Init must run before queues are bound, because its Reset clears jobLines.
			Init();

			var scenarios = ScenarioLoader.Instance.GetScenarioData();
			if(scenarios.Count > 0) {
				for(int i = 0; i < scenarios.Count; i++)
					BindQueue(new JobQueue(scenarios[i].data));
			}

		}

		// 스크립트 초기화
		public void Init() {
			// Reset also empties the method map, so the AddMethodGroup below does not hit
			// duplicate keys; it drops the context list without releasing it, which is why
			// _ReloadScenarios calls ClearContext first.
			Reset();
			for(int i = 0; i < JOB_CONTEXT_MIN; i++) {
				contextPool.Add(new JobContext());
			}
			AddMethodGroup("Scenario.ScenarioMethods");
		}

		// 초기화
		private void Reset() {
			methodTypes.Clear();
			jobLines.Clear();
			contextPool.Clear();
			switchDic.Clear();
		}

		// 시나리오 함수 모음(namespace) 등록
		public void AddMethodGroup(string groupName) {
			// Only classes whose namespace equals groupName exactly are taken, so sub-namespaces
			// need their own call. Each one is instantiated once just to read its id, so
			// constructor side effects run here, and a class without a parameterless constructor
			// or not derived from ScenarioMethod throws.
			System.Type[] types = Assembly.GetExecutingAssembly().GetTypes();

			foreach(System.Type t in types) {
				if(!t.IsClass) continue;
				if(t.Namespace == groupName) {
					System.Type methodType = t;
					string type = ((ScenarioMethod)System.Activator.CreateInstance(methodType)).GetID();
					methodTypes.Add(type, methodType);
				}
			}
		}

		// 해당 스크립트를 실행해야할 시나리오 함수 객체 생성
		public ScenarioMethod CreateMethod(string id) {
			System.Type outType;
			// An unknown id throws instead of returning null.
			if(methodTypes.TryGetValue(id, out outType))
				return (ScenarioMethod)System.Activator.CreateInstance(outType);
			else
				throw new System.Exception("Failed to find scenario method " + id);
		}

		// 시나리오 스위치 값 참조
		public string GetSwitch(string key) {
			string res;
			// An unset switch reads as null, which never equals "true".
			if(switchDic.TryGetValue(key, out res))
				return res;
			else
				return null;
		}
		/// <summary>
		/// Overwrites an existing key and adds a new one.
		/// </summary>
		public void SetSwitch(string key, string value) {
			if(switchDic.Keys.Contains(key))
				switchDic[key] = value;
			else
				switchDic.Add(key, value);
		}

		public void Update() {
			// Loading comes before ticking, so a job loaded this frame gets its first Proc in the
			// same frame.
			LoadProcess();

			for(int i = 0; i < contextPool.Count; i++) {
				if(contextPool[i].Active)
					contextPool[i].Proc();
			}
		}

		// 시나리오 실행 및 종료 처리 
		private void LoadProcess() {
			for(int i = 0; i < jobLines.Count; i++) {
				// A queue loads only when none of its jobs are still running.
				if(jobLines[i].ActiveCount == 0 && jobLines[i].Count > 0) {
					LoadNextJob(jobLines[i]);
				}

				if(jobLines[i].ActiveCount == 0 && jobLines[i].Count == 0 && jobLines[i].anonymous) {
					jobLines.RemoveAt(i);
					// Step back so the queue shifted into slot i is not skipped.
					i--;
				}
			}
		}
		// jobQueue의 job을 Context Pool에서 빈 슬롯에 로드
		private void LoadNextJob(JobQueue jobQueue) {
			// Recurses until it loads a blocking job or the queue empties. Example: for a queue
			// [img, img, dialogue(block), fadeIn], one call loads both imgs and the dialogue, and
			// fadeIn waits until the queue's ActiveCount is back to 0.
			JobContext jobContext = GetJobContext();
			jobContext.ReadJob(jobQueue);

			var block = jobContext.GetValue("block");
			// Any block value other than "true", including none, counts as non-blocking.
			if(block == null || block != "true") {
				if(jobQueue.Count > 0)
					LoadNextJob(jobQueue); // 실행 시나리오함수가 block을 가지는 속성인지 검사. 아닐 시 다음 job 실행 
			}
		}
		// 시나리오 Context 객체 반환
		private JobContext GetJobContext() {
			JobContext jobContext = null;
			for(int i = 0; i < contextPool.Count; i++) {
				if(!contextPool[i].Active) {
					jobContext = contextPool[i];
					break;
				}
			}

			if(jobContext == null) {
				jobContext = new JobContext();
				contextPool.Add(jobContext);
			}

			return jobContext;
		}
		public void BindQueue(JobQueue jobQueue) {
			jobLines.Add(jobQueue);
		}

		// 시나리오 다시 읽을 땐 이걸
		public void ReloadScenarios(List<BlackSurvival.Model.ScenarioInfo> scenarios) {
			StartCoroutine(_ReloadScenarios(scenarios));
		}
		/// <summary>
		/// Waits for end of frame so that teardown runs after this frame's Update and its Proc
		/// calls.
		/// </summary>
		IEnumerator _ReloadScenarios(List<BlackSurvival.Model.ScenarioInfo> scenarios) {
			yield return new WaitForEndOfFrame();
			UITexturePool.inst.ReleaseAllTexture();
			ClearContext();
			Init();
			for(int i = 0; i < scenarios.Count; i++)
				BindQueue(new JobQueue(scenarios[i].data));
		}

		// 시나리오 종료 땐 이걸 쓰시오.
		public void Release() {
			StartCoroutine(_Release());
		}
		IEnumerator _Release() {
			yield return new WaitForEndOfFrame();
			ClearContext();
			Reset();
		}
		/// <summary>
		/// Releases the active contexts, then destroys the listed child objects and empties the
		/// list.
		/// </summary>
		private void ClearContext() {
			for(int i = 0; i < contextPool.Count; i++) {
				if(contextPool[i].Active) {
					contextPool[i].Release();
				}
			}

			for(int i = 0; i < managed.Count; i++) {
				if(managed[i] != null) {
					Destroy(managed[i]);
					managed[i] = null;
				}
			}

			managed.Clear();
		}

		/// <summary>
		/// Looks up the child ObjectPosition/&lt;targetName&gt; and returns its local position; if
		/// that child is missing it logs and returns zero, so offsets are then measured from the
		/// origin.
		/// </summary>
		public Vector2 GetTargetPosition(string targetName) {
			sb.Length = 0;
			sb.Append("ObjectPosition/");
			sb.Append(targetName);

			Transform target = GameUtil.Bind<Transform>(transform, sb.ToString());
			if(target == null) {
				ArchLogger.Error("[Cursor.GetTargetPosition] target is null");
				return Vector2.zero;
			}

			return target.localPosition;
		}
	}
}
