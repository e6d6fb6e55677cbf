/*
 * Spawns one enemy per config, each on a new GameObject initialized as a StandaloneGameObject, and
 * registers it as a tutorial target and as a wave element tied to successWaveEvent.
 */
using System.Collections.Generic;
using ClientSideTutorials.Scripts.Tutorial.Elements;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;

namespace ClientSideTutorials.Scripts.Tutorial.Actions
{
	public class TutorialActionSpawnWaves : TutorialAction
	{
		[SerializeField] string successWaveEvent;
		[SerializeField] private List<GameObjectConfig> enemies = new List<GameObjectConfig>();
		[SerializeField] private List<Transform> transforms = new List<Transform>();

		public override void StartAction()
		{
			var transformCounter = 0;
			foreach (var enemy in enemies)
			{
				// Cycles through spawn points: 5 enemies over 2 transforms use points 0, 1, 0, 1,
				// 0; an empty transforms list cannot place any enemy.
				if (transformCounter >= transforms.Count)
				{
					transformCounter = 0;
				}
				
				GameObject go = new GameObject();
				go.transform.position = transforms[transformCounter].position;

				var monoGo = go.AddComponent<StandaloneGameObject>();
				monoGo.Initialize(enemy);
				var gameObject = go.GetComponent<IGameObject>();

				TutorialTargetingController.Instance.AddTarget(gameObject);
				ClientSideTutorials.Scripts.Tutorial.Elements.TutorialControlHandler.Instance.AddWaveElement(gameObject,successWaveEvent);

				transformCounter++;
			}
			
		}
	}
}
