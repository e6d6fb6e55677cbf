/*
 * Scene singleton for tutorial UI: on-screen objectives, floating description labels, a teacher
 * text and voice panel, and arrows that point at targets on the horizontal plane. Awake stores the
 * instance in the static This field and recreates the static lists. The static helpers work
 * through This, so they need a component that has already run Awake in the current scene. Each
 * frame, Update steers every registered arrow while the game is in any in-game state.
 */
using System.Collections.Generic;
using SolleTia.BackEnd;
using UnityEngine;

namespace UI.UGUI
{
    public class NGUITutorialCtrl : MonoBehaviour {
        /// <summary>
        /// The last instance to run Awake. Static methods dereference it directly, so an instance
        /// must have woken before they are called.
        /// </summary>
        protected static NGUITutorialCtrl This;

        public GameObject objetivePrefab;
        public GameObject tutorialDescriptionPrefab;
        public GameObject tutorialDescriptionsRoot;

        /// <summary>
        /// These static lists outlive any single component, so Awake recreates them to drop entries
        /// left from a previous scene.
        /// </summary>
        static List<UIObjectiveHandler> objectives = new List<UIObjectiveHandler>();
        static List<GameObject> createdTutorialDescriptions = new List<GameObject>();

        public UITeacherHandler teacher;
        public AudioSource teacherSoundChanel;
        public GameObject arrowPrefab;
        protected List<TutorialArrow> tutorialArrows = new List<TutorialArrow>();

        /// <summary>
        /// One world-space arrow, created hidden, that turns toward its target on the horizontal
        /// plane and hides when within limitDistance of it.
        /// </summary>
        protected class TutorialArrow
        {
            public string        arrowId;
            public GameObject    arrowObject;
            public Transform     arrowTarget;

            /// <summary>
            /// World distance at or below which the arrow hides. For example, an arrow 4 units from
            /// its target is hidden and one 6 units away is shown.
            /// </summary>
            public float limitDistance = 5f;

            public TutorialArrow(string arrowId, GameObject arrowPrefab, Transform arrowTarget)
            {
                this.arrowId = arrowId;
                this.arrowTarget = arrowTarget;
                // Instantiated without a parent and inactive; the first update decides whether it
                // becomes visible.
                this.arrowObject = Instantiate(arrowPrefab);
                this.arrowObject.SetActive(false);
            }

            public void UpdateArrowDirectionAndVisibility()
            {
                // A missing target or arrow object hides the arrow, if it still exists, instead of
                // steering it.
                if (arrowTarget == null || arrowObject == null)
                {
                    if(arrowObject != null && arrowObject.activeSelf)
                        arrowObject.SetActive(false);
                    return;
                }

                Vector3 deltaPosition = arrowTarget.position - arrowObject.transform.position;
                if (deltaPosition.magnitude <= limitDistance)
                {
                    if(arrowObject.activeSelf)
                        arrowObject.SetActive(false);
                    return;
                }
                else
                {
                    if(!arrowObject.activeSelf)
                        arrowObject.SetActive(true);
                }


                // The distance check above uses the full 3D distance, but the heading ignores
                // height. A delta of (3, 10, 4) gives a distance of about 11.2, so the arrow
                // shows, and its forward becomes (0.6, 0, 0.8).
                deltaPosition.y = 0;
                arrowObject.transform.forward = deltaPosition.normalized;
            }
        }

        //Objective
        public static void AddObjective(string uniqueName, string text, List<string> trueEvents, List<string> falseEvents)
        {
        }

        /// <summary>
        /// Only the first objective with a matching name is faded; any duplicates are left alone.
        /// </summary>
        public static void FadeRemoveObjective(string uniqueName, float fadeTime)
        {
            foreach (var objective in objectives)
            {
                if (objective.uniqueName == uniqueName)
                {
                    objective.FadeDestroy(fadeTime);
                    break;
                }
            }
        }

        /// <summary>
        /// Stops at the first match. The break also keeps the foreach from continuing after the
        /// overload below has changed the list it is enumerating.
        /// </summary>
        public static void RemoveObjective(string uniqueName)
        {
            foreach (var objective in objectives)
            {
                if (objective.uniqueName == uniqueName)
                {
                    RemoveObjective(objective);
                    break;
                }
            }
        }

        /// <summary>
        /// Drops the handler from tracking and destroys its game object; Unity's Destroy takes
        /// effect at the end of the frame.
        /// </summary>
        public static void RemoveObjective(UIObjectiveHandler handler)
        {
            objectives.Remove(handler);
            Destroy(handler.gameObject);
        }

        /// <summary>
        /// Destroys every object first and empties the list only after the loop, since changing the
        /// list inside the foreach would break enumeration.
        /// </summary>
        public static void ClearAllObjective()
        {
            foreach (var objective in objectives)
                Destroy(objective.gameObject);
            objectives.Clear();
        }

