/*
 * Adds a reward image and a label to BearPointCard's face swapping. The image shows on the Back
 * side and hides on Front, SetCardBack fills it from a Goods, and Reset clears it.
 */
using UnityEngine;

public class BearPointSmallCard : BearPointCard 
{
	Animator animator;
	ProductRenderer productImage;
	UILabel label;

	bool Initialize = false;

	protected override void Awake ()
	{
		base.Awake ();
		this.productImage = GameUtil.Bind<ProductRenderer>(this.transform, "ProductItem");
		this.label = GameUtil.Bind<UILabel> (this.productImage.transform, "Label");

		this.animator = GetComponent<Animator>();
		this.Initialize = true;
	}

	protected override void UpdateCardImage()
	{
		base.UpdateCardImage ();

		switch (cardState) {
		case CardState.Back:
			productImage.alpha = 1f;
			break;
			
		case CardState.Front:
			productImage.alpha = 0f;
			break;
		}
	}

	public void Reset()
	{
		// Reset can be called before Awake has bound the parts, and the flag turns that call into
		// a no-op.
		if (!this.Initialize) {
			return;
		}

		this.productImage.Reset ();

		this.label.text = string.Empty;
		this.animator.Play ("Ready");
	}

	public void SetCardBack(Goods goods)
	{		
		this.productImage.SetLobbyProductSprite(goods.GetSpriteAtlas(), goods.GetSpriteName());
		this.label.text = goods.GetNameWithAmount ();
		this.productImage.AutoResize ();
	}

	public CardState GetCardState()
	{
		return cardState;
	}
}
