/*
 * Fills one guide entry with a title, body text and an optional picture, then resizes its
 * colliders and lays out its table again. Set writes the texts and shows or hides the image before
 * calling setColliders and Reposition, so both use the new sizes. Disabling drops the texture
 * reference.
 */
using UnityEngine;

public class GuideSet : MonoBehaviour
{
    private UITexture image;
    private UILabel title;
    private UILabel content;

    private UITable table;

    /// <summary>
    /// Collected once in Awake, so colliders added under this object later are never resized.
    /// </summary>
    private BoxCollider2D[] cols;

    private readonly Vector2 imageSize = new Vector2(360f, 256f);

    private void Awake()
    {
        title = GameUtil.Bind<UILabel>(transform, "Guide_Title");
        content = GameUtil.Bind<UILabel>(transform, "Guide_Content");
        image = GameUtil.Bind<UITexture>(transform, "Guide_Texture");
        table = GetComponent<UITable>();

        cols = GetComponentsInChildren<BoxCollider2D>();
    }

    private void OnDisable()
    {
        DisposeOfTex();
    }

    public void Set(string title, string content)
    {
        SetText(title, content);

        this.title.alignment = NGUIText.Alignment.Left;
        image.gameObject.SetActive(false);
        setColliders();
        table.Reposition();
    }

    public void Set(string title, string content, Texture2D texture)
    {
        SetText(title, content);

        this.title.alignment = NGUIText.Alignment.Left;
        image.gameObject.SetActive(texture != null);
        image.mainTexture = texture;
        image.SetDimensions((int)imageSize.x, (int)imageSize.y);

        setColliders();
        table.Reposition();
    }

    private void SetText(string title, string content)
    {
        this.title.text = title;
        this.content.text = content;
    }

    private void setColliders()
    {
        // Each collider's object must carry a UIWidget; a 100x40 widget gets a 200x80 collider.
        foreach (var item in cols)
            item.size = item.transform.GetComponent<UIWidget>().localSize * 2;
    }

    private void DisposeOfTex()
    {
        if (image.mainTexture != null)
            image.mainTexture = null;
    }
}
