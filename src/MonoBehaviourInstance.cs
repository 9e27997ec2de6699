/*
 * Gives each MonoBehaviour subclass a single static instance. The getter finds it lazily, first by
 * type in the scene and then by a GameObject named after the type. Awake registers the newest
 * instance and OnDestroy clears it. Subclasses put their setup and teardown in _Awake and
 * _OnDestroy.
 */
using UnityEngine;

public class MonoBehaviourInstance<T> : MonoBehaviour where T : MonoBehaviourInstance<T>
{
	private static T _instance;

	public static T inst
	{
		get
		{
			// Unity's overloaded null check also treats a destroyed instance as null, so a stale
			// reference triggers a new search.
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(T)) as T;

				if (_instance == null)
				{
					GameObject owner = GameObject.Find(typeof(T).Name);
					if (owner != null)
					{
						_instance = owner.GetComponent<T>();
					}
				}
			}
			return _instance;
		}
		set
		{
			_instance = value;
		}
	}

	public static T Instance
	{
		get
		{
			return inst;
		}
	}

	public static T instance
	{
		get
		{
			return inst;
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
			// A second instance replaces the first after logging an error, so inst returns the
			// most recently awakened one.
			Debug.LogError("MonoBehaviourInstance could not make duplicated instance");
			_instance = this as T;
		}

		_Awake();
	}

	protected virtual void _Awake()
	{

	}

	void OnDestroy()
	{
		// Only the current instance clears the reference and runs _OnDestroy; a replaced duplicate
		// is destroyed without either.
		if (_instance == this)
		{
			_instance = null;

			_OnDestroy();
		}
	}

	protected virtual void _OnDestroy()
	{

	}
}
