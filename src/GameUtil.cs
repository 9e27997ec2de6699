/*
 * Static Unity helpers that look up a typed component on a child transform, open fixed web pages,
 * quit the application, and build EventDelegate objects with their first parameter prefilled; the
 * only shared state is the public requestOpencommunity flag.
 */
using System;
using UnityEngine;

public static class GameUtil
{
	/// <summary>
	/// Returns null after logging an error when either the child at path or its T component is
	/// missing, so callers must check.
	/// </summary>
	public static T Bind<T>(Transform parent, string path) where T : Component
	{
		Transform transform = parent.Find(path);
		if (transform == null)
		{
			ArchLogger.Error("Failed to find child from " + path);
			return null;
		}
		T component = transform.GetComponent<T>();
		if (component == null)
		{
			ArchLogger.Error("Failed to retrieve component from " + transform.gameObject.name);
			return null;
		}
		return component;
	}

	public static void GoToCafe()
	{
		// Japanese opens one page; every other language uses the default.
		switch (LocalizationDB.language)
		{
		case SupportLanguage.Japanese:
			Application.OpenURL("https://twitter.com/BlackSurvival_J");
			break;
		default:
			Application.OpenURL("https://www.facebook.com/BlackSurvivalGame");
			break;
		}
	}

	public static void GotoCummunityAndQuit()
	{
		// The flag is set before quitting.
		GameUtil.requestOpencommunity = true;
		GameUtil.QuitApplication();
	}

	public static void GoToWebHelpShift()
	{
		Application.OpenURL("https://brinovan.helpshift.com");
	}

	public static void OpenStore()
	{
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.brinovan.bs");
	}

	public static void QuitApplication()
	{
		ArchLogger.Log("[GameUtil] QuitApplication");
		Application.Quit();
	}

	public static bool requestOpencommunity;

	public static EventDelegate MakeEventDelegate(MonoBehaviour target, string methodName, UnityEngine.Object obj, Type type)
	{
		EventDelegate eventDelegate = new EventDelegate(target, methodName);
		// Overwrites slot 0, so the named method needs at least one parameter or the index is out
		// of range.
		eventDelegate.parameters[0] = makeParam(obj, type);
		return eventDelegate;
	}

	private static EventDelegate.Parameter makeParam(UnityEngine.Object obj, Type type)
	{
		return new EventDelegate.Parameter
		{
			obj = obj,
            expectedType = type
		};
	}

	public static EventDelegate MakeEventDelegate(MonoBehaviour target, string methodName, object value)
	{
		EventDelegate eventDelegate = new EventDelegate(target, methodName);
		// Fills slot 0 with a plain value rather than an object and type.
		eventDelegate.parameters[0] = new EventDelegate.Parameter(value);
		return eventDelegate;
	}
}
