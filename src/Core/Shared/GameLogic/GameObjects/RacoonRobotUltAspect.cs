/*
 * Network aspect that keeps a synchronised IsDragging flag and switches its object to a ghost
 * layer. InitializeSerializableVariables registers IsDragging and subscribes the change handler.
 * The handler shows the config's movement particle through the owner's FX aspect when dragging
 * turns on and disposes it when dragging turns off. StartAspect records the original layer so
 * ToGhostMode can swap between GhostLayerIndex and that layer, and RpcToGhostMode runs the swap on
 * clients. RpcHookWasCreated finds a hook object by id on the client and draws a line from it to
 * the owner. Release disposes any held DisposeFlag.
 */
namespace Core.Shared.GameLogic.GameObjects
{
  using Core.GameLogic.Aspects;
  using Core.Shared.GameLogic.Aspects;
  using Core.Shared.GameLogic.Behaviours;
  using Core.Shared.Visual.Particles;
  using global::Shared.UnityHelpers;
  using global::Shared.UnityHelpers.NetworkExtension;
  using UnityEngine;
  using UnityEngine.Networking;

  [NetworkAspectProcessor(GameObjectType.Unit)]
  public class RacoonRobotUltAspect : BaseNetworkAspect, IRacoonRobotUltAspect
  {
    private const float DEFAULT_HEIGHT = 1.5f;
    private const float BACK_HOOK_POINT = 1f;
    private const float FIND_NAVMESH_RANGE = 3f;
    private const int CAST_ANGLE_COUNT = 3;

    private DisposeFlag proccessUltimate;
    /// <summary>
    /// Changes to this flag reach IsDraggingOnChange through the subscription made in
    /// InitializeSerializableVariables.
    /// </summary>
    public SerializableBool IsDragging { get; } = new SerializableBool(false);

    private Core.Shared.ComplexValue.BoolModificator increaseModificatorMovement;

    private int initialLayer;

    public RacoonRobotUltAspectConfig Config
    {
      get { return GetConfig<RacoonRobotUltAspectConfig>(); }
    }

    public override void StartAspect()
    {
      initialLayer = this.gameObject.layer;
      // Reset at start so that each activation begins with dragging off.
      IsDragging.CurrentValue = false;
    }

    public void Activate()
    {
    }

    public override void Release()
    {
      // Nulling the field after Dispose means a second Release returns here instead of disposing
      // again.
      if (proccessUltimate == null) return;

      proccessUltimate.Dispose();
      proccessUltimate = null;
    }

    public override void InitializeSerializableVariables()
    {
      AddNewVariable(IsDragging);
      IsDragging.OnChangeValue += IsDraggingOnChange;
    }

    private void IsDraggingOnChange(bool drag)
    {
      // When no movement effect is assigned, dragging changes show and hide nothing.
      if (Config.OnMovement)
      {
        if (drag)
        {
          var fxShower = Owner.GetActiveAspect<IFxShowerAspect>();
          if (fxShower == null) return;

          fxShower.ShowFx(Config.OnMovement);
        }
        else
        {
          var fxShower = Owner.GetActiveAspect<IFxShowerAspect>();
          if (fxShower == null) return;

          fxShower.DisposeFx(Config.OnMovement);
        }
      }
    }

    [ClientRpc]
    public void RpcHookWasCreated(uint hookObjectId)
    {
      var hookGameObject = Client.Game.Data.ModeData.ObjectsContainer.GetObject(hookObjectId);
      if (hookGameObject == null) return;

      var lineDrawAspect = hookGameObject.GetActiveAspect<ILineDrawVisualAspect>();
      if (lineDrawAspect == null) return;

      // The line is anchored at the hook with no offset and at the owner raised only by the Y part
      // of HookLounchPointOffset; the default Vector3.up gives one unit up.
      lineDrawAspect.DrawLineEffect(hookGameObject.transform, Owner.transform, Vector3.zero, Vector3.up * Config.HookLounchPointOffset.y, null, false);
    }

    [ClientRpc]
    private void RpcToGhostMode(bool value)
    {
      ToGhostMode(value);
    }

    private void ToGhostMode(bool value = true)
    {
      // A false value restores the layer captured in StartAspect, so StartAspect must run before
      // any ghost toggle.
      gameObject.layer = value ? Config.GhostLayerIndex : initialLayer;
    }

    #region Network

    private void UNetVersion()
    {
    }

    /// <summary>
    /// Reads the packed hook id and forwards it; when no client is active it logs an error and does
    /// not run the RPC.
    /// </summary>
    protected static void InvokeRpcRpcHookWasCreated(NetworkBehaviour obj, NetworkReader reader)
    {
      if (!NetworkClient.active)
      {
        Debug.LogError("RPC RpcHookWasCreated called on server.");
        return;
      }
      ((RacoonRobotUltAspect)obj).RpcHookWasCreated(reader.ReadPackedUInt32());
    }

    /// <summary>
    /// Same client-only guard as above; it reads a single boolean for the ghost state.
    /// </summary>
    protected static void InvokeRpcRpcToGhostMode(NetworkBehaviour obj, NetworkReader reader)
    {
      if (!NetworkClient.active)
      {
        Debug.LogError("RPC RpcToGhostMode called on server.");
        return;
      }
      ((RacoonRobotUltAspect)obj).RpcToGhostMode(reader.ReadBoolean());
    }

    static int kRpcRpcHookWasCreated = 82982823;
    static int kRpcRpcToGhostMode = 1851069073;
    static RacoonRobotUltAspect()
    {
      // Each RPC hash is bound to its dispatcher, so both client calls of this type can be routed
      // when they arrive.
      NetworkBehaviour.RegisterRpcDelegate(typeof(RacoonRobotUltAspect), kRpcRpcHookWasCreated, InvokeRpcRpcHookWasCreated);
      NetworkBehaviour.RegisterRpcDelegate(typeof(RacoonRobotUltAspect), kRpcRpcToGhostMode, InvokeRpcRpcToGhostMode);
      NetworkCRC.RegisterBehaviour("RacoonRobotUltAspect", 0);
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
