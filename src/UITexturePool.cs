/*
 * Lends pooled UITexture children to callers by string ID and reclaims them when they look idle. A
 * GameObject name of "free" marks an available texture, and "occupid" marks one in use. Each
 * ManagedSprite snapshots the look of its texture when the texture is taken away, then replays
 * that look onto whichever texture it gets next. When no texture is free, SpriteGC reclaims faded
 * or off-screen ones, and only if none qualify does ExtendPool add a new child.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class UITexturePool : MonoBehaviourInstance<UITexturePool>
{
    public class ManagedSprite
    {
        private string id;
        public UITexture uiTexture;
        public Texture texture;
        public Material material;
        public Vector3 position;
        public int width;
        public int height;
        public Quaternion rotation;
        public Color color;

        public ManagedSprite(string id, UITexture uiTexture)
        {
            this.id = id;
            this.uiTexture = uiTexture;
        }

        public string GetID()
        {
            return id;
        }

        public UITexture GetTexture()
        {
            return uiTexture;
        }

        /// <summary>
        /// With a texture, this copies the stored state onto it and marks it "occupid". With null,
        /// it first saves the current texture's state and then drops it. A sprite bound for the
        /// first time applies default field values, such as zero size and an all-zero color.
        /// </summary>
        public void SetTexture(UITexture uiTexture)
        {
            if (uiTexture != null)
            {
                uiTexture.name = "occupid";
                uiTexture.mainTexture = texture;
                uiTexture.material = material;
                uiTexture.transform.localPosition = position;
                uiTexture.SetDimensions(width, height);
                uiTexture.transform.localRotation = rotation;
                uiTexture.color = color;
                uiTexture.gameObject.SetActive(true);
            }
            else
            {
                texture = this.uiTexture.mainTexture;
                material = this.uiTexture.material;
                position = this.uiTexture.transform.localPosition;
                width = this.uiTexture.width;
                height = this.uiTexture.height;
                rotation = this.uiTexture.transform.localRotation;
                color = this.uiTexture.color;
            }

            this.uiTexture = uiTexture;
        }
    }

    public Camera CullingCamera;

    public List<ManagedSprite> managedSpriteList;
    public List<UITexture> pool;

    private Vector3 localLeftTop;
    private Vector3 localRightBottom;

    void Awake()
    {
        Init();

        CullingCamera = Camera.main;
        // Converts the screen's top-left and bottom-right corners into camera-local space, offset
        // by the pool's position, to get the visible bounds used by IsOutOfCamera.
        Vector3 left = CullingCamera.ScreenToWorldPoint(new Vector3(0, Screen.height));
        Vector3 right = CullingCamera.ScreenToWorldPoint(new Vector3(Screen.width, 0));

        localLeftTop = CullingCamera.transform.InverseTransformPoint(left) - transform.localPosition;
        localRightBottom = CullingCamera.transform.InverseTransformPoint(right) - transform.localPosition;
    }

    private void Init()
    {
        managedSpriteList = new List<ManagedSprite>();

        pool = new List<UITexture>();
        // Rebuilds the pool from every UITexture child, including ones added by ExtendPool, and
        // marks each one free and transparent.
        var textures = gameObject.GetComponentsInChildren<UITexture>();
        pool.AddRange(textures);
        for (int i = 0; i < textures.Length; i++)
        {
            textures[i].name = "free";
            textures[i].alpha = 0;
        }
    }

    public UITexture GetTexture(string id)
    {
        ManagedSprite managedSprite = null;
        // Linear search by ID; the same ID returns the same texture until that texture is
        // reclaimed, after which a new one is bound with the saved state.
        managedSprite = managedSpriteList.Find(x => x.GetID() == id);
        if (managedSprite == null)
        {
            managedSprite = new ManagedSprite(id, null);
            managedSpriteList.Add(managedSprite);
        }

        if (managedSprite.GetTexture() == null)
        {
            managedSprite.SetTexture(FindIdleSprite());
        }

        return managedSprite.GetTexture();
    }

    public void ReleaseAllTexture()
    {
        for (int i = 0; i < pool.Count; i++)
        {
            if (pool[i].GetComponent<UITweener>() != null)
            {
                pool[i].GetComponent<UITweener>().enabled = false;
                // Kills this transform's DOTween tweens with completion before the whole pool
                // resets; Init then discards every ManagedSprite and its saved state.
                pool[i].transform.DOKill(true);
            }
            pool[i].alpha = 0;
        }
        Init();
    }

    private UITexture FindIdleSprite()
    {
        UITexture uiTexture = pool.Find(x => x.name == "free");
        if (uiTexture == null)
        {
            // A successful GC renames at least one pooled texture to "free", so the recursive
            // search finds it within one extra call.
            if (SpriteGC())
            {
                uiTexture = FindIdleSprite();
            }
            else
            {
                uiTexture = ExtendPool();
            }
        }

        return uiTexture;
    }

    private bool SpriteGC()
    {
        // A texture is reclaimable only if it has a TweenAlpha that is not running and it is
        // either fully transparent or off-screen; textures without a TweenAlpha, including those
        // made by ExtendPool, are never reclaimed.
        List<ManagedSprite> idleSprites = managedSpriteList.FindAll(x => x.GetTexture() != null &&
                x.GetTexture().GetComponent<TweenAlpha>() != null &&
                x.GetTexture().GetComponent<TweenAlpha>().enabled == false &&
                (x.GetTexture().alpha == 0 || IsOutOfCamera(x.GetTexture())));

        for (int i = 0; i < idleSprites.Count; i++)
        {
            UITexture uiTexture = idleSprites[i].GetTexture();
            // SetTexture(null) snapshots the state before alpha and name are reset, so the owner
            // can be restored later.
            idleSprites[i].SetTexture(null);
            uiTexture.alpha = 0;
            uiTexture.name = "free";
        }

        return idleSprites.Count > 0;
    }

    private bool IsOutOfCamera(UITexture texture)
    {
        // Integer division halves the size, e.g. a width of 101 gives 50.
        Vector2 size = new Vector2(texture.width / 2, texture.height / 2);

        // The texture counts as out of camera only when its whole rectangle lies beyond one edge;
        // y grows upward, so the top bound comes from localLeftTop.
        return texture.transform.localPosition.x + size.x < localLeftTop.x ||
            texture.transform.localPosition.x - size.x > localRightBottom.x ||
            texture.transform.localPosition.y + size.y < localRightBottom.y ||
            texture.transform.localPosition.y - size.y > localLeftTop.y;
    }

    private UITexture ExtendPool()
    {
        // The new child is named "free" but returned directly, and SetTexture renames it once it
        // is bound.
        GameObject go = new GameObject("free");
        go.transform.parent = transform;
        go.transform.localScale = new Vector3(1, 1, 1);
        go.transform.localPosition = new Vector3(0, 0, 0);

        var uiTexture = go.AddComponent<UITexture>();
        pool.Add(uiTexture);

        return uiTexture;
    }
}
