/*
 * A skill owned by a game object, with its config, current target, cooldown time and state. The
 * state is set through SetState, and the OnStateChange event carries the skill and a state.
 */
using System;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine.Networking;

namespace Core.Shared.GameLogic.Configures
{
	/// <summary>
	/// Stored as a byte with spaced values 0, 5, 10 and 20, so a default SkillState is Ready.
	/// </summary>
	public enum SkillState:byte
	{
		Ready,
		NotReady = 5,
		Casting = 10,
		InCoolDown = 20,
	}
	
	public interface ISkill
	{
		IGameObject Owner { get; }
		SkillConfig Config { get; }
		bool IsReady { get; }
		SkillState State { get; }
		IGameObject CurrentTarget { get; }
		float CurrentCooldownTime { get; }
		event Action<ISkill, SkillState> OnStateChange; 
		void SetState(SkillState newState);
		float GetCastTime();
		void OnCustomDeserialize(NetworkReader networkReader, bool isInitialState);
		void UpdateClient();
		void Release();
	}
}
