/*
 * Extends Unity's NetworkManager with a lookup from game object type to prefab, plus a few hooks.
 * On Start, the prefab list from the serialized config becomes a type-to-prefab map that
 * GetPrefabByConfig reads, so lookups succeed only after Start has run. OnStartClient runs the
 * base handling and then passes the client to an optional callback. SetupConnectionConfig writes
 * connection tuning values together with host and port.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Networking;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.Configs;
using Core.Shared.GameLogic.GameObjects;



namespace Core
{
	public class CustomNetworkManager : NetworkManager
	{
		[SerializeField]
		[UsedImplicitly]
		private NetworkObjectPrefabsConfig networkObjectPrefabsConfig;
		public Action<NetworkClient> OnStartNetworkClient;
		
		/// <summary>
		/// Filled once by PrepareConfigs, and each type can map to only one prefab.
		/// </summary>
		private readonly Dictionary<GameObjectType, GameObject> typeToPrefab = new Dictionary<GameObjectType, GameObject>();

		public override void OnStartClient(NetworkClient cl)
		{
			base.OnStartClient(client);
			if (OnStartNetworkClient == null) return;

			OnStartNetworkClient.Invoke(cl);
		}
		
		public void SetupConnectionConfig(string host, int port)
		{
			connectionConfig.PacketSize = 1470;
			connectionConfig.AcksType = ConnectionAcksType.Acks128;
			connectionConfig.NetworkDropThreshold = 40;
			connectionConfig.OverflowDropThreshold = 15;
			networkAddress = host;
			networkPort = port;
		}

		[UsedImplicitly]
		protected void Start()
		{
			PrepareConfigs();
		}

		private void PrepareConfigs()
		{
			foreach (GameObject prefab in networkObjectPrefabsConfig.NetworkObjectsPrefabs)
			{
				if (prefab == null) continue;
				
				GameObjectType gameobjectType = prefab.GetComponent<NetworkObject>().GameObjectType;
				// Dictionary.Add throws if two prefabs share a GameObjectType, and a prefab
				// without a NetworkObject component fails on the property access, so either case
				// stops the loop with an exception.
				typeToPrefab.Add(gameobjectType, prefab);
			}
		}
		public GameObject GetPrefabByConfig(GameObjectConfig config)
		{
			// An unknown type logs an error and yields null, so callers must handle a null prefab.
			if (!typeToPrefab.ContainsKey(config.GameObjectType))
			{
				Debug.LogError("Don't find prefab at type: " + config.GameObjectType);
				return null;
			}
			return typeToPrefab[config.GameObjectType];
			
		}
		
		public override void OnServerAddPlayer(NetworkConnection conn, short playerControllerId)
		{
			Debug.LogError("On server add player. " + playerControllerId);
			base.OnServerAddPlayer(conn, playerControllerId);
		}
		public override void OnServerDisconnect(NetworkConnection conn)
		{
			Debug.LogError("On server disconnect");
			base.OnServerDisconnect(conn);
		}
	}
}
