/*
 * Lets the player drag a tower ghost over buildable areas and drop it on a free node, then reports
 * the purchase through OnBuyTower. Awake collects the area components and numbers them. Static
 * touch helpers follow one finger by its id and remember its last non-zero position. While a ghost
 * is pending, the drag call and Update raycast from that position; the ghost snaps to a free node
 * on the current user's team and turns green, or sits red at the raw hit point. On drop, the node
 * is resolved once more from the remembered position, and a hit fires OnBuyTower with the area
 * index, the node index and the tower type name.
 */
using System;
using System.Collections.Generic;
using RensaNor;
using Core.Shared.GameLogic.Aspects.BuildableObjects.Towers;
using JetBrains.Annotations;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.BuildableObjects
{
    public class BuildableAreasController : MonoBehaviour
    {
        /// <summary>
        /// A value of -1 means no finger is tracked. The field is static, so every controller
        /// shares one tracked finger.
        /// </summary>
        private static int lastFingerId = -1;
        /// <summary>
        /// Backing value for LastTouchPosition; it only ever holds a non-zero position.
        /// </summary>
        private static Vector2 touchPosition = Vector2.zero;

        /// <summary>
        /// Scene objects scanned in Awake; any object without an IBuildableAreaAspect component is
        /// skipped.
        /// </summary>
        [SerializeField]
        private GameObject[] creatableAreasObjects;

        /// <summary>
        /// Each area's position in this list becomes its Index, which is the area index passed to
        /// OnBuyTower.
        /// </summary>
        public List<IBuildableAreaAspect> CreatableAreas = new List<IBuildableAreaAspect>();
        /// <summary>
        /// Ghost currently being dragged. While it is non-null, Update moves it every frame; the
        /// drop clears it.
        /// </summary>
        private GameObject pendingTower;

        /// <summary>
        /// Arguments are the area index, the node index and the tower type name.
        /// </summary>
        public Action<int, int, string> OnBuyTower;

        [UsedImplicitly]
        private void Awake()
        {
            // A list that already has entries is kept as is, so areas are not added twice and
            // their indexes stay as assigned.
            if (CreatableAreas.Count > 0)
            {
                return;
            }
            foreach(var creatableArea in creatableAreasObjects){
                var creatableComponent = creatableArea.GetComponent<IBuildableAreaAspect>();
                if(creatableComponent!=null){
                    CreatableAreas.Add(creatableComponent);
                    // The index counts only the added components, not the raw objects. For
                    // example, objects [A, X without the component, B] give A index 0 and B index
                    // 1.
                    creatableComponent.Index = CreatableAreas.Count - 1;
                }
            }    
        }

        private DragAndDropElement GetDragAndDropElement(Vector2 screenPos)
        {
            // Ray from the main camera through the screen point; the z coordinate is 0.
            Ray ray = Camera.main.ScreenPointToRay(new Vector3(screenPos.x, screenPos.y));
            RaycastHit hit = new RaycastHit();
            if (CreatableAreas != null && CreatableAreas.Count > 0)
            {
                // Areas are tested in list order, and the first collider hit within 100 units
                // wins, even if a later area is closer.
                foreach (var cachedArea in CreatableAreas)
                {
                    if (cachedArea.AreaCollider.Raycast(ray, out hit, 100.0f))
                    {
                        return new DragAndDropElement(hit.point, cachedArea);
                    }
                }
            }
            
            // Mask 1 covers only layer 0. When no area is hit, the result carries this layer's hit
            // point, or Vector3.zero when nothing is hit, and a null area.
            int mask = 1;
            var position = Physics.Raycast(ray, out hit, 100.0f, mask) ? hit.point : Vector3.zero;
            return new DragAndDropElement(position, null);
        }
        
        /// <summary>
        /// Returns the node under layerPos only when the area's team is the current user's team and
        /// the node exists and is free; in every other case it returns null.
        /// </summary>
        private IBuildableNode PlaceOnNodesNet(IBuildableAreaAspect area, Vector3 layerPos, Team team)
        {
            if (CreatableAreas == null || CreatableAreas.Count == 0 || area == null) return null;
            var team_is_valid = CheckValidTeam(team);
            if (!team_is_valid)
            {
                return null;
            }

            var node = area.GetNodeByIntersection(layerPos);
            // A node is rejected when there is none, when its index is already in the area's
            // OccupiedNodesIndexes, or when IsExists is false.
            if (node == null || area.OccupiedNodesIndexes.Contains(node.Index) || !node.IsExists)
            {
                return null;
            }
            return node;
        }

        /// <summary>
        /// True only when the given team equals the current user's in-game team, so building is
        /// limited to the player's own areas.
        /// </summary>
        private bool CheckValidTeam(Team team)
        {
            var isValid = true;
            var curUserTeam = Client.Game.Data.Users.GetCurrent().InGameUserModel.Team;
            if (team != curUserTeam)
            {
                return false;
            }
            return isValid;
        }

        private void PaintTower(GameObject tower, Color color)
        {
            // Every Renderer under the ghost gets the color, including nested parts.
            var renderers = tower.GetComponentsInChildren<Renderer>();
            foreach (var t in renderers)
            {
                t.material.color = color;
            }
        }
        
        /// <summary>
        /// Holds the last value passed to ShowNodesMesh.
        /// </summary>
        public static bool LastNodeMeshState { get; private set; }

        /// <summary>
        /// Works on the controller held in Client.Game.Data, not on a specific instance. It hides
        /// the sell button and has each area recolor its node mesh for the current user's team.
        /// </summary>
        public static void ShowNodesMesh(bool show, bool hideAfterTimeout = false)
        {
            Client.Game?.UI?.HideSellButton();
            LastNodeMeshState = show;
            var controller = Client.Game.Data.ModeData.BuildableAreasController;
            var team = Client.Game.Data.Users.GetCurrent().InGameUserModel.Team;
            foreach (var creatableArea in Client.Game.Data.ModeData.BuildableAreasController.CreatableAreas)
            {
                creatableArea.UpdateMeshColor(team, show);
            }
        }

        #region BuildableTowers
        
        /// <summary>
        /// The setter ignores Vector2.zero. A lifted finger reads as zero, so the last real
        /// position survives for the drop.
        /// </summary>
        private static Vector2 LastTouchPosition
        {
            get { return touchPosition; }
            set
            {
                if (value != Vector2.zero)
                {
                    touchPosition = value;
                }
            }
        }
        
        /// <summary>
        /// Starts tracking a finger if none is tracked. Returns the tracked finger's position and
        /// stores it, or zero when no finger is tracked or the tracked finger is no longer in
        /// Input.touches.
        /// </summary>
        public static Vector2 GetTowerClickPosition()
        {
            if (lastFingerId == -1 && Input.touches.Length > 0)
            {
                RegisterTouch();
            }
            
            if (lastFingerId == -1)
            {
                return Vector2.zero;
            }

            foreach (var touch in Input.touches)
            {
                if (touch.fingerId == lastFingerId)
                {
                    LastTouchPosition = touch.position;
                    return LastTouchPosition;
                }
            }
            
            return Vector2.zero;
        }

        /// <summary>
        /// True while the tracked finger is still touching. Once it is gone, tracking is cleared so
        /// the next touch can be registered.
        /// </summary>
        public static bool IsButtonPressed()
        {
            if (lastFingerId == -1)
            {
                return false;
            }

            foreach (var touch in Input.touches)
            {
                if (touch.fingerId == lastFingerId)
                {
                    return true;
                }
            }
            
            lastFingerId = -1;
            return false;
        }

        public static void RegisterTouch()
        {
            if (lastFingerId == -1 && Input.touches.Length > 0)
            {
                // Picks the last entry in Input.touches. Nothing changes while a finger is already
                // tracked.
                lastFingerId = Input.touches[Input.touches.Length - 1].fingerId;
            }
        }
        
        public static void ReleaseTouch()
        {
            lastFingerId = -1;
        }

        /// <summary>
        /// Entry point for drag input. Returns false when client data holds no controller;
        /// otherwise the controller handles the drag.
        /// </summary>
        public static bool IsTowerDrag(Tower.Type tower)
        {
            var controller = Client.Game.Data.ModeData.BuildableAreasController;
            if (controller == null)
            {
                return false;
            }
            return controller.OnTowerDragImplementation(tower);
        }


        /// <summary>
        /// Places the ghost in red at the raw hit point first, then snaps it to a valid node in
        /// green. Returns that node, or null. An explicit position replaces the live touch
        /// position.
        /// </summary>
        private IBuildableNode GetPlaceGhost(GameObject ghost, Vector2? newTouchPos = null)
        {
            var towerClickPosition = newTouchPos ?? GetTowerClickPosition();
            var data = GetDragAndDropElement(towerClickPosition);
            ghost.transform.position = data.Position;
            PaintTower(ghost, Color.red);
            if (data.Area == null)
            {
                return null;
            }

            //Получаем ближайшую свободную ноду + проверка занята ли вообще
            var node = PlaceOnNodesNet(data.Area, data.Position, data.Area.TeamAspect.Team);
            if (node == null)
            {
                return null;
            }
            
            ghost.transform.position = node.Position;
            PaintTower(ghost, Color.green);
            
            return node;
        }
        
        //Получает ноду по таргет позиции и проверяет на валидность
        public IBuildableNode GetNode(Vector2 touchPos)
        {
            // Same node lookup as ghost placement, but it touches no ghost and no colors.
            var data = GetDragAndDropElement(touchPos);
            if (data.Area == null)
            {
                return null;
            }

            //Получаем ближайшую свободную ноду + проверка занята ли вообще + валидация списка нод
            var node = PlaceOnNodesNet(data.Area, data.Position, data.Area.TeamAspect.Team);
            return node;
        }

        /// <summary>
        /// The ghost is created only on the first drag call and reused afterwards. Returns false
        /// when the helper cannot create one.
        /// </summary>
        private bool OnTowerDragImplementation(Tower.Type tower)
        {
            if (pendingTower == null)
            {
                pendingTower = TowersGhostHelper.Instance.CreateTowerGhost(tower);
            }

            if (pendingTower == null)
            {
                return false;
            }

            // Each drag call moves the ghost and keeps the node mesh visible.
            GetPlaceGhost(pendingTower);
            ShowNodesMesh(true);
            return true;
        }

        public static void OnTowerDrop()
        {
            var controller = Client.Game.Data.ModeData.BuildableAreasController;
            controller.OnTowerDropImpl();
        }

        private void OnTowerDropImpl()
        {
            // The mesh and the helper's ghost are hidden before any checks, so they disappear even
            // when the drop fails.
            ShowNodesMesh(false);
            TowersGhostHelper.Instance.HideTowerGhost();
            if (pendingTower == null)
            {
                return;
            }

            // Uses LastTouchPosition because the finger is usually lifted by now, and the live
            // position would read as zero.
            var node = GetPlaceGhost(pendingTower, LastTouchPosition);
            if (node == null)
            {
                // A drop with no valid node discards the pending ghost, and no purchase event
                // fires.
                pendingTower = null;
                return;
            }

            // The tower type comes from the helper's LastTowerType, not from the type passed while
            // dragging.
            OnBuyTower?.Invoke(node.CreatableArea.Index, node.Index, TowersGhostHelper.Instance.LastTowerType.ToString());
            ShowNodesMesh(false);
            // Clears the pending ghost on the controller held in client data, which stops Update
            // from moving it.
            Client.Game.Data.ModeData.BuildableAreasController.pendingTower = null;
        }

        [UsedImplicitly]
        private void Update()
        {
            // Keeps the ghost following the tracked finger each frame while a drag is pending.
            if (pendingTower != null)
            {
                GetPlaceGhost(pendingTower);
            }
        }
        #endregion
    }
}
