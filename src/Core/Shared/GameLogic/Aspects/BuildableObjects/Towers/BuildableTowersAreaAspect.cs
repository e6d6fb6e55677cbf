/*
 * Splits the owner's collider bounds into a grid of tower cells on the X/Z plane and casts a ray
 * down through each cell to find which cells lie on the collider and at what height. StartAspect
 * must run first, because it sets the cell size and collider and builds the nodes; every lookup
 * depends on startBoundsPoint, cellSize and heightCount from that pass. Node indices run column by
 * column as i * heightCount + j. The occupied-node list is changed locally through
 * Add/RemoveOccupiedNode, by server-to-client RPCs, or from network state in OnDeserializeAspect,
 * and IsAblePlaceOnNode checks against it. UpdateMeshColor shows or hides the area's renderer,
 * tinted by team.
 */
using System.Collections.Generic;
using Core.Aspects.Configs.CaptureConfigs.Towers;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;
using UnityEngine.Networking;

namespace Core.Shared.GameLogic.Aspects.BuildableObjects.Towers
{
    [NetworkAspectProcessor(GameObjectType.SceneObject)]
    public class BuildableTowersAreaAspect : BaseNetworkAspect, IBuildableAreaAspect
    {
        /// <summary>
        /// Min corner of the collider bounds and origin of the grid; lookups subtract it from world
        /// positions to get cell coordinates.
        /// </summary>
        private Vector3 startBoundsPoint;
        private Vector3 endBoundsPoint;

        private Renderer areaRenderer;
        
        /// <summary>
        /// Flat grid of all cells, including cells where the ray missed; the node at index i *
        /// heightCount + j is column i, row j.
        /// </summary>
        private TowerNode[] towerNodes;

        /// <summary>
        /// Cell size in world units: x runs along world X, y along world Z.
        /// </summary>
        private Vector2 cellSize;

        /// <summary>
        /// Cells per axis, rounded up so a partial cell at the far edge still gets a node.
        /// </summary>
        private int widthCount, heightCount;
                
        #region Network
        /// <summary>
        /// Flag in the change-mask byte that OnDeserializeAspect checks before reading the
        /// occupied-node list.
        /// </summary>
        const byte occupiedNodesBit = 1 << 0;       //1
        byte networkMask;
        #endregion

        ITeamAspect teamAspect;

        /// <summary>
        /// Looks up the Renderer on first use and caches it; when none is found it logs an error
        /// and returns null, and the lookup repeats on the next access.
        /// </summary>
        public Renderer AreaRendrer 
        {
            get 
            { 
                if (areaRenderer != null)
                    return areaRenderer; 
    
                areaRenderer = this.GetComponent<Renderer>();
    
                if (areaRenderer == null)
                    Debug.LogError("Area renderer for creatable aspect is null!!!");
    
                return areaRenderer; 
            } 
        } 

        private BuildableTowersAreaAspectConfig Config { get { return this.GetConfig<BuildableTowersAreaAspectConfig>(); } }

        public Collider AreaCollider { get; private set; }

        public IBuildableNode[] Nodes { get { return towerNodes; } }

        /// <summary>
        /// Fetched from the owner on first access and cached once it is non-null.
        /// </summary>
        public ITeamAspect TeamAspect { get { return teamAspect ?? (teamAspect = Owner.GetActiveAspect<ITeamAspect>()); } }

        public int Index { get; set; }

        /// <summary>
        /// Indices of nodes that hold a tower; AddOccupiedNode keeps it free of duplicates.
        /// </summary>
        List<int> occupiedNodesIndexes = new List<int>();

        public List<int> OccupiedNodesIndexes { get { return occupiedNodesIndexes; } }