        //tutorial description - any info on screen for player
        protected static UITutorialDescription CreatTutorialDescription(string name, string text, Vector3 pixelOffcet, UITutorialDescription.Orientation orientation)
        {
            // Reuses and reactivates an existing description with the same name. Otherwise it
            // instantiates one under the descriptions root, records it and names it so later
            // lookups find it. In both cases text, offset and orientation are then reset.
            GameObject go = FindTutorialDescription(name);
            if (go != null)
            {
                go.SetActive(true);
            }
            else
            {
                go = Instantiate(This.tutorialDescriptionPrefab, This.tutorialDescriptionsRoot.transform);
                createdTutorialDescriptions.Add(go);
                go.gameObject.name = name;
            }

            UITutorialDescription description = go.GetComponent<UITutorialDescription>();
            description.SetText(text);
            description.SetPixelOffcet(pixelOffcet);
            description.SetOrientation(orientation);
            return description;
        }

        /// <summary>
        /// Shares creation and reuse with CreatTutorialDescription, then makes the label track the
        /// player.
        /// </summary>
        public static void CreatTutorialDescriptionOnPlayer(string name, string text, Vector3 pixelOffcet, UITutorialDescription.Orientation orientation)
        {
            UITutorialDescription description = CreatTutorialDescription(name, text, pixelOffcet, orientation);
            description.TrackPlayer();
        }

        /// <summary>
        /// Shares creation and reuse with CreatTutorialDescription, then anchors the label at a
        /// fixed world position.
        /// </summary>
        public static void CreatTutorialDescriptionWorldPos(string name, string text, Vector3 pixelOffcet, UITutorialDescription.Orientation orientation, Vector3 worldPos)
        {
            UITutorialDescription description = CreatTutorialDescription(name, text, pixelOffcet, orientation);
            description.SetWorldPosition(worldPos);
        }

        /// <summary>
        /// Linear search by object name that returns null when nothing matches. Names stay unique
        /// because creation reuses an existing name instead of adding a second object.
        /// </summary>
        protected static GameObject FindTutorialDescription(string name) 
        {
            foreach (var go in createdTutorialDescriptions)
            {
                if (go.name == name)
                {
                    return go;
                }
            }
            return null;
        }

        #region Code

        /// <summary>
        /// Must run before any static helper is used. It sets This, replaces the static lists and
        /// resets the arrows.
        /// </summary>
        void Awake()
        {
            This = this;
            objectives = new List<UIObjectiveHandler>();
            createdTutorialDescriptions = new List<GameObject>();

            InitArrow();
        }

        void Update()
        {
            UpdateArrow();
        }

        /// <summary>
        /// With force false, a teacher that is present and enabled keeps its current text and the
        /// audio is skipped as well. Audio still plays when there is no teacher component, and it
        /// replaces any clip already on the channel.
        /// </summary>
        public static void AddTeacherText(string text, float duration, AudioClip audio = null, bool force = true)
        {
            if (!force && This.teacher != null && This.teacher.enabled)
                return;
            if(This.teacher != null)
                This.teacher.SetText(text, duration);
            if (audio != null)
            {
                This.teacherSoundChanel.clip = audio;
                This.teacherSoundChanel.Play();
            }
        }

        /// <summary>
        /// Same force and audio rules as the timed overload, but SetText is called without a
        /// duration.
        /// </summary>
        public static void AddTeacherText(string text, AudioClip audio = null, bool force = true)
        {
            if (!force && This.teacher != null && This.teacher.enabled)
                return;
            if (This.teacher != null)
                This.teacher.SetText(text);
            if (audio != null)
            {
                This.teacherSoundChanel.clip = audio;
                This.teacherSoundChanel.Play();
            }
        }

        public static void ClearTeacherText()
        {
            This.teacher.ClearMessage();
        }

        public void HandleConfirmButtonClick()
        {
        }

        /// <summary>
        /// A null or empty id is ignored. Duplicate ids are allowed and each adds its own arrow,
        /// and RemoveTutorialArrow later removes all of them together.
        /// </summary>
        public static void AddTutorialArrow(string arrowId, Transform arrowTarget)
        {
            if (string.IsNullOrEmpty(arrowId))
                return;

            TutorialArrow newArrow = new TutorialArrow(arrowId, This.arrowPrefab, arrowTarget);
            This.tutorialArrows.Add(newArrow);
        }

        public static void RemoveTutorialArrow(string arrowId)
        {
            if (string.IsNullOrEmpty(arrowId))
                return;

            // Destroys the matching arrow objects first, then drops every entry with the id in one
            // RemoveAll, so the list is not changed while it is being enumerated.
            foreach (var arrow in This.tutorialArrows)
                if (arrow.arrowId == arrowId)
                    Destroy(arrow.arrowObject);
            This.tutorialArrows.RemoveAll((s) => { return s.arrowId == arrowId; });
        }

        void InitArrow()
        {
            if (!GameState.AnyIngameState())
                return;

            tutorialArrows.Clear();
        }

        void UpdateArrow()
        {
            // Outside in-game states arrows are not updated, so they keep their last direction and
            // visibility.
            if (!GameState.AnyIngameState() || tutorialArrows.Count == 0)
                return;

            foreach (var arrow in tutorialArrows)
                arrow.UpdateArrowDirectionAndVisibility();
        }
        #endregion
    }
}
