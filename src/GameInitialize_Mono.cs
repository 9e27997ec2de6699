/*
 * Offers two coroutine runners for initialization steps. One forwards to a delegate supplied by
 * the caller. The other is a singleton MonoBehaviour that starts coroutines itself and destroys
 * its GameObject when its reference count returns to zero.
 */
using System.Collections;
using UnityEngine;


using BlackSurvival.Model;

public class GameInitializeHelper_Delegate : GameInitializeHelper
{
	public delegate Coroutine CoroutineDelegate(IEnumerator enumerator);
	public CoroutineDelegate coroutineDelegate;
	
	public GameInitializeHelper_Delegate(CoroutineDelegate coroutineDelegate){
		this.coroutineDelegate = coroutineDelegate;
	}
	
	public Coroutine _Coroutine(IEnumerator enumerator){
		if (coroutineDelegate != null) {
			return coroutineDelegate(enumerator);
		}

		// With no delegate, debug builds throw, while other builds return null and the enumerator
		// never runs.
		if( UnityEngine.Debug.isDebugBuild == true) {
			throw new System.Exception("[GameInitializedHelper_Delegate] Coroutine delegate is not assigned");
		}

		return null;
	}
}

public class GameInitializeHelper_Mono : SingletonMonoBehaviour<GameInitializeHelper_Mono>, GameInitializeHelper
{
	private int refCount = 0;
	
	public void Retain() {
		++refCount;
	}
	
	public void Release() {
		--refCount;
		
		// The object is destroyed only when the count reaches exactly zero, so each Release must
		// pair with an earlier Retain. An extra Release makes the count negative and the object
		// stays.
		if(refCount == 0) {
			GameObject.Destroy(gameObject);
		}
	}

	public Coroutine _Coroutine(IEnumerator enumerator){
		return StartCoroutine(enumerator);
	}
}
