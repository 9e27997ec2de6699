/*
 * Shows one of four content sections in a popup: plain text, mail text with a reward icon and
 * description, a two-label layout, or a room view. Init must run before any Set method, because it
 * finds the sections and binds their labels. Each Set method turns on its own section, hides the
 * other three, and then fills in that section's labels.
 */
using UnityEngine;

public class Popup_Content : MonoBehaviour
{
	private GameObject substance;
	private GameObject mail;
	private GameObject twoLayout;
	private GameObject room;

	private UILabel subStanceLabel;
	private UILabel mailLabel;

	private UILabel rewardDecLabel;
	private UISprite rewardIcon;

	private UILabel topLabel;
	private UILabel bottomLabel;

	public void Init ()
	{
		substance = transform.Find ("SubStance_Content").gameObject;
		mail = transform.Find ("Mail_Contents").gameObject;
		twoLayout = transform.Find ("Layout_2_Contents").gameObject;
		room = transform.Find ("Room_Contents").gameObject;

		// The mail labels and reward icon are looked up under the mail section, and the top and
		// bottom labels under the two-label section.
		subStanceLabel = GameUtil.Bind<UILabel> (substance.transform, "Big_Substance");
		mailLabel = GameUtil.Bind<UILabel> (mail.transform, "Mail_Substance");
		rewardDecLabel = GameUtil.Bind<UILabel> (mail.transform, "Mail_Reward_Text/Reward_Desc");
		rewardIcon = GameUtil.Bind<UISprite> (mail.transform, "Mail_Reward_Text/Icon");
		topLabel = GameUtil.Bind<UILabel> (twoLayout.transform, "top");
		bottomLabel = GameUtil.Bind<UILabel> (twoLayout.transform, "bottom");
	}

	public void SetRoomContent ()
	{
		substance.SetActive (false);
		mail.SetActive (false);
		twoLayout.SetActive (false);
		room.SetActive (true);
	}

	public void SetSimple (string text)
	{
		substance.SetActive (true);
		mail.SetActive (false);
		twoLayout.SetActive (false);
		room.SetActive (false);
		subStanceLabel.text = text;
	}

	public void SetTwoLayout (string top_text, string bottom_text)
	{
		substance.SetActive (false);
		mail.SetActive (false);
		twoLayout.SetActive (true);
		room.SetActive (false);
		topLabel.text = top_text;
		bottomLabel.text = bottom_text;
	}

	public void SetMailContent (string text, string desc, string sprName)
	{
		substance.SetActive (false);
		mail.SetActive (true);
		twoLayout.SetActive (false);
		room.SetActive (false);
		mailLabel.text = text;
		rewardIcon.spriteName = sprName;
		rewardDecLabel.text = desc;
	}
}
