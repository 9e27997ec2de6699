/*
 * Stretches a widget over the whole UI root and sizes a 2D trigger collider to match, once on
 * Awake.
 */
using UnityEngine;

public class LobbyBackShadeAnchors : MonoBehaviour
{
	public UIRoot root;
	public UIWidget targetWidget;
	public BoxCollider2D targetCollider;
	
	void Awake()
	{
		if(targetWidget != null)
			SetAnchors(targetWidget);
		SetBoxCollider(targetCollider, targetWidget);
	}
	
	private void SetAnchors(UIWidget sprite)
	{
		// Relative values 0 and 1 pin the widget's edges to the root's edges. OnStart computes the
		// anchors once, and the direct Update applies them now, so SetBoxCollider reads the
		// stretched size.
		var leftAnchor = new UIRect.AnchorPoint (0f);
		leftAnchor.target = root.transform;
		sprite.leftAnchor = leftAnchor;
		
		var rightAnchor = new UIRect.AnchorPoint (1f);
		rightAnchor.target = root.transform;
		sprite.rightAnchor = rightAnchor;
		
		var bottomAnchor = new UIRect.AnchorPoint (0f);
		bottomAnchor.target = root.transform;
		sprite.bottomAnchor = bottomAnchor;
		
		var topAnchor = new UIRect.AnchorPoint (1f);
		topAnchor.target = root.transform;
		sprite.topAnchor = topAnchor;
		
		sprite.updateAnchors = UIRect.AnchorUpdate.OnStart;
		sprite.Update ();
	}
	
	private void SetBoxCollider(BoxCollider2D collider, UIWidget widget)
	{
		if(collider == null)
			return;
		
		collider.isTrigger = true;
		if(widget == null)
			collider.size = new Vector2(Screen.width, Screen.height);
		else
			collider.size = new Vector2(widget.localSize.x, widget.localSize.y);
	}
}
