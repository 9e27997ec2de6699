/*
 * Counts four lobby currency labels from the amounts they last showed toward new amounts, with a
 * step that grows every frame. Init sets both the shown and the target values without animating.
 * Play takes the new targets and sizes a step for each currency. Update moves the shown values and
 * stops once all four reach their targets. Awake must have bound the labels before Init or Play
 * runs.
 */
using UnityEngine;
using BlackSurvival.Model;

public class Lobby_Currency_Animation : MonoBehaviourInstance<Lobby_Currency_Animation> {

	private UILabel lbGem;
	private UILabel lbGold;
	private UILabel lbAccessCode;
	private UILabel lbBearPoint;

	private bool isStart;

	/// <summary>
	/// These fields hold what the labels currently show, so a Play started mid-count continues from
	/// the displayed amount rather than from the old total.
	/// </summary>
	private int beforeGem;
	private int beforeAccessCode;
	private int beforeGold;
	private int beforeBP;

	private int currentGem;
	private int currentAccessCode;
	private int currentGold;
	private int currentBP;
	
	private bool isInit;

	private int gemTimer;
	private int acTimer;
	private int goldTimer;
	private int bpTimer;

	/// <summary>
	/// Running step size for each currency; Play resets it to zero and Update grows it by the base
	/// step every frame.
	/// </summary>
	private int gemIncreaseTimer;
	private int acIncreaseTimer;
	private int goldIncreaseTimer;
	private int bpIncreaseTimer;

	void Awake () {
		lbGem = GameUtil.Bind<UILabel>(transform, "Gem_Area/Label");
		lbAccessCode = GameUtil.Bind<UILabel>(transform, "AccessCode_Area/Label");
		lbGold = GameUtil.Bind<UILabel>(transform, "Gold_Area/Label");
        lbBearPoint = GameUtil.Bind<UILabel>(transform, "BP_Area/Label");

        isInit = false;
    }

	public bool isInitialized {
		get {
			return isInit;	
		}
	}

	public void Init(UserAsset userAsset) {
		isInit = true;
		isStart = false;

		beforeGem = userAsset.gem;
		beforeAccessCode = userAsset.accessCode;
		beforeGold = userAsset.gold;
		beforeBP = userAsset.bearPoint;

		currentGem = userAsset.gem;
		currentAccessCode = userAsset.accessCode;
		currentGold = userAsset.gold;
		currentBP = userAsset.bearPoint;

		UpdateLabel();
	}

	public void Play(UserAsset userAsset) {

		currentGem = userAsset.gem;
		currentAccessCode = userAsset.accessCode;
		currentGold = userAsset.gold;
		currentBP = userAsset.bearPoint;

		gemIncreaseTimer = 0;
		acIncreaseTimer = 0;
		goldIncreaseTimer = 0;
		bpIncreaseTimer = 0;

		// The base step is about a twentieth of the change, rounded up so any nonzero change moves
		// by at least 1; for example, 100 to 300 gives ceil(9.8) = 10.
		gemTimer = Mathf.CeilToInt( Mathf.Abs((currentGem - beforeGem) * 0.049f));
		acTimer = Mathf.CeilToInt( Mathf.Abs((currentAccessCode - beforeAccessCode) * 0.049f));
		goldTimer = Mathf.CeilToInt( Mathf.Abs((currentGold - beforeGold) * 0.049f));
		bpTimer = Mathf.CeilToInt( Mathf.Abs((currentBP - beforeBP) * 0.049f));

		isStart = true;
	}

	void Update() {
		if(isStart == false) return;

		beforeGem = UpdateCurrency(beforeGem, currentGem, gemTimer, gemIncreaseTimer);
		beforeAccessCode = UpdateCurrency(beforeAccessCode, currentAccessCode, acTimer, acIncreaseTimer);
		beforeGold = UpdateCurrency(beforeGold, currentGold, goldTimer, goldIncreaseTimer);
		beforeBP = UpdateCurrency(beforeBP, currentBP, bpTimer, bpIncreaseTimer); 

		gemIncreaseTimer += gemTimer;
		acIncreaseTimer += acTimer;
		goldIncreaseTimer += goldTimer;
		bpIncreaseTimer += bpTimer;

		UpdateLabel ();

		if(beforeGem == currentGem && beforeAccessCode == currentAccessCode && beforeGold == currentGold && beforeBP == currentBP) {
			isStart = false;
		}
	}

	/// <summary>
	/// Adds the base step to a copy of the running step, so frames advance by one, two, then three
	/// times the step: for 100 to 300 with step 10 the label reads 110, 130, 160, 200, 250, then
	/// 310 clamped to 300.
	/// </summary>
	private int UpdateCurrency(int before, int current, int timer, int increaseTimer) {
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

	private void UpdateLabel() {
		lbGem.text = beforeGem.ToString();
		lbAccessCode.text = beforeAccessCode.ToString();
		lbGold.text = beforeGold.ToString();
		lbBearPoint.text = beforeBP.ToString();
	}
}
