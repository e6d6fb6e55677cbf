/*
 * Plays a bush's enter animation and makes game objects inside it semi-transparent. Trigger enter
 * and exit resolve the collider to its proxied game object and keep a per-object overlap count in
 * objectsInside, so transparency turns on at the first overlap and turns off only when the count
 * falls back to zero. An object entering within SKIP_ANIMATION_DISTANCE plays the animation at
 * once. After checkTriggerInterval seconds, Update replays it for the first object still inside,
 * in range and moving, and restarts the timer. A destroyed object has its count zeroed and its
 * transparency reset.
 */
using System.Collections.Generic;
using Core.Shared.GameLogic.GameObjects;
using Core.Shared.Factories;
using Core.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects;
using UnityEngine;
using Core.GameLogic.Behaviours;
using Core;
using JetBrains.Annotations;

namespace Core.GameLogic.Behaviours
{
	public class TriggeredBush : MonoBehaviour
	{
		private const float SKIP_ANIMATION_DISTANCE = 20f;

		private static readonly int ANIMATOR_ENTER_IN_BUSH = Animator.StringToHash("enter_in_bush");

		private float currentTimerValue;

		private Animator animator;
		private Dictionary<IGameObject, int> objectsInside = new Dictionary<IGameObject, int>();

		[SerializeField]
		private float checkTriggerInterval = 2f;

		[UsedImplicitly]
		void Awake()
		{
			animator = GetComponentInChildren<Animator>();

			if (animator == null)
			{
				Debug.LogError("Bush doesn't has animator!");
			}
		}

		[UsedImplicitly]
		private void Update()
		{
			CheckTriggerTimer();
		}

		private void CheckTriggerTimer()
		{
			// Past the interval the timer stops growing, so this scan repeats every frame until
			// some object qualifies and PlayAnimation resets the timer to 0.
			if (currentTimerValue > checkTriggerInterval)
			{
				foreach (var key in objectsInside.Keys)
				{
					if (objectsInside[key] <= 0)
						continue;

					if (!PlayAnimationVisionRangeCondition(key))
						continue;

					if (PlayAnimationMovableCondition(key))
					{
						// Returning after the first match means one check plays the animation
						// once.
						PlayAnimation();
						return;
					}
				}
			}
			else
			{
				currentTimerValue += Time.deltaTime;
			}
		}

		[UsedImplicitly]
		private void OnTriggerEnter(Collider coll)
		{
			var go     = coll.GetComponent<IProxyTarget<INetworkGameObject>>();
			OnGameObjectEnter(go == null ? null : go.ProxyObject);
		}

		[UsedImplicitly]
		private void OnTriggerExit(Collider coll)
		{
			var go     = coll.GetComponent<IProxyTarget<INetworkGameObject>>();
			OnGameObjectExit(go == null ? null : go.ProxyObject);
		}

		void OnGameObjectEnter(IGameObject enteredObject)
		{
			if (enteredObject == null)
				return;

			if (PlayAnimationVisionRangeCondition(enteredObject))
			{
				PlayAnimation();
			}

			enteredObject.OnDestroy += OnGameObjectDestroy;
			// The count is raised only after this test, so a missing key or a count of 0 marks the
			// first overlapping collider of this object.
			if (!objectsInside.ContainsKey(enteredObject) || objectsInside[enteredObject] == 0)
			{
				SwitchTransparency(enteredObject, true);						// фикс на невидимого наблюдателя через кусты
			}
			ChangeCollisionsCount(enteredObject, true);		
		}


		void OnGameObjectExit(IGameObject leavedObject)
		{
			if (leavedObject == null)
				return;

			leavedObject.OnDestroy -= OnGameObjectDestroy;
			ChangeCollisionsCount(leavedObject, false);
			// Only the last exiting collider clears transparency: two overlapping colliders count
			// 2, the first exit leaves 1, and the object stays semi-transparent.
			if (objectsInside[leavedObject] == 0)
			{
				SwitchTransparency(leavedObject, false);	//кусты могут двигаться, а следовательно - могут выйти из триггера. Точнее могут выйти из зоны видимости.
			}
		}

		void OnGameObjectDestroy(IGameObject leavedObject)
		{
			leavedObject.OnDestroy -= OnGameObjectExit;
			// The key is kept at 0 rather than removed, so the timer scan skips it and a later
			// enter turns transparency back on.
			objectsInside[leavedObject] = 0;
			SwitchTransparency(leavedObject, false, true);
		}

		void ChangeCollisionsCount(IGameObject target, bool add)
		{
			if (objectsInside.ContainsKey(target))
			{
				if (add)
				{
					objectsInside[target]++;
				}
				else
				{
					objectsInside[target]--;

					if (objectsInside[target] < 0)
					{
						Debug.LogError("Значение коллизий не должно быть меньше нуля!");
						objectsInside[target] = 0;
					}
				}
			}
			else
			{
				objectsInside.Add(target, 1);
			}
		}

		/// <summary>
		/// Objects without an active visual aspect are skipped; with reset the aspect's own
		/// ResetTransparency is used instead of a plain on/off value.
		/// </summary>
		void SwitchTransparency(IGameObject target, bool value, bool reset = false)
		{
			var visInt = target.GetActiveAspect<IVisualAspect>();
			if (visInt != null)
			{
				if (reset)
					visInt.ResetTransparency();
				else
					visInt.IsSemiTransparent = value;
			}
		}

		bool PlayAnimationVisionRangeCondition(IGameObject objectInside)
		{
			return MathHelper.IsPointInsideDistance(transform.position, objectInside.Position, SKIP_ANIMATION_DISTANCE);
		}

		bool PlayAnimationMovableCondition(IGameObject objectInside)
		{
			var movableAspect = objectInside.GetActiveAspect<IMovableAspect>();
			return movableAspect != null && movableAspect.IsMoving;
		}

		void PlayAnimation(bool resetTimer = true)
		{
			if (animator != null)
				animator.SetTrigger(ANIMATOR_ENTER_IN_BUSH);

			if (resetTimer)
				currentTimerValue = 0;
		}
	}
}
