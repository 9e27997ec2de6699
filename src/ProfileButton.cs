/*
 * Shows the nickname and level, and sets both level icons to the same sprite, chosen by level from
 * the researcher level table.
 */
using UnityEngine;

public class ProfileButton : MonoBehaviour
{
    public UILabel nickNameLabel;
    public UILabel level;
    public UISprite rightLevelIcon;
    public UISprite leftLevelIcon;

    private void Awake()
    {

    }

    public void UpdateProfile(string nickName, int level)
    {
        nickNameLabel.text = nickName;
        this.level.text = level.ToString();
        rightLevelIcon.spriteName = GameDB.researcherLevel.GetLevelIconName(level);
        leftLevelIcon.spriteName = GameDB.researcherLevel.GetLevelIconName(level);
    }
}
