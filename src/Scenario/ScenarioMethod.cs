/*
 * Base class for every scenario command. The manager builds one per job, calls Start once, then
 * calls Update every frame until it returns true, and calls Release on teardown. Parse adds block
 * = "true" for blocking commands unless the script already set a value, and the manager reads that
 * value.
 */
using System.Collections.Generic;
using System.Linq;

namespace Scenario {
	public abstract class ScenarioMethod {
		protected class Util {
			static Util instance;

			private Util() {
			}

			public static Util Instance {
				get {
					if(instance == null)
						instance = new Util();

					return instance;
				}
			}
		}

		public abstract string GetID();
		protected abstract bool IsBlockMethod(); // 다음 스크립트 진행 여부제어 속성 반환
		public virtual void Start(JobContext context) { } // 스크립트 초기화
													  // 이 속성(method)이 활성화 상태일 때 지속적으로 실행, 스크립트 종료여부 결정 : true 반환 -> 스크립트 종료
		public virtual bool Update(JobContext context) { return true; }
		public void Parse(Dictionary<string, string> dic, string job) { // 시나리오 스크립트 파싱
			if(IsBlockMethod() && !dic.Keys.Contains("block")) {
				dic.Add("block", "true");
			}
		}
		public virtual void Release() { } // 방출
	}
}
