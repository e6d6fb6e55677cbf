/*
 * Tutorial button that buys reinforcement units. Each purchase fills one more indicator image,
 * spawns a unit from reinforcementConfig at the spawn point, registers it with the targeting
 * controller and deducts cost from the tutorial balance. DestroyReinforcements undoes all of this
 * by killing the tracked units, resetting the indicators and restoring the balance. Instance holds
 * the most recently awakened copy.
 */
using System.Collections.Generic;
using ClientSideTutorials.Scripts.Tutorial;
using ClientSideTutorials.Scripts.Tutorial.Elements;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;
using UnityEngine.UI;
using UI.UGUI;

namespace ClientSideTutorials.Scripts.Skills
{
	public class BuyReinforcementBehaviour : MonoBehaviour
	{
		[SerializeField]
		private Image[] reinforcementsImages;

		[SerializeField]
		private Color[] reinforcementsColors;

		[SerializeField]
		private GameObjectConfig reinforcementConfig;

		[SerializeField]
		private Transform reinforcementSpawn;

		public string SuccessEventName;

		private int reinforcementsCount;

		[SerializeField]
		private Text moneyCost;

		private List<IGameObject> reinforcements = new List<IGameObject>();

		[SerializeField]
		private float cost = 15.0f;

		public static BuyReinforcementBehaviour Instance
		{
			get; private set;
		}

		private void Awake()
		{
			Instance = this;
			moneyCost.text = cost.ToString();
		}

		public void BuyReinforcement()
		{
			// The success event is set before the capacity check, so it is raised even when no
			// unit is bought.
			TutorialEventsCtrl.SetEvent(SuccessEventName, true);

			// One unit per indicator image: with three images, the fourth call returns here
			// without spawning or charging.
			if (reinforcementsCount >= reinforcementsImages.Length)
			{
				return;
			}

			reinforcementsCount++;
			var countToColorMe = 0;

			// Bought slots take colour 1 and the rest colour 0, so reinforcementsColors needs at
			// least two entries; for example, a count of 2 out of 4 images paints images 0-1 with
			// colour 1 and images 2-3 with colour 0.
			for (int i = 0; i < reinforcementsCount; i++)
			{
				countToColorMe++;
				reinforcementsImages[i].color = reinforcementsColors[1];
			}

			for (int i = countToColorMe; i < reinforcementsImages.Length; i++)
			{
				reinforcementsImages[i].color = reinforcementsColors[0];
			}

			GameObject spawnedObject = new GameObject();
			spawnedObject.transform.position = reinforcementSpawn.position;
			var spawnedUnit = spawnedObject.AddComponent<StandaloneGameObject>();
			spawnedUnit.Initialize(reinforcementConfig);

			var unit = spawnedObject.GetComponent<IGameObject>();
			TutorialTargetingController.Instance.AddTarget(unit);

			reinforcements.Add(unit);

			TutorialMoneysElement.Instance.SubstractMoney(cost);
		}

		public void DestroyReinforcements()
		{
			foreach (IGameObject gameObject in reinforcements)
			{
				// Units are killed through their health aspect with 9999 damage rather than by
				// destroying their Unity objects.
				gameObject.GetActiveAspect<IHealthAspect>().DealDamage(9999);
			}

			reinforcements.Clear();

			for (int i = 0; i < reinforcementsImages.Length; i++)
			{
				reinforcementsImages[i].color = reinforcementsColors[0];
			}

			reinforcementsCount = 0;

			TutorialMoneysElement.Instance.ResetBalance();
		}
	}
}
