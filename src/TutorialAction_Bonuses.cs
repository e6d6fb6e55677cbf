/*
 * Tutorial step holding two bonus flags, spawning on and destroying off by default.
 */
using UnityEngine;
using ClientSideTutorials.Scripts.Tutorial.Actions;

public class TutorialAction_Bonuses : TutorialAction
{
	public bool destroyAllBonuses = false;
	public bool spawnBonuses = true;

	public override void StartAction()
	{
	}
}
