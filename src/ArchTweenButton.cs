/*
 * Turns an NGUI widget into a button with press feedback and click handling. On enable it adds a
 * scale tween, a play-tween driver and, unless disabled, color tweens on itself and its child
 * widgets, and it records each original color so Reset can restore it. Buttons inside a scroll
 * view that can move, and strict buttons, fire their handlers from OnClick. All other buttons fire
 * from OnPress when the touch is released over the same object. The static current field and the
 * per-instance state stop a second button, or a repeat call, from running while handlers execute.
 * Start runs Check so isDraggable is set before the first input arrives.
 */
using UnityEngine;
using Valvador;
using System.Collections.Generic;

[AddComponentMenu("ArchUI/Arch Tween Button")]
public class ArchTweenButton : MonoBehaviour
{
    /// <summary>
    /// Holds the button whose handlers are running and is cleared afterwards. While it is non-null,
    /// every other button's OnClick and OnPress return early, so one touch cannot fire two buttons.
    /// </summary>
    public static ArchTweenButton current;
    
    #region Enums

    enum BtnState
    {
        NONE = 0,
        CLICKED,
    }
    #endregion

    private TweenScale scaleTween;
    private TweenColor colorTween;
    private List<TweenColor> colorTweenChild;
    private UIPlayTween playTween;
    /// <summary>
    /// Pressed scale factor: a button with scale 1 shrinks to 0.98.
    /// </summary>
    private readonly float TO_SCALE = 0.98f;
    /// <summary>
    /// Subtracted from each widget's original color. The zero alpha leaves transparency unchanged,
    /// so white (1,1,1,1) darkens to (0.75,0.75,0.75,1).
    /// </summary>
    private readonly Color TO_COLOR = new Color(0.25f, 0.25f, 0.25f, 0f);
    private Color originalColor = Color.white;
    private List<Color> originalColors = new List<Color>();
    private Vector3 originalButtonScale = Vector3.one;
    /// <summary>
    /// This near-zero duration makes the press feedback effectively instant.
    /// </summary>
    private float tweenDuration = 0.001f;
    /// <summary>
    /// Set once AddComponent finishes. It keeps repeated OnEnable calls from adding tween
    /// components again, and it makes Reset do nothing until the tweens exist.
    /// </summary>
    private bool initialized = false;
    public bool enabledFx = true;
    public bool enableTween = true;
    /// <summary>
    /// Child widgets whose lowercased name contains this text get no color tween.
    /// </summary>
    private const string NEW = "new";
    public SoundFXType onclickFXType = SoundFXType.UI_POPUP_OPEN;
    public bool isStrictButton = false;
    protected bool isDraggable = false;
    public List<EventDelegate> onClick = new List<EventDelegate>();
    public bool disableColorTween = false;
    public bool optionActive = false;
    private UISprite mSprite;
    public bool existDrag = false;

    BtnState state = BtnState.NONE;

    protected virtual void Awake()
    {
        // Captured before any tween runs, so the tween's from and to values are based on the
        // unpressed scale.
        originalButtonScale = transform.localScale;
        mSprite = GetComponent<UISprite>();
        colorTweenChild = new List<TweenColor>();
        originalColors = new List<Color>();    
    }
    protected virtual void OnEnable()
    {
        state = BtnState.NONE;
        // Reset runs before AddComponent, so on the first enable it returns at once. On a later
        // enable it restores the scale and colors that a mid-press disable left behind.
        Reset();
        AddComponent();
    }

    //초기화
     void Reset()
    {
        if (!initialized) return;
        transform.localScale = originalButtonScale;
        if (colorTween != null)
        {
            UIWidget widget = gameObject.GetComponent<UIWidget>();
            widget.color = originalColor;
            colorTween = SetTweenColor(colorTween, originalColor);
        }
        // originalColors and colorTweenChild are filled together in AddComponent, so index i
        // refers to the same child widget in both lists.
        if (colorTweenChild.Count > 0)
        {
            for (int i = 0; i < colorTweenChild.Count; i++)
            {
                UIWidget widget = colorTweenChild[i].transform.GetComponent<UIWidget>();
                widget.color = originalColors[i];
                colorTweenChild[i] = SetTweenColor(colorTweenChild[i], originalColors[i]);
            }
        }
        SetTween();
    }

    protected void Check()
    {
        if (this.transform.GetComponent<UIDragScrollView>() != null)
        {
            existDrag = true;
        }
        var scroll = transform.GetComponentInParent<UIScrollView>();
        if (existDrag&&scroll!=null)
        {
            // A drag-scroll button counts as draggable only when its parent scroll view can
            // actually move. Otherwise it falls back to press handling.
            isDraggable = scroll.shouldMoveHorizontally || scroll.shouldMoveVertically;
        }
        else
        {
            isDraggable = existDrag;
        }
        
    }
    void Start()
    {
        Check();
    }
    void AddComponent()
    {
        if (enableTween && !initialized)
        {
            if (scaleTween == null)
            {
                scaleTween = gameObject.AddComponent<TweenScale>();
            }

            if (playTween == null)
            {
                playTween = gameObject.AddComponent<UIPlayTween>();
            }

            // 필요한 경우에만 추가
            if (!disableColorTween)
            {
                UIWidget widget = gameObject.GetComponent<UIWidget>();
                if (colorTween == null && widget!=null)
                {
                    colorTween = gameObject.AddComponent<TweenColor>();
                    colorTween = SetTweenColor(colorTween, widget.color);
                    originalColor = widget.color;
                }

                // This array includes this object's own widget, but the TweenColor added to it
                // above makes the check below skip it.
                UIWidget[] widgets = transform.GetComponentsInChildren<UIWidget>();
                // The list is filled only once, so re-enabling never stacks duplicate child
                // tweens.
                if (colorTweenChild.Count <= 0)
                {
                    for (int i = 0; i < widgets.Length; i++)
                    {
                        if (widgets[i].gameObject.GetComponent<TweenColor>() != null)
                        {
                            continue;
                        }
                        if (widgets[i].gameObject.name.ToLower().Contains(NEW))
                        {
                            continue;
                        }
                        TweenColor tween = widgets[i].gameObject.AddComponent<TweenColor>();
                        tween = SetTweenColor(tween, widgets[i].color);
                        Color original = widgets[i].color;
                        originalColors.Add(original);
                        colorTweenChild.Add(tween);
                    }
                }
            }

            SetTween();
            initialized = true;
        }
    }

