using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs the client as start/ does, against one server stand-in per test run.
public static class GameHost
{
	static int port;

	public static string ServerUrl
	{
		get { return "http://127.0.0.1:" + port; }
	}

	public static void EnsureServer()
	{
		if (port != 0)
		{
			return;
		}
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		Environment.SetEnvironmentVariable("ENGINE_DATA_PATH", Path.Combine(Path.GetTempPath(), "program-tests-" + Guid.NewGuid().ToString("N")));
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", ServerUrl);
		new Thread(() => Server.Program.Main(new[] { "--port", port.ToString() })) { IsBackground = true }.Start();
		for (int i = 0; i < 200; i++)
		{
			try
			{
				using (new TcpClient("127.0.0.1", port))
				{
					break;
				}
			}
			catch (SocketException)
			{
				Thread.Sleep(50);
			}
		}
	}

	// A fresh engine with the scenes that start/ registers.
	public static void NewEngine()
	{
		EnsureServer();
		EngineHost.Reset();
		GlobalData.isSigninSession = false;
		GameInitializeEntry_IntializePlugin.IsInitialized = false;
		Start.RegisterScenes();
	}

	// Both clocks run their time: the server's answers take real time, the client's waits and fades take frames.
	static Func<bool> Running(float seconds)
	{
		DateTime end = DateTime.UtcNow.AddSeconds(seconds);
		float frameEnd = Time.realtimeSinceStartup + seconds;
		return () => DateTime.UtcNow < end || Time.realtimeSinceStartup < frameEnd;
	}

	public static bool RunUntil(Func<bool> condition, float seconds = 30f)
	{
		Func<bool> running = Running(seconds);
		while (running())
		{
			if (EngineHost.RunUntil(condition, 60))
			{
				return true;
			}
		}
		return condition();
	}

	public static void RunFor(float seconds)
	{
		Func<bool> running = Running(seconds);
		while (running())
		{
			EngineHost.Frame();
			Thread.Sleep(1);
		}
	}

	// Delivers a method as a button wired in the scene would.
	public static void Send(string path, string method, object arg = null)
	{
		Assert.True(EngineHost.SendMessage(path, method, arg), "no object at " + path);
		EngineHost.RunFrames(2);
	}

	// A touch on the object: pressed and released over it, as NGUI's camera reports it.
	public static void Tap(string path)
	{
		GameObject target = EngineHost.FindByPath(path);
		Assert.True(target != null && target.activeInHierarchy, "no object at " + path);
		Start.Touch(target);
		EngineHost.RunFrames(2);
	}

	// Types the text into the scene's input and submits it.
	public static void Type(string path, string text)
	{
		UIInput input = EngineHost.FindByPath(path).GetComponent<UIInput>();
		input.value = text;
		input.Submit();
		EngineHost.RunFrames(2);
	}

	public static string Screen()
	{
		var writer = new StringWriter();
		EngineHost.DumpHierarchy(writer);
		return writer.ToString();
	}

	public static string ActiveScene
	{
		get { return SceneManager.GetActiveScene().name; }
	}
}
