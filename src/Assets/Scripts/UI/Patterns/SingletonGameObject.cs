/*
 * Lazily creates one instance per type from the Resources prefab "Singletones/<type name>", names
 * it and calls Initialize; OnDestroy clears the reference so the next access creates a new one.
 */
namespace Assets.Scripts.UI.Patterns
{
	using JetBrains.Annotations;
	using UnityEngine;

	public class SingletonGameObject<T> : MonoBehaviour where T : SingletonGameObject<T>
	{
		static T instance;

		public static T Instance
		{
			get
			{
				if(instance == null)
				{
					var className = typeof(T).Name;

					T newPrefab = Resources.Load<T>("Singletones/" + className);
					instance = Instantiate(newPrefab);
					instance.name = "Singleton-" + className;
					instance.Initialize();
				}

				return instance;
			}
		}

		protected virtual void Initialize() { }

		[UsedImplicitly]
		void OnDestroy()
		{
			instance = null;
		}
	}
}
