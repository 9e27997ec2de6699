/*
 * Turns a full-screen block panel on or off for the tutorial, and with it inventory rotation and
 * touch gestures. The panel is built once, shared by all instances and registered in the manager's
 * managed list.
 */
using BlackSurvival.Model;
using UnityEngine;

namespace Scenario.ScenarioMethods.Tutorial
{
	class ClickBlock : ScenarioMethod
	{
        static GameObject prefab;
		static UIPanel blockUI;
        bool isEnable = true;

        public ClickBlock()
        {
            if (prefab == null)
            {
                prefab = (GameObject)Object.Instantiate(Resources.Load("PoolPrefab/Scenario/Tutorial/ClickBlock")) as GameObject;
                prefab.transform.parent = MonoBehaviourInstance<ScenarioManager>.Instance.transform;
                prefab.transform.localScale = Vector3.one;
                prefab.name = "ClickBlock";

                blockUI = GameUtil.Bind<UIPanel>(MonoBehaviourInstance<ScenarioManager>.Instance.transform, "ClickBlock");

                MonoBehaviourInstance<ScenarioManager>.inst.managed.Add(prefab);
            }
        }

		// method id
		public override string GetID()
		{
			return "clickBlock";
		}

		// blocking method flag
		protected override bool IsBlockMethod()
		{
			return true;
		}
		
		// to create and setup your context 
		public override void Start(JobContext context)
		{
            const bool k_on = true;

            // Only the exact string "true" turns the block on; anything else, null included, turns
            // it off.
            isEnable = (context.GetValue("enable") == "true");

            switch (isEnable)
            {
                // k_ENABLE is false, so this branch removes the block: the panel is hidden,
                // rotation is allowed and gestures are unlocked.
                case k_ENABLE: 
                    blockUI.alpha = 0f;

                    if (MonoBehaviourInstance<InventoryRotate>.inst != null)
                        MonoBehaviourInstance<InventoryRotate>.inst.SetRotateStatus(true);

                    TouchGesture.gestureLock = false;

                    break;

                // Turning the block on shows the panel, stops inventory rotation when an
                // InventoryRotate exists, and locks gestures.
                case k_on:     
                    blockUI.alpha = 1f;

                    if (MonoBehaviourInstance<InventoryRotate>.inst != null)
                        MonoBehaviourInstance<InventoryRotate>.inst.SetRotateStatus(false);

                    TouchGesture.gestureLock = true;

                    break;
            }
		}


        //release
        public override void Release()
        {
            // Destroys the shared panel; the next constructor builds it again.
            Object.Destroy(prefab);
        }
   
        #region CONSTANCE

        const bool k_ENABLE = false;

        #endregion
	}
}
