/*
 * Shows a weapon mastery rank as a main letter sprite plus an optional sub-rank sprite, with its
 * color and offsets. UpdateRank records the grade and the equipped weapon family, then updates
 * both sprites. Rank-up clips and the effect play only when the grade rises while the weapon
 * family stays the same.
 */
using UnityEngine;
using BlackSurvival.Model;

public class MasteryUI : MonoBehaviour {

	const string RANK_UP_CLIP_NAME = "rank";

    readonly Vector3 MAIN_RANK_POSITION = new Vector3(-8f, 0f);
	readonly Vector3 SUB_RANK_PLUS_POSITION = new Vector3(23f, 11f, 0f);
	readonly Vector3 SUB_RANK_S_POSITION = new Vector3(11f, 0f, 0f);

	readonly Vector2 SUB_RANK_PLUS_SIZE = new Vector2(23f, 25f);
	readonly Vector2 SUB_RANK_S_SIZE = new Vector2(34f, 42f);

	readonly Color32 IRON_COLOR = new Color32(197, 189, 174, 255);
	readonly Color32 BRONZE_COLOR = new Color32(237, 190, 146, 255);
	readonly Color32 SILVER_COLOR = new Color32(186, 206, 227, 255);

	public UISprite mainRank;
	public UISprite subRank;

	Animator mainAnim;
	Animator subAnim;

	public MasteryEffect effect;

	/// <summary>
	/// Remembers the last grade and weapon shown, so the next UpdateRank can tell a rise on the
	/// same weapon from a weapon switch.
	/// </summary>
	VeteranGrade currentGrade;
	WeaponType currentWeaponType;

	bool isNewRankUp;

	void Awake()
	{
		currentGrade = VeteranGrade.NONE;

		mainAnim = mainRank.transform.GetComponent<Animator>();
		subAnim = subRank.transform.GetComponent<Animator>();
	}

	public void UpdateRank(VeteranGrade grade)
	{
		ArchLogger.Debug("[MasteryUI.UpdateRank] Updated mastery rank to {0}", grade.GetName());

		isNewRankUp = false;
		// A switch to a new weapon at a higher grade plays nothing, because currentWeaponType
		// still holds the old weapon when this check runs.
		if((int)grade > (int)currentGrade && currentWeaponType == Ingame.inst.player.GetEquipFamiliarity())
		{
			isNewRankUp = true;
		}

		currentGrade = grade;
		currentWeaponType = Ingame.inst.player.GetEquipFamiliarity();
		// isNewRankUp must be settled before this point, because ShowMainRank and ShowSubRank both
		// read it.
		ShowMainRank ();

		switch(grade)
		{
		case VeteranGrade.E_PLUS:
		case VeteranGrade.D_PLUS:
		case VeteranGrade.C_PLUS:
		case VeteranGrade.B_PLUS:
		case VeteranGrade.A_PLUS:
		// SS also gets a sub sprite, which ShowSubRank draws larger and places differently.
		case VeteranGrade.SS:
			ShowSubRank ();
			SetSubRankColor ();
			break;
		default:
			HideSubRank ();
			break;
		}

		if (isNewRankUp && effect != null)
			effect.PlayEffect (currentGrade);
	}

	public void UpdateRank(CharacterMasteryRankData rankData)
	{
		UpdateRank (rankData.grade);
	}

	void ShowMainRank()
	{
		mainRank.spriteName = currentGrade.GetMainRankSprName ();

		if (isNewRankUp && mainAnim != null)
			mainAnim.Play (RANK_UP_CLIP_NAME);
	}

	void ShowSubRank()
	{
		subRank.spriteName = currentGrade.GetSubRankSprName ();

		switch(currentGrade)
		{
		case VeteranGrade.SS:
			subRank.transform.localPosition = SUB_RANK_S_POSITION;
			subRank.SetDimensions((int)SUB_RANK_S_SIZE.x, (int)SUB_RANK_S_SIZE.y);
			break;
		default:
			subRank.transform.localPosition = SUB_RANK_PLUS_POSITION;
			subRank.SetDimensions((int)SUB_RANK_PLUS_SIZE.x, (int)SUB_RANK_PLUS_SIZE.y);
			break;
		}

		subRank.alpha = 1f;
		MainRankResetPosition ();

		if (isNewRankUp && subAnim != null)
			subAnim.Play (RANK_UP_CLIP_NAME);
	}

	void SetSubRankColor()
	{
		int gradeValue = (int)currentGrade;
		// Grade values up to 7 are tinted iron, 8 and 9 bronze, 10 and 11 silver, and higher
		// values stay white.
		if (gradeValue <= 7)
			subRank.color = IRON_COLOR;
		else if (gradeValue <= 9)
			subRank.color = BRONZE_COLOR;
		else if (gradeValue <= 11)
			subRank.color = SILVER_COLOR;
		else
			subRank.color = Color.white;
	}

	void HideSubRank()
	{
		subRank.alpha = 0f;
		MainRankResetPosition ();
	}

	void MainRankResetPosition()
	{
		// Only SS moves the main sprite 8 units left; every other grade sits at the origin, with
		// or without a sub sprite.
		if(currentGrade == VeteranGrade.SS)
			mainRank.transform.localPosition = MAIN_RANK_POSITION;
		else
			mainRank.transform.localPosition = Vector3.zero;
	}
}
