/*
 * MonoBehaviour waypoint whose neighbours and bridge are set in the Unity inspector, with its
 * position read from and written to its transform. When a bridge id is set, Awake looks it up in
 * the mode's bridge containers and replaces the inspector bridge. The neighbour lookups work as in
 * WayPoint.
 */
using Core.Shared.GameLogic.Aspects.CaptureAspects;
using Core.Shared.GameLogic.GameModes;
using JetBrains.Annotations;
using UnityEngine;

namespace Core.Shared.GameLogic.Waypoints
{
  public class WaypointMono : MonoBehaviour, IWayPoint
  {
    [SerializeField]
    private WaypointMono[] canMoveTo;

    [SerializeField]
    private CapturableBridgeAspect capturableBridgeAspect;

    /// <summary>
    /// -1 skips the lookup in Awake and keeps whatever bridge was set in the inspector.
    /// </summary>
    [SerializeField]
    private int bridgeUniqueId = -1;

    public ICapturableAspect CapturableAspect
    {
      get => capturableBridgeAspect;
      // The explicit cast throws InvalidCastException for a non-null value that is not a
      // CapturableBridgeAspect; null passes through.
      set => capturableBridgeAspect = (CapturableBridgeAspect)value;
    }

    public Vector3 Position
    {
      get => transform.position;
      set => transform.position = value;
    }

    [UsedImplicitly]
    private void Awake()
    {
      if (bridgeUniqueId == -1)
      {
        return;
      }

      // Awake dereferences the mode data directly, so the mode's bridge containers must exist
      // before this object wakes.
      var bridge = Client.Game.Data.ModeData.CapturableBridgeAspectContainers.Find(i => i.UniqueAspectId == bridgeUniqueId);

      if (bridge == null || bridge.CapturableBridgeAspect == null)
      {
        Debug.LogError($"Don't find CapturableBridgeAspectContainer or container.CapturableBridgeAspect by id {bridgeUniqueId}");
        return;
      }

      this.capturableBridgeAspect = bridge.CapturableBridgeAspect;
    }

    public IWayPoint GetNextRandomWaypoint(IWayPoint previousPoint)
    {
      if (canMoveTo == null || canMoveTo.Length == 0)
      {
        return null;
      }

      if (previousPoint == null || canMoveTo.Length == 1)
      {
        return canMoveTo[Random.Range(0, canMoveTo.Length)];
      }

      int index = Random.Range(0, canMoveTo.Length);
      // A single step forward with wrap-around, so a neighbour after it with the same position can
      // still be returned.
      if (canMoveTo[index].Position.Equals(previousPoint.Position))
      {
        index++;
        if (index >= canMoveTo.Length)
        {
          index = 0;
        }
      }

      return canMoveTo[index];
    }

    public IWayPoint GetNextPoint()
    {
      if (canMoveTo == null || canMoveTo.Length == 0)
      {
        return null;
      }
      else
      {
        return canMoveTo[0];
      }
    }
  }
}
