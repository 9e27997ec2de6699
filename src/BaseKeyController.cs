/*
 * Base for input-state controllers. Subclasses register actions with callbacks, and ProcessInput
 * runs them in registration order against the inputs ArchInputManager holds for each action. A
 * callback that returns false consumes the input and stops the remaining callbacks for that call,
 * so actions registered earlier take priority. BindCursor adds a shared set of cursor actions.
 */
using System.Collections.Generic;
using System;

public abstract class BaseKeyController : IKeyController
{
    struct ActionEventSet
    {
        public ArchActionCode action;
        public KeyEventDelegate keyEvent;

        public ActionEventSet(ArchActionCode action, KeyEventDelegate keyEvent)
        {
            this.action = action;
            this.keyEvent = keyEvent;
        }
    }

    protected delegate bool KeyEventDelegate(ArchInput input);

    /// <summary>
    /// Keeps registration order, which is the order ProcessInput checks; the same action may be
    /// registered more than once, and each entry runs.
    /// </summary>
    List<ActionEventSet> eventContainer = new List<ActionEventSet>();

    protected BaseKeyController(){}

    public abstract IngameState CheckState();

    public virtual void EnterState(){}

    public virtual void ExitState(){}

    public virtual void Release(){}

    protected void DefAction(ArchActionCode action, KeyEventDelegate callback)
    {
        // A null callback is ignored without error.
        if (callback == null) return;
        eventContainer.Add(new ActionEventSet(action, callback));
    }

    public void ProcessInput ()
    {
        for (int i = 0; i < eventContainer.Count; ++i) {
            // An exception in one callback is logged with its action and stack trace, and the loop
            // goes on with the next entry.
            try {
                if (eventContainer [i].keyEvent.Invoke (ArchInputManager.Instance.GetInput (eventContainer [i].action)) == false) {
                    break;
                }
            } catch (Exception e) {
                ArchLogger.Error ("[ProcessInput : {0} ] {1}\n{2}", eventContainer [i].action, e.Message, e.StackTrace);
            }
        }
    }

    protected void BindCursor (ICursorController cursorController)
    {
        // Select and cancel consume the input only on key down while Ingame_Cursor is visible. The
        // four moves consume any key down whether or not the cursor is visible, so they block
        // later actions even when it is hidden.
        DefAction (ArchActionCode.CURSOR_SELECT, (input) => {
            if (input.isKeyDown && Ingame_Cursor.inst.isVisible) {
                cursorController.Select ();
                return false;
            }
            return true;
        });
        DefAction (ArchActionCode.CURSOR_CANCEL, (input) => {
            if (input.isKeyDown && Ingame_Cursor.inst.isVisible) {
                cursorController.Cancel ();
                CommandOverlay.Instance.SetInvenFrameAlpha (0.3f);
                return false;
            }
            return true;
        });
        DefAction (ArchActionCode.CURSOR_UP, (input) => {
            if (input.isKeyDown) {
                cursorController.Move (CursorMover.UP);
                return false;
            }
            return true;
        });
        DefAction (ArchActionCode.CURSOR_DOWN, (input) => {
            if (input.isKeyDown) {
                cursorController.Move (CursorMover.DOWN);
                return false;
            }
            return true;
        });
        DefAction (ArchActionCode.CURSOR_RIGHT, (input) => {
            if (input.isKeyDown) {
                cursorController.Move (CursorMover.RIGHT);
                return false;
            }
            return true;
        });
        DefAction (ArchActionCode.CURSOR_LEFT, (input) => {
            if (input.isKeyDown) {
                cursorController.Move (CursorMover.LEFT);
                return false;
            }
            return true;
        });
    }

    public bool IsPlayerUsingPad()
    {
        // True when Unity reports at least one joystick name.
        return 0 < UnityEngine.Input.GetJoystickNames().Length;
    }    
}
