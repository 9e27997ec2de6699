/*
 * Keeps the one current match in the static inst and builds its player and game contexts around a
 * shared IngameEventManager. Init(MyInfoData) builds a live match and picks the observer or normal
 * scene state from isObserverMode. InitScenario builds the scenario contexts without server data,
 * and Destroy clears inst and tears down IngameProgress.
 */
using UnityEngine;

using BlackSurvival.Model;
using Newtonsoft.Json;

public class Ingame
{
    public static Ingame inst;


	public IngameStatus gameStatus;
	public enum IngameStatus
	{
		None = 0,
		Idle = 1,
		Searching = 2,
		Battle = 3,
		FieldCasting = 4,
	}

	/// <summary>
	/// One manager is passed to both contexts, so player and game changes reach the same listeners.
	/// </summary>
	public readonly IngameEventManager eventManager;
    public readonly PlayerContext player;
    public readonly GameContext game;

    public readonly SceneState state;

	// 옵저버(from 옵저버모드)
	public readonly ObserverContext observer;

	/// <summary>
	/// Scenario build: the contexts take only the event manager, and there is no observer.
	/// </summary>
	public Ingame()
    {
        this.eventManager = new IngameEventManager();
        this.player = new ScenarioPlayerContext(this.eventManager);
        this.game = new ScenarioGameContext(this.eventManager);
        this.game.gameStatus = GameContext.IngameStatus.None;
        this.state = new IngameSceneState();
		this.observer = null;
    }

    public Ingame(MyInfoData myInfoData)
	{ 
        this.eventManager = new IngameEventManager();
        this.player = new PlayerContext(this.eventManager, myInfoData);
        this.game = new GameContext(this.eventManager, myInfoData);
		this.game.gameStatus = GameContext.IngameStatus.None;
        
		// Observer mode swaps in the observer scene state, and its context is built from
		// observeInfos.
		if (myInfoData.isObserverMode)
		{
			this.state = new ObserverSceneState ();
			this.observer = new ObserverContext (myInfoData.observeInfos);
		}
		else
		{
			this.state = new IngameSceneState();
			this.observer = null;
		}


    }

    public void Init()
    {
        player.Init();
    }

    /// <summary>
    /// The constructor runs before the assignment, so during construction Ingame.inst is still the
    /// previous instance or null, and GameContext checks see that value; player.Init runs only once
    /// inst is the new instance.
    /// </summary>
    public static void Init(MyInfoData myInfoData)
    {
        Ingame.inst = new Ingame(myInfoData);
        Ingame.inst.Init();
    }
    
    public void Update(MyInfoData myInfoData)
    {
        // The player context is refreshed before the game context.
        player.Update(myInfoData);
		game.Update(myInfoData);
    }

    public static void InitScenario()
    {
        Ingame.inst = new Ingame();
    }

    public void Destroy()
    {
        Ingame.inst = null;

        if(SingletonMonoBehaviour<IngameProgress>.Instance != null)
        {
            SingletonMonoBehaviour<IngameProgress>.Instance.Destroy();
        }
    }
    
}
