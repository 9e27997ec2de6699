/*
 * Moves and animates a shared tutorial cursor, one action per step, and blocks until that action
 * ends. Start reads "type" and tells the cursor to move, show a caption, get ready for a click,
 * play an effect, or fade in or out. Update then waits either for the cursor to report the click
 * as done or for a time that depends on the action.
 */
using BlackSurvival.Model;
using UnityEngine;

namespace Scenario.ScenarioMethods.Tutorial
{
	class Cursor : ScenarioMethod
	{
        /// <summary>
        /// Shared by every instance, built only while prefab is null, and registered in the
        /// manager's managed list.
        /// </summary>
        static GameObject prefab;
        static CursorUI cursorUI;

        string type;
        float endTime;

        /// <summary>
        /// These fixed targets are looked up again on every construction from the in-game panels,
        /// so those panels must exist before this step is created.
        /// </summary>
        Transform fieldBtn1;
        Transform lighthouse;
        Transform popupConfirm;
        Transform popupCreate;

        const string k_CLICK = "click";

        public Cursor()
        {
            if (prefab == null)
            {
                prefab = (GameObject)Object.Instantiate(Resources.Load("PoolPrefab/Scenario/Tutorial/Cursor")) as GameObject;
                prefab.transform.parent = MonoBehaviourInstance<ScenarioManager>.Instance.transform;
                prefab.transform.localScale = Vector3.one;
                prefab.transform.localPosition = Vector3.zero;
                prefab.name = "Cursor";

                cursorUI = GameUtil.Bind<CursorUI>(MonoBehaviourInstance<ScenarioManager>.Instance.transform, "Cursor");

                MonoBehaviourInstance<ScenarioManager>.inst.managed.Add(prefab);
            }

            fieldBtn1 = GameUtil.Bind<Transform>(Ingame_Panel<Ingame_Basic>.inst.transform, "FieldCommand/Button_01");
            lighthouse = GameUtil.Bind<Transform>(Ingame_Panel<Ingame_MiniMap>.inst.transform, "Map/22");
            popupConfirm = GameUtil.Bind<Transform>(Ingame_Panel<Ingame_ItemPopup>.inst.transform, "ItemFrameBasic/Btn_01");
            popupCreate = GameUtil.Bind<Transform>(Ingame_Panel<Ingame_ItemPopup>.inst.transform, "ItemFrameBasic/Btn_02");
        }

		// method id
		public override string GetID()
		{
			return "cursor";
		}

		// blocking method flag
		protected override bool IsBlockMethod()
		{
			return true;
		}
		
		// to create and setup your context 
		public override void Start(JobContext context)
		{
            float duration = 0f;
			type = context.GetValue("type");
			switch (type)
            {
                /*
                 * duration (whole motion), target (object), x, y (target position)
                 */
                case "move":
                    // Named targets use that transform's localPosition, which is relative to its
                    // own parent; any other name is resolved by the manager's GetTargetPosition.
                    Vector2 position = Vector2.zero;
                    switch (context.GetValue("target"))
                    {
                        case "fieldBtn1":
                            position = fieldBtn1.localPosition;
                            break;
                        case "lighthouse":
                            position = lighthouse.localPosition;
                            break;
                        case "popupConfirm":
                            position = popupConfirm.localPosition;
                            break;
                        case "popupCreate":
                            position = popupCreate.localPosition;
                            break;
                        default:
                            position = MonoBehaviourInstance<ScenarioManager>.Instance.GetTargetPosition(context.GetValue("target"));
                            break;
                    }
                    // ms 800 gives a 0.8 second move, and the step lasts that long.
                    duration = context.GetValue<float>("ms") * 0.001f;
                    cursorUI.Move(position.x, position.y, duration);

                    break;

                /*
                 * text (caption string)
                 */
                case "caption":
                    cursorUI.SetCaption(context.GetValue("text"));
                    break;

                case k_CLICK:
                    cursorUI.ClickReady();
                    break;

                case "effect":
                    cursorUI.PlayEffect();
                    break;

                /*
                 * none
                 */
                case "show":
                    cursorUI.SetAlpha(1f);
                    duration = 0.3f;
                    break;

                case "hide":
                    cursorUI.SetAlpha(0f);
                    duration = 0.3f;
                    break;            
            }
			// Caption, click and effect leave duration at 0, so caption and effect end on their
			// first Update; show and hide last 0.3 seconds, and an unknown type also ends at once.
			endTime = Time.time + duration;
		}
		
		// call context for each frame
		public override bool Update(JobContext context)
		{
			// A click step ignores endTime and runs until ClickEnd returns true.
			if (type == k_CLICK)
            {
                return cursorUI.ClickEnd();
            }
            else
            {
                if (endTime <= Time.time)
			    {
				    return true;
			    }
            }
			return false;
		}

        //release
        public override void Release()
        {
            // Destroys the shared cursor; the next constructor builds it again.
            Object.Destroy(prefab);
        }

	}
}
