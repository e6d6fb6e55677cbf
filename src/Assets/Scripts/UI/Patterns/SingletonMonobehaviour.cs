namespace Assets.Scripts.UI.Patterns
{
	using JetBrains.Annotations;
	using UnityEngine;

	/// <summary>
	/// CAUTION!!! Methods UnityEngine.MonoBehaviour (OnDestroy for example)
	/// you need override as virtual and call base in child class
	/// </summary>
	public class SingletonMonobehaviour<T> : MonoBehaviour where T : SingletonMonobehaviour<T>
	{
		public static T Instance { get; private set; }

		[UsedImplicitly]
		protected virtual void Awake()
		{
			// The newest instance wins: the older one is destroyed and replaced.
			if (Instance != null)
			{
				Destroy(Instance.gameObject);
				Debug.LogWarningFormat(
					"You tried instantiate - {0} second time, but it's singleton! Prev obj will be destroyed.",
					this.GetType().FullName
				);
			}

			Instance = (T)this;
		}

		[UsedImplicitly]
		protected virtual void OnDestroy()
		{
			if (Instance == null)
			{
				return;
			}

			// Only the current holder clears Instance, so destroying the replaced older object
			// leaves the new one registered.
			if (Instance.gameObject == this.gameObject)
			{
				Instance = null;
			}
		}
	}
}
