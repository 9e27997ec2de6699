/*
 * Shows a cooldown on a button. StartCoolDown enables a blocking collider, and Update then drains
 * a radial cover and a seconds countdown label each frame until the duration passes. At that point
 * it runs the end callback once, disables the collider and shows the idle label. Taps on the
 * collider during the cooldown go to OnClickBlock, which forwards them to the optional
 * blockTouchEvent.
 */
using UnityEngine;

public class ButtonCoolDownControl : MonoBehaviour {
	public	UISprite	buttonCover;
	public	BoxCollider	blockCollider;
	public	UILabel		desc;
	private	float		duration;
	private bool		isEnable;
	private float		currentDuration;
	private System.Action endCallback;
	private System.Action blockTouchEvent;

	private void Awake () {
		buttonCover.fillAmount = 0f;
		buttonCover.gameObject.SetActive( true );
	}
	
	private void Update () {
		if( isEnable ){
			currentDuration += UnityEngine.Time.deltaTime;
			if( currentDuration > duration ){	//end
				if( endCallback != null ){
					endCallback();
					endCallback = null;
				}
				if( blockCollider != null ){
					blockCollider.enabled = false;
				}
				currentDuration = 0;
				SetLabel(-1);
				// SetFillAmount(1,1) leaves the fill at 0, the same hidden state Awake sets.
				SetFillAmount(1,1);
				isEnable = false;
			}
			else{
				SetFillAmount(currentDuration, duration);
				SetLabel( duration-currentDuration );
			}
		}
	}

	void SetFillAmount( float currentDuration, float maxDuration ){
		// The fill falls from 1 to 0: with duration 3 and 1.2 s elapsed it is 1 - 0.4 = 0.6, and
		// the label shows Ceil(1.8) = 2.
		buttonCover.fillAmount = 1 - (currentDuration/maxDuration);
	}

	void SetLabel( float duration ){
		if( duration <= 0 ){
			desc.text = LocalizationDB.Dynamic("이동");
		}
		else{
			desc.text = Mathf.Ceil(duration) + "";
		}
	}

	public bool IsDuration(){
		return isEnable;
	}

	public void StartCoolDown( float duration, System.Action endCallback = null, System.Action blockTouchEvent = null ){
		if( blockCollider != null ){
			blockCollider.enabled = true; 
		}
		isEnable = true;
		this.duration 		= duration;
		this.endCallback 	= endCallback;
		this.blockTouchEvent= blockTouchEvent;
		currentDuration 	= 0;
		SetLabel(duration); 
	}
	
	public void OnClickBlock(){
		if( blockTouchEvent != null ){
			blockTouchEvent();
		}
	}
}
