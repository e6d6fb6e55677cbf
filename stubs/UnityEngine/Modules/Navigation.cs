// Stand-in for the Unity engine (UnityEngine.AI: NavMesh, NavMeshPath, NavMeshHit, NavMeshObstacle): the whole world is open ground, so samples land where asked and paths are straight lines.
namespace UnityEngine.AI
{
    /// <summary>Whether a path reaches its target.</summary>
    public enum NavMeshPathStatus
    {
        PathComplete = 0,
        PathInvalid = 2
    }

    /// <summary>Shapes of an obstacle.</summary>
    public enum NavMeshObstacleShape
    {
        Capsule = 0,
        Box = 1
    }

    /// <summary>A point found on the nav mesh.</summary>
    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
    }

    /// <summary>A path: its corners and status.</summary>
    public class NavMeshPath
    {
        public Vector3[] corners { get; internal set; } = new Vector3[0];
        public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;

        public void ClearCorners()
        {
            corners = new Vector3[0];
            status = NavMeshPathStatus.PathInvalid;
        }
    }

    /// <summary>Nav mesh queries over open ground.</summary>
    public static class NavMesh
    {
        public const int AllAreas = -1;

        /// <summary>Open ground: the point itself is on the mesh.</summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition };
            return true;
        }

        /// <summary>Open ground: the path is the straight line from source to target.</summary>
        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            path.corners = new[] { sourcePosition, targetPosition };
            path.status = NavMeshPathStatus.PathComplete;
            return true;
        }
    }

    /// <summary>An obstacle agents avoid; its shape is kept.</summary>
    public class NavMeshObstacle : Behaviour
    {
        public NavMeshObstacleShape shape = NavMeshObstacleShape.Box;
        public Vector3 center;
        public Vector3 size = Vector3.one;
        public float radius = 0.5f;
        public float height = 2f;
        public bool carving;
    }
}
