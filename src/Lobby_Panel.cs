/*
 * Base class for lobby panels of concrete type T, keeping one static instance per T and a set of
 * option flags. Awake registers the panel with LobbyPanelManager, resets the options and calls
 * _Awake, where subclasses set their own; static panels are then marked open. open activates the
 * GameObject and either fades in or jumps to full alpha. close either fades out or finishes at
 * once, and in both cases ends by deactivating the GameObject. A fade's finish is delivered by
 * method name to onfinishedFadeIn or onfinishedFadeOut on the target component, which defaults to
 * this panel. Subclasses hook in through OnStart, OnOpen, OnOpened, OnClose and OnClosed.
 */
using UnityEngine;
using System.Collections.Generic;

public class Lobby_Panel<T> : MonoBehaviour, Lobby_Panel_Interface where T : Lobby_Panel<T>
{
	/// <summary>
	/// Bit flags combined by AddOption. IsClosable, IsStaticPanel and IsFadeOff each test one bit.
	/// </summary>
	public enum Options
	{
		None = 0,
		OpenableAfterEndGame = 1 << 0,
		FadeOff = 1 << 1,
		Static = 1 << 2,
		Closable = 1 << 3,
		BlockBackEvent = 1 << 4,
	}

    //---------------------------------------------------------
    // Variable property

    private static T _instance;

	public bool isInitialized = false;
	protected bool isOpened = false;

	Options options = Options.None;
    
	protected UIPanel uiPanel;
    
    protected EventDelegate eventOnFinishedFade;
	protected List<EventDelegate> eventOnFinishedFadeList = new List<EventDelegate>();
    protected MonoBehaviour monoEventTargetClassFadeIn;
    protected MonoBehaviour monoEventTargetClassFadeOut;

    string callbackFinishedFadeIn = "onfinishedFadeIn";
    string callbackFinishedFadeOut = "onfinishedFadeOut";
    
    protected float FADE_IN_DURATION = 0.25f;
    protected float FADE_OUT_DURATION = 0.25f;
	
	protected bool isFading = false;
    //---------------------------------------------------------
	// Instance property
	
	public static T inst
	{
		get
		{
			return _instance;
		}
		set
		{
			_instance = value;
		}
	}
	
	public static T Instance
	{
		get
		{
			return _instance;
		}
	}
	//---------------------------------------------------------
	// Mono Option Method
	
	protected void SetOption(Options options)
	{
		this.options = options;
	}

	protected void AddOption(Options option)
	{
		options |= option;
	}

	public bool IsClosable()
	{
		return (options & Options.Closable) != 0;
	}
	
	public bool IsStaticPanel()
	{
		return (options & Options.Static) != 0;
	}
	
    void Awake()
    {
		if (_instance == null)
		{
			_instance = this as T;
		}
        else if (_instance != this)
        {
            // A second instance is logged but still takes over inst, so inst points to the most
            // recently awakened panel of this type.
            Debug.LogError("MonoBehaviourInstance could not make duplicated instance");
			_instance = this as T;
        }

		Singleton<LobbyPanelManager>.inst.addPanel(this);

		// Options set before this point are discarded, so subclasses must set them in _Awake,
		// which runs next.
		options = Options.None;

        if (uiPanel == null)
        {
            uiPanel = GetComponent<UIPanel>();
        }
        
        if (eventOnFinishedFadeList == null)
        {
            eventOnFinishedFadeList = new List<EventDelegate>();
        }

        if (eventOnFinishedFade == null)
        {
            eventOnFinishedFade = new EventDelegate();
        }

        if (Event_Target_Class_Fade_In == null)
        {
            Event_Target_Class_Fade_In = gameObject.GetComponent<T>();
        }
        
        if (Event_Target_Class_Fade_Out == null)
        {
            Event_Target_Class_Fade_Out = gameObject.GetComponent<T>();
        }

        _Awake();

		// Static panels count as open from the start without open being called, so Start runs
		// OnOpen for them.
		if (IsStaticPanel())
		{
			isOpened = true;
		}
    }

    protected virtual void _Awake()
    {

    }

    void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
            Singleton<LobbyPanelManager>.inst.removePanel(this);

