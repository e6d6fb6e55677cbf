/*
 * Teacher-with-button step that first executes each beforeLogics action in array order, then runs
 * the base teacher display.
 */
using UnityEngine;

namespace Tutorial.DynamicTutorial
{
    public class RaiseEventsAndShowTeacherWithButtonDynamicTutorialStep : ShowTeacherWithButtonDynamicTutorialStep
    {
        [SerializeField] private TutorialOkButtonLogic[] beforeLogics;

        public override void Raise()
        {
            foreach (var logic in beforeLogics)
            {
                logic.Execute();
            }

            base.Raise();
        }
    }
}
