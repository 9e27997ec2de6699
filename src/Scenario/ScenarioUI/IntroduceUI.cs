/*
 * Runs intro highlight screens that reveal one part of the interface while masking the rest. The
 * panel starts invisible at Awake. ShowType resets every sub-panel to transparent, sizes the
 * background to the scenario's intro backdrop, reveals one sub-panel, and sends a normalized mask
 * rectangle to the background material's "_MaskRect" vector. Close hides the panel and sets
 * Finished for callers to poll, but only after the screen has been shown for at least a second.
 */
using UnityEngine;

using Scenario;

namespace Scenario.ScenarioUI
{
    public class IntroduceUI : MonoBehaviour
    {
        private UIPanel panel;
        private UIPanel navi;
        private UISprite naviEnglish, naviKorean;
        private UIPanel inven;
        private UIPanel make;
        private UIPanel location;
        private UIPanel stat;
        private UIPanel fieldBtn;
        private UIPanel naviBtn;
        private UIPanel mastery;
        private UITexture background;
        private UIWidget widgetBackground;

        private bool finished;
        private float showTime;

        public LobbyCustomAnchor[] customAnchors;

        public bool Finished { get { return finished; } }

        private void Awake()
        {
            panel = GetComponent<UIPanel>();
            // Kept invisible until the first ShowType call sets the panel alpha to 1.
            panel.alpha = 0;
            background = GameUtil.Bind<UITexture>(transform, "Tex_BG");
            widgetBackground = GameUtil.Bind<UIWidget>(transform, "Tex_BG");
            navi = GameUtil.Bind<UIPanel>(transform, "Navi");
            naviEnglish = GameUtil.Bind<UISprite>(navi.transform, "Sprite_En");
            naviKorean = GameUtil.Bind<UISprite>(navi.transform, "Sprite_Ko");
            inven = GameUtil.Bind<UIPanel>(transform, "Inven");
            make = GameUtil.Bind<UIPanel>(transform, "Make");
            location = GameUtil.Bind<UIPanel>(transform, "Location");
            fieldBtn = GameUtil.Bind<UIPanel>(transform, "FieldBtn");
            stat = GameUtil.Bind<UIPanel>(transform, "Stat");
            naviBtn = GameUtil.Bind<UIPanel>(transform, "NaviBtn");
            mastery = GameUtil.Bind<UIPanel>(transform, "Mastery");

            ChangeAnchors();
        }

        private void ChangeAnchors()
        {
        }

        private void Init()
        {
            // Called at the start of every ShowType, so only the sub-panel chosen there stays
            // visible.
            finished = false;
            navi.alpha = 0;
            inven.alpha = 0;
            make.alpha = 0;
            location.alpha = 0;
            fieldBtn.alpha = 0;
            stat.alpha = 0;
            naviBtn.alpha = 0;
            mastery.alpha = 0;
            panel.alpha = 1;

            var bg = GameUtil.Bind<UIWidget>(MonoBehaviourInstance<ScenarioManager>.Instance.transform, "Intro/Obj_Bg_Intro/Bg_Back");
            // Matches the background size to the intro backdrop widget; GetFrameRect divides by
            // this size, so the mask fractions are relative to it.
            widgetBackground.SetRect(0, 0, bg.width, bg.height);
            widgetBackground.transform.localPosition = Vector3.zero;
        }

        public void ShowType(string type, string target)
        {
            Init();

            // Holds the mask as (centre x, centre y, half width, half height), each a fraction of
            // the background size.
            Vector4 grid;

            switch (type)
            {
                case "navi":
                    navi.alpha = 1;
                    if(LocalizationDB.language == SupportLanguage.English)
                    {
                        naviEnglish.alpha = 1;
                        naviKorean.alpha = 0;
                        // The English branch always measures the fixed "naviEn" target, while the
                        // Korean branch uses the target argument.
                        grid = GetFrameRect(navi.transform, "naviEn", "Sprite_En");
                        SetClipRect(grid);
                    }
                    else
                    {
                        naviKorean.alpha = 1;
                        naviEnglish.alpha = 0;
                        grid = GetFrameRect(navi.transform, target, "Sprite_Ko");
                        SetClipRect(grid);
                    }
                    break;
                case "inven":
                    inven.alpha = 1;
                    grid = GetFrameRect(inven.transform, target, "Sprite");
                    SetClipRect(grid);
                    break;
                case "make":
                    make.alpha = 1;
                    grid = GetFrameRect(make.transform, target, "Sprite");
                    SetClipRect(grid);
                    break;
                case "location":
                    location.alpha = 1;
                    grid = GetFrameRect(location.transform, target, "Sprite");
                    SetClipRect(grid);
                    break;
                case "stat":
                    stat.alpha = 1;
                    // These types use fixed mask fractions instead of measuring a target widget.
                    SetClipRect(new Vector4(0.1f, 0.19f, 0.17f, 0.19f));
                    break;
                case "fieldBtn":
                    fieldBtn.alpha = 1;
                    SetClipRect(new Vector4(0.86f, 0.2f, 0.11f, 0.18f));
                    break;
                case "naviBtn":
                    naviBtn.alpha = 1;
                    SetClipRect(new Vector4(0.1f, 0.84f, 0.13f, 0.05f));
                    break;
                case "mastery":
                    mastery.alpha = 1;
                    SetClipRect(new Vector4(0.19f, 0, 0.053f, 0.16f));
                    break;
                default:
                    // Unknown types still reveal fieldBtn and log an error, but they set no new
                    // mask, so the previous mask stays in effect.
                    fieldBtn.alpha = 1;
                    ArchLogger.Error("[IntroduceUI] 적합하지 않은 type {0}", type);
                    break;
            }

            // Recorded so Close can enforce a minimum display time.
            showTime = Time.time;
        }

        private void SetClipRect(Vector4 rect)
        {
            // Writes to the draw call's material when one exists, and otherwise falls back to the
            // widget's own material.
            if (background.drawCall != null)
            {
                background.drawCall.dynamicMaterial.SetVector("_MaskRect", rect);
            }
            else
            {
                background.material.SetVector("_MaskRect", rect);
            }
        }

        private Vector4 GetFrameRect(Transform targetTransform, string target, string path)
        {
            UIWidget widgetTarget = GameUtil.Bind<UIWidget>(targetTransform, path);
            // Treats the target position as an offset from the background centre. For example, a
            // 1280x720 background, a target at (0,0) and a 200x100 frame widget give (0.5, 0.5,
            // 0.078, 0.069).
            Vector4 grid = new Vector4((MonoBehaviourInstance<ScenarioManager>.Instance.GetTargetPosition(target).x + widgetBackground.width * 0.5f) / widgetBackground.width,
                                        (MonoBehaviourInstance<ScenarioManager>.Instance.GetTargetPosition(target).y + widgetBackground.height * 0.5f) / widgetBackground.height,
                                        (widgetTarget.width * 0.5f) / widgetBackground.width,
                                        (widgetTarget.height * 0.5f) / widgetBackground.height);
            return grid;
        }

        public void Close()
        {
            // Ignores the call within one second of ShowType. Shown at 10.0, a call at 10.5
            // returns early because 10.0 > 9.5, while a call at 11.2 closes the panel.
            if (showTime > Time.time - 1) return;
            finished = true;
            panel.alpha = 0;
        }
    }
}