        /// <summary>
        /// Rebuilds the whole grid from the current collider bounds and cellSize, replacing any
        /// earlier towerNodes array.
        /// </summary>
        void GenerateTowerNodes()
        {
            startBoundsPoint = AreaCollider.bounds.min;
            endBoundsPoint = AreaCollider.bounds.max;

            float width = endBoundsPoint.x - startBoundsPoint.x;
            float height = endBoundsPoint.z - startBoundsPoint.z;

            // Example: width 10 with cellSize.x 3 gives CeilToInt(3.33) = 4 columns, so the last
            // column reaches 2 units past the bounds.
            widthCount = Mathf.CeilToInt(width / cellSize.x);
            heightCount = Mathf.CeilToInt(height / cellSize.y);

            towerNodes = new TowerNode[widthCount * heightCount];

            for (int i = 0; i < widthCount; i++)
            {
                for (int j = 0; j < heightCount; j++)
                {
                    TowerNode newNode = new TowerNode();

                    bool isExist = false;
                    // Centre of cell (i, j), still at the height of the bounds' min corner; with
                    // cellSize.x 3, column 1 sits at x offset 3 + 1.5 = 4.5.
                    Vector3 position = startBoundsPoint + new Vector3(i * cellSize.x + cellSize.x * 0.5f, 0 , j * cellSize.y + cellSize.y * 0.5f);

                    int index = i * heightCount + j;

                    // The ray starts RayLenght / 2 above the cell centre and points down with
                    // length RayLenght, so it tests the band from +L/2 to -L/2 around the bounds'
                    // min height. Collider.Raycast tests only AreaCollider and ignores other
                    // colliders.
                    Ray ray = new Ray(position + Vector3.up * (Config.RayLenght * 0.5f), -Vector3.up);

                    RaycastHit hit;

                    // On a hit the node counts as existing and takes the surface height; on a miss
                    // it keeps the bounds-min height and is marked as not existing.
                    if (AreaCollider.Raycast(ray, out hit, Config.RayLenght))
                    {
                        isExist = true;
                        position.y = hit.point.y;
                    }
                        
                    newNode.Initialize(isExist, position, index, this);

                    towerNodes[index] = newNode;
                }
            }
        }

        public override void StartAspect()
        {
            // cellSize and AreaCollider must both be set before GenerateTowerNodes, which reads
            // them.
            cellSize = Config.CellSize * Config.CellSizeMofificator;
            AreaCollider = Owner.gameObject.GetComponent<Collider>();
            GenerateTowerNodes();
        }

        public override void Release()
        {

        }

        /// <summary>
        /// Converts a world position to a column and row by truncating the offset from the grid
        /// origin, then returns that node. Example: origin x 0, cellSize.x 2, position x 5 gives i
        /// = 2. Returns null only when the flat index is past the end of the array.
        /// </summary>
        public IBuildableNode GetNodeByIntersection(Vector3 intersectionPosition)
        {
            float x = intersectionPosition.x - startBoundsPoint.x;
            float z = intersectionPosition.z - startBoundsPoint.z;

            int i = (int)(x / cellSize.x);
            int j = (int)(z / cellSize.y);

            int index = i * heightCount + j;

            return index < towerNodes.Length ? towerNodes[index] : null;
        }

        /// <summary>
        /// Collects the Index of each existing node in a window of (2 * xCells + 1) by (2 * yCells
        /// + 1) cells around the cell under the position. At the low edge the start is clamped to 0
        /// and the window keeps its full size, so it shifts rather than shrinks: j = 1 with yCells
        /// = 2 scans rows 0 to 4. Cells past the high edge are skipped.
        /// </summary>
        public List<int> GetNodesList(Vector3 intersectionPosition, int xCells, int yCells)
        {
            List<int> nodes = new List<int>();

            float x = intersectionPosition.x - startBoundsPoint.x;
            float z = intersectionPosition.z - startBoundsPoint.z;

            int i = (int)(x / cellSize.x);
            int j = (int)(z / cellSize.y);

            int startIndex = i - xCells;
            if (startIndex < 0) startIndex = 0;

            int startJIndex = j - yCells;
            if (startJIndex < 0) startJIndex = 0;

            for (int spawnI = startIndex; spawnI < startIndex + (xCells * 2 + 1); spawnI++)
            {
                if (spawnI >= widthCount)
                    continue;
                for (int spawnJ = startJIndex; spawnJ < startJIndex + (yCells * 2 + 1); spawnJ++)
                {
                    if (spawnJ >= heightCount)
                        continue;

                    int index = spawnI * heightCount + spawnJ;

                    if (index < towerNodes.Length && towerNodes[index].IsExists)
                        nodes.Add(towerNodes[index].Index);
                }
            }

            return nodes;
        }

