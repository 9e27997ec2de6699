/*
 * Runs queued calls one after another, each after its own delay, invoking the stored method on its
 * target by reflection. EnqueByTimeTable starts a coroutine only when no run is in progress and
 * the component is active. The coroutine waits a frame and counts down the delay of the front
 * entry; DequeueSceanrioStep then invokes that entry and restarts the coroutine for the next one.
 * IsEndExcute marks whether a run is in progress, and SkipDelayTime ends the current wait early.
 */
using System.Collections.Generic;
using System.Collections;
using System.Reflection;
using UnityEngine;
using System;

public class DelegateQueueControl : MonoBehaviour
{
	class Entry
	{
		public object		_targetObj;
		public object[]		_params;
		public MethodInfo	_method;
		public float		_delayTime;
	}

	private float currentDelayTime = 0.0f;
	private Queue<Entry> queue = new Queue<Entry>();
	private object[] _params;
	private bool isEndExcute = true;

	public bool IsEndExcute
	{
		get { return isEndExcute; }
		set { isEndExcute = value; }
	}
	
	public void SkipDelayTime()
	{
		ArchLogger.Debug("***[DelegateQueueControl] SkipDelayTime");
		if( currentDelayTime > 0.0f ){
			// A negative value ends the countdown loop on its next check; an entry whose wait has
			// already finished is unaffected.
			currentDelayTime = -1.0f;
		}
		
	}
	
	//동작 할 것이 남는가? 
	public bool IsRemainQueue()
	{
		if( queue == null ){
			queue = new Queue<Entry>();
		}
		
		if( queue.Count>0 ){
			return true;
		}
		else{
			return false;
		}
	}
	
	public void addEntry( object targetObj, float delayTime, List<object> param, MethodInfo methodType )
	{
		
		if( queue == null ){
			queue = new Queue<Entry>();
		}
		
		queue.Enqueue(new Entry(){ _targetObj = targetObj, _delayTime=delayTime, _params =param.ToArray(), _method = methodType});
	}

	public void addEntry( object targetObj, float delayTime, object[] param, MethodInfo methodType )
	{
		
		if( queue == null ){
			queue = new Queue<Entry>();
		}
		
		queue.Enqueue(new Entry(){ _targetObj = targetObj, _delayTime=delayTime, _params =param, _method = methodType});
	}

	public void addEntry( float delayTime, Action _action )
	{
		
		if( queue == null ){
			queue = new Queue<Entry>();
		}
		
		queue.Enqueue(new Entry(){ _targetObj = _action.Target, _delayTime=delayTime, _params = _action.Method.GetParameters(), _method = _action.Method});
	}

	public void EnqueByTimeTable()
	{
		if( IsEndExcute && queue.Count > 0 ){
			if( this.isActiveAndEnabled ){
				IsEndExcute = false;
				StartCoroutine(ExcuteEnqueByTimeTable());
			}
		}
	}
	
	private IEnumerator ExcuteEnqueByTimeTable()
	{
		yield return null;
		
		if( queue.Count > 0 ){
			Entry entry = queue.Peek();
			currentDelayTime = entry._delayTime;
			
			// Delays count from the previous call: entries of 0.5 and 1.0 run about 0.5 s after
			// the start and 1.0 s after the first call.
			while( currentDelayTime > 0.0f ){
				if( Application.isPlaying ){
					currentDelayTime -= Time.deltaTime;
					yield return new WaitForEndOfFrame();
				}
			}

			if( queue.Count > 0 ){
				DequeueSceanrioStep();
			}
			else{
				IsEndExcute = true;
			}
		}
		else{
			IsEndExcute = true;
			yield return null;
		}
	}

	public void DequeueSceanrioStep(){
		// The run is marked finished before the last entry is invoked, so a call that enqueues
		// more entries and then calls EnqueByTimeTable can start a new run.
		if( queue.Count<2 ){
			IsEndExcute = true;
		}

		Entry entry = queue.Dequeue();
		entry._method.Invoke(entry._targetObj, entry._params);
		
		if( queue.Count>0 && this.isActiveAndEnabled ){
			StartCoroutine(ExcuteEnqueByTimeTable());
		}
		else{
			IsEndExcute = true;
		}
	}
	
	public void ClearQueue()
	{
		queue.Clear ();
	}
}
