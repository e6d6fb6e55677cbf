/*
 * Scrolls a row of child elements along direction as an endless loop. The grid itself moves, and
 * each time it passes one element spacing it steps back while the last element moves to the front,
 * playing a tick. StartMove runs constant-speed motion and DecelerationTo lowers the shared
 * currentSpeed beside it. StopAtElement stops both and keeps scrolling until the target element
 * reaches the selected slot, glides it there, then calls back. Elements are laid out so the one at
 * selectedElementIndex sits at the grid's origin.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    [RequireComponent(typeof(AudioSource))]
    public partial class RouletteGrid : MonoBehaviour
    {
        [SerializeField] private Transform grid;
        /// <summary>
        /// The spacing between neighbouring elements, in grid-local units before the grid's scale.
        /// </summary>
        [SerializeField] private float elementOffcet;
        [SerializeField] private float speed;
        /// <summary>
        /// The index whose slot is the grid origin, where a stopped element ends up.
        /// </summary>
        [SerializeField] private int selectedElementIndex = 3;
        [SerializeField] private ScrollRect scrollRect;
        [SerializeField] private AudioClip[] tickSounds = { };

        private float currentSpeed;
        private List<GameObject> elements = new List<GameObject>();

        public Transform RootTransform
        {
            get { return grid; }
        }

        public void Clear()
        {
            foreach (var elem in elements)
                Destroy(elem);
            elements.Clear();
            // Clear destroys every added element and resets the speed, but running coroutines keep
            // going.
            currentSpeed = speed;
        }

        public void AddElement(GameObject element)
        {
            if (elements.Contains(element))
                return;
            // Duplicates are ignored. Each new element is reparented, set to half scale, and the
            // whole row is laid out again.
            element.transform.parent = RootTransform;
            element.transform.localScale = new Vector3(.5f,.5f,.5f);
            elements.Add(element);
            ReposElements();
        }

        public void StartMove()
        {
            // Stopping all coroutines first ends any deceleration or stop sequence before
            // restarting at full speed.
            StopAllCoroutines();
            currentSpeed = speed;
            StartCoroutine(Move());
        }

        public void DecelerationTo(float toCoef = 0.5f)
        {
            // Runs alongside Move and passes its own default of 0.5 over the coroutine's 0.75.
            StartCoroutine(DecelerationCoroutine(toCoef));
        }

        public void StopAtElement(GameObject targetElement, Action onEndDelegate)
        {
            StopAllCoroutines();
            StartCoroutine(StopAtElementCoroutine(targetElement, onEndDelegate));
        }

        IEnumerator Move()
        {
            while (true)
            {
                LoopMove(currentSpeed * Time.deltaTime);
                yield return null;
            }
        }

        IEnumerator DecelerationCoroutine(float toCoef = 0.75f)
        {
            while (currentSpeed > speed * toCoef)
            {
                yield return null;
                // Speed drops by 10 × speed per second down to the floor: with speed 100 and
                // toCoef 0.5, it falls from 100 to 50 in 0.05 s.
                currentSpeed = Mathf.Clamp(currentSpeed - speed * 10 * Time.deltaTime, speed * toCoef, Single.MaxValue);
            }
        }

        IEnumerator StopAtElementCoroutine(GameObject stopElement, Action onEndDelegate)
        {
            float startTime = Time.unscaledTime;
            bool centerElementIsSet = false;

            while (true)
            {
                int stopElementIndex = elements.IndexOf(stopElement);
                // Phase one keeps scrolling for at least one unscaled second and until the
                // target's index reaches the selected slot. Each wrap moves the last element to
                // index 0 and shifts every other one up by one, so the target eventually gets
                // there.
                if (!centerElementIsSet && (stopElementIndex < selectedElementIndex || Time.unscaledTime - startTime < 1))
                {
                    LoopMove(currentSpeed * Time.deltaTime);
                }
                else
                {
                    centerElementIsSet = true;
                }

                if (centerElementIsSet)
                {
                    // Phase two moves at half speed toward the selected slot. Once the gap fits in
                    // one frame, a final step closes it, the callback runs and the grid returns to
                    // zero.
                    Vector3 posElementForFinishMove = GetElementPos(stopElementIndex);
                    Vector3 finishPos = GetElementPos(selectedElementIndex);
                    float distFrame = 0.5f * currentSpeed * Time.deltaTime;

                    if (Vector3.Distance(posElementForFinishMove, finishPos) > distFrame)
                    {
                        LoopMove(distFrame);
                    }
                    else
                    { 
                        // Unlike the other steps, this last one is multiplied by the grid's x
                        // scale.
                        LoopMove(Vector3.Distance(posElementForFinishMove, finishPos) * grid.localScale.x);
                        if(onEndDelegate != null)
                            onEndDelegate.Invoke();
                        grid.localPosition = Vector3.zero;
                        break;
                    }
                }

                yield return null;
            }
        }

        private void LoopMove(float dist)
        {
            if (elements.Count > 0)
            {
                // Moves the grid by dist, then steps back one scaled spacing per wrap. With
                // spacing 100, scale 1, and a 250 move from 0, it wraps twice: 250 to 150 to 50,
                // with two ticks.
                Vector3 dir = direction.normalized;
                grid.localPosition += dir * dist;
                Vector3 ofsetVector = dir * elementOffcet;
                ofsetVector.Scale(grid.localScale);
                bool isReposForElements = false;
                // The dot product keeps only forward overshoot, so a negative move never rotates
                // elements.
                while (Vector3.Dot(grid.localPosition, ofsetVector) > 0 &&
                       grid.localPosition.sqrMagnitude > ofsetVector.sqrMagnitude)
                {
                    grid.localPosition -= ofsetVector;
                    var last = elements[elements.Count - 1];
                    elements.RemoveAt(elements.Count - 1);
                    elements.Insert(0, last);
                    isReposForElements = true;
                    PlayTickSound();
                }

                if (isReposForElements)
                    ReposElements();
            }
        }
        
        private void PlayTickSound()
        {
            if (tickSounds.Length > 0)
            {
                // The AudioSource is guaranteed by RequireComponent; a random tick clip plays once
                // per wrap.
                var audioSource = GetComponent<AudioSource>();
                audioSource.PlayOneShot(tickSounds[UnityEngine.Random.Range(0, tickSounds.Length)]);
            }
        }

        private void ReposElements()
        {
            Vector3 dir = direction.normalized;
            // Element i sits at (i − selectedElementIndex) × spacing along direction. With index
            // 3, element 0 is at −3 spacings and element 3 at the origin.
            Vector3 start = -dir * elementOffcet * selectedElementIndex;
            for (int i = 0; i < elements.Count; i++)
            {
                elements[i].transform.localPosition = start;
                start += dir * elementOffcet;
            }
        }

        /// <summary>
        /// Uses the same layout formula as ReposElements for any index, so StopAtElementCoroutine
        /// can measure a gap without reading transforms.
        /// </summary>
        private Vector3 GetElementPos(float index)
        {
            Vector3 dir = direction.normalized;
            Vector3 start = -dir * elementOffcet * selectedElementIndex;
            return start + dir * index * elementOffcet;
        }
    }
}
