/*
 * Tracks which tutorial build nodes hold a tower, hiding a node's marker visual once it is
 * occupied and showing it for free nodes. It also resolves a screen point to either a free node
 * under the pointer or a plain world hit point, tints tower renderers, and resets all nodes. Each
 * node record pairs a buildable area with its occupied flag, its marker and its event name.
 */
namespace ClientSideTutorials.Scripts
{
    using System;
    using System.Collections.Generic;
    using Aspects;
    using Core.Shared.GameLogic.Aspects.BuildableObjects.Towers;
    using UnityEngine;

    public class TutorialBuildableAreasController : MonoBehaviour
    {
        public static TutorialBuildableAreasController Instance;

        [SerializeField] private List<TutorialNodeElement> nodes = new List<TutorialNodeElement>();

        private void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Returns the flag of the first record whose Node equals the given area; an area not
        /// listed counts as free.
        /// </summary>
        public bool IsNodeOccupied(TutorialBuildableAreaAspect node)
        {
            foreach (var tmpOccupier in this.nodes)
            {
                if (node.Equals(tmpOccupier.Node))
                {
                    return tmpOccupier.IsOccupied;
                }
            }

            return false;
        }

        /// <summary>
        /// In one pass, marks the matching node occupied, hides its marker and raises its event,
        /// while showing the markers of every other node that is still free.
        /// </summary>
        public void AddOcuppiedNode(TutorialBuildableAreaAspect node)
        {
            foreach (var tmpOccupier in this.nodes)
            {
                if (node.Equals(tmpOccupier.Node))
                {
                    tmpOccupier.IsOccupied = true;
                    tmpOccupier.ConnectedVisual.SetActive(false);
                    TutorialEventsCtrl.SetEvent(tmpOccupier.ActionName, true);
                }
                else if (!tmpOccupier.IsOccupied)
                {
                    tmpOccupier.ConnectedVisual.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Free nodes are tried first, in list order. Otherwise a 100-unit physics raycast on the
        /// given layer mask yields a point with no node, or Vector3.zero on a miss.
        /// </summary>
        public DragAndDropElement GetDragAndDropElement(Vector2 screenPos)
        {
            Ray ray = Camera.main.ScreenPointToRay(new Vector3(screenPos.x, screenPos.y));
            RaycastHit hit = new RaycastHit();
            if (this.nodes.Count > 0)
            {
                foreach (var node in this.nodes)
                {
                    if (node.IsOccupied)
                    {
                        continue;
                    }

                    if (node.Node.AreaCollider.Raycast(ray, out hit, 100f))
                    {
                        return new DragAndDropElement(hit.point, node.Node);
                    }
                }
            }

            int IGNORE_LAYER = 256;
            return new DragAndDropElement(Physics.Raycast(ray, out hit, 100f, IGNORE_LAYER) ? hit.point: Vector3.zero);
        }

        public void PaintTower(GameObject tower, Color color)
        {
            Renderer[] MeshRenderers = tower.GetComponentsInChildren<Renderer>();
            foreach (var currentMeshRenderer in MeshRenderers)
            {
                // Reading material gives each renderer its own material instance, so the tint does
                // not spread to other objects that share it.
                currentMeshRenderer.material.color = color;
            }            
        }

        public void Clear()
        {
            // After a reset only the first node's marker is visible.
            var tmpFirst = 0;
            foreach (var node in this.nodes)
            {
                node.IsOccupied = false;
                node.ConnectedVisual.SetActive(tmpFirst == 0);
                tmpFirst++;
            }
        }
    }

    [Serializable]
    public class TutorialNodeElement
    {
        public TutorialBuildableAreaAspect Node;
        public bool IsOccupied;
        public GameObject ConnectedVisual;
        public string ActionName;
    }
}
