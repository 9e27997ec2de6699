/// <summary>
/// Lazily creates one T on first access to inst and returns that same object afterwards.
/// </summary>
public class Singleton<T> where T : class, new()
{
	private static T _instance;

	public static T inst
	{
		get
		{
			if (_instance == null)
			{
				_instance = new T();
			}
			return _instance;
		}
	}
}
