/*
 * Singleton that persists across scene loads and passes each frame's Time.deltaTime to every
 * UpdateObservers subscriber.
 */
using UnityEngine;


public class IngameProgress : SingletonMonoBehaviour<IngameProgress>
{
	public delegate void UpdateHandler(float tick);
	public event UpdateHandler UpdateObservers;
	
	protected override void OnAwakeSingleton()
	{
		DontDestroyOnLoad(this);
	}

	private void Update()
	{
		if (UpdateObservers != null)
			UpdateObservers(Time.deltaTime);
	}

	public void Destroy()
	{
		Destroy(gameObject);
	}
}
