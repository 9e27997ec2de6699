/*
 * Fills a matching-screen card for one joined player: nickname, skin name, a cropped skin texture,
 * the potential skill icon and a season frame. Awake binds the child widgets by path, so
 * SetMatchingCard must not be called before Awake has run. The season frame appears only for
 * league borders 1 to 5. Its sprites are picked by putting the border number into name templates,
 * and any other value hides the frame.
 */
using UnityEngine;

using BlackSurvival;
using BlackSurvival.Model;

public class MatchingCard : MonoBehaviour {

	UILabel userName;
    UILabel skinName;
    UITexture profile;
    UISprite potentialIcon;

    UISprite seasonTitle;
    UISprite seasonMark;
    UISprite seasonLeft;
    UISprite seasonRight;
    UISprite seasonEffect;

    UnityEngine.GameObject ownerMark;

    /// <summary>
    /// {0} takes the league border; border 3 gives "Season_Frame_3".
    /// </summary>
    const string seasonTitleSprite = "Season_Frame_{0}";
    const string seasonMarkSprite = "Season_Mark_{0}";
    const string seasonSideSprite = "Season_Side_{0}";
    /// <summary>
    /// Multiplied by the league border to get the background effect's alpha.
    /// </summary>
    const float effectAlphaValue = 0.2f;

    enum MeatLeague
    {
        NONE = 0,
        FOX = 1,
        WOLF = 2,
        LION = 3,
        BEAR = 4, 
        DRAGON
    }

	void Awake(){
		userName = GameUtil.Bind<UILabel>(transform, "UserName");
        skinName = GameUtil.Bind<UILabel>(transform, "SkinName");
        profile = GameUtil.Bind<UITexture>(transform, "Profile");
        
        potentialIcon = GameUtil.Bind<UISprite>(transform, "PotentialIcon");

        seasonTitle = GameUtil.Bind<UISprite>(transform, "SeasonTitle");
        seasonMark = GameUtil.Bind<UISprite>(transform, "SeasonTitle/Mark");
        seasonLeft = GameUtil.Bind<UISprite>(transform, "SeasonTitle/LeftSide");
        seasonRight = GameUtil.Bind<UISprite>(transform, "SeasonTitle/RightSide");
        seasonEffect = GameUtil.Bind<UISprite>(transform, "SeasonTitle/Bg_Effect");

        // The card must have an "Icon_Owner" child, because Find's result is dereferenced
        // directly.
        ownerMark = transform.Find("Icon_Owner").gameObject;
	}

	public void SetMatchingCard(Character joinUser)
	{
		SetUserName (joinUser.userNickname);
		SetSkinName (joinUser.activeCharacterSkinType);
		SetProfile (joinUser.activeCharacterSkinType);

		SetPotentialIcon (joinUser.potentialSkillId);

        SetSeasonReward(joinUser.leagueBorder);
	}

    public void SetOnwerMark(bool value)
    {
        ownerMark.SetActive(value);
    }
	
	void SetUserName(string userName){
		this.userName.text = userName;
	}

	void SetSkinName(int activeCharacterSkinType){
		skinName.text = GameDB.character.GetMatchingSkinName(activeCharacterSkinType);
	}

	void SetProfile(int activeCharacterSkinType){
		profile.mainTexture = GameDB.character.GetSkinTexture(activeCharacterSkinType);
		// uvRect selects the part of the skin texture that the card shows.
		profile.uvRect = GameDB.character.GetMatchingCharacterRect(activeCharacterSkinType);
	}

    void SetPotentialIcon(int potentialSkillId)
    {
        // A zero skill id is replaced by 6001 before the lookup, so a player without a potential
        // skill still gets an icon.
        if (potentialSkillId == 0)
        {
            potentialSkillId = 6001;
        }
        potentialIcon.spriteName = GameDB.skill.Find(potentialSkillId).GetIconSprite();
    }

    void SetSeasonReward(int leagueBorder)
    {
        if (leagueBorder < 1 || leagueBorder > 5)
        {
            // The active state is changed only when it differs, in both branches.
            if (seasonTitle.gameObject.activeSelf)
                seasonTitle.gameObject.SetActive(false);
            return;
        }

        if (!seasonTitle.gameObject.activeSelf)
            seasonTitle.gameObject.SetActive(true);

        seasonTitle.spriteName = string.Format(seasonTitleSprite, leagueBorder);
        seasonMark.spriteName = string.Format(seasonMarkSprite, leagueBorder);
        seasonLeft.spriteName = string.Format(seasonSideSprite, leagueBorder);
        // Both side sprites use the same template and border.
        seasonRight.spriteName = string.Format(seasonSideSprite, leagueBorder);
        // Borders 1 and 2 get no effect; 3 gives 0.6, 4 gives 0.8 and 5 gives 1.0.
        seasonEffect.alpha = leagueBorder > 2 ? leagueBorder * effectAlphaValue : 0;
    }
}
