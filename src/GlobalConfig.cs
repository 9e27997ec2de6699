/*
 * Holds shared layout positions, scales, colors and small game tables read by UI and gameplay
 * code. Every member is const or static readonly, so no field can be reassigned. Array contents
 * are still writable, because readonly only fixes the reference.
 */
using UnityEngine;
using BlackSurvival.Model;

public static class GlobalConfig
{
	// generation default
	public const float scale_X_CharacterDefault	= 1.41f;
	public const float scale_Y_CharacterDefault	= 1.41f;

	/// <summary>
	/// Uses the same -1000 X as the three posV3_Enemy vectors.
	/// </summary>
	public const float pos_X_Character_BeforeAppear		= -1000f;

	/// <summary>
	/// X after appearing is 11 normally and -9 for the exception case. So
	/// posV2_Character_AfterAppear becomes (11, 0) and its Down variant becomes (11, -30).
	/// </summary>
	public const float pos_X_Character_AfterAppear		=     11f;
	public const float pos_X_Character_AfterExceptionAppear = -9f;
	
	
	public const float pos_Y_characterDefault	= 0f;

	public const int		 TOTAL_FILED_TYPE_COUNT	= 24;

	/// <summary>
	/// Full sets alpha to 1 explicitly. Quater and Half use the three-argument Color constructor,
	/// whose alpha defaults to 1, so only RGB is dimmed, to 0.75 and 0.5.
	/// </summary>
	public static readonly Color color_Full			= new Color(1f, 1f, 1f, 1f);

	public static readonly Color color_Quater		= new Color(0.75f, 0.75f, 0.75f);

	public static readonly Color color_Half			= new Color(0.5f, 0.5f, 0.5f);

	/// <summary>
	/// Color32 channels are bytes from 0 to 255, unlike Color's floats from 0 to 1.
	/// </summary>
	public static readonly Color32 color32_Pupple		= new Color32(90, 42, 144, 255);

	public static readonly Color32 color32_Blue			= new Color32(60, 110, 140, 255);

	public static readonly Color32 color32_Orange		= new Color32(221, 88, 23, 255);

	/// <summary>
	/// Both play-character colors have RGB (1, about 0.376, 0). The first has alpha 150/255, about
	/// 0.588, and the second is opaque.
	/// </summary>
	public static readonly Color color_PlayChar_1       = new Color(255f/255f, 96f/255f,   0f/255f, 150f / 255f);
	public static readonly Color color_PlayChar_2       = new Color(255f/255f, 96f/255f,   0f/255f, 1.0f);

	public static readonly Color color_FlickerEffect	= new Color(100f / 255f, 100f / 255f, 100f / 255f);

	public static readonly Color32 color32_AliveList_1	= new Color32(103, 103, 95, 255);

	public static readonly Color32 color32_AliveList_2	= new Color32(64, 64, 64, 255);

	public static readonly Color32 color32_AliveList_Init	= new Color32(255, 255, 255, 255);

	public static readonly Color32 color32_MakeLineOff	= new Color32(146, 146, 146, 255);

	public static readonly Color32 color32_MakeLineOn	= new Color32(255, 255, 255, 255);

	/// <summary>
	/// Vector2 and Vector3 are structs, so each read of these shared fields returns a copy, and
	/// callers cannot change the stored value.
	/// </summary>
	public static readonly Vector2 posV2_Init			= new Vector2(0f, 0f);

	public static readonly Vector3 posV3_Init			= new Vector3(0f, 0f, 0f);

	public static readonly Vector3 scale_Init			= new Vector3(1f, 1f, 1f);

	public static readonly Vector3 posV3_Reverse_Z 		= new Vector3(0f, 0f, 180f);

	public static readonly Vector3 posV3_Reverse_X 		= new Vector3(180f, 0f, 0f);

	public static readonly Vector2 scale_Big_ItemIcon	= new Vector2(1.2f, 1.2f);

	public static readonly Vector2	posV2_Navi_Disappear		= new Vector2(0f, 73f);

	public static readonly Vector3 posV3_EnemyDefault      = new Vector3(-1000f,  -3f, 0);
	public static readonly Vector3 posV3_EnemyException1   = new Vector3(-1000f, -18f, 0);
	public static readonly Vector3 posV3_EnemyException2   = new Vector3(-1000f, -30f, 0);

	/// <summary>
	/// Built from the consts above. Changing pos_X_Character_AfterAppear moves this vector and its
	/// Down variant, while pos_Y_characterDefault affects only this one, because Down uses a
	/// literal -30.
	/// </summary>
	public static readonly Vector2 posV2_Character_AfterAppear	= new Vector2(pos_X_Character_AfterAppear, pos_Y_characterDefault);

	public static readonly Vector2 posV2_Character_Down_AfterAppear = new Vector2(pos_X_Character_AfterAppear, -30f);


	public static readonly Vector2 posV2_Character_AfterExceptionAppear	= new Vector2(pos_X_Character_AfterExceptionAppear, pos_Y_characterDefault);

	public static readonly Vector2 posV2_Character_Down_AfterExceptionAppear	= new Vector2(pos_X_Character_AfterExceptionAppear, -30f);

	/// <summary>
	/// The Vector3 assigned to this Vector2 field converts implicitly and drops Z, leaving (600,
	/// 0).
	/// </summary>
	public static readonly Vector2	posV2_EnemyInfo_Label		= new Vector3(600f, 0f, 0f);

	public static readonly Vector2	posV2_EnemyInfo_BG			= new Vector2(640f, 220f);

	/// <summary>
	/// Combines the two scale consts into (1.41, 1.41, 0).
	/// </summary>
	public static readonly Vector3	scale_CharacterDefault		= new Vector3(scale_X_CharacterDefault, scale_Y_CharacterDefault, 0f);

