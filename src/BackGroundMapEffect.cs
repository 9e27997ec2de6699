/*
 * Drives the in-game background sprite and its material. It loads a field's day and night
 * textures, scales the sprite to the screen and animates shader parameters for the search walk,
 * the day/night blend and the blurred battle, game-over and result looks, plus shake and rotate
 * tweens. A nested helper wraps the material, swaps between a search shader and a blur shader, and
 * skips any property the active shader lacks. currentSequence gates Search, which starts only from
 * None, and IsUsingShader2 defers background changes and suppresses day/night blending while the
 * blur shader is on. Search runs SearchStep, which chains Walk1 and Walk2, and wasShownResult
 * keeps SearchManager.End to one call per search across the walks, SearchStep's fallback and
 * SkipSearch.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using System.Collections.Generic;


    public class BackGroundMapEffect : MonoBehaviourInstance<BackGroundMapEffect>
    {
        /// <summary>
        /// Holds the two shaders and the sprite's material, and routes every parameter write
        /// through HasProperty, so a name the active shader lacks is logged instead of written.
        /// </summary>
        private class BackgroundShader
        {
            public Shader shader1;
            public Shader shader2;
            public Material material;
            /// <summary>
            /// Tracks which shader is on the material; other code polls it to defer or abort work
            /// while the blur shader is active.
            /// </summary>
            private bool isUsingShader2;

            public bool IsUsingShader2 {
                get {
                    return isUsingShader2;
                }
            }

            /// <summary>
            /// true puts shader2 (blur) on the material, false puts shader1 (search) back, and the
            /// flag is updated to match.
            /// </summary>
            public void SetShader (bool isUseShader2)
            {
                if (isUseShader2) {
                    isUsingShader2 = true;
                    material.shader = shader2;
                } else {
                    isUsingShader2 = false;
                    material.shader = shader1;
                }
                ArchLogger.Debug ("[BackShader] SwapShader : to {0}", material.shader.name);
            }

            /// <summary>
            /// A missing property returns 0 after logging, so a caller such as BlendNight would
            /// start its lerp from 0.
            /// </summary>
            public float GetFloat (string propertyName)
            {
                if (material.HasProperty (propertyName)) {
                    return material.GetFloat (propertyName);
                } else {
                    ArchLogger.Error ("[BackShader] GetFloat : does not exist property = {0} / shader name = {1}", propertyName, material.shader.name);
                    return 0;
                }
            }

            public void SetFloat (string propertyName, float value)
            {
                if (material.HasProperty (propertyName)) {
                    material.SetFloat (propertyName, value);
                } else {
                    ArchLogger.Error ("[BackShader] SetFloat : does not exist property = {0} / shader name = {1}", propertyName, material.shader.name);
                }
            }

            public void SetColor (string propertyName, Color color)
            {
                if (material.HasProperty (propertyName)) {
                    material.SetColor (propertyName, color);
                } else {
                    ArchLogger.Error ("[BackShader] SetColor : does not exist property = {0} / shader name = {1}", propertyName, material.shader.name);
                }
            }

            /// <summary>
            /// A null texture is rejected before the property check, so the material keeps its
            /// previous texture.
            /// </summary>
            public void SetTexture (string propertyName, Texture2D texture)
            {
                if (texture == null) {
                    ArchLogger.Error ("[BackShader] SetTexture: texture is null / property = {0} / shader name = {1}", propertyName, material.shader.name);
                    return;
                }
                if (material.HasProperty (propertyName)) {
                    material.SetTexture (propertyName, texture);
                } else {
                    ArchLogger.Error ("[BackShader] SetTexture: does not exist property = {0} / shader name = {1}", propertyName, material.shader.name);
                }
            }
        }
        /// <summary>
        /// None, Search, Battle, GameOver or Result; Search refuses to start unless this is None,
        /// and Init resets it to None.
        /// </summary>
        public SequenceBG currentSequence;
        Shader shaderSearch;
        Shader shaderBlur;
        Texture2D textureDayTime;
        Texture2D textureNightTime;

        Bezier bezierPosition;
        Bezier bezierRotation;

        Transform transBackGround;
        public SpriteRenderer BackGround;

        FieldTypeData currentField;

        /// <summary>
        /// Set once the search outcome has been reported, so SearchManager.End and the observer
        /// notice are not sent twice in one search.
        /// </summary>
        bool wasShownResult = false;
        /// <summary>
        /// Ensures Walk1 starts BlendAlpha at most once per search.
        /// </summary>
        bool isBlendingAlpha = false;
        /// <summary>
        /// Chosen in _Awake from the search option and selects the older, simpler set of search
        /// parameter curves throughout.
        /// </summary>
        bool isOldVer = false;

        /// <summary>
        /// Starting _Duration1 for the newer search curve; several later values are offsets from it
        /// (0.3 + 0.5 = 0.8).
        /// </summary>
        const float Start_Duration = 0.3f;

        public enum SequenceBG
        {
            None,
            Search,
            Battle,
            GameOver,
            Result
        }

        public bool isInfinitySearchForTest = false;
        private BackgroundShader shader;

        /// <summary>
        /// Added to the screen height when scaling the sprite, so the background is a little taller
        /// than the screen.
        /// </summary>
        const float bgRevision = 48f;
        /// <summary>
        /// Prevents overlapping BlendNight coroutines; it must be cleared by hand wherever
        /// StopAllCoroutines could kill a running blend.
        /// </summary>
        bool isBlendingNight;

        /// <summary>
        /// raw scales the width into x and column scales the height into y, e.g. raw 2, column 1,
        /// size 64x32 gives Rect(128, 32, 64, 32).
        /// </summary>
        public Rect GetRectPos (int raw, int column, float _width = 0f, float _height = 0f)
        {
            return new Rect (_width * raw, _height * column, _width, _height);
        }

        float searchStartTime;

        /// <summary>
        /// Builds the shader wrapper first, because every later SetFloat goes through it.
        /// </summary>
        protected override void _Awake ()
        {
            transBackGround = BackGround.transform;
            this.shader = new BackgroundShader () {
                shader1 = Shader.Find ("Arch_Shader/Search"),
                shader2 = Shader.Find ("Arch_Shader/Blur"),
                material = BackGround.material
            };

            // Starts on the search shader so the _UVCorrection and _Duration values written next
            // land on properties it has.
            BackGround.material.shader = this.shader.shader1;
            // With the search option off, the old curve set is used with 0.14 UV correction;
            // otherwise 0.2.
            if (!GlobalData.GetSearchOption ()) {
                isOldVer = true;
                shader.SetFloat ("_UVCorrection", 0.14f);

            } else {
                shader.SetFloat ("_UVCorrection", 0.2f);
            }

            bezierPosition = new Bezier (Vector3.zero, new Vector3 (0, +40f, 0), new Vector3 (-70, -30f, 0), new Vector3 (30, -20f, 0));
            bezierRotation = new Bezier (Vector3.zero, new Vector3 (0, 0f, 30), new Vector3 (0, 0, -60), new Vector3 (0, 0, 15));

            bool isNight = false;
            // Subscribes to day/night changes only when an Ingame instance exists; without one,
            // the background starts in daytime.
            if (Ingame.inst != null) {
                isNight = Ingame.inst.game.IsNight;
                Ingame.inst.eventManager.OnDayAndNightUpdated += OnDayAndNightTime;
                ArchLogger.DebugHighlight("BackGroundMapEffect");
            }
            // The starting state is applied without blending, so the first frame already shows the
            // right amount of night.
            if (isNight) {
                OnNightTime(false);
            } else {
                OnDayTime(false);
            }

            Init ();
        }

        /// <summary>
        /// Resets the search parameters to the start of Walk1's curves; _Duration1 is 0 for the old
        /// set and Start_Duration for the new one.
        /// </summary>
        public void Init ()
        {
            currentSequence = SequenceBG.None;
            if (isOldVer) {
                shader.SetFloat ("_Duration1", 0f);
            } else {
                shader.SetFloat ("_Duration1", Start_Duration);
            }
            shader.SetFloat ("_BlendTime", 0f);
            shader.SetFloat ("_Duration2", 0f);

            shader.SetFloat ("_MovingTime", 0f);
        }

        /// <summary>
        /// In the tutorial the background is set to field 23 directly; otherwise the game state
        /// decides which background to start.
        /// </summary>
        IEnumerator Start ()
        {
            if (GlobalData.isTutorial) {
                if (Ingame_Socket.Instance != null) {
                    ChangeBackGround (23, false);
                    Ingame_Panel<Ingame_Basic>.inst.SetCurMapPlace (23);
                }
                yield break;
            }
            Ingame.inst.state.StartBackGround ();
        }

        public SequenceBG GetSequence ()
        {
            return currentSequence;
        }

        public void SetBackGroundScale (Vector2 _Scale)
        {
            BackGround.transform.localScale = _Scale;			//스크린 해상도 늬우심
        }

        //배경 줌인
        public void JoomIn (float _Scale, float _Time)
        {
            // Killing first stops any running scale or shake tween on the transform from fighting
            // the new scale tween.
            DOTween.Kill (BackGround.transform);
            BackGround.transform.DOScale (_Scale, _Time);
        }

        public void RemoveBG ()
        {
            BackGround.sprite = null;
        }

        /// <summary>
        /// While the blur shader is on, the change is deferred to WaitingChange, which retries once
        /// the search shader is back.
        /// </summary>
        public void ChangeBackGround (int mapType, bool isObserver)
        {
            if (shader.IsUsingShader2) {
                StartCoroutine (WaitingChange (mapType, isObserver));
                return;
            }
            ArchLogger.Debug ("[Background] ChangeBackGround = {0}", mapType);
            FieldTypeData newField = GameDB.fieldType.Find (mapType);
            currentField = newField;
            // The field's IsHavingNight flag is passed as UpdateBackGround's isNight parameter,
            // which decides whether _SubTex gets a separate night texture.
            UpdateBackGround (newField.Background, newField.NightBackground, newField.IsHavingNight, isObserver);
            if (SoundManager.Instance != null) {
                // The map type id doubles as the BGM id through the enum cast.
                SoundManager.Instance.GetFx ().PlaySoundBGM ((SoundBGMType)(mapType));
            }
            if (Ingame.inst != null) {
                Ingame.inst.player.SetCurrentFieldType (mapType);
            }
        }

        public void ObserverStartChangeBG ()
        {
            // One bundle texture serves as both day and night, and isNight false makes _SubTex
            // reuse it.
            Texture2D newTexture = SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadFrom<Texture2D> ("Background", "O1");
            UpdateBackGround (newTexture, newTexture, false, true);
            if (SoundManager.Instance != null) {
                SoundManager.Instance.GetFx ().PlaySoundBGM (SoundBGMType.C4);
            }
        }

        /// <summary>
        /// Puts the day texture in _MainTex and rebuilds the sprite from it, destroying the
        /// previous Sprite object but not its texture. It then scales the sprite to fill the
        /// screen: with 10x20 unit bounds on a 1080x1920 screen, the scale is 108 by (1920 + 48) /
        /// 20 = 98.4.
        /// </summary>
        void UpdateBackGround (Texture2D noonBG, Texture2D nightBG, bool isNight, bool isObserver)
        {
            if (textureDayTime != null) {
                textureDayTime = null;
            }
            if (textureNightTime != null) {
                textureNightTime = null;
            }

            textureDayTime = noonBG;
            this.shader.SetTexture ("_MainTex", textureDayTime);
            if (BackGround.sprite != null) Destroy (BackGround.sprite);
            BackGround.sprite = Sprite.Create (textureDayTime, new Rect (0, 0, textureDayTime.width, textureDayTime.height), new Vector2 (0.5f, 0.5f));

            Bounds bounds = BackGround.sprite.bounds;
            float scaleX = Screen.width / bounds.size.x;
            float scaleY = (Screen.height + bgRevision) / bounds.size.y;
            BackGround.transform.localScale = new Vector3 (scaleX, scaleY, 1f);

            // For a field without night, _SubTex also gets the day texture, so blending
            // _NightAmount changes nothing visible.
            if (isNight) {
                textureNightTime = nightBG;
                this.shader.SetTexture ("_SubTex", textureNightTime);
            } else {
                //낮/밤 트랜지션을 위해서 항상 초기화 필요
                this.shader.SetTexture ("_SubTex", textureDayTime);
            }

            // Runs after every background change.
            Ingame.inst.state.SetRestrictionAlertSetRestrictionAlert ();
        }

        /// <summary>
        /// Checks at each end of frame until the blur shader is gone, then re-enters
        /// ChangeBackGround; StopAllCoroutines in SkipSearch or CancelSearch also drops a pending
        /// change.
        /// </summary>
        private IEnumerator WaitingChange (int mapType, bool isObserver)
        {
            ArchLogger.Warning ("[Background] WaitingChange = {0}", mapType);
            while (shader.IsUsingShader2) {
                yield return new WaitForEndOfFrame ();
            }
            ChangeBackGround (mapType, isObserver);
        }

        /// <summary>
        /// Event handler for day/night updates, which always requests a blended transition.
        /// </summary>
        public void OnDayAndNightTime (bool isNight)
        {
            if (isNight) {
                OnNightTime (true);
            } else {
                OnDayTime (true);
            }
        }

        /// <summary>
        /// Ignored while blurred; ChangeShader(false) later snaps _NightAmount from IsNight, so the
        /// state catches up. A request that arrives during a running blend is dropped rather than
        /// queued.
        /// </summary>
        void OnNightTime (bool isShowBlending)
        {
            ArchLogger.Debug ("[OnNightTime] isShowBlending = {0}", isShowBlending);
            if (shader.IsUsingShader2) {
                ArchLogger.Warning ("[OnDayTime] using blur shader");
                return;
            }
            if (isShowBlending == false) {
                shader.SetFloat ("_NightAmount", 1f);
            } else {
                if (isBlendingNight == false) {
                    StartCoroutine (BlendNight(1f, 2f));
                } else {
                    ArchLogger.Warning ("[OnNightTime] already is blending  = true");
                }
            }
        }

        /// <summary>
        /// Mirror of OnNightTime with target 0, under the same blur and already-blending guards.
        /// </summary>
        void OnDayTime (bool isShowBlending)
        {
            ArchLogger.Debug ("[OnDayTime] isShowBlending = {0}", isShowBlending);
            if (shader.IsUsingShader2) {
                ArchLogger.Warning ("[OnDayTime] using blur shader");
                return;
            }
            if (isShowBlending == false) {
                shader.SetFloat ("_NightAmount", 0);
            } else {
                if (isBlendingNight == false) {
                    StartCoroutine (BlendNight(0f, 2f));
                } else {
                    ArchLogger.Warning ("[OnDayTime] already is blending  = true");
                }
            }
        }

        /// <summary>
        /// Lerps _NightAmount from its current value to toAmount. With duration 2 the rate is 0.5,
        /// so after 1 s of frames a 0-to-1 blend sits at 0.5. Mathf.Lerp clamps, so the last
        /// frame's overshoot lands exactly on the target. A zero or negative duration snaps
        /// instead.
        /// </summary>
        IEnumerator BlendNight (float toAmount, float duration)
        {
            isBlendingNight = true;

            float currentDuration = 0;
            float timeValue = 0;
            if (duration > 0f) {
                timeValue = 1f / duration;
            }
            ArchLogger.Debug ("[BG] BlendNight [START] toAmount {0}", toAmount);

            if (timeValue > 0) {
                float fromAmount = shader.GetFloat ("_NightAmount");
                while (currentDuration <= duration) {
                    currentDuration += Time.deltaTime;
                    yield return new WaitForEndOfFrame ();
                    // If the blur shader is swapped in mid-blend, the blend stops where it is and
                    // the flag is still cleared below.
                    if (shader.IsUsingShader2) {
                        ArchLogger.Warning ("[BlendNight] break : isUsingBlurShader = true");
                        break;
                    }
                    shader.SetFloat ("_NightAmount", Mathf.Lerp (fromAmount, toAmount, currentDuration * timeValue));
                }
            } else {
                shader.SetFloat ("_NightAmount", toAmount);
            }
            isBlendingNight = false;
            ArchLogger.Debug ("[BG] BlendNight [End]");
        }

        /// <summary>
        /// Only starts from None, so a second call during a search or battle does nothing;
        /// parameters and flags are reset before the coroutine begins.
        /// </summary>
        public void Search (float searchTimeScale, float lanternTimeScale)
        {
            if (currentSequence != SequenceBG.None)
                return;
            
            Init ();
            wasShownResult = false;
            isBlendingAlpha = false;

            currentSequence = SequenceBG.Search;
            StartCoroutine (SearchStep (searchTimeScale, lanternTimeScale));
        }

        IEnumerator SearchStep (float searchTimeScale, float lanternTimeScale)
        {
            ArchLogger.Debug ("[START] search");
            // The start time is used only to log how long each stage took.
            searchStartTime = Time.time;

            if (EffectManager.inst != null) {
                EffectManager.inst.PlayLantern (lanternTimeScale);
            }
            wasShownResult = false;
            // Walk1 always runs in full; Walk2 is skipped if the result was already reported.
            yield return StartCoroutine (Walk1 (searchTimeScale));
            if (!wasShownResult) {
                yield return StartCoroutine (Walk2 (searchTimeScale));
            }
            
            // Fallback report if neither walk reached End, keeping one End per search; observers
            // also send the search-end notice.
            if (!wasShownResult) {
                wasShownResult = true;
                if (SearchManager.inst != null) {
                    SearchManager.inst.End ();
                }

                if (Ingame.inst.observer != null) {
                    Ingame_Socket.Instance.ObserveSearchEnd ();
                }
            }

            ArchLogger.Debug ("[Walk2] SearchStep  End = " + currentSequence.ToString ());
            currentSequence = SequenceBG.None;

            // Test-only loop that restarts the search after each run, and only in debug builds.
            if (isInfinitySearchForTest) {
                if (Debug.isDebugBuild) {
                    Search (searchTimeScale, lanternTimeScale);
                }
            }
        }

        /// <summary>
        /// Ends any search early, then switches to the blurred battle look, which sets
        /// currentSequence to Battle.
        /// </summary>
        public void Interrupt ()
        {
            SkipSearch ();
            SetBlurEffect (true);
        }

        /// <summary>
        /// Acts only during a search whose result is still unreported. StopAllCoroutines stops
        /// every coroutine on this component, including a BlendNight, so isBlendingNight is reset
        /// by hand; otherwise later day/night changes would be refused forever.
        /// </summary>
        public void SkipSearch ()
        {
            ArchLogger.Debug ("***[BackGroundMapEffect] SkipSearch  : currentSequence = {0}", currentSequence);
            if (currentSequence == SequenceBG.Search && !wasShownResult) {
                wasShownResult = true;
                currentSequence = SequenceBG.None;
                StopAllCoroutines ();
                isBlendingNight = false;

                if (EffectManager.inst != null) {
                    EffectManager.inst.StopLantern ();
                }
                Init ();

                if (SearchManager.inst != null) {
                    SearchManager.inst.End ();
                }
                if (Ingame.inst.observer != null) {
                    Ingame_Socket.Instance.ObserveSearchEnd ();
                }
            }
        }

        /// <summary>
        /// Same teardown as SkipSearch, but it runs whatever the sequence and never reports End to
        /// SearchManager or the observer.
        /// </summary>
        public void CancelSearch ()
        {
            StopAllCoroutines ();
            isBlendingNight = false;
            if (EffectManager.inst != null) {
                EffectManager.inst.StopLantern ();
            }
            Init ();
        }

        /// <summary>
        /// First half of the walk. With timeScale 1 it lasts 0.7 s: new-version _Duration1 goes 0.3
        /// to 0.8 and _MovingTime 0 to 0.5. Past 0.643 of the duration (about 0.45 s), BlendAlpha
        /// starts once; the old version never blends alpha.
        /// </summary>
        IEnumerator Walk1 (float timeScale)
        {
            float currentTime = 0;
            float duration = 0.7f * timeScale;
            float startBlendTime = duration * 0.643f;
            float timeValue = 0;
            if (duration > 0f) {
                timeValue = 1f / duration;
            }

            while (currentTime <= duration) {
                currentTime += Time.deltaTime;
                if (isOldVer) {
                    shader.SetFloat ("_Duration1", Mathf.Lerp (0f, 0.5f, currentTime * timeValue));
                } else {
                    shader.SetFloat ("_Duration1", Mathf.Lerp (Start_Duration, 0.8f, currentTime * timeValue));
                }
                shader.SetFloat ("_MovingTime", Mathf.Lerp (0f, 0.5f, currentTime * timeValue));
                yield return new WaitForEndOfFrame ();

                if (currentTime > startBlendTime && !isBlendingAlpha) {
                    if (!isOldVer) {
                        isBlendingAlpha = true;
                        StartCoroutine (BlendAlpha (timeScale));
                    }
                }
            }

            // Pins _Duration1 to 0.8, the value Walk2's new-version lerp starts from.
            if (!isOldVer) {
                shader.SetFloat ("_Duration1", Start_Duration + 0.5f);
            }
        }

        /// <summary>
        /// Second half of the walk. _MovingTime uses the 0.7·timeScale rate against a 0.9·timeScale
        /// loop, so it reaches 1 early and stays clamped there.
        /// </summary>
        IEnumerator Walk2 (float timeScale)
        {
            float currentTime = 0;
            float duration1 = 0.9f * timeScale;

            float rollbackScreenTime = 0.1f * timeScale;
            float durationMoveTime = 0.7f * timeScale;

            float timeValue1 = 0;
            float timeValue2 = 0;
            float timeValue3 = 0;
            float totalTime1 = 0;

            if (duration1 > 0f) {
                timeValue1 = 1f / duration1;
            }
            if (rollbackScreenTime > 0f) {
                timeValue2 = 1f / rollbackScreenTime;
            }
            if (durationMoveTime > 0f) {
                timeValue3 = 1f / durationMoveTime;
            }

            // The old set goes 0.5 to 1 over duration1, then rolls _Duration1 back from 1 to 0
            // over 0.1·timeScale, reporting End and stopping the lantern on the rollback's first
            // frame.
            if (isOldVer) {
                while (currentTime <= duration1) {
                    currentTime += Time.deltaTime;
                    shader.SetFloat ("_Duration1", Mathf.Lerp (0.5f, 1f, currentTime * timeValue1));
                    shader.SetFloat ("_MovingTime", Mathf.Lerp (0.5f, 1f, currentTime * timeValue3));
                    yield return new WaitForEndOfFrame ();
                }
                currentTime = 0;

                while (currentTime <= rollbackScreenTime) {
                    currentTime += Time.deltaTime;
                    shader.SetFloat ("_Duration1", Mathf.Lerp (1f, 0f, currentTime * timeValue2));
                    if (!wasShownResult) {
                        wasShownResult = true;

                        if (SearchManager.inst != null) {
                            SearchManager.inst.End ();
                        }
                        if (Ingame.inst.observer != null) {
                            Ingame_Socket.Instance.ObserveSearchEnd ();
                        }

                        if (EffectManager.inst != null) {
                            EffectManager.inst.StopLantern ();
                        }
                    } else {
                        ArchLogger.DebugHighlight (string.Format ("[search oldver] not called End() /  wasShownResult = true"));
                    }
                    yield return new WaitForEndOfFrame ();
                }
            } else {
                // The new set moves _Duration1 0.8 to 1.2 and _Duration2 0 to 0.3, and ends once
                // 80% of duration1 has passed: with timeScale 1, after about 0.72 s.
                while (currentTime <= duration1) {
                    currentTime += Time.deltaTime;
                    totalTime1 = currentTime * timeValue1;
                    shader.SetFloat ("_Duration1", Mathf.Lerp (Start_Duration + 0.5f, 1.2f, totalTime1));
                    shader.SetFloat ("_Duration2", Mathf.Lerp (0f, Start_Duration, totalTime1));
                    shader.SetFloat ("_MovingTime", Mathf.Lerp (0.5f, 1f, currentTime * timeValue3));

                    if (totalTime1 > 0.8f && !wasShownResult) {
                        wasShownResult = true;
                        ArchLogger.DebugHighlight (string.Format ("[End] search[Walk2] = {0} / wasShownResult = {1}", Time.time - searchStartTime, wasShownResult));
                        // On reporting, _Duration1 drops back to Start_Duration before the
                        // coroutine exits.
                        shader.SetFloat ("_Duration1", Start_Duration);
                    
                        if (SearchManager.inst != null) {
                            SearchManager.inst.End ();
                        }

                        if (Ingame.inst.observer != null) {
                            Ingame_Socket.Instance.ObserveSearchEnd ();
                        }
                        if (EffectManager.inst != null) {
                            EffectManager.inst.StopLantern ();
                        }
                        yield break;
                    }
                    yield return new WaitForEndOfFrame ();
                }
            }
        }

        /// <summary>
        /// Eases _BlendTime in as the square of progress, so halfway gives 0.25. The square is
        /// unclamped and can pass 1 on the last frame, so it is pinned to 1 afterwards.
        /// </summary>
        IEnumerator BlendAlpha (float timeScale)
        {
            float currentTime = 0;
            float duration = 0.7f * timeScale;
            float timeValue = 0;
            if (duration > 0f) {
                timeValue = 1f / duration;
            }

            while (currentTime <= duration) {
                currentTime += Time.deltaTime;
                shader.SetFloat ("_BlendTime", Mathf.Pow (currentTime * timeValue, 2));

                yield return new WaitForEndOfFrame ();
            }
            shader.SetFloat ("_BlendTime", 1f);
            ArchLogger.Debug ("[End] search[BlendAlpha] = " + (Time.time - searchStartTime));
        }

        /// <summary>
        /// Half-second shake with zero randomness; strong raises amplitude and vibrato. Unlike
        /// ShakeBG, it does not kill existing tweens first.
        /// </summary>
        public void MoveLeftRight (bool isStrong)
        {
            if (isStrong) {
                transBackGround.DOShakePosition (0.5f, new Vector3 (100f, 100f, 600f), 50, 0f);
            } else {
                transBackGround.DOShakePosition (0.5f, new Vector3 (25f, 25f, 300f), 12, 0f);
            }
        }

        /// <summary>
        /// Same as MoveLeftRight with zero x strength, so the sprite moves only on y and z.
        /// </summary>
        public void MoveUpDown (bool isStrong)
        {
            if (isStrong) {
                transBackGround.DOShakePosition (0.5f, new Vector3 (0f, 100f, 600f), 50, 0f);
            } else {
                transBackGround.DOShakePosition (0.5f, new Vector3 (0f, 25f, 300f), 12, 0f);
            }
        }

        /// <summary>
        /// Started by name so the name-based StopCoroutine can cancel an earlier swing before
        /// restarting it.
        /// </summary>
        public void RotateEffect (float angle = 4f)
        {
            StopCoroutine ("ShowRotateBG");
            StartCoroutine ("ShowRotateBG", angle);				//배경 회전 효과
        }

        /// <summary>
        /// Swings to -angle, +angle, then -angle/2 and back to 0, about 0.25 s in all; with the
        /// default 4 that is -4, 4, -2, 0 degrees.
        /// </summary>
        IEnumerator ShowRotateBG (float angle)
        {
            transBackGround.DOLocalRotate (new Vector3{ z = -angle }, 0.1f);
            yield return new WaitForSeconds (0.1f);
            transBackGround.DOLocalRotate (new Vector3{ z = angle }, 0.1f);
            yield return new WaitForSeconds (0.05f);
            transBackGround.DOLocalRotate (new Vector3{ z = -angle * 0.5f }, 0.05f);
            yield return new WaitForSeconds (0.05f);
            transBackGround.DOLocalRotate (new Vector3{ z = 0f }, 0.05f);
        }

        /// <summary>
        /// Kills every tween on the transform, including a zoom, before shaking, and passes _Virato
        /// as the shake's vibrato.
        /// </summary>
        public void ShakeBG (int _Virato, float _Time, Vector3 _DicVector)
        {
            DOTween.Kill (BackGround.transform);
            BackGround.transform.DOShakePosition (_Time, _DicVector, _Virato, 0f);
        }

        /// <summary>
        /// Blur on: puts the shader in place and, when the field has a loaded night texture,
        /// rebuilds the sprite from whichever texture matches IsNight. Blur off: restores the
        /// search shader, snaps _NightAmount from IsNight to cover changes ignored while blurred,
        /// and puts the day texture back in _MainTex.
        /// </summary>
        void ChangeShader (bool isBlur)
        {
            if (isBlur) {
                shader.SetShader (true);
                if (currentField != null && currentField.IsHavingNight && textureNightTime != null) {
                    Texture2D target;
                    if (Ingame.inst.game.IsNight) {
                        ArchLogger.Debug ("[ChangeShader] Blur ON / _MainTex : Night");
                        target = textureNightTime;
                    } else {
                        ArchLogger.Debug ("[ChangeShader] Blur ON / _MainTex : Day");
                        target = textureDayTime;
                    }
                    shader.SetTexture ("_MainTex", target);
                    if (BackGround.sprite != null) Destroy (BackGround.sprite);
                    BackGround.sprite = Sprite.Create (target, new Rect (0, 0, target.width, target.height), new Vector2 (0.5f, 0.5f));
                }
            } else {
                shader.SetShader (false);
                if (Ingame.inst.game.IsNight) {
                    ArchLogger.Debug ("[ChangeShader] Blur OFF / _MainTex : Night");
                    shader.SetFloat ("_NightAmount", 1f);
                } else {
                    ArchLogger.Debug ("[ChangeShader] Blur OFF / _MainTex : Day");
                    shader.SetFloat ("_NightAmount", 0f);
                }
                shader.SetTexture ("_MainTex", textureDayTime);
                if (BackGround.sprite != null) Destroy (BackGround.sprite);
                BackGround.sprite = Sprite.Create (textureDayTime, new Rect (0, 0, textureDayTime.width, textureDayTime.height), new Vector2 (0.5f, 0.5f));
            }
        }

        public void SetBlurEffect (bool BlurOn)
        {
            ArchLogger.Debug ("SET: Blur = " + BlurOn);
            // Resets any offset left by a shake before the look changes.
            if (transBackGround.localPosition != GlobalConfig.InitBGPos) {
                transBackGround.localPosition = GlobalConfig.InitBGPos;
            }

            // Order matters because writes skip properties the active shader lacks. The blur
            // shader goes on before its parameters are set, and when turning blur off they are
            // zeroed before it comes off.
            if (BlurOn) {
                ChangeShader (true);
                currentSequence = SequenceBG.Battle;
                if (shader.IsUsingShader2) {
                    shader.SetColor ("_Color", new Color (0f, 0f, 0f, 0f));
                    shader.SetFloat ("_Duration", Start_Duration);
                    shader.SetFloat ("_Weight", 1.3f);
                    shader.SetFloat ("_BlackAmount", 0.33f);
                }
            } else {
                currentSequence = SequenceBG.None;
                if (shader.IsUsingShader2) {
                    shader.SetFloat ("_Weight", 0f);
                    shader.SetFloat ("_BlackAmount", 0f);
                }
                ChangeShader (false);
            }
        }

        /// <summary>
        /// Switches to blur, tints the sprite and runs the weight sequence, which takes about 5.5
        /// s.
        /// </summary>
        public void GameOver ()
        {
            ChangeShader (true);

            currentSequence = SequenceBG.GameOver;
            BackGround.color = new Color32 (255, 145, 113, 64);
            shader.SetColor ("_Color", new Color (75f / 255f, 28f / 255f, 7f / 255f, 0));
            StartCoroutine (GameOverStep ());
        }

        IEnumerator GameOverStep ()
        {
            // Weight goes 0 to 2 over 2 s, 2 to 1 over 1.5 s, then 1 to 4 over 2 s.
            yield return StartCoroutine (MotionBlur (0, 2, 2, 0));
            yield return StartCoroutine (MotionBlur (2, 1, 1.5f, 0));
            yield return StartCoroutine (MotionBlur (1, 4, 2, 0));
        }

        /// <summary>
        /// Waits a frame before each step, so the first written weight is already past fromWegiht;
        /// curTime lets a caller start partway.
        /// </summary>
        IEnumerator MotionBlur (float fromWegiht, float toWegiht, float duration, float curTime)
        {
            while (curTime <= duration) {
                yield return new WaitForEndOfFrame ();
                curTime += Time.deltaTime;
                shader.SetFloat ("_Weight", Mathf.Lerp (fromWegiht, toWegiht, curTime / duration));
            }
            yield return null;
        }

        /// <summary>
        /// Result look: blurred with zero weight and a fixed 0.7 black amount.
        /// </summary>
        public void SetColorDark ()
        {
            currentSequence = SequenceBG.Result;
            ChangeShader (true);
            shader.SetColor ("_Color", new Color (0f, 0f, 0f, 0f));
            shader.SetFloat ("_Weight", 0f);
            shader.SetFloat ("_BlackAmount", 0.7f);
        }
    }
