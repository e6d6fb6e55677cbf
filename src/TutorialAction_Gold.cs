/*
 * Tutorial step with money-per-time and set-money settings; starting it only logs an error.
 */
using UnityEngine;
using ClientSideTutorials.Scripts.Tutorial.Actions;

public class TutorialAction_Gold : TutorialAction 
{
	public bool enableMoneyPerTime;
	public bool disableMoneyPerTime;

	public bool setMoney;
	public int money;

	public override void StartAction()
	{
		Debug.LogError("REMOVEDDD");
	}
}
