// Stand-in for NGUI's TypewriterEffect: reveals a label's text a few characters per second of scaled time.
using UnityEngine;

public class TypewriterEffect : MonoBehaviour
{
	/// <summary>
	/// Fixed rate with no punctuation pauses, where NGUI exposes charsPerSecond and delays for
	/// periods and new lines.
	/// </summary>
	private const float CharsPerSecond = 20f;

	private UILabel mLabel;
	private string mFullText = "";
	private float mOffset;
	private bool mActive;
	private bool mReset = true;

	public bool isActive
	{
		get { return mActive; }
	}

	private void OnEnable()
	{
		mReset = true;
	}

	public void ResetToBeginning()
	{
		mReset = false;
		mLabel = GetComponent<UILabel>();
		mFullText = mLabel != null ? mLabel.text : "";
		mOffset = 0f;
		mActive = true;
		if (mLabel != null)
			mLabel.text = "";
	}

	private void Update()
	{
		if (mReset)
			ResetToBeginning();
		if (!mActive)
			return;
		mOffset += CharsPerSecond * Time.deltaTime;
		int count = Mathf.Min(mFullText.Length, Mathf.FloorToInt(mOffset));
		if (mLabel != null)
			mLabel.text = mFullText.Substring(0, count);
		if (count >= mFullText.Length)
			mActive = false;
	}

	public void Finish()
	{
		if (!mActive)
			return;
		mActive = false;
		if (mLabel != null)
			mLabel.text = mFullText;
	}
}
