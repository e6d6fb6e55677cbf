/*
 * Mirrors on each client the on/off state of the fog-of-war dynamic areas listed in config. A full
 * update sends a count followed by one bool per area. Each bool adds the area to, or removes it
 * from, FogOfWarManager.FogController; when no controller exists yet, the state is queued in
 * areasQuery and Update applies it once one appears. A separate dirty bit, like Release, removes
 * every area from the controller and empties the state dictionary, which the next full update
 * refills from config.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using Core.Shared.FogOfWar;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.GameObjects;
using Shared.UnityHelpers.NetworkExtension;
using UnityEngine;
using UnityEngine.Networking;


namespace Scripts.Core.GameLogic.Aspects
{
    [NetworkAspectProcessor(
        GameObjectType.Unit,
        GameObjectType.SceneObject,
        GameObjectType.Tower)]
    public class FogOfWarDynamicAreaAspect : BaseNetworkAspect, IFogOfWarDynamicAreaAspect
    {
        private byte networkMask; 
        private const byte allAreasBit = 1 << 0; 
        private const byte clearAreasBit = 1 << 1;    
        
        /// <summary>
        /// Keyed by area and filled from Config.DynamicAreas only while empty, so after a clear it
        /// is rebuilt on the next full read.
        /// </summary>
        private Dictionary<IFogOfWarDynamicArea, bool> areasStates = new Dictionary<IFogOfWarDynamicArea, bool>();

        private global::Core.Shared.GameLogic.Aspects.Configs.FogOfWarDynamicAreaAspectConfig Config => GetConfig<global::Core.Shared.GameLogic.Aspects.Configs.FogOfWarDynamicAreaAspectConfig>();

        protected List<AreqQuery> areasQuery = new List<AreqQuery>();

        protected override void OnDeserializeAspect(NetworkReader reader, bool isInitialState)
        {
            if (isInitialState)
                ReadAndSetCapturableTeamPoints(reader);
            else
            {
                var dirtyMask = reader.ReadByte();
                // Area states are applied before the clear bit is checked, so when both bits are
                // set the areas end up removed.
                if (IsBitSerialized(allAreasBit, dirtyMask)) 
                    ReadAndSetCapturableTeamPoints(reader);

                if (IsBitSerialized(clearAreasBit, dirtyMask)) 
                    DeactivateAllAreas();
            }
        }

        private void ReadAndSetCapturableTeamPoints(NetworkReader reader)
        {
            if (areasStates.Count == 0)
            {
                foreach (var areaWithStatus in Config.DynamicAreas)
                {
                    areasStates.Add(areaWithStatus.DynamicArea, areaWithStatus.IsActive);
                }
            }

            var newCount = reader.ReadInt32();
            
            // On a mismatch, e.g. 3 configured areas and 4 sent, all 4 bools are still consumed so
            // the reader stays aligned for whatever follows.
            if (newCount != areasStates.Count)
            {
                global::Core.Debug.LogError("Wtf! Areas count doesn't equals!!!");
                for (int i = 0; i < newCount; i++)
                    reader.ReadBoolean();

                return;//Actually areas are already placed in location, we don't need to create it, just update statuses
            }
            
            // Bools are matched to entries by position, so the sender must write them in the order
            // this dictionary enumerates.
            for (var i = 0; i < areasStates.Count; i++)
            {
                // ElementAt plus the indexer avoids assigning to the dictionary while a foreach
                // enumerates it, which would invalidate the enumerator.
                var dic = areasStates.ElementAt(i);
                
                areasStates[dic.Key] = reader.ReadBoolean();
                
                if (FogOfWarManager.FogController == null)
                {
                    UnityEngine.Debug.Log("Fog controller are null! Research this!!!");
                    areasQuery.Add(new AreqQuery(){Area = dic.Key, state = areasStates[dic.Key]});
                }
                else if(areasStates[dic.Key])
                {
                    FogOfWarManager.FogController.AddFogOfWarDynamicArea(dic.Key);
                }
                else
                {
                    FogOfWarManager.FogController.RemoveFogOfWarDynamicArea(dic.Key);
                }
            }
        }

        /// <summary>
        /// Applies queued states in arrival order, so a later entry for the same area wins, then
        /// empties the queue.
        /// </summary>
        protected void Update()
        {
            if (areasQuery.Count > 0 && FogOfWarManager.FogController != null)
            {
                foreach (var query in areasQuery)
                {
                    if (query.state)
                    {
                        FogOfWarManager.FogController.AddFogOfWarDynamicArea(query.Area);
                    }
                    else
                    {
                        FogOfWarManager.FogController.RemoveFogOfWarDynamicArea(query.Area);
                    }
                }
                areasQuery.Clear();
            }
        }

        public override void Release()
        {
           ClearDynamicsAreas();
        }

        public void DeactivateAllAreas()
        {
            ClearDynamicsAreas();
        }

        private void ClearDynamicsAreas()
        {
            // Without a controller nothing is removed and areasStates is kept, so a later full
            // update overwrites the states instead of rebuilding them.
            if (FogOfWarManager.FogController == null)
            {
                global::Core.Debug.LogError("Fog of war controller are null!!!");
                return;
            }
            
            foreach (var dic in areasStates)
            {
                FogOfWarManager.FogController.RemoveFogOfWarDynamicArea(dic.Key);
            }
            
            areasStates.Clear();
        }

        protected struct AreqQuery
        {
            public IFogOfWarDynamicArea Area;
            public bool state;
        }
    }
}
