/*
 * Loops a sleep indicator: the three sprites fade in one after another in 0.1 alpha steps every
 * 0.04s, then all reset to transparent and the sequence starts over. OnEnable starts it, and
 * because deactivating the object stops its coroutines, enabling it again always begins from the
 * first sprite.
 */
using UnityEngine;
using System.Collections;

public class SleepLoopEffect : MonoBehaviour
{
	private Transform 			ThisTransform;
	private UISprite[]			SleepObj;
	private float fChangeAlpha	= 0.1f;
	private float fTime			= 0.04f;
	void Awake()
	{
		ThisTransform	= transform;
		SleepObj		= new UISprite[3];
		SleepObj[0]		= ThisTransform.Find("Sleep_01").GetComponent<UISprite>();
		SleepObj[1]		= ThisTransform.Find("Sleep_02").GetComponent<UISprite>();
		SleepObj[2]		= ThisTransform.Find("Sleep_03").GetComponent<UISprite>();
	}
	
	void OnEnable()
	{
		Init();
	}

	void Init()
	{
		SleepObj[0].alpha	= 0;
		SleepObj[1].alpha	= 0;
		SleepObj[2].alpha	= 0;

		StartCoroutine( StartAnimation() );
	}

	IEnumerator StartAnimation()
	{
		for( float fAlpha = 0; fAlpha < 1 + fChangeAlpha * 0.5f; fAlpha += fChangeAlpha)
		{
			SleepObj[0].alpha = Mathf.Min( fAlpha, 1f );
			yield return new WaitForSeconds( fTime );
		}

		yield return null;

		for( float fAlpha = 0; fAlpha < 1 + fChangeAlpha * 0.5f; fAlpha += fChangeAlpha)
		{
			SleepObj[1].alpha = Mathf.Min( fAlpha, 1f );
			yield return new WaitForSeconds( fTime );
		}

		yield return null;

		for( float fAlpha = 0; fAlpha < 1 + fChangeAlpha * 0.5f; fAlpha += fChangeAlpha)
		{
			SleepObj[2].alpha = Mathf.Min( fAlpha, 1f );
			yield return new WaitForSeconds( fTime );
		}

		yield return null;

		// Each pass ends by starting a new coroutine through Init while the object is still
		// active.
		if( gameObject.activeSelf ) Init();
	}
}