        /// <summary>
        /// Runs its checks in order (index in range, not occupied, cell exists, area team is an
        /// ally of placerTeam) and logs an error and returns false at the first one that fails.
        /// </summary>
        public bool IsAblePlaceOnNode(int nodeIndex, Team placerTeam)
        {
            if (Nodes.Length <= nodeIndex)
            {
                Debug.LogError("Trying set tower on not existing node!!!");
                return false;
            }

            if (OccupiedNodesIndexes.Contains(nodeIndex))
            {
                Debug.LogError("This node is already occupied with another tower!!!");
                return false;
            }

            if (!Nodes[nodeIndex].IsExists)
            {
                Debug.LogError("Trying set tower on not existing place!!!");
                return false;
            }

            if (!TeamAspect.IsAlly(placerTeam))
            {
                Debug.LogError("Trying set tower on not ally place!!!");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Initial state clears the list and then reads a byte count followed by that many Int32
        /// node indices. A delta first reads the change-mask byte and reads the same
        /// count-and-indices block only when occupiedNodesBit is set. Deltas only add nodes, so
        /// removals reach clients through RpcRemoveOccupiedNode.
        /// </summary>
        protected override void OnDeserializeAspect(NetworkReader networkReader, bool isInitialState)
        {
            if (isInitialState)
            {
                OccupiedNodesIndexes.Clear();

                var count = networkReader.ReadByte();
                for (var i = 0; i < count; i++)
                {
                    AddOccupiedNode(networkReader.ReadInt32());
                }
            }
            else
            {
                byte changedBits = networkReader.ReadByte();

                if (IsBitSerialized(occupiedNodesBit, changedBits))
                {
                    var count = networkReader.ReadByte();
                    for (var i = 0; i < count; i++)
                    {
                        AddOccupiedNode(networkReader.ReadInt32());
                    }
                }
            }
        }

        /// <summary>
        /// Visible areas get alpha 0.5. The colour is red by default, white when the area's team is
        /// Neutral or NotSetted, and green when drawableTeam matches the area's team. When not
        /// visible the renderer is just disabled, and its colour is left as it was.
        /// </summary>
        public void UpdateMeshColor(Team drawableTeam, bool isVisible)
        {
            float alpha = 0;
            if (isVisible)
            {
                alpha = 0.5f;
            }

            Color color = new Color(1.0f, 0, 0, alpha);

            if (TeamAspect.Team == Team.Neutral || TeamAspect.Team == Team.NotSetted)
            {
                color = new Color(1.0f, 1f, 1f, alpha);
            }
            else if (drawableTeam.Equals(TeamAspect.Team))
            {
                color = new Color(0, 1.0f, 0, alpha);
            }

            if (isVisible)
            {
                AreaRendrer.enabled = true;
                AreaRendrer.material.color = color;
            }
            else
            {
                AreaRendrer.enabled = false;
            }
        }

        /// <summary>
        /// Ignores an index that is already in the list, so repeated RPCs or delta reads do not add
        /// it twice.
        /// </summary>
        public void AddOccupiedNode(int nodeIndex)
        {
            if (!OccupiedNodesIndexes.Contains(nodeIndex))
                OccupiedNodesIndexes.Add(nodeIndex);
        }

        /// <summary>
        /// Runs on clients when the server calls CallRpcAddOccupiedNode.
        /// </summary>
        [ClientRpc]
        public void RpcAddOccupiedNode(int nodeIndex)
        {
            AddOccupiedNode(nodeIndex);
        }

        /// <summary>
        /// Does nothing when the index is not in the list.
        /// </summary>
        public void RemoveOccupiedNode(int nodeIndex)
        {
            if (OccupiedNodesIndexes.Contains(nodeIndex))
                OccupiedNodesIndexes.Remove(nodeIndex);
        }

        [ClientRpc]
        public void RpcRemoveOccupiedNode(int nodeIndex)
        {
            RemoveOccupiedNode(nodeIndex);
        }

        #region Network
        private void UNetVersion()
        {
        }

        /// <summary>
        /// Client-side entry for the add RPC: reads the packed index, casts it back to int, and
        /// drops the call with an error log if no client is active.
        /// </summary>
        protected static void InvokeRpcRpcAddOccupiedNode(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                UnityEngine.Debug.LogError("RPC RpcAddOccupiedNode called on server.");
                return;
            }
            ((BuildableTowersAreaAspect)obj).RpcAddOccupiedNode((int)reader.ReadPackedUInt32());
        }

        protected static void InvokeRpcRpcRemoveOccupiedNode(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                UnityEngine.Debug.LogError("RPC RpcRemoveOccupiedNode called on server.");
                return;
            }
            ((BuildableTowersAreaAspect)obj).RpcRemoveOccupiedNode((int)reader.ReadPackedUInt32());
        }

