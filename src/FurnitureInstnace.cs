/*
 * Draws one furniture piece on a UITexture, using a child GameObject created under the given
 * parent. LoadFurnitrue fills the texture from the furniture's goods resource, positions it at the
 * furniture's coordinates, and records the web resource key. A web resource update that carries
 * that key reloads the same furniture. Release clears the texture, key and furniture and renames
 * the object, so the instance can be loaded again. CompareTo orders instances by panel number and
 * then by sorting order.
 */
using UnityEngine;

using BlackSurvival;
using BlackSurvival.Model;
using BlackSurvival.Resource;

public class FurnitureInstnace : System.IComparable
{
    /// <summary>
    /// These names only mark the GameObject as in use or free.
    /// </summary>
    const string OCCERED_INST = "FurnitureInstnace";
    const string FREE_INST = "Free";

    const string TEXTURE_PATH = "Furniture";
    const string NULL_TEXTURE = "Icon/rainbow";

    UITexture uiTexture;
    FurnitureType furniture;
    string resourceKey;

    public FurnitureInstnace(Transform parent)
    {
        GameObject spriteTrans = new GameObject();

        spriteTrans.transform.parent = parent;
        spriteTrans.transform.localScale = Vector3.one;

        uiTexture = spriteTrans.transform.GetComponent<UITexture>();
        if (uiTexture == null)
            uiTexture = spriteTrans.transform.gameObject.AddComponent<UITexture>();

        uiTexture.transform.localPosition = Vector3.zero;
        uiTexture.alpha = 1;

        // The texture stays hidden until LoadFurnitrue gives it an image.
        uiTexture.enabled = false;

        uiTexture.name = OCCERED_INST;


        // Each instance subscribes once, at construction; after Release, resourceKey is null, so
        // update keys no longer match it.
        SingletonMonoBehaviour<WebResourceUpdater>.Instance.OnWebResourceUpdate += OnUpdateWebResource;
    }

    void OnUpdateWebResource(string key)
    {
        // Reloads only when the updated key equals the one recorded at the last load.
        if (resourceKey == key)
            LoadFurnitrue(furniture);
    }

    public void LoadFurnitrue(FurnitureType furniture)
    {
        this.furniture = furniture;

        uiTexture.mainTexture = GoodsResource.Get(GoodsType.FURNITURE, furniture.type).GetTexture();

        // Sizing and positioning happen with a top-left pivot, so furniture.x and furniture.y
        // place the texture's top-left corner; the pivot is then set back to Center.
        uiTexture.pivot = UIWidget.Pivot.TopLeft;
        uiTexture.MakePixelPerfect();
        uiTexture.transform.localPosition = new Vector2(furniture.x, furniture.y);
        uiTexture.pivot = UIWidget.Pivot.Center;
        uiTexture.enabled = true;
        uiTexture.name = OCCERED_INST;


        // The key is recorded after loading, for OnUpdateWebResource to match against later.
        resourceKey = GameDB.webResource.GetResourceKey(GoodsType.FURNITURE, furniture.type);
    }

    public FurnitureType GetFurniture()
    {
        return furniture;
    }

    /// <summary>
    /// A null argument returns 1, so this instance sorts after null; any other type throws. Both
    /// instances must hold a furniture, so a released instance cannot be compared.
    /// </summary>
    public int CompareTo(object obj)
    {
        if (obj == null)
            return 1;

        FurnitureInstnace other = obj as FurnitureInstnace;
        if (other == null)
            throw new System.ArgumentException("obj is not a FurnitureInstnace instance");

        int result = furniture.panelNum.CompareTo(other.furniture.panelNum);

        if (result == 0)
            result = furniture.sortingOrder.CompareTo(other.furniture.sortingOrder);

        return result;
    }

    public void Release()
    {
        furniture = null;
        uiTexture.mainTexture = null;
        uiTexture.name = FREE_INST;
        resourceKey = null;
    }

    public void SetDepth(int depth)
    {
        // Depth is written only when it differs from the current value.
        if(uiTexture.depth != depth)
            uiTexture.depth = depth;
    }

    public int GetDepth()
    {
        return uiTexture.depth;
    }

    public Transform GetTransfrom()
    {
        return uiTexture.transform;
    }

    public Vector2 GetSize()
    {
        return new Vector2(uiTexture.width, uiTexture.height);
    }
}
