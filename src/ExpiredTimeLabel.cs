/*
 * Counts down to a UTC expiry time on the UILabel of the same object. setDateTime works out the
 * remaining span and starts the countdown. Update adds up frame time, subtracts whole seconds and
 * refreshes the text through UpdateLabel. Once the span drops below zero, the stored callback runs
 * and clear hides the clock icon, empties the label and stops the countdown. Subclasses can add
 * start-up work in _Awake and rewrite the finished text in ConvertTime.
 */
using UnityEngine;
using System;
using System.Text;

public class ExpiredTimeLabel : MonoBehaviour {

	public GameObject IconClock;

	/// <summary>
	/// Set only while a countdown is running; Update ignores time while it is false.
	/// </summary>
	protected bool flag;
	protected TimeSpan remain_time;
	UILabel label;
	/// <summary>
	/// Holds leftover fractions of a second, so partial frames carry over instead of being lost.
	/// </summary>
	float tick;
	protected Action callback;

	protected bool isUpdateTimeColor = true;
	
	void Awake() {
		label = GetComponent<UILabel>();

		// clear runs before _Awake, so a subclass starts from an empty label and a hidden icon.
		clear();
		_Awake();
	}

	protected virtual void _Awake()
	{
	}

	void Update() {
		if(flag) {
			tick += Time.deltaTime;
			// Example: tick 1.3 subtracts 1 second and keeps 0.3 for later frames; tick 0.7
			// changes nothing yet.
			if(Mathf.FloorToInt(tick) > 0) {
				remain_time = remain_time.Subtract(TimeSpan.FromSeconds(Mathf.FloorToInt(tick)));
				tick -= Mathf.FloorToInt(tick);
				UpdateLabel();
			}
		}
	}

	protected void UpdateLabel() {
		// Zero itself is still drawn, as an empty string because every part is zero. Expiry fires
		// one tick later, once the span is negative. The callback must run before clear, because
		// clear nulls it.
		if(remain_time.TotalSeconds < 0) {
			if (callback != null) {
				callback ();
			}
			clear();
			return;
		}

		if(label != null) {
			label.text = setTimeLabel();
			if(isUpdateTimeColor)
			{
				// White while at least one hour remains, red below one hour.
				label.color = remain_time.TotalHours >= 1 ? Color.white : Color.red;
			}
		}

	}

	/// <summary>
	/// The default returns the composed text unchanged.
	/// </summary>
	protected virtual void ConvertTime(string time, out string outTime)
	{
		outTime = time;
	}

	/// <summary>
	/// Only non-zero parts are added, each followed by a space. Example: 1 day 0 h 5 m 0 s gives
	/// just the day and minute parts.
	/// </summary>
	string setTimeLabel() {
		StringBuilder msg = new StringBuilder();
		if (remain_time.Days > 0) {
			msg.Append(LocalizationDB.StringFormat("몇일남음", remain_time.Days));
			msg.Append(" ");
		}

		if (remain_time.Hours > 0) {
			msg.Append(LocalizationDB.StringFormat("몇시간남음", remain_time.Hours));
			msg.Append(" ");
		}

		if (remain_time.Minutes > 0) {
			msg.Append(LocalizationDB.StringFormat("몇분남음", remain_time.Minutes));
			msg.Append(" ");
		}

		if (remain_time.Seconds > 0) {
			msg.Append(LocalizationDB.StringFormat("몇초남음", remain_time.Seconds));
			msg.Append(" ");
		}

		string outTime = string.Empty;
		ConvertTime (msg.ToString (), out outTime);
		return outTime.ToString();
	}

	/// <summary>
	/// An expiry already in the past goes to clear, which also drops the callback just stored, so
	/// it never runs. Otherwise the icon is shown and the label is drawn at once, without waiting
	/// for a tick.
	/// </summary>
	public void setDateTime(DateTime utcExpireTime, Action callback = null) {
		this.callback = callback;
		TimeSpan remainTime = utcExpireTime - DateTime.UtcNow;

		if(remainTime.TotalSeconds < 0) {
			clear();
		}
		else {
			if(IconClock != null) {
				IconClock.SetActive(true);
			}
			flag = true;
			remain_time = remainTime;
			UpdateLabel();
		}
	}

	public void clear() {
		tick = 0;
		remain_time = TimeSpan.Zero;
		flag = false;

		if(label != null) {
			label.text = string.Empty;
		}

		// A later setDateTime must supply its own callback, because the previous one is dropped
		// here.
		this.callback = null;

		if(IconClock != null) {
			IconClock.SetActive(false);
		}
	}
}
