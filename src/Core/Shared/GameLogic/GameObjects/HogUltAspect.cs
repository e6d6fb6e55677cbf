/*
 * A unit network aspect whose start, update and release methods have empty bodies. Its settings
 * come from HogUltAspectConfig through GetConfig, and its serialization adds no data of its own on
 * top of the base aspect.
 */
using Core.Shared.GameLogic.Aspects;
using Core.Shared.Visual.Particles;
using Shared.UnityHelpers;
using UnityEngine;
using UnityHelpers.Collections;
using UnityEngine.Networking;

namespace Core.Shared.GameLogic.GameObjects
{
  [NetworkAspectProcessor(GameObjectType.Unit)]
  public class HogUltAspect : BaseNetworkAspect, IHogUltAspect
  {

    private const string HOGULT_FLY_KEY = "HogUltimateFly";
    private UpdateTimeout spawnRocketTimeout;
    private CircularBuffer<IGameObject> targetsPreviosBuffer;

    public HogUltAspectConfig Config
    {
      get { return GetConfig<HogUltAspectConfig>(); }
    }

    public override void StartAspect()
    {
    }

    public void Update()
    {
    }

    public override void Release()
    {
    }

    private void UNetVersion()
    {
    }

    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
      bool result = false;

      // The local flag is never set, so the returned dirty state is just what the base
      // serialization reports.
      return result | base.OnSerialize(writer, forceAll);
    }

    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
      base.OnDeserialize(reader, initialState);
    }
  }
}
