/// <summary>
/// Exposes BackGroundMapEffect.SequenceBG.None as a compile-time constant named INTRO_NONE.
/// </summary>
public static class Const
{
	public const BackGroundMapEffect.SequenceBG INTRO_NONE = BackGroundMapEffect.SequenceBG.None;
}
