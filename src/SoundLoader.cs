/*
 * Persists across scene loads. LoadBanks marks it as loaded, then reuses or adds the SoundManager
 * on the same object and initializes it. Unload clears the flag and stops all sound through
 * Release.
 */
using UnityEngine;

public class SoundLoader : MonoBehaviourInstance<SoundLoader>
{
	public bool isLoaded { get; private set; }

	protected override void _Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	public void LoadBanks()
	{
		isLoaded = true;

		SoundManager manager = GetComponent<SoundManager>();
		if (manager == null)
		{
			manager = gameObject.AddComponent<SoundManager>();
		}
		manager.Init(this);
	}

	public void Unload()
	{
		isLoaded = false;

		SoundManager manager = GetComponent<SoundManager>();
		if (manager != null)
		{
			manager.Release();
		}
	}
}
