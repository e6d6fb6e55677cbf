/*
 * Static front end for the tutorial HUD. The scene instance, stored in This during Awake, owns the
 * objectives grid, the teacher panel and its audio source, and a list of world-space guide arrows.
 * Tutorial actions call the static methods to add, fade or remove objective rows, which live in a
 * static list and are matched by uniqueName. They also show or clear teacher text with an optional
 * sound, and add or remove arrows, which Update re-aims each frame during in-game states. Creating
 * or clearing objectives, teacher text and arrows all read This, so they need Awake to have run.
 */
namespace Tutorial.UGUI {
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.UI;

    public class UGUITutorialCtrl : MonoBehaviour {
        #region Вложенные типы

        /// <summary>
        /// One arrow per Add call, linked to a target Transform. It is created hidden and is shown
        /// only while farther than limitDistance from its target, pointing horizontally at it.
        /// </summary>
        protected class TutorialArrow {
            public string arrowId;
            public GameObject arrowObject;
            public Transform arrowTarget;
            public float limitDistance = 5.0f;

            public TutorialArrow(string arrowId, GameObject arrowPrefab, Transform arrowTarget) {
                this.arrowId = arrowId;
                this.arrowTarget = arrowTarget;
                this.arrowObject = GameObject.Instantiate(arrowPrefab);
                this.arrowObject.SetActive(false);
            }

            public void UpdateArrowDirectionAndVisibility() {
                if(this.arrowTarget == null || this.arrowObject == null) {
                    if(this.arrowObject.activeSelf) {
                        this.arrowObject.SetActive(false);
                    }
                    return;
                }

                // With limitDistance 5, a target 8 units away shows the arrow, and one 4 units
                // away hides it.
                Vector3 arrowToTargetVec = this.arrowTarget.position - this.arrowObject.transform.position;
                if(arrowToTargetVec.magnitude <= this.limitDistance) {
                    if(this.arrowObject.activeSelf) {
                        this.arrowObject.SetActive(false);
                    }
                    return;
                }

                if(!this.arrowObject.activeSelf) {
                    this.arrowObject.SetActive(true);
                }
                // Zeroing y keeps the arrow level, so it turns only around the vertical axis.
                arrowToTargetVec.y = 0.0f;
                this.arrowObject.transform.forward = arrowToTargetVec.normalized;
            }
        }

        #endregion        
		protected static UGUITutorialCtrl This;

		public Transform objectivesGrid;
		public GameObject objetivePrefab;
		/// <summary>
		/// Static and shared. Awake replaces it with a fresh list, dropping entries left by an
		/// earlier instance.
		/// </summary>
		private static List<UGUIObjectiveHandler> objectives = new List<UGUIObjectiveHandler>();

        public UGUITeacherHandler teacher;
        public AudioSource teacherSoundChanel;

        private static List<GameObject> createdTutorialDescriptions = new List<GameObject>();

        public GameObject arrowPrefab;
        protected List<TutorialArrow> tutorialArrows = new List<TutorialArrow>();

        public static void AddObjective(string uniqueName, string text, List<string> trueEvents, List<string> falseEvents) {
            // Parented under objectivesGrid so the grid's layout positions the row. uniqueName is
            // not checked for duplicates; a repeated name adds a second row, and lookups by name
            // find the earlier one first.
            GameObject objectiveGo = GameObject.Instantiate(This.objetivePrefab, This.objectivesGrid) as GameObject;
            UGUIObjectiveHandler handler = objectiveGo.GetComponent<UGUIObjectiveHandler>();
            handler.uniqueName = uniqueName;
            handler.SetText(text);
            // The lists are assigned by reference, so the row reads the same List objects the
            // caller passed in.
            handler.trueEvents = trueEvents;
            handler.falseEvents = falseEvents;
            objectives.Add(handler);
        }

        public static void FadeRemoveObjective(string uniqueName, float fadeTime) {
            // Only the first row with this name is faded.
            foreach(UGUIObjectiveHandler handler in objectives) {
                if(handler.uniqueName == uniqueName) {
                    handler.FadeDestroy(fadeTime);
                    break;
                }
            }
        }