            _OnDestroy();
        }
    }

    protected virtual void _OnDestroy()
    {

    }

	protected virtual void OnStart()
	{

	}
	
	protected virtual void OnOpen()
	{

	}
	
	protected virtual void OnOpened()
	{

	}
	
	protected virtual void OnClose()
	{

	}
	
	protected virtual void OnClosed()
	{

	}
	
	/// <summary>
	/// Before the first Start, OnEnable skips OnOpen. Start then calls it once if the panel is
	/// already open, so that first showing gets a single OnOpen.
	/// </summary>
	void Start()
	{
		if (isInitialized == false)
		{
			isInitialized = true;
			OnStart();

			if (isOpened == true)
			{
				OnOpen();
			}
		}
	}

    void OnEnable()
    {
        if (isInitialized == false) return;

        // After initialization, every activation calls OnOpen; open reaches this through
        // activePanel.
        OnOpen();
    }
	//---------------------------------------------------------
	// Mono Playmakers Method

    public MonoBehaviour Event_Target_Class_Fade_In
    {
        set { monoEventTargetClassFadeIn = value; }
        get { return monoEventTargetClassFadeIn; }
    }

    public MonoBehaviour Event_Target_Class_Fade_Out
    {
        set { monoEventTargetClassFadeOut = value; }
        get { return monoEventTargetClassFadeOut; }
    }
	
	public bool IsFadeOff()
	{
		return (options & Options.FadeOff) != 0;
	}

	public void open()
	{
		// The flag is set before the fade, so a second open call during a fade-in does nothing.
		if (isOpened)
		{
			return;
		}

		isOpened = true;
        activePanel();

		if (IsFadeOff() == false)
		{
			FadeIn();
		}
		else
		{
			setPanelAlpha(1f);
			OnOpened();
		}
	}

	public void close()
	{
		if (isOpened == false)
		{
			return;
		}
		
		// The flag is cleared before OnClose and the fade, so a repeated close during a fade-out
		// is ignored. FadeOff panels finish the close at once through onfinishedFadeOut.
		isOpened = false;
		OnClose();
		
		if (IsFadeOff() == false)
		{
			FadeOut();
		}
		else
		{
            setPanelAlpha(0f);
            onfinishedFadeOut();
		}
	}
	
	public bool IsOpened()
	{
		return isOpened;
	}
	
	public string Name()
	{
		return gameObject.name;
	}

    private void activePanel()
    {
        gameObject.SetActive(true);
    }

    private void deactivePanel()
    {
        gameObject.SetActive(false);
    }

    public void setPanelAlpha(float _alpha)
    {
        uiPanel.alpha = _alpha;
    }

    private void setFinishCallBack(MonoBehaviour EventTartget, string method)
    {
		if (gameObject.GetComponent<TweenAlpha>().onFinished.Count > 0)
		{
			gameObject.GetComponent<TweenAlpha>().onFinished.Clear();
		}
		
		// The shared EventDelegate is retargeted and appended, and the list becomes the tween's
		// finish callbacks. The method is resolved by name on EventTartget.
		eventOnFinishedFade.Set(EventTartget,method);
        eventOnFinishedFadeList.Add(eventOnFinishedFade);
        gameObject.GetComponent<TweenAlpha>().onFinished = eventOnFinishedFadeList;
    }

    public void clearEventList()
    {
        if (eventOnFinishedFadeList != null || eventOnFinishedFadeList.Count > 0)
        {
            eventOnFinishedFadeList.Clear();
        }
    }

    public void FadeIn()
    {
	    isFading = true;
        if (!gameObject.GetComponent<TweenAlpha>()) { gameObject.AddComponent<TweenAlpha>(); }

		setFinishCallBack(Event_Target_Class_Fade_In, callbackFinishedFadeIn);

        // Tweens the panel toward alpha 1 over FADE_IN_DURATION, and the finish callback then
        // calls onfinishedFadeIn.
        TweenAlpha.Begin(gameObject, FADE_IN_DURATION, 1, 0);
    }

    public void FadeOut()
    {
	    isFading = true;
        if (!gameObject.GetComponent<TweenAlpha>()) { gameObject.AddComponent<TweenAlpha>(); }

		setFinishCallBack(Event_Target_Class_Fade_Out, callbackFinishedFadeOut);

        TweenAlpha.Begin(gameObject, FADE_OUT_DURATION, 0, 0);
    }

	public void onfinishedFadeIn()
	{
		OnOpened();
		isFading = false;
    }

	public void onfinishedFadeOut()
	{
		// Completes a close: OnClosed runs, alpha goes to 0, the finish callbacks are cleared and
		// the GameObject is deactivated.
		OnClosed();
		
		isOpened = false;
		isFading = false;   
	    uiPanel.alpha = 0f;
        clearEventList();
        deactivePanel();
    }
	//---------------------------------------------------------
}
