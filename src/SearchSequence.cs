/// <summary>
/// Gives SearchManager.SequenceSearch.None the constant name SHOW_RESULT.
/// </summary>
public static class SearchSequence
{
	public const SearchManager.SequenceSearch SHOW_RESULT = SearchManager.SequenceSearch.None;
}
