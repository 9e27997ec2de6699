/*
 * Ready locks input on the open BearPointCardView; Next hides this object, makes the unfold
 * animator's panel fully visible and plays its Unfold clip.
 */
using UnityEngine;

public class BigCardAnimation : MonoBehaviour
{	
	const string UNFOLD_CLIP = "Unfold";

	public Animator unfoldCardAnimator;

	public void Ready()
	{
		Lobby_Panel<BigPopupControl>.inst.GetBigPopupInst<BearPointCardView>().SetBlock(true);
		
	}	
	
	public void Next()
	{
		gameObject.SetActive(false);

		this.unfoldCardAnimator.GetComponent<UIPanel>().alpha = 1f;
		unfoldCardAnimator.Play(UNFOLD_CLIP);		
	}	
}
