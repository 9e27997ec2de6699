/*
 * Animates the gem, access code, credit and mileage labels from the amounts they show toward new
 * amounts, moving a little further each frame. Awake binds the labels and hides the object, and
 * Init shows a balance without animation. Play sets new targets and per-currency steps, and Update
 * advances the shown values until all four match. Unity runs Update only while the object is
 * active, so the count advances only after something activates it.
 */
using UnityEngine;
using BlackSurvival.Model;

public class Lobby_Currency_AnimationEx : MonoBehaviourInstance<Lobby_Currency_Animation> {

	private UILabel lbGem;
	private UILabel lbAccessCode;
	private UILabel lbCredit;
	private UILabel lbMileage;
	
	private bool isStart;

	/// <summary>
	/// Shown values that Update moves toward the current fields and UpdateLabel prints; without
	/// Init they start at zero, so Play would count up from zero.
	/// </summary>
	private int beforeGem;
	private int beforeAccessCode;
	private int beforeCredit;
	private int beforeMileage;
	
	private int currentGem;
	private int currentAccessCode;
	private int currentCredit;
	private int currentMileage;
	
	private bool isInit;

	private int gemTimer;
	private int accessCodeTimer;
	private int creditTimer;
	private int mileageTimer;

	private int gemIncreaseTimer;
	private int accessCodeIncreaseTimer;
	private int creditIncreaseTimer;
	private int mileageIncreaseTimer;
	
	void Awake () {
		lbGem = GameUtil.Bind<UILabel>(transform, "gem/Label");
		lbAccessCode = GameUtil.Bind<UILabel>(transform, "accessCode/Label");
		lbCredit = GameUtil.Bind<UILabel>(transform, "credit/Label");
        lbMileage = GameUtil.Bind<UILabel>(transform, "mileage/Label");
		
		isInit = false;
		
		gameObject.SetActive (false);
	}
	
	public bool isInitialized {
		get {
			return isInit;	
		}
	}

	/// <summary>
	/// Init the specified userAsset.
	/// </summary>
	/// <param name="userAsset">User asset.</param>
	public void Init(UserAsset userAsset) {
		isInit = true;
		isStart = false;
		
		beforeGem = userAsset.gem;
		beforeAccessCode = userAsset.accessCode;
		beforeCredit = userAsset.credit;
		beforeMileage = userAsset.mileage;
		
		currentGem = userAsset.gem;
		currentAccessCode = userAsset.accessCode;
		currentCredit = userAsset.credit;
		currentMileage = userAsset.mileage;
		
		UpdateLabel();
	}
	
	/// <summary>
	/// Play animation the specified userAsset.
	/// </summary>
	/// <param name="userAsset">User asset.</param>
	public void Play(UserAsset userAsset) {
		
		currentGem = userAsset.gem;
		currentAccessCode = userAsset.accessCode;
		currentCredit = userAsset.credit;
		currentMileage = userAsset.mileage;
		
		gemIncreaseTimer = 0;
		accessCodeIncreaseTimer = 0;
		creditIncreaseTimer = 0;
		mileageIncreaseTimer = 0;
		
		// The step is the change times 0.049, rounded up, and is zero only when nothing changed; a
		// drop from 50 to 20 gives ceil(1.47) = 2.
		gemTimer = Mathf.CeilToInt( Mathf.Abs((currentGem - beforeGem) * 0.049f));
		accessCodeTimer = Mathf.CeilToInt( Mathf.Abs((currentAccessCode - beforeAccessCode) * 0.049f));
		creditTimer = Mathf.CeilToInt( Mathf.Abs((currentCredit - beforeCredit) * 0.049f));
		mileageTimer = Mathf.CeilToInt( Mathf.Abs((currentMileage - beforeMileage) * 0.049f));
		
		isStart = true;
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update() {
		if(isStart == false) return;
		
		// Each call receives the running step by value, so the field itself is advanced separately
		// a few lines below.
		beforeGem = UpdateCurrency(beforeGem, currentGem, gemTimer, gemIncreaseTimer);
		beforeAccessCode = UpdateCurrency(beforeAccessCode, currentAccessCode, accessCodeTimer, accessCodeIncreaseTimer);
		beforeCredit = UpdateCurrency(beforeCredit, currentCredit, creditTimer, creditIncreaseTimer);
		beforeMileage = UpdateCurrency(beforeMileage, currentMileage, mileageTimer, mileageIncreaseTimer);
		
		gemIncreaseTimer += gemTimer;
		accessCodeIncreaseTimer += accessCodeTimer;
		creditIncreaseTimer += creditTimer;
		mileageIncreaseTimer += mileageTimer;
		
		UpdateLabel ();
		
		// The animation ends only when all four match, so a large change in one currency keeps the
		// loop running while the others simply stay put.
		if(beforeGem == currentGem && beforeAccessCode == currentAccessCode && beforeCredit == currentCredit && beforeMileage == currentMileage) {
			isStart = false;
		}
	}

	/// <summary>
	/// Updates the currency.
	/// </summary>
	/// <returns>The currency.</returns>
	/// <param name="before">Before.</param>
	/// <param name="current">Current.</param>
	/// <param name="timer">Timer.</param>
	/// <param name="increaseTimer">Increase timer.</param>
	private int UpdateCurrency(int before, int current, int timer, int increaseTimer) {
		// The local copy plus timer is this frame's step in either direction: for 50 to 20 with
		// step 2 the value goes 48, 44, 38, 30, then 20, where the clamp stops it exactly on the
		// target.
		int result = before;
		increaseTimer += timer;
		
		if(before == current) {
			return result;	
		}
		
		if(before < current) {
			result += increaseTimer;
			if(result >= current) result = current;
			
		} else {
			result -= increaseTimer;
			if(result <= current) result = current;
		}
		
		return result;
	}

	/// <summary>
	/// Updates the label.
	/// </summary>
	private void UpdateLabel() {
		lbGem.text = beforeGem.ToString();
		lbAccessCode.text = beforeAccessCode.ToString();
		lbCredit.text = beforeCredit.ToString();
		lbMileage.text = beforeMileage.ToString();
	}
}
