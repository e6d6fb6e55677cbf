/*
 * Counts the collisions currently tracked by the caster's or the target's ICollisionAspect and
 * compares that count with ComparisonCount. GetCondition picks the collision owner, then picks
 * which collision list to walk from ObjectsType, and hands that list to one of two CalculateCount
 * overloads. Each overload keeps only entries whose layer is in CollisionLayerMask and that pass
 * the optional FilterCondition, called with the collision owner as caster and the collided object
 * as target.
 */
using System;
using System.Collections.Generic;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.Behaviours;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.Configs
{
	/// <summary>
	/// Конфиг условия, проверяющий количество коллизий с указанными параметрами 
	/// </summary>
	[Serializable]
	[CreateAssetMenu(fileName = "CollisionConditionConfig", menuName = "Configs/Condition/CollisionConditionConfig")]
	[SerializeConfigInfo("Проверяет число коллизий указанного типа для Target или Caster-a")]
	public class CollisionCountConditionConfig : ConditionConfig
	{
		[SerializeFieldName("Collision Owner", "Для кого будут проверяться коллизии")]
		[SerializeField]
		public ConditionTargetType CollisionOwner;

		[SerializeField]
		[SerializeFieldName("Comparison Count", "Условие для сравнения числа коллизий")]
		public ComparisonInt ComparisonCount;

		[SerializeFieldName("Objects Type", "Какие обьекты отслеживает монитор")]
		[SerializeField]
		public CollisionConditionMonitorObjectsType ObjectsType;

		[SerializeFieldName("Layer Mask", "Маска по которой отсеиваются коллизии")]
		[SerializeField]
		public LayerMask CollisionLayerMask;

		[SerializeFieldName("Filter Condition", "Дополнительное условие для фильтрации. Owner - наша колизия. Target - фильтруемые. Не забывайте, что условия можно комбинировать через специальное условие.")]
		[SerializeField]
		public ConditionConfig FilterCondition;

		public override bool GetCondition(IGameObject caster, IGameObject target)
		{
			//определяем владельца обработчика коллизий (условие считается для него)
			var collisionOwner = caster;
			// An unhandled enum value logs an error and leaves the caster as the owner.
			switch (CollisionOwner)
			{
				case ConditionTargetType.Caster:
					collisionOwner = caster;
					break;
				case ConditionTargetType.Target:
					collisionOwner = target;
					break;
				default:
					Debug.LogError("Not implemented CollisionOwner");
					break;
			}
			// A null owner, such as Target chosen when no target was given, and an owner without
			// the aspect both lead to the false return below.
			var collisionAspect = collisionOwner == null ? null : collisionOwner.GetActiveAspect<ICollisionAspect>();
			if (collisionAspect == null)
			{
				Debug.LogErrorSkills($"Не получается найти ICollisionAspect у обьекта: {collisionOwner?.GameObjectConfig.name}");
				//если нет обработчика коллизий, то дефольт false.
				return false;
			}

			// An unhandled ObjectsType leaves the count at 0, and that 0 still goes to the
			// comparison below.
			var currentValue = 0;
			//смотрим что мы считаем
			switch (ObjectsType)
			{
				case CollisionConditionMonitorObjectsType.AnyCollision:
					currentValue = CalculateCount(collisionAspect.GetObjectsEnumerable(),collisionOwner);
					break;
				case CollisionConditionMonitorObjectsType.GameObjects:
					currentValue = CalculateCount(collisionAspect.GetGameObjectsEnumerable(), collisionOwner);
					break;
				default:
					Debug.LogError("Not implemented CollisionConditionMonitorObjectsType!");
					break;
			}
			
			//сравниваем текущее число коллизий с указанной маской
			return ComparisonCount.Compare(currentValue);
		}

		/// <summary>
		/// Overload for the Unity objects from GetObjectsEnumerable. The filter target is the
		/// object's IGameObject component; GetComponent returns null when it is absent, so the
		/// filter then receives a null target.
		/// </summary>
		private int CalculateCount(IEnumerable<GameObject> enumerable,IGameObject collisionOwner)
		{
			var currentValue = 0;
			foreach (var gameObjectColl in enumerable)
			{
				//если подходит по маске
				if (HasLayer(gameObjectColl))
				{
					if (FilterCondition != null)
					{
						var filterTarget = gameObjectColl.GetComponent<IGameObject>();
						if (FilterCondition.GetCondition(collisionOwner, filterTarget) == false)
						{
							continue;
						}
					}
					
					currentValue++;
				}
			}

			return currentValue;
		}

		/// <summary>
		/// True when the object's layer bit is already set in the mask, so OR-ing it in changes
		/// nothing. Example: mask 0b101 with layer 2 gives 5|4 = 5, a match; layer 1 gives 5|2 = 7,
		/// no match.
		/// </summary>
		private bool HasLayer(GameObject obj)
		{
			return CollisionLayerMask == (CollisionLayerMask | (1 << obj.layer));
		}


		/// <summary>
		/// Counts the same way as the GameObject overload, but for IGameObject entries from
		/// GetGameObjectsEnumerable. The layer is read from the wrapped gameObject, and the entry
		/// itself is passed as the filter target.
		/// </summary>
		private int CalculateCount(IEnumerable<IGameObject> enumerable, IGameObject collisionOwner)
		{
			var currentValue = 0;
			foreach (var gameObjectColl in enumerable)
			{
				//если подходит по маске
				if (HasLayer(gameObjectColl.gameObject))
				{
					if (FilterCondition != null)
					{
						if (FilterCondition.GetCondition(collisionOwner, gameObjectColl) == false)
						{
							continue;
						}
					}

					currentValue++;
				}
			}

			return currentValue;
		}
	}
}
