/*
 * Runs callbacks posted from any thread on Unity's main thread. Post adds actions to a shared
 * concurrent queue, and the lazily created instance, kept across scene loads, drains that queue in
 * Update each frame. An action that throws is logged, and the rest of the queue still runs.
 */
using System;
using System.Collections.Concurrent;
using UnityEngine;

namespace Valvador.Http
{
	public class FrameDispatcher : MonoBehaviour
	{
		private static FrameDispatcher instance;
		private static readonly ConcurrentQueue<Action> actions = new ConcurrentQueue<Action>();

		public static FrameDispatcher Instance
		{
			get
			{
				Ensure();
				return instance;
			}
		}

		public static void Ensure()
		{
			if (instance == null)
			{
				GameObject go = new GameObject("FrameDispatcher");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<FrameDispatcher>();
			}
		}

		public static void Post(Action action)
		{
			actions.Enqueue(action);
		}

		private void Update()
		{
			Action action;
			while (actions.TryDequeue(out action))
			{
				try
				{
					action();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}
	}
}
