// Stand-in for NGUI's UIBasicSprite, UISprite, UITexture, UIAtlas and UIDrawCall: images kept as plain values, no drawing.
using UnityEngine;

public abstract class UIBasicSprite : UIWidget
{
	public enum Type
	{
		Simple,
		Sliced,
		Tiled,
		Filled,
		Advanced,
	}

	private Type mType = Type.Simple;
	private float mFillAmount = 1f;
	private bool mGrayScale;

	public Type type
	{
		get { return mType; }
		set { mType = value; }
	}

	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01(value); }
	}

	public void GrayScale(bool gray)
	{
		mGrayScale = gray;
	}

	public bool IsGrayScale()
	{
		return mGrayScale;
	}

	public void Clamp(Vector2 min, Vector2 max)
	{
		float w = mWidth;
		float h = mHeight;
		if (w <= 0f || h <= 0f)
			return;
		float scale = 1f;
		if (w < min.x || h < min.y)
			scale = Mathf.Max(min.x / w, min.y / h);
		if (w * scale > max.x || h * scale > max.y)
			scale = Mathf.Min(max.x / w, max.y / h);
		SetDimensions(Mathf.RoundToInt(w * scale), Mathf.RoundToInt(h * scale));
	}
}

public class UISprite : UIBasicSprite
{
	private UIAtlas mAtlas;
	private string mSpriteName;

	public UIAtlas atlas
	{
		get { return mAtlas; }
		set { mAtlas = value; }
	}

	/// <summary>
	/// Setting the name only stores it; NGUI's UISprite also clears its cached sprite and marks the
	/// widget to be rebuilt.
	/// </summary>
	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = value; }
	}

}

public class UITexture : UIBasicSprite
{
	private Texture mTexture;
	private Material mMaterial;
	private Rect mRect = new Rect(0f, 0f, 1f, 1f);

	public Texture mainTexture
	{
		get { return mTexture != null ? mTexture : (mMaterial != null ? mMaterial.mainTexture : null); }
		set { mTexture = value; }
	}

	public override Material material
	{
		get { return mMaterial; }
		set { mMaterial = value; }
	}

	public Rect uvRect
	{
		get { return mRect; }
		set { mRect = value; }
	}

	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		Texture tex = mainTexture;
		if (tex == null)
			return;
		int w = Mathf.RoundToInt(tex.width * mRect.width);
		int h = Mathf.RoundToInt(tex.height * mRect.height);
		if (w > 0 && h > 0)
			SetDimensions(w, h);
	}

	public void SetScreenRect(int x, int y, int width, int height)
	{
		GameObject rootObject = NGUITools.GetRoot(gameObject);
		Vector2 active = UIRoot.GetActiveSize(gameObject);
		SetDimensions(width, height);
		Vector2 po = NGUIMath.GetPivotOffset(mPivot);
		Vector3 local = new Vector3(x + po.x * width - active.x * 0.5f, active.y * 0.5f - (y + (1f - po.y) * height), 0f);
		transform.position = rootObject == null ? local : rootObject.transform.TransformPoint(local);
	}
}

/// <summary>
/// Empty here: it holds no sprites or material, unlike NGUI's atlas.
/// </summary>
public class UIAtlas : MonoBehaviour
{
}

public class UIDrawCall : MonoBehaviour
{
	private static readonly BetterList<UIDrawCall> mActiveList = new BetterList<UIDrawCall>();

	private Material mBaseMaterial;
	private Material mDynamicMaterial;

	public static BetterList<UIDrawCall> activeList
	{
		get { return mActiveList; }
	}

	public Material dynamicMaterial
	{
		get { return mDynamicMaterial; }
	}

	internal Material baseMaterial
	{
		get { return mBaseMaterial; }
		set
		{
			if (mBaseMaterial == value)
				return;
			mBaseMaterial = value;
			mDynamicMaterial = value == null ? null : new Material(value);
		}
	}

	internal static UIDrawCall Create(UIPanel panel, Material material)
	{
		GameObject go = new GameObject("_UIDrawCall [" + material.name + "]");
		go.transform.SetParent(panel.transform, false);
		UIDrawCall dc = go.AddComponent<UIDrawCall>();
		dc.baseMaterial = material;
		return dc;
	}

	private void OnEnable()
	{
		mActiveList.Add(this);
	}

	private void OnDisable()
	{
		mActiveList.Remove(this);
	}
}
