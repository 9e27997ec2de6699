// Stand-in for NGUI's UIRect: the anchored rectangle base of widgets and panels.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public class AnchorPoint
	{
		public Transform target;
		public float relative;
		public int absolute;

		public AnchorPoint()
		{
		}

		public AnchorPoint(float relative)
		{
			this.relative = relative;
		}
	}

	public enum AnchorUpdate
	{
		OnEnable,
		OnUpdate,
		OnStart,
	}

	public AnchorPoint leftAnchor = new AnchorPoint(0f);
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint(0f);
	public AnchorPoint topAnchor = new AnchorPoint(1f);
	public AnchorUpdate updateAnchors = AnchorUpdate.OnUpdate;

	private bool anchorsStarted;
	private Transform[] appliedTargets = new Transform[4];

	public UIRect parent
	{
		get
		{
			return NGUITools.FindExisting<UIRect>(transform.parent);
		}
	}

	internal bool isAnchored
	{
		get { return leftAnchor.target != null || rightAnchor.target != null || bottomAnchor.target != null || topAnchor.target != null; }
	}

	internal abstract Vector3[] GetWorldCorners();

	protected virtual void OnAnchor(float left, float bottom, float right, float top)
	{
	}

	internal Rect GetLocalRect()
	{
		Vector3[] corners = GetWorldCorners();
		Vector3 bl = transform.InverseTransformPoint(corners[0]);
		Vector3 tr = transform.InverseTransformPoint(corners[2]);
		return Rect.MinMaxRect(bl.x, bl.y, tr.x, tr.y);
	}

	protected virtual void Awake()
	{
	}

	protected virtual void Start()
	{
		anchorsStarted = true;
		UpdateAnchors();
	}

	protected virtual void OnEnable()
	{
		if (anchorsStarted && updateAnchors == AnchorUpdate.OnEnable)
			UpdateAnchors();
	}

	public void Update()
	{
		if (isAnchored && (updateAnchors == AnchorUpdate.OnUpdate || TargetsChanged()))
			UpdateAnchors();
	}

	private bool TargetsChanged()
	{
		return appliedTargets[0] != leftAnchor.target || appliedTargets[1] != rightAnchor.target || appliedTargets[2] != bottomAnchor.target || appliedTargets[3] != topAnchor.target;
	}

	/// <summary>
	/// Nothing is reset first. NGUI's version re-reads each anchor target's rect and camera before
	/// updating, while this stub looks up the target's UIRect fresh on every update anyway.
	/// </summary>
	public void ResetAndUpdateAnchors()
	{
		UpdateAnchors();
	}

	public void UpdateAnchors()
	{
		if (!isAnchored)
			return;
		appliedTargets = new Transform[] { leftAnchor.target, rightAnchor.target, bottomAnchor.target, topAnchor.target };
		Transform space = transform.parent;
		Vector3[] mine = GetWorldCorners();
		float left = Side(mine, 0, space);
		float right = Side(mine, 2, space);
		float bottom = Side(mine, 1, space);
		float top = Side(mine, 3, space);
		if (leftAnchor.target != null)
			left = AnchorValue(leftAnchor, true, space);
		if (rightAnchor.target != null)
			right = AnchorValue(rightAnchor, true, space);
		if (bottomAnchor.target != null)
			bottom = AnchorValue(bottomAnchor, false, space);
		if (topAnchor.target != null)
			top = AnchorValue(topAnchor, false, space);
		OnAnchor(left, bottom, right, top);
	}

	private static Vector3 ToSpace(Vector3 world, Transform space)
	{
		return space == null ? world : space.InverseTransformPoint(world);
	}

	private static float Side(Vector3[] corners, int side, Transform space)
	{
		switch (side)
		{
			case 0: return ToSpace(corners[0], space).x;
			case 1: return ToSpace(corners[0], space).y;
			case 2: return ToSpace(corners[2], space).x;
			default: return ToSpace(corners[2], space).y;
		}
	}

	/// <summary>
	/// A target without a UIRect counts as a single point at its position. NGUI also projects
	/// targets seen by another camera, which this stub does not.
	/// </summary>
	private float AnchorValue(AnchorPoint anchor, bool horizontal, Transform space)
	{
		UIRect rect = anchor.target.GetComponent<UIRect>();
		float low;
		float high;
		if (rect != null && rect != this)
		{
			Vector3[] corners = rect.GetWorldCorners();
			Vector3 a = ToSpace(corners[0], space);
			Vector3 b = ToSpace(corners[2], space);
			low = horizontal ? a.x : a.y;
			high = horizontal ? b.x : b.y;
		}
		else
		{
			Vector3 p = ToSpace(anchor.target.position, space);
			low = high = horizontal ? p.x : p.y;
		}
		return Mathf.Lerp(low, high, anchor.relative) + anchor.absolute;
	}
}
