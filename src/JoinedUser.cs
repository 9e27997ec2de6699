/*
 * Drives one joined-player card in the lobby: portrait, nickname, skin name, potential-skill icon,
 * live and owner markers, and a season title frame. Init binds every child widget and must run
 * before any setter, because the setters use those fields directly. SetSeasonReward formats the
 * league value into fixed sprite-name patterns for the frame, mark and side pieces, then lays them
 * out from a static per-grade size table. SetSelectCharImage loads the skin texture and its UV
 * rectangle from the character database and mirrors that rectangle into the portrait's material.
 */
using Valvador.Http;
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using BlackSurvival.Resource;

public class JoinedUser : MonoBehaviour
{
    UITexture texCharProfile;
    UILabel userName;
    UILabel userSkinName;
    UISprite potentialIcon;
	UISprite seasonTitle;
	UISprite seasonMark;
    UISprite l_season_side;
    UISprite r_season_side;
    UISprite season_effect;
    GameObject liveIcon;
    GameObject ownerIcon;
    /// <summary>
    /// Holds one layout per league value from 1 to 5, read at index value minus one, so the entries
    /// must stay in grade order.
    /// </summary>
    private static readonly List<TitleSize> title_frame_size = new List<TitleSize>
    {
           new TitleSize { 
                width = 198, 
                height = 290, 
                framePos = new Vector2(0f, 1f), 
                sidePos = 0f, 
                markPos = new Vector2(97,-143), 
                markPivot = UIWidget.Pivot.BottomRight
            },
           new TitleSize {
                width = 200, 
                height = 290, 
                framePos = new Vector2(0,1), 
                sidePos = 0, 
                markPos = new Vector2(97,-143), 
                markPivot = UIWidget.Pivot.BottomRight
           },
           new TitleSize {
                width = 200, 
                height = 296, 
                framePos = new Vector2(0,3), 
                sidePos = 0,
                markPos = new Vector2(97,-145), 
                markPivot = UIWidget.Pivot.BottomRight
            },
            new TitleSize {
                width = 202, 
                height = 298, 
                framePos = new Vector2(0,3),
                sidePos = 106, 
                markPos = new Vector2(97,-145), 
                markPivot = UIWidget.Pivot.BottomRight
            },
            new TitleSize {
                width = 209, 
                height = 300, 
                framePos = new Vector2(0,3),
                sidePos = 107.5f, 
                markPos = new Vector2(97,-145), 
                markPivot = UIWidget.Pivot.BottomRight
            }
    };

    /// <summary>
    /// Holds, for one grade, the frame's size and local position, the horizontal offset of the side
    /// pieces, and the mark's position and pivot.
    /// </summary>
    class TitleSize
    {
        public int width {get;set;}
        public int height {get;set;}
        public Vector2 framePos {get;set;}
        public float sidePos {get;set;}
        public Vector2 markPos {get;set;}
        public UIWidget.Pivot markPivot {get;set;}
    }
    private const int meat_league_grade = 5;
    private const string season_frame_sprite = "Season04_Frame_{0}";
    private const string season_mark_sprite = "Season04_Mark_{0}";
    private const string season_side_sprite = "Season04_Side_{0}";

    public void Init()
    {
        texCharProfile = GameUtil.Bind<UITexture>(transform, "Profile");
        // A new masked material is built only when the portrait has none, so an already assigned
        // material keeps its settings; the mask texture is loaded from Resources.
        if(texCharProfile.material == null)
        {
            Material material = new Material(Shader.Find("Unlit/Transparent Masked"));
            material.SetTexture("_Mask", Resources.Load<Texture2D>("Character/256"));
            texCharProfile.material = material;
        }

        userName = GameUtil.Bind<UILabel>(transform, "UserName");
        userSkinName = GameUtil.Bind<UILabel>(transform, "SkinName");
        potentialIcon = GameUtil.Bind<UISprite>(transform, "PotentialIcon");
		seasonTitle = GameUtil.Bind<UISprite>(transform, "SeasonTitle");
		// The mark, side and effect sprites are looked up under the season title's transform, so
		// the title must be bound first.
		seasonMark = GameUtil.Bind<UISprite>(seasonTitle.transform, "Mark");
        l_season_side = GameUtil.Bind<UISprite>(seasonTitle.transform, "LeftSide");
        r_season_side = GameUtil.Bind<UISprite>(seasonTitle.transform, "RightSide");
        season_effect = GameUtil.Bind<UISprite>(seasonTitle.transform, "Bg_Effect");
        liveIcon = transform.Find("live2D").gameObject;
        ownerIcon = transform.Find("Icon_Owner").gameObject;
    }

