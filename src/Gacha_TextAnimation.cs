/*
 * Wipes the sprite in each time it is enabled: the fill resets to zero, then grows by 0.05 per
 * frame and is full after 20 frames.
 */
using UnityEngine;

public class Gacha_TextAnimation : MonoBehaviour
{
	#region Variable
	float time;
	UISprite sprite;
	#endregion

	#region OnEnable, Update
	void OnEnable()
	{
		sprite = GetComponent<UISprite>();
		sprite.fillAmount = 0;
	}

	void Update()
	{
		if (sprite.fillAmount < 1f)
			sprite.fillAmount += 0.05f;
	}
	#endregion
}
