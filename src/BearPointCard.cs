/*
 * Drives a card sprite whose face follows its own Y rotation. Every frame, Update works out which
 * side faces the viewer, and UpdateCardImage rebuilds the sprite name only when that side changes.
 * Subclasses override UpdateCardImage to add their own per-side changes.
 */
using UnityEngine;

public class BearPointCard : MonoBehaviour 
{
	public enum CardState
	{
		Back = 0,	
		Front,
	}

	public enum CardKind
	{
		NONE = 0,
		Once,
		SixTimes
	}

	const string SILVER_CARD_NAME = "_normal_";
	const string FRONT_SPRITE_NAME = "front";
	const string BACK_SPRITE_NAME = "bottom";

	UISprite cardSprite;
	CardKind cardKind;
	public CardKind bpCardKind
	{
		get { return cardKind;}
		set { cardKind = value; }
	}

    protected CardState cardState;
	
	protected virtual void Awake()
	{		
		cardSprite = GetComponent<UISprite>();	
	}

	void SetCardState(CardState cardState)
	{
		if (this.cardState != cardState)
		{
			this.cardState = cardState;
			UpdateCardImage();
		}
	}

	protected virtual void UpdateCardImage()
	{
		if (cardSprite == null) {
			return;
		}

		string cardColorName = null;
		string spriteName = null;

		cardColorName = SILVER_CARD_NAME;

		switch(cardState)
		{
			case CardState.Back:
			spriteName = BACK_SPRITE_NAME;
				break;
			
			case CardState.Front:
			spriteName = FRONT_SPRITE_NAME;
				break;			
		}

		// Silver is the only color, so the name is always "card_normal_" followed by "front" or
		// "bottom".
		cardSprite.spriteName = string.Format("card{0}{1}", cardColorName, spriteName);
	}
	
	void Update()
	{		
		// A Y angle within 90 of 180 gives Back: 30 is 150 away and shows Front, while 200 is 20
		// away and shows Back.
		if (Mathf.Abs(this.transform.rotation.eulerAngles.y - 180f) >= 90f) 
		{
			SetCardState(CardState.Front);
		}		
		else // < 90
		{
			SetCardState(CardState.Back);
		}
	}
}