	public Transform Select_Char_Trans
    {
        get
        {
            return transform;
        }
    }

    public string JoinedUserNickName
    {
        get
        {
            return userName.text;
        }
    }

	public void SetSeasonReward(int leagueBorder)
	{
        // Values outside 1 to 5, including zero and negatives, hide the whole title. SetActive is
        // called only when the state would actually change.
        if (leagueBorder <=0 || leagueBorder > meat_league_grade)
		{
            if (seasonTitle.gameObject.activeSelf)
            {
                seasonTitle.gameObject.SetActive(false);
            }
		}
        else
		{
            if(!seasonTitle.gameObject.activeSelf)
            {
                seasonTitle.gameObject.SetActive(true);
            }
			seasonTitle.spriteName = string.Format(season_frame_sprite, leagueBorder);
			seasonMark.spriteName = string.Format(season_mark_sprite, leagueBorder);
            seasonMark.MakePixelPerfect();
            l_season_side.spriteName = string.Format(season_side_sprite,leagueBorder);
            r_season_side.spriteName = string.Format(season_side_sprite,leagueBorder);
            l_season_side.MakePixelPerfect();
            r_season_side.MakePixelPerfect();
			// The effect shows only above half of the top grade: 3 gives 0.6, 4 gives 0.8 and 5
			// gives 1.0, while 1 and 2 would give 0.2 and 0.4 and are set to 0.
			season_effect.alpha = leagueBorder/(float)meat_league_grade > 0.5f ? leagueBorder/(float)meat_league_grade : 0f;
            // The count check keeps the index inside the table. For example, value 4 reads entry
            // 3, which gives a 202 by 298 frame raised 3 units, with the side pieces at -106 and
            // 106.
            if (title_frame_size != null && leagueBorder > 0 && leagueBorder <= meat_league_grade && leagueBorder <= title_frame_size.Count)
            {
                seasonTitle.SetDimensions(title_frame_size[leagueBorder-1].width,title_frame_size[leagueBorder-1].height);
                seasonTitle.transform.localPosition = title_frame_size[leagueBorder-1].framePos;
                // The left side mirrors the right one by negating the same offset, so a zero
                // offset places both pieces at the title's centre.
                l_season_side.transform.localPosition = new Vector2(-1 * title_frame_size[leagueBorder-1].sidePos,0);
                r_season_side.transform.localPosition = new Vector2(title_frame_size[leagueBorder-1].sidePos,0);
                seasonMark.pivot = title_frame_size[leagueBorder-1].markPivot;
                seasonMark.transform.localPosition = title_frame_size[leagueBorder-1].markPos;
            }
		}
	}

    public void SetName(string userName)
    {
        this.userName.text = userName;
    }

    public void SetSkinName(int skinType)
    {
        userSkinName.text = GameDB.character.GetMatchingSkinName(skinType);
    }

    public void SetSelectCharImage(int skinType, bool isLive2D)
    {
        liveIcon.SetActive(isLive2D);
        texCharProfile.mainTexture = GameDB.character.GetSkinTexture(skinType);
        texCharProfile.uvRect = GameDB.character.GetMatchingCharacterRect(skinType);
        // The UV rectangle is copied into the material's float properties as well as into the
        // widget. MarkAsChanged then makes NGUI rebuild the widget with the new texture.
        texCharProfile.material.SetFloat("_UVRectX", texCharProfile.uvRect.x);
        texCharProfile.material.SetFloat("_UVRectY", texCharProfile.uvRect.y);
        texCharProfile.material.SetFloat("_UVRectWidth", texCharProfile.uvRect.width);
        texCharProfile.material.SetFloat("_UVRectHeight", texCharProfile.uvRect.height);
        texCharProfile.MarkAsChanged();
    }

    public void SetPotentialIcon(int potentialSkillId)
    {
        // A zero id is replaced by a fixed default skill id before the database lookup.
        if (potentialSkillId == 0)
        {
            potentialSkillId = 6001;
        }
        potentialIcon.spriteName = GameDB.skill.Find(potentialSkillId).GetIconSprite();
    }

    public void SetOwner(bool owner)
    {
        ownerIcon.SetActive(owner);
    }
}
