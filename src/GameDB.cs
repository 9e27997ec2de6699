/*
 * Static holders for the game's lookup tables, read throughout the code as GameDB.skill,
 * GameDB.item and the like.
 */
using BlackSurvival.Model;

public static class GameDB
{
	public static ItemDB item;

	public static CharacterDB character;

	public static MonsterDB monster;

	public static FieldTypeDB fieldType;

	public static LeagueDB league;

	public static ScenarioDB scenario;

	public static NavigationDB navigation;

	public static ProductDB product;

	public static QuestDB quest;

	public static SkillDB skill;

	public static WebResourceDB webResource;

	public static AttendanceEventDB attendanceEvent;

	public static ResearchLevelDB researcherLevel;

	public static MiniLeagueDB miniLeague;

	public static BattleDB battle = null;

	public static bool isSpeedMode;

	/// <summary>
	/// Fills most tables with freshly constructed instances. League, scenario and navigation stay
	/// null, and isSpeedMode is not touched.
	/// </summary>
	public static void InitDummy()
	{
		battle = new BattleDB();
		item = new ItemDB();
		character = new CharacterDB();
		monster = new MonsterDB();
		fieldType = new FieldTypeDB();
		product = new ProductDB();
		quest = new QuestDB();
		skill = new SkillDB();
		webResource = new WebResourceDB();
		attendanceEvent = new AttendanceEventDB();
		researcherLevel = new ResearchLevelDB();
		miniLeague = new MiniLeagueDB();
	}
}
