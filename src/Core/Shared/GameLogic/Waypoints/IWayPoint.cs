/*
 * A waypoint with a position and a settable capturable aspect. It links onward through
 * GetNextPoint, or through a random pick that takes the previous point.
 */
using System;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using Object = UnityEngine.Object;

namespace Core.Shared.GameLogic.Waypoints
{
    public interface IWayPoint
    {
        Aspects.CaptureAspects.ICapturableAspect CapturableAspect { get; set; }
        IWayPoint                                GetNextRandomWaypoint(IWayPoint previousPoint);
        IWayPoint                                GetNextPoint();
        UnityEngine.Vector3 Position { get; }
    }
}
