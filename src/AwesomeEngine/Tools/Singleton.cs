/*
 * Gives each MonoBehaviour subclass a static Instance, found lazily as the first component of type
 * T under any object tagged "Singletons", inactive children included. The found component runs
 * InitializeSingleton once before it is cached. The cache is cleared when the cached instance is
 * destroyed and on quit, and no new lookup is made after quit.
 */
using UnityEngine;

namespace AwesomeEngine.Tools
{
	public abstract class Singleton<T> : MonoBehaviour where T : Component
	{
		private static bool isQuitting;
		private static T instance;
		
		/// <summary>
		/// State information for singletions created through this class
		/// </summary>
		public bool IsSingletonInitializing { get; private set; }
		
		/// <summary>
		/// After being configured, every member of the casted singleton automically retrieves it's cached instance
		/// </summary>
		public static T Instance
		{
			get
			{
				// Once quitting, the getter returns null instead of searching again during
				// shutdown.
				if(instance == null && !isQuitting)
				{
					ConfigureInstance();
				}
				return instance;
			}
		}

		protected virtual void Awake()
		{
			if(instance == null)
			{
				ConfigureInstance();
			}
		}
		
		private void OnApplicationQuit()
		{
			isQuitting = true;
			instance = null;
		}
		
		private void OnDestroy()
		{
			if(instance == this)
			{
				instance = null;
			}
		}

		private static void ConfigureInstance()
		{
			// Abandon this function early
			if(instance != null)
			{
				return;
			}
			
			GameObject[] objs = GameObject.FindGameObjectsWithTag("Singletons");
			foreach(GameObject obj in objs)
			{
				Component[] components = obj.GetComponentsInChildren(typeof(T), true);
				if(components.Length > 0)
				{
					T t = (T)components[0];
					// The cast assumes the found T derives from Singleton<T>.
					Singleton<T> s = (Singleton<T>)components[0];
					
					// Singleton is busy initializing?! Potential infinite loop abandoned...
					if(s.IsSingletonInitializing)
					{
						Debug.LogError("Singleton initialization loop detected! See stack trace for details. Ignoring new singleton assignment.");
						return;
					}
					
					s.BeginSingletonInitialization();
					instance = t;
					break;
				}
			}
		}

		private void BeginSingletonInitialization()
		{
			IsSingletonInitializing = true;
			InitializeSingleton();
			IsSingletonInitializing = false;
		}
		
		public virtual void InitializeSingleton()
		{

		}
	}
}
