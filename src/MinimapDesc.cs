/*
 * Writes the restricted-zone reopening progress, or a notice that no more reopenings will happen,
 * into a minimap label.
 */
using UnityEngine;

public class MiniMapDesc : MonoBehaviour {

	public UILabel desc;

	const int RightWidthMargin = 40;

	void Awake()
	{

	}

	public void SetRestrictionStep(int currentStep, int reopenableStep)
	{
		if (currentStep <= reopenableStep)
		{
			// Both counts are shown one lower, so step 3 of reopenable 4 displays (2/3).
			desc.text = string.Format("{0} ({1}/{2})", LocalizationDB.Dynamic("금지구역 재개방"), currentStep - 1 , reopenableStep - 1);
		}
		else
		{
			desc.text = LocalizationDB.Dynamic("금지구역이 이제 재개방 되지 않습니다.");
		}
	}
}