        public static void RemoveObjective(string uniqueName) {
            foreach(UGUIObjectiveHandler handler in objectives) {
                if(handler.uniqueName == uniqueName) { 
                    // The break is required: RemoveObjective changes objectives, and continuing
                    // the foreach would throw InvalidOperationException.
                    RemoveObjective(handler);
                    break;
                }
            }
        }

        public static void RemoveObjective(UGUIObjectiveHandler handler) {
            objectives.Remove(handler);
            // Unity defers Destroy until the end of the frame; the handler leaves the list at
            // once.
            Destroy(handler.gameObject);
        }

        public static void ClearAllObjective() {
            foreach(UGUIObjectiveHandler obj in objectives)
            {
                Destroy(obj.gameObject);
            }
            objectives.Clear();
            // Because Destroy is deferred, the old rows are detached now. Rows added afterwards,
            // such as those the objectives action creates in the same call, are then the only
            // children of the grid. Any other children of the grid are detached as well.
            This.objectivesGrid.transform.DetachChildren();
        }

        /// <summary>
        /// Matches on GameObject name and returns the first match, or null.
        /// </summary>
        protected static GameObject FindTutorialDescription(string name) {
            foreach(GameObject desc in createdTutorialDescriptions) {
                if(desc.name == name) {
                    return desc;
                }
            }
            return null;
        }

		void Awake() {
            This = this;
            objectives = new List<UGUIObjectiveHandler>();
            createdTutorialDescriptions = new List<GameObject>();
            this.InitArrow();
		}

		private void Update() {
            this.UpdateArrow();
		}

        public static void AddTeacherText(string text, float duration, AudioClip audio = null, bool force=true) {
            // With force false, a message that is still showing (the teacher stays enabled until
            // it hides) blocks the new text and its sound.
            if (!force && This.teacher != null && This.teacher.enabled) {
                return;
            }
            if(This.teacher != null) {
                This.teacher.SetText(text, duration);
            }
            // The sound plays even when there is no teacher panel, and it replaces whatever clip
            // the channel was playing.
            if(audio != null) {
                This.teacherSoundChanel.clip = audio;
                This.teacherSoundChanel.Play();
            }
        }

        /// <summary>
        /// Without a duration, the message stays until it is cleared or replaced.
        /// </summary>
        public static void AddTeacherText(string text, AudioClip audio = null, bool force = true) {
            if(!force && This.teacher != null && This.teacher.enabled) {
                return;
            }
            if (This.teacher != null) {
                This.teacher.SetText(text);
            }

            if (audio != null) {
                This.teacherSoundChanel.clip = audio;
                This.teacherSoundChanel.Play();
            }
        }

        public static void ClearTeacherText() {
            This.teacher.ClearMessage();
        }

        public void HandleConfirmButtonClick()
        {
        }

        //显示箭头指示
        public static void AddTutorialArrow(string arrowId, Transform arrowTarget)
        {
            // The call is ignored if the id is empty, there is no instance, or the target is null.
            // Ids are not unique; adding the same id twice creates two arrows.
            if (!string.IsNullOrEmpty(arrowId) && This != null && arrowTarget != null)
            {
                TutorialArrow newArrow = new TutorialArrow(arrowId, This.arrowPrefab, arrowTarget);
                This.tutorialArrows.Add(newArrow);
            }
        }

        public static void RemoveTutorialArrow(string arrowId)
        {
            if (!string.IsNullOrEmpty(arrowId))
            {
                foreach (TutorialArrow arrow in This.tutorialArrows)
                {
                    if (arrow.arrowId == arrowId)
                    {
                        // Every arrow with the id has its object destroyed here, and RemoveAll
                        // then drops the entries. Removing inside the foreach would throw.
                        Destroy(arrow.arrowObject);
                    }
                }
                This.tutorialArrows.RemoveAll(s => s.arrowId == arrowId);
            }
        }

        private void InitArrow() {
            Debug.LogError("REMOVEDDD");
        }

        private void UpdateArrow() {
            // Arrows are neither aimed nor shown or hidden outside in-game states.
            if (!GameState.AnyIngameState() || this.tutorialArrows.Count == 0)
            {
                return;
            }

            foreach (TutorialArrow tutorialArrow in this.tutorialArrows)
            {
                tutorialArrow.UpdateArrowDirectionAndVisibility();
            }
        }
    }
}
