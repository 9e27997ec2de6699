// The host's part of the developer tools' scenes, which are not written: the effect test scene that the admin panel loads, the test zone, the sound test, and the story debugger of a debug build.
using UnityEngine;

public static class ToolScenes
{
	public static void Register()
	{
		EngineHost.RegisterScene("Ingame_Effect", "UIRoot", typeof(testBattleManager), typeof(EffectManager), typeof(FrameChecker), typeof(IngameSceneWiring), typeof(EffectTestContext));
		EngineHost.SetSceneFields(typeof(testBattleManager), c =>
		{
			testBattleManager battle = (testBattleManager)c;
			Object.DestroyImmediate(battle.eff.gameObject);
			battle.eff = Ingame_Panel<EffectManager>.inst;
		});
		EngineHost.RegisterScene("TestZone", typeof(TestZone_Switch), typeof(FPSDisplay));
		EngineHost.SetSceneFields(typeof(TestZone_Switch), c => ((TestZone_Switch)c).lamp.AddComponent<LampTest>());
		EngineHost.SetSceneFields(typeof(LampTest), c =>
		{
			((LampTest)c).textureDayTime = new Texture2D(2, 2);
			((LampTest)c).textureNightTime = new Texture2D(2, 2);
		});
		EngineHost.RegisterScene("SoundTest", typeof(SoundTest));
	}
}

// The camera of the Story scene that, in a debug build, carries the scenario debugger.
public class StoryDebugCamera : MonoBehaviour
{
	void Awake()
	{
		if (Debug.isDebugBuild)
		{
			gameObject.AddComponent<Camera>();
			GameObject debugger = new GameObject("ScenarioDebugger");
			debugger.transform.parent = transform;
			debugger.AddComponent<ScenarioDebugger>();
		}
	}
}

// The in-game context that the effect test scene's panels read (the player's lantern), as a scenario round holds it, for the scene's stay.
public class EffectTestContext : MonoBehaviour
{
	void Awake()
	{
		Ingame.InitScenario();
	}

	void OnDestroy()
	{
		Ingame.inst.Destroy();
	}
}
