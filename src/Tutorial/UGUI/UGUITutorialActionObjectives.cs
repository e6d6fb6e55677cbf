/*
 * Tutorial action that edits the objective list through UGUITutorialCtrl in a fixed order. It
 * optionally clears everything, then removes the listed objectives, then creates new rows with
 * localized text. Because removal runs before creation, one action can replace an objective under
 * the same unique name.
 */
using System.Collections.Generic;

namespace Tutorial.UGUI {
    using ClientSideTutorials.Scripts.Tutorial.Actions;

    public class UGUITutorialActionObjectives : TutorialAction {

        /// <summary>
        /// Serializable so objectives can be edited as array entries in the Inspector.
        /// </summary>
        [System.Serializable]
        public class Objective {
            public string uniqueName;
            public string text;
            public List<string> trueEvents = new List<string>();
            public List<string> falseEvents = new List<string>();
        }

        [System.Serializable]
        public class ObjectiveToDestroy {
            public string uniqueName;
            public float fadeTime;
        }

        public bool clearAll;
        public Objective[] createObjectives;
        public ObjectiveToDestroy[] removeObjectives;

        public override void StartAction() {
            if(clearAll)
            {
                UGUITutorialCtrl.ClearAllObjective();
            }

            foreach(ObjectiveToDestroy obj in this.removeObjectives)
            {
                // A positive fadeTime fades the row out over that many seconds; zero or a negative
                // value removes it immediately.
                if (obj.fadeTime > 0.0f)
                {
                    UGUITutorialCtrl.FadeRemoveObjective(obj.uniqueName, obj.fadeTime);
                }
                else
                {
                    UGUITutorialCtrl.RemoveObjective(obj.uniqueName);
                }
            }

            foreach (Objective obj in this.createObjectives)
            {
                // obj.text goes through Localization.Get, and the row types out the result rather
                // than the raw value.
                string objText = UI.UGUI.Localization.Get(obj.text, true);
                UGUITutorialCtrl.AddObjective(obj.uniqueName, objText, obj.trueEvents, obj.falseEvents);
            }
        }
    }
}