        /// <summary>
        /// Server-side sender: writes a fixed header, the RPC id, this object's netId and the
        /// packed node index, then sends on channel 0. If no server is active it logs an error and
        /// sends nothing.
        /// </summary>
        public void CallRpcAddOccupiedNode(int nodeIndex)
        {
            if (!NetworkServer.active)
            {
                UnityEngine.Debug.LogError("RPC Function RpcAddOccupiedNode called on client.");
                return;
            }

            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)2);
            writer.WritePackedUInt32((uint)kRpcRpcAddOccupiedNode);
            writer.Write(GetComponent<NetworkIdentity>().netId);
            writer.WritePackedUInt32((uint)nodeIndex);
            SendRPCInternal(writer, 0, "RpcAddOccupiedNode");
        }

        /// <summary>
        /// Same message layout as CallRpcAddOccupiedNode, but carries the remove RPC id.
        /// </summary>
        public void CallRpcRemoveOccupiedNode(int nodeIndex)
        {
            if (!NetworkServer.active)
            {
                UnityEngine.Debug.LogError("RPC Function RpcRemoveOccupiedNode called on client.");
                return;
            }

            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)2);
            writer.WritePackedUInt32((uint)kRpcRpcRemoveOccupiedNode);
            writer.Write(GetComponent<NetworkIdentity>().netId);
            writer.WritePackedUInt32((uint)nodeIndex);
            SendRPCInternal(writer, 0, "RpcRemoveOccupiedNode");
        }

        /// <summary>
        /// RPC ids: each Call method writes one and the static constructor registers its handler
        /// under the same value, so the two must match.
        /// </summary>
        static int kRpcRpcAddOccupiedNode = 158151924;
        static int kRpcRpcRemoveOccupiedNode = 1547237265;
        /// <summary>
        /// Registers both client handlers against their ids for this type, so incoming RPC messages
        /// reach the Invoke methods.
        /// </summary>
        static BuildableTowersAreaAspect()
        {
            NetworkBehaviour.RegisterRpcDelegate(typeof(BuildableTowersAreaAspect), kRpcRpcAddOccupiedNode, InvokeRpcRpcAddOccupiedNode);
            NetworkBehaviour.RegisterRpcDelegate(typeof(BuildableTowersAreaAspect), kRpcRpcRemoveOccupiedNode, InvokeRpcRpcRemoveOccupiedNode);
            NetworkCRC.RegisterBehaviour("BuildableTowersAreaAspect", 0);
        }

        /// <summary>
        /// Adds no fields of its own and returns whatever the base wrote.
        /// </summary>
        public override bool OnSerialize(NetworkWriter writer, bool forceAll)
        {            bool wroteSyncVar = false;
            bool baseWritten = base.OnSerialize(writer, forceAll);
            return wroteSyncVar || baseWritten;
        }

        public override void OnDeserialize(NetworkReader reader, bool initialState)
        {
            base.OnDeserialize(reader, initialState);
        }

        #endregion
    }
}