	public static readonly Vector3	posV3_Punch					= new Vector3(-80f, 0f, 0f);

	public static readonly Vector3	posV3_Init_Inven			= new Vector3(0f, 0f, 180f);

	public static readonly Vector3	posV3_Init_ActionLog		= new Vector3(-224f, -385f, 0f);

	public static readonly Vector3	posV3_Init_ActionLog_InChat     = new Vector3(-239f, -630f, 0f);

	public static readonly Vector3	posV3_SearchItem_Parent		= new Vector3(-643f, 52f, 0f);

	public static readonly Vector2	offset_SearchItem_Parent	= new Vector2(523f, -193f);

	public static readonly Vector3	posV3_HighRankItem			= new Vector3(-170f, 216f, 0f);

	public static readonly Vector3	posV3_LobbyHighRankItem		= new Vector3(-170f, 230f, 0f);

	public static readonly Vector3	offset_LobbyHighRankItem	= new Vector3(97f, -66f, 0f);

	public static readonly Vector3	posV3_LobbyCircleParent		= new Vector3(521, -362, 0);

	public static readonly Vector2	offset_HighRankItem			= new Vector2(86f, -66f);

	public static readonly Vector3	posV3_DropDetail_Center	    = new Vector3(-152f, -14f, 0f);

	public static readonly Vector3	posV3_DropDetail_Left		= new Vector3(-152f, -95f, 0f);

	public static readonly Vector2	posV2_AliveList_Tooltip_Add_Up		= new Vector2(85f, 80f);

	public static readonly Vector2	posV2_AliveList_Tooltip_Add_Down	= new Vector2(85f, -4f);

	public static readonly Vector3	posV3_Result_Rank_Custom	= new Vector3(-520f, 49f, 0f);

	public static readonly Vector3	posV3_Result_Rank_Default	= new Vector3(-520f, 22f, 0f);

	public static readonly Vector2	posV2_Result_EndBtn_Scenario	= new Vector2(340f, -316f);

	public static readonly Vector2	posV2_Result_EndBtn_Versus		= new Vector2(454f, -316f);
	
    /// <summary>
    /// InitInvenPos repeats the values of posV3_Init_Inven; they are separate fields, so editing
    /// one does not change the other.
    /// </summary>
    public static readonly Vector3  InitPos                             = new Vector3(0, 0, 0);
	public static readonly Vector3  InitBGPos		= new Vector3(0, 0, 600);
	public static readonly Vector3  InitInvenPos	= new Vector3(0, 0, 180);
	public static readonly Vector3  InitScale		= new Vector3(0.98f, 0.98f, 1);
	public static readonly Vector3	InitFocusScale	= new Vector3(1.1f, 1.1f, 1.0f);
	/// <summary>
	/// InitActionLogPos and InitActionLogInChatPos repeat the values of posV3_Init_ActionLog and
	/// posV3_Init_ActionLog_InChat; each pair must be edited together to stay equal.
	/// </summary>
	public static readonly Vector3	InitActionLogPos = new Vector3(-224f, -385f, 0f);
	public static readonly Vector3	InitActionLogInChatPos = new Vector3(-239f, -630f, 0f);

	public static readonly Vector3	ItemLocalPos    = new Vector3(-103f, 66f, 0f);

	public static readonly Vector2	posV2_Result_Info_Sceanrio_Title_1			= new Vector2(127f, -6f);

	public static readonly Vector2	posV2_Result_Info_Sceanrio_Desc_1			= new Vector2(400f, -7.58f);

	public static readonly Vector2	posV2_Result_Info_Sceanrio_Reward_1			= new Vector2(193f, -118f);
	public static readonly Vector2	posV2_Result_Info_Sceanrio_Reward_2			= new Vector2(340f, -118f);
	public static readonly Vector2	posV2_Result_Info_Sceanrio_Reward_3			= new Vector2(486f, -118f);

	public static readonly Vector2	posV2_Result_Info_Versus_Title_1			= new Vector2(182f, 31f);
	public static readonly Vector2	posV2_Result_Info_Versus_Title_2			= new Vector2(182f, -13f);

	public static readonly Vector2	posV2_Result_Info_Versus_Desc_1				= new Vector2(442f, 31f);
	public static readonly Vector2	posV2_Result_Info_Versus_Desc_2				= new Vector2(442f, -13f);

	public static readonly Vector2	posV2_Result_Info_Versus_Reward_1			= new Vector2(249f, -118f);
	public static readonly Vector2	posV2_Result_Info_Versus_Reward_2			= new Vector2(431f, -118f);
	public static readonly Vector2	posV2_Result_Info_Versus_Reward_3			= new Vector2(800f, -118f);

	public static readonly Color32	ACTIVE_BUTTON_LABEL_COLOR	= new Color32(20, 71, 152, 255);


	/// <summary>
	/// Lists six field types.
	/// </summary>
	public static readonly FieldType[]	arrFieldType_BanMap_Tuto_2_3	= new FieldType[]{ FieldType.ARCHER_CENTER, FieldType.HOSPITAL, FieldType.FACTORY, FieldType.FIRE_STATION, FieldType.CLEAN_WELL, FieldType.CEMETARY};

	/// <summary>
	/// Holds eleven entries, the last two of which are 0.
	/// </summary>
	public static readonly int[]	arrTaskNumbIncludeCutScene	= new int[]{10101, 81801, 90101, 100101, 110101, 120101, 130101, 140101, 150101, 0, 0};	
	/// <summary>
	/// Holds four values rising from 100 to 300.
	/// </summary>
	public static readonly float[]	arrMaxFitness				= { 100, 140, 200, 300 };
}
