/*
 * Pulses a warning box without end: it scales to 0.80 over 0.3s, waits 0.5s, grows to 0.86 over
 * 0.8s, and each tween's OnComplete calls PlayNotiBoxScale again with the flag flipped. OnEnable
 * kills any leftover tweens first, so only one chain runs.
 */
using DG.Tweening;
using UnityEngine;

public class WarningNotiBoxEffect : MonoBehaviourInstance<WarningNotiBoxEffect>  {

	private Transform tNotiMapBox;

	private UILabel lbNotiMapInfo1;
	private UILabel lbNotiMapInfo2;

	private bool fAddNum = false;

	private float fNotiNum;

	private bool isNotiBox_Scale_Up;

	protected override void _Awake() {

		tNotiMapBox = transform;

		lbNotiMapInfo1 = tNotiMapBox.Find ("Label1").GetComponent<UILabel> ();
		lbNotiMapInfo2 = tNotiMapBox.Find ("Label2").GetComponent<UILabel> ();
	}

	void OnEnable() {

		tNotiMapBox.DOKill ();
		PlayNotiBoxScale ();
	}

	public void PlayNotiBoxScale() {

		if (isNotiBox_Scale_Up) {
		
			isNotiBox_Scale_Up = false;

			tNotiMapBox.DOScale (0.86f, 0.8f).SetDelay (0.5f).OnComplete (PlayNotiBoxScale);
		} else {
		
			isNotiBox_Scale_Up = true;
			tNotiMapBox.DOScale (0.80f, 0.3f).OnComplete (PlayNotiBoxScale);
		}
	}

	/// <summary>
	/// The two labels are filled from outside; the pulse never changes their text.
	/// </summary>
	public void SetNotiMapInfoLabel(string _szText) {

		lbNotiMapInfo1.text = _szText;
	}

	public void SetNotiMapInfoLabel2(string _szText) {

		lbNotiMapInfo2.text = _szText;
	}
}
