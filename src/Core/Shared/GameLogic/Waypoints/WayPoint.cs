/*
 * Waypoint node holding a position, an optional capturable aspect and a neighbour array for
 * walking a graph. GetNextPoint takes the first neighbour. GetNextRandomWaypoint picks a random
 * neighbour and steps past one that shares the previous point's position. Points built with the
 * position-only constructor have no neighbours, so both methods return null.
 */
using Core.Shared.GameLogic.Aspects.CaptureAspects;
using UnityEngine;

namespace Core.Shared.GameLogic.Waypoints
{
  public class WayPoint : IWayPoint
  {
    private readonly WayPoint[] canMoveTo;

    public WayPoint(Vector3 position)
    {
      Position = position;
      canMoveTo = null;
      CapturableAspect = null;
    }

    public WayPoint(Vector3 position, ICapturableAspect capturableBridgeAspect, WayPoint[] canMoveTo)
    {
      this.CapturableAspect = capturableBridgeAspect;
      this.Position = position;
      this.canMoveTo = canMoveTo;
    }

    public ICapturableAspect CapturableAspect { get; set; }
    public Vector3 Position { get; set; }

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
      // Only one step is made: with three neighbours, a pick of 2 that matches the previous
      // position wraps to 0, and index 0 is returned even if it matches too.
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
