/*
 * Defines an aspect whose only member besides its config accessor is an empty Release. It holds no
 * state of its own that needs freeing.
 */
using Core.GameLogic.Aspects;
using Core.GameLogic.Behaviours;
using Core.GameLogic.Data;
using Core.Shared.GameLogic.Aspects.SceneUsersAspects.SpawnBosses;
using Core.Shared.GameLogic.Data;
using Newtonsoft.Json;
using Shared.Models;
using UnityEngine;


namespace Core.Shared.GameLogic.Aspects.ActionAspects
{
	public class SpawnBossesAspect : BaseAspect, ISpawnBossesAspect
	{
		/// <summary>
		/// Each read calls GetConfig again, because the value is not cached in a field.
		/// </summary>
		private SpawnBossesAspectConfig aspectConfig => GetConfig<SpawnBossesAspectConfig>();

		

		public override void Release()
		{

		}


	}
}
