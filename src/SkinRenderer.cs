/*
 * Shows a character skin either as a flat UITexture or as a Live2D prefab under live2DSkin, and
 * records the mode in renderType. Each Live2D skin is loaded once from an asset bundle and cached
 * in currentSkinList by skin code. When skins change, Clear hides every cached one, and the
 * requested one is reactivated or created. If its asset is missing, the texture skin is used
 * instead. Motion, trigger and health calls only act in Live2D mode with an Animator.
 * DeleteTexture destroys the Live2D children and releases their mask render textures, and it also
 * runs on destroy.
 */
using UnityEngine;
using System.Collections.Generic;

using Live2D.Cubism.Rendering;

public class SkinRenderer : MonoBehaviour
{
    public enum SkinRenderType {
        TEXTURE,
        LIVE2D
    };

    public const string ANIMATION_STATE_TOUCH = "touch";
    public const string ANIMATION_STATE_REST = "E_rest";
    public const string ANIMATION_STATE_VICTORY = "victory";
    public const string ANIMATION_STATE_FAILED = "E_failed";
    public const string ANIMATION_STATE_SUCCESS = "E_success";
    public const string ANIMATION_STATE_SURPRISE = "E_surprise";
    /// <summary>
    /// Enemy and own attack use the same state name.
    /// </summary>
    public const string ANIMATION_STATE_ENEMY_ATTACK = "attack";
    public const string ANIMATION_STATE_MY_ATTACK = "attack";
    public const string ANIMATION_STATE_HIT = "damage";
    public const string ANIMATION_STATE_IDLE = "Idle";
    public const string ANIMATION_STATE_DEAD = "dead";
    public const string ANIMATION_STATE_EXHAUSTION = "exhaustion";

    public const string ANIMATION_TRIGGER_REST = "rest";
    public const string ANIMATION_TRIGGER_IDLE = "idle";

    [SerializeField]
    protected UITexture         textureSkin;

    [SerializeField]
    protected GameObject        live2DSkin;
    [SerializeField]
    protected UnityEngine.Rendering.SortingGroup sortingGroup;
    protected CubismRenderController live2DController;
    protected Animator         animator;

    protected SkinRenderType    renderType;

    protected bool              lowhp;


    /// <summary>
    /// Maps skin code to that skin's AnimationCharacter transform; its parent is the per-skin root
    /// that Clear hides.
    /// </summary>
    protected Dictionary<int,Transform> currentSkinList;
    protected int               skinCode;

    protected virtual void Awake() {
        skinCode = 0;
        this.live2DController = null;
        lowhp = false;
    }

    protected virtual void OnDestroy ()
    {
        DeleteTexture();
    }

    /// <summary>
    /// Mask render textures are released before each child is destroyed. Destroy is deferred by
    /// Unity, so childCount stays fixed while the loop runs. The cache is emptied, so the next
    /// SetLive2DSkin loads the asset again.
    /// </summary>
    public void DeleteTexture(){
        this.Clear();
        if(live2DSkin != null && live2DSkin.transform.childCount > 0){
            for(int i=0;i<live2DSkin.transform.childCount;++i){
                var obj=live2DSkin.transform.GetChild(i).gameObject;
                var masks=obj.GetComponentsInChildren<Live2D.Cubism.Rendering.Masking.CubismMaskController>();
                if(masks==null){
                    GameObject.Destroy(obj);
                    continue;
                }
                for(int j=0;j<masks.Length;++j){
                    masks[j].MaskTexture.DeleteRenderTexture();
                }

                GameObject.Destroy(obj);
            }
        }
        if (currentSkinList != null) {
            currentSkinList.Clear();
        }
    }

    public virtual void SetSkin (int skinCode, bool isLive2D) {
        this.skinCode = skinCode;

        // Live2D is used only when the caller asks for it and the global Live2D option is on.
        if (isLive2D && GlobalData.GetLive2DOption()) {
            SetLive2DSkin(skinCode);
        } else {
            SetTextureSkin(skinCode);
        }
    }
    public virtual void SetMonsterSkin(int monserClass){
        this.Clear();
        renderType = SkinRenderType.TEXTURE;

        Texture2D skinTexture = GameDB.monster.GetFullTexture(monserClass);
        textureSkin.mainTexture = skinTexture;
    }
    public virtual void SetTextureSkin (int skinCode) {
        this.Clear();
        renderType = SkinRenderType.TEXTURE;

        // Gives the texture a gray-capable material once, so that GrayScale can act in texture
        // mode.
        if (textureSkin.material == null)
        {
            Material material = new Material(Shader.Find("Unlit/Transparent Colored (Gray)"));
            textureSkin.material = material;
        }
        
        Texture2D skinTexture = null;

        skinTexture = GameDB.character.GetSkinTexture(skinCode);
        textureSkin.mainTexture = skinTexture;
    }

    /// <summary>
    /// Registers the children already under live2DSkin, keyed by the trailing number of each
    /// child's name, then shows the skin of the last child. With no children, code stays 0. A
    /// repeated code throws from Add.
    /// </summary>
    public virtual int TestSetSkin () {
        if (currentSkinList == null) {
            currentSkinList = new Dictionary<int, Transform> ();
        }
        int code = 0;
        if (live2DSkin != null && live2DSkin.transform.childCount > 0) {
            for(int i = 0; i < live2DSkin.transform.childCount; i++) {
                code = int.Parse (live2DSkin.transform.GetChild (i).name.GetLastIndexString ());
                currentSkinList.Add (code, live2DSkin.transform.GetChild (i).Find ("AnimationCharacter"));
            }
            
        }
        ArchLogger.DebugHighlight (code.ToString());
        this.SetSkin (code, true);
        return code;
    }

