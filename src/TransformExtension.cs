/*
 * Extension wrappers over GameUtil.Bind that find a component, or the Transform itself, at a path
 * under a parent.
 */
using UnityEngine;

public static class TransformExtension
{
	public static T Bind<T>(this Transform parent, string path) where T : Component
	{
		return GameUtil.Bind<T>(parent, path);
	}

	public static Transform Bind(this Transform parent, string path)
	{
		return GameUtil.Bind<Transform>(parent, path);
	}
}
