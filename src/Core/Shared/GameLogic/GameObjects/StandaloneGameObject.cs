/*
 * Game object built entirely from a GameObjectConfig's client aspect configs. Initialize adds a
 * component for each configured aspect type, creates each aspect, registers the first aspect per
 * interface as active, lets started configs override that choice and start, then tells the active
 * aspects that loading has finished. Other code reaches behaviour through GetActiveAspect by
 * interface type, and SetActiveAspect can swap the realization behind an interface at runtime.
 * SendToCache marks the object destroyed, raises OnDestroy and destroys the Unity object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.GameLogic.Morphing;
using Core.Shared.Factories;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.CollidableObjects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Visual;
using Scripts.Core.GameLogic.Aspects.Conditions;
using Shared.Core.Groups;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
	public partial class StandaloneGameObject : MonoBehaviour, IStandaloneGameObject
	{
		/// <summary>
		/// Set only when still null, so a config assigned beforehand through GameObjectConfig makes
		/// Initialize ignore its argument, and later calls keep the first config.
		/// </summary>
		private GameObjectConfig gameObjectOverrideConfig;
		/// <summary>
		/// Filled from the config on first read and never refreshed afterwards.
		/// </summary>
		private List<AspectsConfigContainer> cachedClientAspectConfigs;

		public bool belongsToUser = true;

		/// <summary>
		/// Identity comparison: two objects are equal only when they are the same instance.
		/// </summary>
		public bool Equals(IGameObject other)
		{
			return ReferenceEquals(other, this);
		}

		#region Morphing

		public float MorphingTime { get; set; }
		public float StartMorphTime { get; set; }

		public event Action<IGameObject, bool> OnMorphedTo;
		public event Action<bool> OnPreMorph;

		#endregion

		#region Configs

		public GameObjectConfig GameObjectConfig { get { return gameObjectOverrideConfig; } set { gameObjectOverrideConfig = value; } }

		#endregion

		public short UserId { get; set; }

		public Action<IGameObject> OnDestroy { get; set; }

		public bool IsDestroyed { get; private set; }

		#region GroupObjects

		public List<ObjectGroup> AdditiveGroups { get; }

		/// <summary>
		/// Builds a new list from the config's groups on each read, so changing the list does not
		/// affect the config.
		/// </summary>
		public List<ObjectGroup> GetGroups { get { return GameObjectConfig.GetGroupConfig.Groups.ToList(); } }

		#endregion


		public bool BelongsToUser { get { return belongsToUser; } set { belongsToUser = value; }
		}

		private List<AspectsConfigContainer> ClientAspectConfigs
		{
			// The first read dereferences GameObjectConfig, so it must be set by then.
			get { return cachedClientAspectConfigs ?? (cachedClientAspectConfigs = GameObjectConfig.GetClientAspects()); }
		}

		public Action<bool> OnChangeBelongToUser { get; set; }
		public IVisualTransform VisualRootTransform { get; private set; }

		public Vector3 Position
		{
			get { return transform.position; }
		}

		public Collider Collider
		{
			get
			{
				var collider = this.GetActiveAspect<ICollidableObjectAspect>();
				return collider == null ? null : collider.Collider;
			}
		}

		public CacheObjectReceiveType CacheObjectReceiveType { get; }
		public Action<IUseCache> OnSendToCache { get; set; }

		public void Initialize(GameObjectConfig config)
		{
			IsDestroyed = false;

			// The visual root is created once and reused when the object is initialized again;
			// only its local pose is reset.
			if (VisualRootTransform == null)
			{
				VisualRootTransform = VisualExtensions.GreateEmptyVisualTransform();
				VisualRootTransform.transform.parent = transform;
			}
			VisualRootTransform.transform.localPosition = Vector3.zero;
			VisualRootTransform.transform.localRotation = Quaternion.identity;

			if (gameObjectOverrideConfig == null)
			{
				gameObjectOverrideConfig = config;
				gameObject.name = GameObjectConfig.name;
			}

			if (gameObjectOverrideConfig.GetGroupConfig == null || gameObjectOverrideConfig.GetGroupConfig.Groups.Length == 0)
				Debug.LogError(string.Format("GameObject with id {0} doesn't have set layers!!! Its important to add this!!!", GameObjectConfig.UniqueId));

			// Overriders come from the config, aspects must all exist before any of them starts,
			// and AllAspectsStarted runs only after starting has finished.
			InitializeObjectOverriders();

			InitializeAspects();
			StartAspects();
			InvokeAllAspectsLoaded();

			OnCreateIGameObject();
		}

		protected void Update()
		{
			if (VisualRootTransform?.Fader != null) VisualRootTransform.Fader.Update();
		}

		#region Object Overriders

		private Dictionary<UnityEngine.Object, UnityEngine.Object> objectOverriders = new Dictionary<UnityEngine.Object, UnityEngine.Object>();

		private void InitializeObjectOverriders()
		{
			// Cleared first so that a repeated Initialize drops the overrides from an earlier
			// config, including any added through AddObjectOverriders.
			objectOverriders.Clear();
			objectOverriders.AddOverides(GameObjectConfig);
		}

		public void AddObjectOverriders(IEnumerable<IObjectOverridePair> overrides)
		{
			objectOverriders.AddOverides(overrides);
		}

		public TObj GetOverrideForObject<TObj>(TObj obj) where TObj : UnityEngine.Object
		{
			return objectOverriders.GetOverrideForObject(obj);
		}

		#endregion

		#region Aspects

		/// <summary>
		/// Every created aspect, keyed by its concrete type; StartAspectsHelper looks aspects up
		/// here by the config's ObjectType.
		/// </summary>
		[JetBrains.Annotations.UsedImplicitlyAttribute]
		private readonly Dictionary<Type, IAspect> allObjectAspects = new Dictionary<Type, IAspect>();

		// free for changing
		private readonly Dictionary<Type, IAspect> activeAspects = new Dictionary<Type, IAspect>();

		private void InitializeAspects()
		{
			allObjectAspects.Clear();
			activeAspects.Clear();

			// Components of every configured type are added before any config's Create runs.
			CreateNotNetworkAspects(ClientAspectConfigs);

			InitializeAspectsHelper(ClientAspectConfigs);
		}

		private void CreateNotNetworkAspects(List<AspectsConfigContainer> containers)
		{
			foreach (var container in containers)
			{
				if (container.AspectConfig == null)
				{
					Debug.LogError("Try find null aspect config in " + GameObjectConfig.name);
					continue;
				}

				var type = container.AspectConfig.ObjectType;

				// The component is added only when missing, so an existing component of that type
				// is reused.
				if (gameObject.GetComponent(type) == null)
					gameObject.AddComponent(type);
			}
		}

		private void InitializeAspectsHelper(List<AspectsConfigContainer> containers)
		{
			foreach (var container in containers)
			{
				if (container.AspectConfig == null)
				{
					Debug.LogError("Try find null aspect config in " + GameObjectConfig.name);
					continue;
				}

				IAspect aspect = container.AspectConfig.Create(this);
				// Dictionary.Add throws if two configs produce aspects of the same concrete type.
				allObjectAspects.Add(aspect.GetType(), aspect);
				aspect.InterfaceType = container.AspectConfig.ObjectInterfaceType;
			}
		}

		private void StartAspects()
		{
			foreach (var aspect in allObjectAspects.Values)
			{
				// The first aspect per interface, in dictionary enumeration order, wins here;
				// started configs below overwrite that choice.
				if (activeAspects.ContainsKey(aspect.InterfaceType)) continue;
				activeAspects.Add(aspect.InterfaceType, aspect);
			}

			StartAspectsHelper(ClientAspectConfigs);
		}

		private void StartAspectsHelper(List<AspectsConfigContainer> containers)
		{
			foreach (var container in containers)
			{
				if (container.AspectConfig == null)
				{
					Debug.LogError("Find null aspect config to gameobject: " + name);
					continue;
				}

				// Configs not flagged IsStarted keep the default choice above and are not started
				// here.
				if (!container.IsStarted) continue;

				Type iType = container.AspectConfig.ObjectInterfaceType;
				Type type = container.AspectConfig.ObjectType;

				// The lookup uses the config's ObjectType, so Create must return exactly that type
				// or this indexer throws KeyNotFoundException.
				IAspect aspect = allObjectAspects[type];
				activeAspects[iType] = aspect;
				StartOrStopAspect(aspect);
			}
		}

		private void StartOrStopAspect(IAspect aspect, bool start = true)
		{
			// Stopping releases the aspect before disabling it; starting enables a MonoBehaviour
			// aspect before calling StartAspect.
			if (!start)
				aspect.Release();

			var monoBehaviour = aspect as MonoBehaviour;
			if (monoBehaviour)
				monoBehaviour.enabled = start;

			if (start)
				aspect.StartAspect();
		}

		private void InvokeAllAspectsLoaded()
		{
			int i = activeAspects.Values.Count - 1;
			while (i >= 0)
			{
				var aspect = activeAspects.ElementAt(i).Value;
				if (aspect != null) aspect.AllAspectsStarted();
				--i;
			}
		}

		private void OnCreateIGameObject()
		{
			IsDestroyed = false;
		}

		#endregion

		#region Change Aspects

		public TAspect GetActiveAspect<TAspect>() where TAspect : IAspect
		{
			if (activeAspects == null)
			{
				Debug.LogError("Wait initialize object!");
				return default(TAspect);
			}

			var type = typeof(TAspect);

			// The lookup is by exact interface key: asking for a concrete or derived type returns
			// default unless that exact type was registered.
			if (!activeAspects.ContainsKey(type))
				return default(TAspect);

			return (TAspect)activeAspects[type];
		}

		/// <summary>
		/// Swaps which component answers for TAspect. The component of exact type
		/// TAspectRealization becomes active, or a new() instance if there is none, and the last
		/// other TAspect component counts as the old one. Events are copied across, the new aspect
		/// is started, and the old one is released and disabled.
		/// </summary>
		public TAspectRealization SetActiveAspect<TAspect, TAspectRealization>()
				where TAspect : IAspect
				where TAspectRealization : TAspect, new()
		{
			var aspects = GetComponents<TAspect>();
			if (aspects == null) return new TAspectRealization();

			var realizedAspect = new TAspectRealization();
			IAspect oldActiveAspect = null;
			foreach (var aspect in aspects)
			{
				if (aspect.GetType().Equals(typeof(TAspectRealization))) realizedAspect = (TAspectRealization)(object)aspect;
				else oldActiveAspect = aspect;
			}

			realizedAspect.AllAspectsStarted();

			SwitchActiveAspect(oldActiveAspect, realizedAspect);

			activeAspects[typeof(TAspect)] = realizedAspect;

			StartOrStopAspect(realizedAspect, true);
			if (oldActiveAspect != null)
				StartOrStopAspect(oldActiveAspect, false);

			return realizedAspect;
		}

		/// <summary>
		/// Acts only when both aspects implement ISwitchAspectRealization: the new one takes the
		/// old one's events, then the old one's OnSwitchAspectRealization fires with the new one.
		/// </summary>
		private void SwitchActiveAspect(IAspect oldActiveAspect, IAspect newActiveAspect)
		{
			if (oldActiveAspect is ISwitchAspectRealization && newActiveAspect is ISwitchAspectRealization)
			{
				(newActiveAspect as ISwitchAspectRealization).CopyEvents(oldActiveAspect);
				(oldActiveAspect as ISwitchAspectRealization).OnSwitchAspectRealization?.Invoke(newActiveAspect);
			}
		}

		#endregion

		/// <summary>
		/// The flag and callback come before Destroy, which Unity defers to the end of the frame,
		/// so handlers still see a live object.
		/// </summary>
		public void SendToCache()
		{
			IsDestroyed = true;
			OnDestroy?.Invoke(this);
			Destroy(gameObject);
		}
	}
}