    public void SetLive2DSkin (int skinCode) {
        this.Clear();
        renderType = SkinRenderType.LIVE2D;

        // A cached skin is only re-shown; Clear has already hidden every other one.
        if (currentSkinList != null && currentSkinList.ContainsKey (skinCode)) {
            this.live2DController = currentSkinList [skinCode].GetComponent<CubismRenderController> ();
            live2DController.transform.parent.gameObject.SetActive (true);
        } else {
            if (currentSkinList == null) {
                currentSkinList = new Dictionary<int, Transform> ();
            }

            // The asset name pads the code to five digits, so 123 becomes "L2D_00123".
            var skingObj = SingletonMonoBehaviour<AssetBundleManager>.Instance.DynamicLoadForm<GameObject>(string.Format("L2D_{0:00000}", skinCode));
            if (skingObj == null)
            {
                SetTextureSkin(skinCode);
                return;
            }

            var skin=NGUITools.AddChild(live2DSkin, skingObj);
            skin.name = skinCode.ToString ();

            this.live2DController = skin.transform.Find ("AnimationCharacter").GetComponent<CubismRenderController> ();
            this.live2DController.transform.Find ("Drawables").gameObject.AddComponent<ShaderLinker>();
            currentSkinList.Add (skinCode, live2DController.transform);
        }
        // A negative live2DScale means mirrored: -1.2 gives a 180 degree Y rotation and a scale of
        // 1.2. The offset moves the shared live2DSkin container.
        if (GameDB.character != null) {
            var skinData=GameDB.character.FindSkinData(skinCode);
            live2DSkin.transform.localPosition = new Vector2(skinData.live2DX, skinData.live2DY);
            float rot = skinData.live2DScale < 0 ? 180f : 0;
            float scale=Mathf.Abs(skinData.live2DScale);
            live2DController.transform.localScale = new Vector2(scale,scale);
            live2DController.transform.localRotation = Quaternion.Euler(0,rot,0);
        }
        this.animator = this.live2DController.GetComponent<Animator>();
        // Sorting is copied from sortingGroup so the Live2D model draws in that layer and order.
        live2DController.SortingLayer = sortingGroup.sortingLayerName;
        live2DController.SortingOrder = sortingGroup.sortingOrder;
        live2DController.SortingMode = CubismSortingMode.BackToFrontOrder;
        live2DController.GrayScale (false);
    }
    public void ClearSkin() {
        this.Clear();
    }
    /// <summary>
    /// Hides every cached Live2D skin without destroying it, and drops the flat texture.
    /// </summary>
    protected virtual void Clear()
    {
        if (textureSkin.mainTexture != null) {
            textureSkin.mainTexture = null;
        }

        if (currentSkinList == null) {
            return;
        }
        foreach (var tr in currentSkinList.Values) {
            tr.transform.parent.gameObject.SetActive (false);
        }
    }

    /// <summary>
    /// Texture mode only tints. In Live2D mode, gray also stops the animator through DeadMotion,
    /// which freezes the pose.
    /// </summary>
    public void GrayScale (bool gray) {
        if (renderType == SkinRenderType.TEXTURE) {
            textureSkin.GrayScale (gray);
            return;
        }
        if (live2DController == null) {
            return;
        }

        this.live2DController.GrayScale (gray);
        this.DeadMotion (gray);
    }

    public void DeadMotion (bool enabled) {
        if (enabled) {
            this.animator.enabled = false;
        } else {
            this.animator.enabled = true;
        }
    }

    public bool IsGrayScale () {
        if (renderType == SkinRenderType.TEXTURE) {
            return textureSkin.IsGrayScale ();
        }
        // The Live2D branch relies on live2DController having been set by SetLive2DSkin.
        return live2DController.IsGrayScale ();
    }

    /// <summary>
    /// The button's optionText is used as the animation state name; nothing plays while the skin is
    /// gray.
    /// </summary>
    public void OnClickPlay (ButtonProperty property) {
        if (IsGrayScale ()) {
            return;
        }

        PlayMotion (property.optionText);
    }

    /*
         * for Live2D Skin
         */
    public void UpdateHealthStatus (float low_hp) {
        if (renderType == SkinRenderType.TEXTURE) {
            return;
        }
        if (this.animator == null) {
            ArchLogger.Warning ("Live2D Skin Animator is NULL!!");
            return;
        }
        
        this.animator.SetFloat ("healthStatus", low_hp);
    }

    /// <summary>
    /// The blend value is the normalized transition time passed to Animator.CrossFade.
    /// </summary>
    public void PlayMotion (string stateName, float blend = 0.03f) {
        if (renderType == SkinRenderType.TEXTURE) {
            return;
        }
        if (this.animator == null) {
            ArchLogger.Warning ("Live2D Skin Animator is NULL!!");
            return;
        }

        if (string.IsNullOrEmpty (stateName)) {
            ArchLogger.Warning ("stateName is Null or Empty");
            return;
        }

        this.animator.CrossFade (stateName, blend);
    }

    public void SetTri (string statsname) {
        if (renderType == SkinRenderType.TEXTURE) {
            return;
        }

        if (this.animator == null) {
            ArchLogger.Warning ("Live2D Skin Animator is NULL!!");
            return;
        }

        if (string.IsNullOrEmpty (statsname)) {
            ArchLogger.Warning ("stateName is Null or Empty");
            return;
        }

        this.animator.SetTrigger (statsname);
    }
}
