/*
 * Plays a two-stage reveal. The white texture fills by 0.02 per frame and is full after 50 frames,
 * then the child widget fades in by 0.05 per frame.
 */
using UnityEngine;

public class Gacha_Show : MonoBehaviour
{
	#region Variable
	float white_y = 0;
	float item_a = 0;
	UITexture white_tex;
	UIWidget item;
	#endregion

	#region Awake, Start, Update
	void Start()
	{
		white_tex = gameObject.GetComponent<UITexture>();
		item = gameObject.transform.Find("Texture_Widget").gameObject.GetComponent<UIWidget>();
	}

	void Update()
	{
		white_tex.fillAmount = white_y;
		white_y += 0.02f;

		//  Alpha On
		if (white_y >= 1f)
		{
			item.alpha = item_a;
			item_a += 0.05f;
		}
	}

	/// <summary>
	/// Resetting both the values and the visuals lets the reveal replay from the start the next
	/// time the object is enabled.
	/// </summary>
	void OnDisable()
	{
		white_tex.fillAmount = 0;
		item.alpha = 0;
		white_y = 0;
		item_a = 0;
	}
	#endregion
}
