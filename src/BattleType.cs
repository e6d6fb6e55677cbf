/*
 * Tags an object with a battle category and announces it through the static OnStart event. Start
 * announces only a category other than None, and Initialize announces when it is called after
 * Start. The component also switches an attached minimap indicator to active on enable and
 * inactive when OnDeath is called.
 */
using Assets.Scripts.UI.Extensions;
using Assets.Scripts.UI.MiniMap.Indicators;
using UnityEngine;
using UnityEngine.Serialization;

public class BattleType : MonoBehaviour
{
    public enum Type
    {
        None = 0,
        Player = 10,
        Monster = 20,
        Tower = 30,
        Reinforcement = 40,
        Boss = 50,
        CapturePoint = 60,
        Bridge = 70,
        Wall = 80,
        Camera = 90,
        Talent = 100,
        Heal = 110,
        Water = 120,
		BonusNotification = 130,
    }
	
	[SerializeField] 
	private Type type;
	
	/// <summary>
	/// Static, so one subscription receives every BattleType that announces itself.
	/// </summary>
	public static System.Action<BattleType> OnStart;

	private bool wasStartCalled = false;

	private UIMiniMapIndicator indicator;

	private void Start()
	{
		if (type != Type.None)
		{
			OnStart.SafeInvoke(this);
		}

		wasStartCalled = true;
		Debug.LogError("REMOVED");
	}

	private void OnEnable()
	{
		// The indicator is attached through SetMiniMapInicator; until then, enabling changes
		// nothing.
		if (indicator != null)
		{
			indicator.SetBattleTypeActiveState(true);
		}
	}

	private void OnDeath()
	{
		if (indicator != null)
		{
			indicator.SetBattleTypeActiveState(false);
		}
	}

	public Type Get()
	{
		return type;
	}

	/// <summary>
	/// Before Start, this only stores the type, and Start decides whether to announce. After Start,
	/// it announces here even when the new type is None.
	/// </summary>
	public void Initialize(Type type)
	{
		this.type = type;

		if (wasStartCalled)
		{
			OnStart.SafeInvoke(this);
		}
	}

	public void SetMiniMapInicator(UIMiniMapIndicator newIndicator)
	{
		this.indicator = newIndicator;
	}
}
