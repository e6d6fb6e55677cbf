/*
 * Network aspect that moves its unit onto the config's layer for as long as it is active and puts
 * the original layer back on Release. StartAspect must run before Release so that initialLayer
 * holds the layer to restore. StartAspect also squares the minimum distance and creates the
 * timeout and the point lists. On clients, RpcAttractPoints looks up two networked objects by id
 * and has the second one's line-draw aspect draw a line from itself to the first.
 */
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Behaviours;
using Core.Shared.Visual.Particles;
using Shared.UnityHelpers;
using System.Collections.Generic;
using global::Core.Shared.GameLogic.Aspects.Configs;
using UnityEngine;
using UnityEngine.Networking;

namespace Core.Shared.GameLogic.GameObjects
{
  [NetworkAspectProcessor(GameObjectType.Unit)]
  public class RabbitUltCharacterAspect : BaseNetworkAspect, IRabbitUltCharacterAspect
  {
    private const float DISTANCE_CHECK_TIMEOUT = 0.1f;
    private UpdateTimeout distanceCheckTimeout;
    private float sqrMinDistancePlaced;

    private INetworkGameObject lastSerfPoint;
    private List<INetworkGameObject> serfPoints;
    private List<INetworkGameObject> triggerPoints;

    private int initialLayer;

    public RabbitUltCharacterAspectConfig Config
    {
      get { return GetConfig<RabbitUltCharacterAspectConfig>(); }
    }

    public override void StartAspect()
    {
      // Stored squared: for example, SerfMinDistance 1.5 gives 2.25.
      sqrMinDistancePlaced = Mathf.Pow(Config.SerfMinDistance, 2f);
      distanceCheckTimeout = new UpdateTimeout(DISTANCE_CHECK_TIMEOUT);
      lastSerfPoint = null;
      serfPoints = new List<INetworkGameObject>();
      triggerPoints = new List<INetworkGameObject>();

      // Captured before the layer change below; Release writes this value back.
      initialLayer = this.gameObject.layer;

      this.gameObject.layer = Config.LayerIndex;
    }

    public override void Release()
    {
      this.gameObject.layer = initialLayer;
    }

    void Update()
    {
    }

    [ClientRpc]
    public void RpcAttractPoints(uint point1, uint point2)
    {
      var p1 = Client.Game.Data.ModeData.ObjectsContainer.GetObject(point1);
      var p2 = Client.Game.Data.ModeData.ObjectsContainer.GetObject(point2);

      // Either id may be unknown on this client, and then nothing is drawn.
      if (p1 != null && p2 != null)
      {
        p2.GetActiveAspect<ILineDrawVisualAspect>().DrawLineEffect(p2.Position, p1.Position);
      }
    }

    #region Network

    private void UNetVersion()
    {
    }

    /// <summary>
    /// Dispatcher registered in the static constructor. It reads the two packed ids in the same
    /// order as the RPC parameters, and it logs an error and stops when no client is active.
    /// </summary>
    protected static void InvokeRpcRpcAttractPoints(NetworkBehaviour obj, NetworkReader reader)
    {
      if (!NetworkClient.active)
      {
        Debug.LogError("RPC RpcAttractPoints called on server.");
        return;
      }
      ((RabbitUltCharacterAspect)obj).RpcAttractPoints(reader.ReadPackedUInt32(), reader.ReadPackedUInt32());
    }

    static int kRpcRpcAttractPoints = -1140732195;
    static RabbitUltCharacterAspect()
    {
      // Binds the RPC hash to its dispatcher so that incoming calls for this type reach
      // InvokeRpcRpcAttractPoints.
      NetworkBehaviour.RegisterRpcDelegate(typeof(RabbitUltCharacterAspect), kRpcRpcAttractPoints, InvokeRpcRpcAttractPoints);
      NetworkCRC.RegisterBehaviour("RabbitUltCharacterAspect", 0);
    }

    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
      bool result = false;

      return result | base.OnSerialize(writer, forceAll);
    }

    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
      base.OnDeserialize(reader, initialState);
    }

    #endregion Network
  }
}
