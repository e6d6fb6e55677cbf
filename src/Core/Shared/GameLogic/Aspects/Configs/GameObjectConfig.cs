/*
 * Describes an object type as an asset whose aspect lists can inherit from a BaseObjectConfig.
 * Each Get*Aspects call recurses to the chain's root, starts from clones of the root's list, and
 * lets each more derived config merge its own containers in on the way back. Every call therefore
 * returns a new list that can be edited without changing the assets. GetAspectConfigsByType reads
 * only this config's own shared list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Core.Shared.GameLogic.Behaviours;
using Core.Shared.GameLogic.GameObjects;
using Core.Shared.Visual;
using JetBrains.Annotations;
using Shared.Core.Groups;
using UnityEngine.Serialization;

namespace Core.Shared.GameLogic.Aspects.Configs
{
	[CreateAssetMenu(fileName = "GameObject", menuName = "Configs/GameObject/GameObject")]
	[System.Serializable]
	public class GameObjectConfig : UnionConfig, IHasInstanceID, IPlayfabIdConfig
    {
		[SerializeField] public GameObjectConfig BaseObjectConfig;
		[SerializeField] public ObjectOverrideInfo ObjectOverriders;
		[SerializeField] public GameObjectType GameObjectType;
		[SerializeField] public Factories.CacheObjectReceiveType CacheObjectReceiveType;
		[SerializeField] public float Radius;
		/// <summary>
		/// Data saved under the names uniqueId or UniqueId still loads into playFabId.
		/// </summary>
		[FormerlySerializedAs("uniqueId")]
		[FormerlySerializedAs("UniqueId")]
		[SerializeField] public string playFabId;
		[SerializeField] private global::Shared.Core.Groups.ObjectGroupsConfig GroupConfig;
		
		[SerializeField] protected AspectsConfigContainer[] AspectsConfigs;
		[SerializeField] protected AspectsConfigContainer[] ClientAspectsConfigs;
		[SerializeField] protected AspectsConfigContainer[] ServerAspectsConfigs;

        public global::Shared.Core.Groups.ObjectGroupsConfig GetGroupConfig => GroupConfig;

        public global::Shared.Core.Groups.ObjectGroupsConfig SetGroupConfig
		{
			set { GroupConfig = value; }
		}

		/// <summary>
		/// Falls back to the asset name when playFabId is null or empty.
		/// </summary>
		public string UniqueId => string.IsNullOrEmpty(playFabId) ? name : playFabId;
		public string PlayFabId => playFabId;

		public List<TType> GetAspectConfigsByType<TType>()
			where TType : AspectConfig
		{
			// Matches the exact type only. Containers holding a subclass of TType are not
			// returned, and base, client and server lists are not searched.
			var aspectConfigs = AspectsConfigs.Where(e => e.AspectConfig.GetType().Equals(typeof(TType)));
			var configs = new List<TType>();
			foreach (var a in aspectConfigs)
			{
				configs.Add(a.AspectConfig as TType);
			}
			return configs;
		}

		[NotNull]
		public List<AspectsConfigContainer> GetAspects()
		{
			// The chain must end at a config with no BaseObjectConfig; a loop would recurse
			// without end.
			return CombineAspects(BaseObjectConfig?.GetAspects(), AspectsConfigs);
		}

		public List<AspectsConfigContainer> GetClientAspects()
		{
			return CombineAspects(BaseObjectConfig?.GetClientAspects(), ClientAspectsConfigs);
		}

		public List<AspectsConfigContainer> GetServerAspects()
		{
			return CombineAspects(BaseObjectConfig?.GetServerAspects(), ServerAspectsConfigs);
		}

		private List<AspectsConfigContainer> CombineAspects(List<AspectsConfigContainer> previusAspects, AspectsConfigContainer[] myAspects)
		{
			// Root of the chain: this level's containers are cloned into a fresh list.
			if (previusAspects == null)
			{
				var newList = new List<AspectsConfigContainer>();
				foreach (var curAspect in myAspects)
				{
					newList.Add(curAspect.Clone());
				}
				return newList;
			}
			// An empty inherited list simply gets this level's clones appended, with no merging.
			if (previusAspects.Count <= 0)
			{
				if (myAspects.Length > 0)
				{
					foreach (var curAspect in myAspects)
					{
						previusAspects.Add(curAspect.Clone());
					}	
				}
				return previusAspects;
			}
			
			foreach (var pAspect in myAspects)
			{
				if (pAspect == null)
				{
					continue;
				}
				
				// A started container switches off every started entry already in the list with
				// the same ObjectInterfaceType. This includes entries appended earlier from this
				// same level.
				if (pAspect.IsStarted)
				{
					foreach (var bAspect in previusAspects)
					{
						if (bAspect == null)
						{
							continue;
						}
						
						if (bAspect.IsStarted && bAspect.AspectConfig.ObjectInterfaceType == pAspect.AspectConfig.ObjectInterfaceType)
						{
							bAspect.IsStarted = false;
						}
					}	
				}

				
				// The first entry with the same ObjectType is overwritten in place with this
				// container's config and flag, and a clone is appended only if none matches.
				// Example: base [A started], derived [B started], same interface and type. A is
				// switched off first, then its slot becomes B, started.
				var isAdd = true;
				foreach (var bAspect in previusAspects)
				{
					if (bAspect == null)
					{
						continue;
					}

					if (bAspect.AspectConfig.ObjectType != pAspect.AspectConfig.ObjectType)
					{
						continue;
					}
					
					isAdd = false;
					bAspect.AspectConfig = pAspect.AspectConfig;
					bAspect.IsStarted = pAspect.IsStarted;
					break;
				}

				if (isAdd)
				{
					previusAspects.Add(pAspect.Clone());
				}
			}

			return previusAspects;
		}

		int IHasInstanceID.GetInstanceID()
		{
			return base.GetInstanceID();
		}
	}
}
