/*
 * Gives a component type one static instance, found in the scene or else placed on a GameObject
 * named after the type, which is created if missing. Awake registers the instance and OnDestroy
 * clears it only when the destroyed one is current; each then calls its subclass hook.
 */
using UnityEngine;

public class SingletonMonoBehaviour<T> : MonoBehaviour where T : SingletonMonoBehaviour<T>
{
	private static T _instance;

	public static T Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(T)) as T;

				if (_instance == null)
				{
					GameObject owner = GameObject.Find(typeof(T).Name);
					if (owner == null)
					{
						owner = new GameObject(typeof(T).Name);
					}
					_instance = owner.GetComponent<T>();
					if (_instance == null)
					{
						_instance = owner.AddComponent<T>();
					}
				}
			}
			return _instance;
		}
	}

	void Awake()
	{
		if (_instance == null)
		{
			_instance = this as T;
		}
		else if (_instance != this)
		{
			// A second instance is logged as an error and then replaces the stored one.
			Debug.LogError("SingletonMonoBehaviour could not make duplicated instance");
			_instance = this as T;
		}

		OnAwakeSingleton();
	}

	protected virtual void OnAwakeSingleton()
	{

	}

	void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;

			OnDestroySingleton();
		}
	}

	protected virtual void OnDestroySingleton()
	{

	}
}
