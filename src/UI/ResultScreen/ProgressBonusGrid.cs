/*
 * Animates a horizontal row of UI elements. AddGridElement spawns a child and lets the caller
 * configure it. A coroutine then slides the element in from the right to just past the last
 * element and appends it to gridElements. It then shifts the whole row left to keep it centered,
 * overshooting by elementAddingBounceDistance before settling. The two coroutine handles act as a
 * lock: while either is set, add and remove requests are refused with an error, and each coroutine
 * clears its own handle when done. Adding runs on unscaled time, while the removal wait uses
 * Time.deltaTime and so follows Time.timeScale.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace UI.ResultScreen
{
    public class ProgressBonusGrid : MonoBehaviour
    {	
        [Header("UI settings")]
        [SerializeField]
        protected float gridElementsSpacing = 10.0f;

        [Header("Animation settings")]
        [SerializeField] protected float addElementTransitionDuration = 0.5f;
        [SerializeField] protected float removeElementTransitionDuration = 0.5f;
        [SerializeField] protected float repositionDuration = 0.1f;
        [SerializeField] protected float bounceDuration = 0.1f;
        /// <summary>
        /// Extra x shift applied to every element at the end of the reposition. The negative
        /// default makes the row overshoot 40 units left before the bounce pulls it back.
        /// </summary>
        [SerializeField] protected float elementAddingBounceDistance = -40;

        /// <summary>
        /// Invoked with the new element once it is placed off screen, before it slides in.
        /// elementAddDidEnd fires after the lock is released, so its handler may start another add.
        /// </summary>
        public Action<GameObject> elementAddDidStart;
        public Action<GameObject> elementAddDidEnd;

        /// <summary>
        /// Elements in left-to-right order. A new element joins only after its slide, so layout
        /// math during the slide sees the previous last element.
        /// </summary>
        protected List<GameObject> gridElements = new List<GameObject>();

        protected Coroutine addElementCoroutine;
        protected Coroutine removeElementCoroutine;
	
        public void AddGridElement(GameObject elementPrefab, Action<GameObject> configurationCallback = null)
        {
            if(addElementCoroutine != null || removeElementCoroutine != null) 
            {
                Debug.LogError("ProgressBonusGrid - Can't add new element because another action is in progress.");
                return;
            }
            GameObject element = Assets.Scripts.UI.Common.UITools.AddChild(gameObject, elementPrefab);
            // Runs before the animation starts, so the callback can change the element's size,
            // which the end position is computed from.
            if(configurationCallback != null) configurationCallback(element);

            addElementCoroutine = StartCoroutine(AnimateAddingElementCoroutine(element));
        }

        public void RemoveGridElementWithIndex(int index)
        {
            if(addElementCoroutine != null || removeElementCoroutine != null) 
            {
                Debug.LogError("ProgressBonusGrid - Can't remove element because another action is in progress.");
                return;
            }
            if(index < 0 || index >= gridElements.Count) 
            {
                Debug.LogError("ProgressBonusGrid - wrong item index to remove.");
                return;
            }

            // The element stays in gridElements until the removal wait ends.
            var element = gridElements[index];
            removeElementCoroutine = StartCoroutine(AnimateRemovingElementCoroutine(element));
        }
        protected IEnumerator AnimateAddingElementCoroutine(GameObject element)
        {
            // Keeps the element's current world height and builds a world point whose x is the
            // screen width plus the element's own width. That point is converted into the grid's
            // local space as the slide start.
            var elementCurrentScreenPositionY = element.transform.TransformPoint(Vector3.zero).y;
            var elementRectTransform = element.GetComponent<RectTransform>();

            var startExtralePositionX = Screen.width + elementRectTransform.rect.width;
            var tmpPosition = new Vector3(startExtralePositionX, elementCurrentScreenPositionY, 0);
            element.transform.localPosition = gameObject.transform.InverseTransformPoint(tmpPosition);
            if(elementAddDidStart != null) elementAddDidStart(element);

            // MOVE ITEM TO GRID POSITION
            float animationProgres = 0.0f;
            // Progress climbs each frame by unscaledDeltaTime divided by the duration.
            // Vector3.Lerp clamps t to 1, so the last frame lands exactly on the end position even
            // when progress overshoots.
            float animationRate = 1.0f / addElementTransitionDuration;

            var startPosition = element.transform.localPosition;
            var endPosition = GetNewElementEndingPosition(element);
            while (animationProgres < 1.0f) 
            {
                animationProgres += Time.unscaledDeltaTime * animationRate;
                element.transform.localPosition = Vector3.Lerp(startPosition, endPosition, animationProgres);
                yield return null;
            }

            // GRID REPOSITION
            gridElements.Add(element);

            // Snapshots are taken before anything moves, because the final positions are computed
            // as offsets from the current ones.
            var originalPositions = GetInitialPositionsForReposition();
            var originalFinalPositions = GetFinalPositionsForReposition();
            var finalPositionsWithBounce = ShiftXComponent(originalFinalPositions, elementAddingBounceDistance);

            animationProgres = 0.0f;
            animationRate = 1.0f / repositionDuration;
            while (animationProgres < 1.0f) 
            {
                animationProgres += Time.unscaledDeltaTime * animationRate;
                for(int i = 0; i < gridElements.Count; i++)
                {
                    var gridElement = gridElements[i];
                    gridElement.transform.localPosition = Vector3.Lerp(originalPositions[i], finalPositionsWithBounce[i], animationProgres);
                }
                yield return null;
            }


            // BOUNCE ANIMATION
            animationProgres = 0.0f;
            animationRate = 1.0f / bounceDuration;
            while (animationProgres < 1.0f) 
            {
                animationProgres += Time.unscaledDeltaTime * animationRate;
                for(int i = 0; i < gridElements.Count; i++)
                {
                    var gridElement = gridElements[i];
                    gridElement.transform.localPosition = Vector3.Lerp(finalPositionsWithBounce[i], originalFinalPositions[i], animationProgres);
                }
                yield return null;
            }

            // Clearing the handle releases the lock, so AddGridElement and
            // RemoveGridElementWithIndex accept new requests again.
            if(addElementCoroutine != null)
            {
                StopCoroutine(addElementCoroutine);
                addElementCoroutine = null;
            }

            if(elementAddDidEnd != null) elementAddDidEnd(element);
        }

        /// <summary>
        /// Waits the remove duration and then drops the element from the list and destroys it;
        /// the other cards are not repositioned.
        /// </summary>
        protected IEnumerator AnimateRemovingElementCoroutine(GameObject element)
        {
            float animationProgres = 0.0f;
            float animationRate = 1.0f / removeElementTransitionDuration;
            while (animationProgres < 1.0f) 
            {
                animationProgres += Time.deltaTime * animationRate;
                yield return null;
            }

            gridElements.Remove(element);
            Destroy(element);
		
            if(removeElementCoroutine != null)
            {
                StopCoroutine(removeElementCoroutine);
                removeElementCoroutine = null;
            }
        }
		
        /// <summary>
        /// The first element goes to x 0. Otherwise the centre-to-centre distance is half of each
        /// width plus the spacing. Example: last element at x 0 with width 100, new width 80 and
        /// spacing 10 give 50 + 10 + 40 = 100. The y and z values come from the element's own local
        /// position, which is the height set for the slide start.
        /// </summary>
        protected Vector3 GetNewElementEndingPosition(GameObject element)
        {
            var elementRectTransform = element.GetComponent<RectTransform>();
            var newElementTargetPositionX = 0.0f;
            GameObject lastGridElement = gridElements.Count > 0 ? gridElements[gridElements.Count-1] : null;
            if(lastGridElement != null)
            {
                var lastElementRectTransform = lastGridElement.GetComponent<RectTransform>();
                float tmpWidth = lastElementRectTransform.rect.width/2.0f + gridElementsSpacing + elementRectTransform.rect.width/2.0f;
                newElementTargetPositionX = lastElementRectTransform.localPosition.x + tmpWidth;

            }

            return new Vector3(newElementTargetPositionX, elementRectTransform.localPosition.y, elementRectTransform.localPosition.z);
        }

        /// <summary>
        /// Current positions in gridElements order, used as the lerp starts of the reposition.
        /// </summary>
        protected List<Vector3> GetInitialPositionsForReposition()
        {
            var result = new List<Vector3>();
            foreach(var currentElement in gridElements)
            {
                result.Add(currentElement.transform.localPosition);
            }
            return result;
        }

        /// <summary>
        /// This method moves all elements to the center of the grid
        /// </summary>
        protected List<Vector3> GetFinalPositionsForReposition()
        {
            // get total size of grid 
            float tmpWidth = 0;
            // Total width is the sum of widths plus one spacing between each pair of neighbours.
            // Example: widths 100 and 80 with spacing 10 give 190.
            foreach(var currentElement in gridElements)
            {
                var tmpRectTransform= currentElement.GetComponent<RectTransform>();
                tmpWidth += tmpRectTransform.rect.width + gridElementsSpacing;
            }
            if(gridElements.Count > 0) tmpWidth -= gridElementsSpacing;

            // calculate X offset
            float xOffset = 0;
            if(gridElements.Count > 1)
            {
                var lastElement = gridElements[gridElements.Count-1];
                var lastElementRectTransform = lastElement.GetComponent<RectTransform>();
                
                float gridWithoutLastElement = tmpWidth - (lastElementRectTransform.rect.width + gridElementsSpacing);

                // This simplifies to half of the last element's width plus the spacing. In the
                // example, gridWithoutLastElement is 100 and the offset is 95 - 50 = 45, so every
                // element moves 45 left and the row stays centered where it was before the newest
                // element arrived. With one element the offset is 0, leaving it at x 0.
                xOffset = tmpWidth/2.0f - gridWithoutLastElement/2.0f;
            }
            else
            {
                xOffset = 0;
            }

            // move them
            var result = new List<Vector3>();
            for(int i = 0; i < gridElements.Count; i++)
            {
                var currentElement = gridElements[i];
                var currentElementRectTransform = currentElement.GetComponent<RectTransform>();
                var tmpPosition = currentElement.transform.localPosition;
                // Positions are relative to where the elements are now, so the result is right
                // only when taken before they move.
                tmpPosition.x -= xOffset;
                result.Add(tmpPosition);
            }

            return result;
        }

        /// <summary>
        /// Returns a new list and leaves the input list unchanged.
        /// </summary>
        protected List<Vector3> ShiftXComponent(List<Vector3> initialVectorList, float shift)
        {
            var result = new List<Vector3>();
            foreach(var vector in initialVectorList)
            {
                result.Add(new Vector3(vector.x + shift, vector.y, vector.z));
            }
            return result;
        }
    }
}
