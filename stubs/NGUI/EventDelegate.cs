// Stand-in for NGUI's EventDelegate: a callback or a named method on a MonoBehaviour, invoked through reflection with its parameters.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

public class EventDelegate
{
	public delegate void Callback();

	public class Parameter
	{
		public UnityEngine.Object obj;
		public Type expectedType = typeof(void);
		private object mValue;
		private bool hasValue;

		public Parameter()
		{
		}

		public Parameter(object value)
		{
			mValue = value;
			hasValue = true;
		}

		internal object value
		{
			get { return hasValue ? mValue : obj; }
		}
	}

	private MonoBehaviour mTarget;
	private string mMethodName;
	private MethodInfo mMethod;
	private Parameter[] mParameters;
	private Callback mCallback;

	public EventDelegate()
	{
	}

	public EventDelegate(Callback call)
	{
		mCallback = call;
	}

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		Set(target, methodName);
	}

	public Parameter[] parameters
	{
		get { return mParameters; }
	}

	public void Set(MonoBehaviour target, string methodName)
	{
		Clear();
		mTarget = target;
		mMethodName = methodName;
		if (target == null || string.IsNullOrEmpty(methodName))
			return;
		for (Type t = target.GetType(); t != null && mMethod == null; t = t.BaseType)
		{
			foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (m.Name == methodName)
				{
					mMethod = m;
					break;
				}
			}
		}
		if (mMethod == null)
			return;
		ParameterInfo[] infos = mMethod.GetParameters();
		mParameters = new Parameter[infos.Length];
		for (int i = 0; i < infos.Length; i++)
			mParameters[i] = new Parameter { expectedType = infos[i].ParameterType };
	}

	public void Clear()
	{
		mTarget = null;
		mMethodName = null;
		mMethod = null;
		mParameters = null;
		mCallback = null;
	}

	public bool Execute()
	{
		if (mCallback != null)
		{
			mCallback();
			return true;
		}
		if (mTarget == null || mMethod == null)
			return false;
		object[] args = new object[mParameters.Length];
		for (int i = 0; i < args.Length; i++)
			args[i] = mParameters[i] == null ? null : mParameters[i].value;
		try
		{
			mMethod.Invoke(mTarget, args);
		}
		catch (TargetInvocationException e)
		{
			ExceptionDispatchInfo.Capture(e.InnerException).Throw();
		}
		return true;
	}

	internal bool Matches(Callback call)
	{
		return mCallback != null && mCallback.Equals(call);
	}

	/// <summary>
	/// Runs every non-null entry in order; unlike NGUI, there is no oneShot removal and no validity
	/// check before each call.
	/// </summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null)
			return;
		for (int i = 0; i < list.Count; i++)
		{
			EventDelegate del = list[i];
			if (del != null)
				del.Execute();
		}
	}

	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		EventDelegate del = new EventDelegate(callback);
		Set(list, del);
		return del;
	}

	public static void Set(List<EventDelegate> list, EventDelegate del)
	{
		list.Clear();
		list.Add(del);
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		foreach (EventDelegate existing in list)
		{
			if (existing != null && existing.Matches(callback))
				return existing;
		}
		EventDelegate del = new EventDelegate(callback);
		list.Add(del);
		return del;
	}

	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i] != null && list[i].Matches(callback))
			{
				list.RemoveAt(i);
				return true;
			}
		}
		return false;
	}
}