    public Color color
    {
        get
        {
            return originalColor; 
        }
        set
        {
            originalColor = value;
            // A new base color takes effect only after initialization, because Reset returns early
            // before that.
            Reset();
        }
    }
    public bool isColliderEnabled
    {
        get
        {
            Collider c = GetComponent<Collider>();
            if (c != null) return c.enabled;

            Collider2D b = GetComponent<Collider2D>();
            return (b != null && b.enabled);
        }
    }
    /// <summary>
    /// Toggles only the 2D collider, while isColliderEnabled checks a 3D collider first.
    /// </summary>
    public void isEnable(bool enabled)
    {
        Collider2D cl = GetComponent<Collider2D>();
        if (cl != null)
        {
            cl.enabled = enabled;
        }

        if (mSprite != null)
        {
            mSprite.GrayScale(!enabled);
        }
    }
    public void IsBlock(bool blocked)
    {
        Collider2D collider2d = GetComponent<Collider2D>();
        if (collider2d != null)
        {
            collider2d.enabled = !blocked;
        }
    }

    public void EnableSprite(bool active)
    {
        if (mSprite != null)
        {
            mSprite.enabled = active;
        }
    }

    /// <summary>
    /// Replaces every existing handler with the single given one.
    /// </summary>
    public void SetClickCallback(EventDelegate evd)
    {
        if (onClick.Count > 0)
        {
            onClick.Clear();
        }
        AddClickCallback(evd);
    }
    public void AddClickCallback(EventDelegate evd)
    {
        onClick.Add(evd);
    }
    protected virtual void OnClick()
    {
        // The state flag blocks re-entry while this button's handlers run; current blocks the call
        // while another button's handlers run.
        if (state == BtnState.CLICKED) return;

        if (current != null || !isColliderEnabled) return;

        // Draggable and strict buttons react to a completed click, which NGUI does not send after
        // a drag, so scrolling a list does not trigger them.
        if((isDraggable) || (isStrictButton))
        {
            state = BtnState.CLICKED;
            current = this;
            
            if (SoundManager.Instance != null && enabledFx)
                SoundManager.Instance.GetFx().PlaySoundFX(onclickFXType);

            EventDelegate.Execute(onClick);
            state = BtnState.NONE;
        }

        // Cleared on every exit that gets this far, including when the button did nothing.
        current = null;
    }
    /// <summary>
    /// The scale tween starts disabled so that UIPlayTween plays it on press and reverses it on
    /// release. This needs scaleTween and playTween to exist, which is why Reset calls this only
    /// after initialization.
    /// </summary>
    void SetTween()
    {
        scaleTween.from = originalButtonScale;
        scaleTween.to = originalButtonScale * TO_SCALE;
        scaleTween.duration = tweenDuration;
        scaleTween.enabled = false;

        playTween.trigger = AnimationOrTween.Trigger.OnPress;
        playTween.includeChildren = true;
    }

    /// <summary>
    /// Returns the same instance it was given, so the reassignments at the call sites keep the same
    /// reference.
    /// </summary>
    TweenColor SetTweenColor(TweenColor tween, Color original)
    {
        TweenColor t = tween;
        t.from = original;
        t.to = original - TO_COLOR;
        t.duration = tweenDuration;
        t.enabled = false;

        return t;
    }
    protected virtual void OnPress(bool pressed)
    {
        if (state == BtnState.CLICKED) return;

        if (current != null || !isColliderEnabled) return;

        // Mirrors OnClick: only buttons that are neither draggable nor strict are handled here.
        if ((!isDraggable) && (!isStrictButton))
        {
            state = BtnState.CLICKED;
            current = this;
            
            // The release must land on this button, so a touch that slides off and is released
            // elsewhere does nothing.
            bool isCorrect = (UICamera.currentTouch != null && UICamera.currentTouch.last != null && UICamera.currentTouch.last.transform == this.transform);
            // When the global in-game trigger and optionActive are both on, the handlers run on
            // press-down instead of waiting for release.
            bool isEnableActive = pressed && GlobalData.GetIngameButtonTrigger() && optionActive;
            if (isEnableActive)
            {
                if (SoundManager.Instance != null && enabledFx)
                    SoundManager.Instance.GetFx().PlaySoundFX(onclickFXType);

                EventDelegate.Execute(onClick);
            }
            else if (!pressed && isCorrect && !(GlobalData.GetIngameButtonTrigger() && optionActive))
            {
                if (SoundManager.Instance != null && enabledFx)
                    SoundManager.Instance.GetFx().PlaySoundFX(onclickFXType);

                EventDelegate.Execute(onClick);

            }
           
            state = BtnState.NONE;
        }

        current = null;
    }
}
