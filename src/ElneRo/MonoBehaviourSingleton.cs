using UnityEngine;

namespace ElneRo
{
	/// <summary>
	/// One instance per T. Instance finds the object already in the scene (even before its Awake has
	/// run) or creates a new GameObject named after T carrying it.
	/// </summary>
	public abstract class MonoBehaviourSingleton<T> : MonoBehaviour where T : MonoBehaviourSingleton<T>
	{
		private static T s_Instance;

		public static T Instance
		{
			get
			{
				if (s_Instance == null)
				{
					s_Instance = FindObjectOfType<T>(true);
					if (s_Instance == null)
					{
						GameObject go = new GameObject(typeof(T).Name);
						s_Instance = go.AddComponent<T>();
					}
				}
				return s_Instance;
			}
		}

		public static T instance
		{
			get { return Instance; }
		}

		/// <summary>
		/// A second instance of T removes itself and does not run OnAwake.
		/// </summary>
		private void Awake()
		{
			if (s_Instance == null)
			{
				s_Instance = (T)this;
			}
			else if (s_Instance != this)
			{
				Debug.LogWarning("Second " + typeof(T).Name + " removed");
				Destroy(this);
				return;
			}
			OnAwake();
		}

		protected virtual void OnAwake()
		{
		}

		protected virtual void OnDestroy()
		{
			if (ReferenceEquals(s_Instance, this))
			{
				s_Instance = null;
			}
		}
	}
}
