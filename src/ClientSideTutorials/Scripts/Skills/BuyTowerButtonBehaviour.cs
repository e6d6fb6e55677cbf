/*
 * Drag-and-drop tower purchase button for the tutorial. While dragging, a lazily created ghost
 * follows the pointer, tinted green and snapped over a buildable area or red elsewhere. On
 * release, the remembered area, or the building manager's last area when there was no drag, gets a
 * tower through BuyTower. Buying marks the area occupied, spawns a unit from towerConfig,
 * registers it for targeting, charges cost and fills the count indicators; ClearTowers reverses
 * this. lastNode is the state shared by the drag, the pointer-up, the manager's OnSetLastArea
 * event and BuyTower.
 */
using System.Collections.Generic;
using ClientSideTutorials.Aspects;
using ClientSideTutorials.Scripts.Tutorial;
using ClientSideTutorials.Scripts.Tutorial.Elements;
using Core.Shared.GameLogic.Aspects.BuildableObjects;
using Core.Shared.GameLogic.Aspects.BuildableObjects.Towers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;

namespace ClientSideTutorials.Scripts.Skills
{
	public class BuyTowerButtonBehaviour : MonoBehaviour, IDragHandler, IPointerUpHandler
	{
		[SerializeField]
		public Image[] towersImages;

		[SerializeField]
		private Color[] towersColors;

		[SerializeField]
		private GameObjectConfig towerConfig;

		private bool isDragging;

		[SerializeField]
		private Tower.Type towerType;

		private int towersCount;

		[SerializeField]
		private Text moneyCost;

		[SerializeField]
		public float cost = 20.0f;

		private List<IGameObject> towers = new List<IGameObject>();

		private GameObject ghost;

		/// <summary>
		/// The ghost is built on first access by the ghost helper and reused afterwards; the
		/// backing field stays null until then.
		/// </summary>
		private GameObject Ghost
		{
			get
			{
				if (ghost == null)
				{
					ghost = RensaNor.TowersGhostHelper.Instance.CreateTowerGhost(towerType);
				}

				return ghost;
			}
		}

		private IBuildableAreaAspect lastNode;

		private void Awake()
		{
			moneyCost.text = cost.ToString();
			TutorialTowerBuildingManager.OnSetLastArea += OnSetLastArea;
		}

		private void OnDestroy()
		{
			// The event is static, so this unsubscribe keeps the manager from calling a destroyed
			// component.
			TutorialTowerBuildingManager.OnSetLastArea -= OnSetLastArea;
		}

		/// <summary>
		/// Ignores the passed area and reads the manager's LastArea instead.
		/// </summary>
		private void OnSetLastArea(TutorialBuildableAreaAspect area)
		{
			lastNode = TutorialTowerBuildingManager.Instance.LastArea;
		}

		// called on drag input
		public void OnDrag(PointerEventData eventData)
		{
			Ghost.SetActive(true);

			isDragging = true;
			Vector2 mousePos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

			DragAndDropElement dragAndDrop = TutorialBuildableAreasController.Instance.GetDragAndDropElement(mousePos);

			Ghost.transform.position = dragAndDrop.Position;
			// The ghost is painted red first and then repainted below, depending on whether an
			// area lies under the pointer.
			TutorialBuildableAreasController.Instance.PaintTower(Ghost, Color.red);

			lastNode = dragAndDrop.Area;
			if (dragAndDrop.Area != null)
			{
				TutorialBuildableAreasController.Instance.PaintTower(Ghost, Color.green);
				// Snaps the ghost onto the area's own transform instead of the raw pointer
				// position.
				ghost.transform.position = ((TutorialBuildableAreaAspect)dragAndDrop.Area).transform.position;
			}
			else
			{
				TutorialBuildableAreasController.Instance.PaintTower(Ghost, Color.red);
				Ghost.transform.position = dragAndDrop.Position;
			}
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			// A click without a drag falls back to the area last chosen through the building
			// manager.
			if (!isDragging)
            {
				lastNode = TutorialTowerBuildingManager.Instance.LastArea;
			}

			isDragging = false;
			Ghost.SetActive(false);

			if (lastNode != null)
			{
				BuyTower();
			}
		}

		/// <summary>
		/// Slots below towersCount take colour 1 and the rest colour 0; for example, a count of 1
		/// with 3 images gives 1, 0, 0.
		/// </summary>
		private void DrawCountImages(int towersCount)
		{
			for (int i = 0; i < towersCount; i++)
			{
				towersImages[i].color = towersColors[1];
			}

			for (int i = towersCount; i < towersImages.Length; i++)
			{
				towersImages[i].color = towersColors[0];
			}
		}

		public void BuyTower()
		{
			if (lastNode == null)
				lastNode = TutorialTowerBuildingManager.Instance.LastArea;

			// An occupied area returns early, so nothing is counted, spawned or charged twice for
			// the same area.
			if (TutorialBuildableAreasController.Instance.IsNodeOccupied(lastNode as TutorialBuildableAreaAspect))
				return;

			towersCount++;
			DrawCountImages(towersCount);

			// The area is marked occupied before spawning, so later drops on it are rejected.
			TutorialBuildableAreasController.Instance.AddOcuppiedNode(lastNode as TutorialBuildableAreaAspect);

			GameObject spawnedObject = new GameObject();
			spawnedObject.transform.position = (lastNode as TutorialBuildableAreaAspect).transform.position;
			var spawnedUnit = spawnedObject.AddComponent<StandaloneGameObject>();
			spawnedUnit.Initialize(towerConfig);

			var unit = spawnedObject.GetComponent<IGameObject>();
			TutorialTargetingController.Instance.AddTarget(unit);

			towers.Add(unit);

			TutorialMoneysElement.Instance.SubstractMoney(cost);

			TutorialTowerBuildingManager.Instance.HideButtons();
		}

		public void ClearTowers()
		{
			foreach (IGameObject tower in towers)
			{
				// On a StandaloneGameObject, SendToCache raises its OnDestroy callback and
				// destroys the Unity object.
				tower.SendToCache();
			}

			towers.Clear();

			towersCount = 0;
			DrawCountImages(0);

			TutorialMoneysElement.Instance.ResetBalance();
		}
	}
}
