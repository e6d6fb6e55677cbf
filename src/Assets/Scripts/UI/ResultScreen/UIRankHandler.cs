/*
 * Drives a rank badge and its star and tier-progress pieces on the result screen. SetRank builds
 * the badge for one full rank value at once, while AnimateToRank runs a coroutine that plays the
 * change from the stored rank to a new one. The coroutine glows the current stars, fills or breaks
 * stars one by one, and on a tier change shrinks the badge with the scale tweener, rebuilds the
 * background, stars and tier pieces at zero scale, grows it back and plays the rest of the stars.
 * Stars are UIRankStarHandler instances spawned from starPrefab, and StopAnimation cancels any
 * running change and restores full scale.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UI.UGUI;
using Assets.Scripts.UI.Common;

namespace Assets.Scripts.UI.ResultScreen
{
	/// <summary>
	/// Rank badge with the character icon, background tier, stars and tier progress.
	/// currentRankFullNumber is the rank the badge shows now. It is updated by SetRank, or by
	/// the animation when it finishes.
	/// </summary>
	public class UIRankHandler : MonoBehaviour
	{
		public Image armorerCharacterIconSprite;
		public Image scoutCharacterIconSprite;
		public Image tankCharacterIconSprite;
		public Image catCharacterIconSprite;
		public Image bearCharacterIconSprite;
		public Image skunkCharacterIconSprite;
		public Image hedgehogCharacterIconSprite;
		public Image raccoonCharacterIconSprite;
		public Image mopsCharacterIconSprite;
		public Image batCharacterIconSprite;
		public Image chameleonCharacterIconSprite;
		public Image kittyCharacterIconSprite;
		public Image butterflyCharacterIconSprite;

		/// <summary>
		/// Must be ordered by rank threshold from high to low, because SetRankBack uses the first
		/// entry whose threshold the rank reaches.
		/// </summary>
		public RankBackSprite[] backSprites;
		/// <summary>
		/// Same high-to-low ordering rule as backSprites; GetRankTierProgressSprite takes the first
		/// matching entry.
		/// </summary>
		public RankTierProgressSprite[] rankTierProgressSprites;

		public GameObject starPrefab;
		/// <summary>
		/// Alternative holder layouts; the first one with enough holders is used, and every holder
		/// of it gets a star.
		/// </summary>
		public StarPositions[] starPositions;
		public StarPositions[] rankTierProgressPositions;

		[SerializeField] private Animator selfAnimator;
		[SerializeField] private Text rankText;
		/// <summary>
		/// The grayscale state is applied to all of these; the first one's material is also the
		/// base for tier-progress images, so the array must not be empty.
		/// </summary>
		[SerializeField] private Image[] selfImages;
		/// <summary>
		/// Indexed directly by the grayscale state, so every state passed to SetGrayscaleState
		/// needs an entry here.
		/// </summary>
		[SerializeField] private Color[] colorsForRankText;

		private const int ADDITIONAL_STAR_STREAK = 3;

		private List<UIRankStarHandler> stars = new List<UIRankStarHandler>();
		private Coroutine _starAnimCoroutine;

		/// <summary>
		/// -1 until SetRank or a finished animation stores a real value; the coroutine starts from
		/// whatever is stored here.
		/// </summary>
		private int currentRankFullNumber = -1;

		private List<GameObject> rankTierProgressObjects = new List<GameObject>();


		/// <summary>
		/// Forces the normal size and the non-grayscale look, then cancels any running animation
		/// and resets the scale before starting a new one, so only one change plays at a time.
		/// </summary>
		public void AnimateToRank(int newRankFullNumber, float startDelay = 0.3f, AfterAnimationMethod afterAnimationMethod = null)
		{
			SetSize(true);
			SetGrayscaleState(0);

			newRankFullNumber = UIRankTools.ValidateRank(newRankFullNumber);
			StopAnimation();
			_starAnimCoroutine = StartCoroutine(StarAnimCoroutine(newRankFullNumber, startDelay, afterAnimationMethod));
		}

		/// <summary>
		/// Builds the badge at once with no animation. Filled stars are the rank progress clamped
		/// to the star count, for example progress 5 with 3 stars gives 3 filled and progress -1
		/// gives 0.
		/// </summary>
		public void SetRank(int rankFullNumber, bool withStars = false, bool animationState = true)
		{
			rankFullNumber = UIRankTools.ValidateRank(rankFullNumber);
			currentRankFullNumber = rankFullNumber;

			var rank = UIRankTools.RankFromFullRankValue(rankFullNumber);
			var rankProgress = UIRankTools.RankProgressFromFullRankValue(rankFullNumber);
			var starsCount = UIRankTools.GetStarsForRank(rank);
			var rankTierProgress = UIRankTools.RankTierProgressFromFullRankValue(rankFullNumber);

	        SetRankBack(rank);
			// Rank 25 gets no stars and no tier-progress pieces; stars also stay empty unless
			// withStars is true.
			if (withStars && rank != 25)
	        {
	            ShowStars(starsCount, Mathf.Clamp(rankProgress, 0, starsCount));
			}
			else
			{
				RemoveStars();
			}

			if (rank != 25)
	        {
	            ShowRankTierProgress(rank, rankTierProgress);
			}
			else
			{
				ClearRankTierProgress();
			}


			rankText.text = $"{UIRankTools.RankFullStringRepresentation(UIRankTools.RankFromFullRankValue(rankFullNumber), false)}\n{UIRankTools.RankToString(rankFullNumber, false)}";
			selfAnimator.SetBool("IsNormal", animationState);
			// Restarts the idle state from its beginning on the base layer so the badge does not
			// keep the timing of a previous state.
			selfAnimator.Play(animationState ? "IdleNormal" : "IdleLittle", -1, 0f);
		}

		/// <summary>
		/// Each call gives every image a new material copy, so changing the grayscale flag does not
		/// alter the shared material of other badges.
		/// </summary>
		public void SetGrayscaleState(int grayScaleState)
		{
			foreach(var image in selfImages)
			{
				SetGrayscaleMaterial(image, image.material, grayScaleState);
			}

			foreach(var rankTierProgressObject in rankTierProgressObjects)
			{
				// Tier-progress pieces read their image from their first child and use the first
				// badge image's material as the base.
				SetGrayscaleMaterial(rankTierProgressObject.transform.GetChild(0).GetComponent<Image>(), selfImages[0].material, grayScaleState);
			}

			rankText.color = colorsForRankText[grayScaleState];

			// Also makes the rank text visible again after any earlier state that hid it.
			rankText.gameObject.SetActive(true);
		}

		public void SetSize(bool isNormal)
		{
			selfAnimator.SetBool("IsNormal", isNormal);
		}

		private void SetGrayscaleMaterial(Image image, Material newMaterial, int grayScaleState)
		{
			Material uMaterial = Instantiate(newMaterial);

			image.material = uMaterial;
			image.material.SetFloat("_IsGrayscale", grayScaleState);
		}

		public void SetCharacterType(string character)
		{
			// Exactly one icon is shown for a known character id; the raccoon icon serves two ids,
			// and an unknown id hides all of them.
			armorerCharacterIconSprite.gameObject.SetActive(character == "Character-Armorer");
			scoutCharacterIconSprite.gameObject.SetActive(character == "Character-Scout");
			tankCharacterIconSprite.gameObject.SetActive(character == "Character-Tank");
			catCharacterIconSprite.gameObject.SetActive(character == "Character-Cat");
			raccoonCharacterIconSprite.gameObject.SetActive(
				character == "Character-Raccoon" ||
				character == "Character-RaccoonRobot");
			skunkCharacterIconSprite.gameObject.SetActive(character == "Character-Skunk");
			bearCharacterIconSprite.gameObject.SetActive(character == "Character-Bear");
			hedgehogCharacterIconSprite.gameObject.SetActive(character == "Character-Hedgehog");
			mopsCharacterIconSprite.gameObject.SetActive(character == "Character-Mops");
			batCharacterIconSprite.gameObject.SetActive(character == "Character-Bat");
			chameleonCharacterIconSprite.gameObject.SetActive(character == "Character-Chameleon");
			kittyCharacterIconSprite.gameObject.SetActive(character == "Character-Kitty");
			butterflyCharacterIconSprite.gameObject.SetActive(character == "Character-Butterfly");
		}

	    protected void SetRankBack(int rank)
	    {
	        foreach (var back in backSprites)
	            back.rankBack.SetActive(false);

			// With thresholds 20, 10 and 0 and rank 15, index 0 fails and index 1 is shown; a rank
			// below every threshold shows no background.
			for (var i = 0; i < backSprites.Length; i++)
			{
				if (rank >= backSprites[i].rank)
				{
					backSprites[i].rankBack.SetActive(true);
					break;
				}
			}
	    }

	    protected Transform[] GetStarsPositions(int count)
	    {
	        foreach (var position in starPositions)
	            if (position.positions.Length >= count)
					return position.positions;

	        // When no layout has enough holders, the last one is used, so the star count can be
	        // smaller than requested.
	        return this.starPositions[this.starPositions.Length-1].positions;
	    }

	    protected Transform[] GetRankTierProgressPositions(int count)
	    {
	        foreach (var position in rankTierProgressPositions)
	            if(position.positions.Length >= count)
					return position.positions;

			return this.rankTierProgressPositions[this.rankTierProgressPositions.Length-1].positions;
	    }

	    protected void RemoveStars()
	    {
	        foreach (var star in stars)
	            Destroy(star.gameObject);
	        stars.Clear();
	    }

	    /// <summary>
	    /// The number of stars equals the holder count of the chosen layout, not count: with
	    /// layouts of 3 and 5 holders and count 4, five stars appear and the first filledCount of
	    /// them are filled.
	    /// </summary>
	    protected void ShowStars(int count, int filledCount, bool stopAnimation = true)
	    {
	        // The coroutine passes false here because it rebuilds stars in the middle of its own
	        // run and must not stop itself.
	        if (stopAnimation)
	            StopAnimation();

	        RemoveStars();
	        var holders = GetStarsPositions(count);
	        var progress = 0;

	        foreach (var holder in holders)
	        {
	            var starObject = holder.gameObject.AddChild(starPrefab);
	            var star = starObject.GetComponent<UIRankStarHandler>();
				stars.Add(star);

	            if (progress < filledCount)
	            {
	                progress++;
	                star.InstantFill();
	            }
	            else
	                star.InstantEmpty();
	        }
	    }

	    /// <summary>
	    /// The progress value only selects the holder layout; one piece of the tier sprite is
	    /// placed in every holder of that layout.
	    /// </summary>
	    protected void ShowRankTierProgress(int rank, int rankTierProgress)
	    {
			ClearRankTierProgress();

			var holders = GetRankTierProgressPositions(rankTierProgress);
			var rankTierProgressElement = GetRankTierProgressSprite(rank);

			foreach(var holder in holders)
			{
				var element = holder.gameObject.AddChild(rankTierProgressElement);

				rankTierProgressObjects.Add(element);
			}
	    }

		protected void ClearRankTierProgress()
		{
			foreach(var element in rankTierProgressObjects)
			{
				Destroy(element);
			}

			rankTierProgressObjects.Clear();
		}

		protected GameObject GetRankTierProgressSprite(int rank)
		{
			for (var i = 0; i < rankTierProgressSprites.Length; i++)
			{
				if (rank >= rankTierProgressSprites[i].rank)
				{
					return rankTierProgressSprites[i].rankTierProgressElement;
				}
			}

			// A rank below every threshold gives null, which leaves nothing valid to instantiate.
			return null;
		}

	    IEnumerator StarAnimCoroutine(int newRankFullNumber, float startDelay, AfterAnimationMethod afterAnimationMethod = null)
	    {
			// No change to play: the callback runs at once and the stars stay as they are.
			if (currentRankFullNumber == newRankFullNumber)
			{
				FinishAnimation(afterAnimationMethod);
				yield break;
			}

			var oldRank = UIRankTools.RankFromFullRankValue(currentRankFullNumber);
			var newRank = UIRankTools.RankFromFullRankValue(newRankFullNumber);
			var oldStarsCount = UIRankTools.RankProgressFromFullRankValue(currentRankFullNumber);
			var newStarsCount = UIRankTools.RankProgressFromFullRankValue(newRankFullNumber);

			yield return StartCoroutine(CoroutineUtilities.WaitForUnscaledTime(startDelay));

			// Rising branch: with old progress 1 and new progress 3 in the same tier, the filled
			// star glows, then stars 1 and 2 fill half a second apart.
			if (newRankFullNumber > currentRankFullNumber)
			{
				foreach (var star in stars)
				{
					if (star.filled)
					{
						star.Glow();
						yield return StartCoroutine(CoroutineUtilities.WaitForUnscaledTime(0.25f));
					}
				}

				yield return StartCoroutine(CoroutineUtilities.WaitForUnscaledTime(0.3f));


				// On a tier change every remaining star of the old tier is filled before the badge
				// is rebuilt.
				var targetStarsCount = oldRank == newRank ? newStarsCount : stars.Count;

				for (var i = oldStarsCount; i < targetStarsCount; ++i)
				{
					// Skips indexes outside the spawned stars, so progress values larger than the
					// star list are ignored.
					if (i >= stars.Count || i < 0)
						continue;

					stars[i].Fill();
					yield return StartCoroutine(CoroutineUtilities.WaitForUnscaledTime(0.5f));
				}

				// The current rank is stored here for a same-rank change, and at the end of the
				// animation for a rank change.
				if (oldRank == newRank)
				{
					currentRankFullNumber = newRankFullNumber;
					FinishAnimation(afterAnimationMethod);
					yield break;
				}


				// Shrinks the badge and waits each frame until its scale reaches zero, so the
				// background and stars are swapped while it is invisible.
				var tween = GetComponent<ScaleTweenerReplace>();
				tween.Play(true);

				tween.ResetToBeginning();
				while (transform.localScale.magnitude > 0)
				{
					yield return null;
				}



				SetRankBack(newRank);
				if (newRank != 25)
				{
					// The new tier starts with all stars empty so the loop below can fill them one
					// by one.
					ShowStars(UIRankTools.GetStarsForRank(newRank), 0, false);
					ShowRankTierProgress(newRank, UIRankTools.RankTierProgressFromFullRankValue(newRankFullNumber));
				}
				else
				{
					RemoveStars();
					ClearRankTierProgress();
				}

				tween.Play(false);

				// Waits each frame until the badge has grown back to a scale magnitude of at least
				// 1.
				while (transform.localScale.magnitude < 1)
				{
					yield return null;
				}

				yield return StartCoroutine(CoroutineUtilities.WaitForUnscaledTime(0.2f));


				for (var i = 1; i <= newStarsCount; ++i)
				{
					if (stars.Count > i - 1)
					{
						stars[i - 1].Fill();
						yield return StartCoroutine(CoroutineUtilities.WaitForUnscaledTime(0.5f));
					}
				}
			}
			else
			{
				// Falling branch: in the same tier the stars kept are glowed and the ones above
				// are broken from the top down; on a tier change every star breaks.
				var targetStarsCount = oldRank == newRank ? newStarsCount : 0;

				for (var i = 0; i < targetStarsCount; ++i)
				{
					if (i >= stars.Count || i < 0)
						continue;

					if (stars[i].filled)
					{
						stars[i].Glow();
						yield return StartCoroutine(CoroutineUtilities.WaitForUnscaledTime(0.25f));
					}
				}

				yield return StartCoroutine(CoroutineUtilities.WaitForUnscaledTime(0.3f));

				for (var i = stars.Count - 1; i >= targetStarsCount; --i)
				{
					if (i >= stars.Count || i < 0)
						continue;

					if (stars[i].filled)
					{
						stars[i].Break();
						yield return StartCoroutine(CoroutineUtilities.WaitForUnscaledTime(0.75f));
					}
				}

				if (oldRank == newRank)
				{
					currentRankFullNumber = newRankFullNumber;
					FinishAnimation(afterAnimationMethod);
					yield break;
				}


				var tween = GetComponent<ScaleTweenerReplace>();
				tween.Play(true);

				tween.ResetToBeginning();
				while (transform.localScale.magnitude > 0)
				{
					yield return null;
				}



				SetRankBack(newRank);
				if (newRank != 25)
				{
					// After dropping a tier, the lower tier appears with all stars filled and the
					// extra ones are broken below, leaving newStarsCount filled.
					ShowStars(UIRankTools.GetStarsForRank(newRank), UIRankTools.GetStarsForRank(newRank), false);
					ShowRankTierProgress(newRank, UIRankTools.RankTierProgressFromFullRankValue(newRankFullNumber));
				}
				else
				{
					RemoveStars();
					ClearRankTierProgress();
				}

				tween.Play(false);

				while (transform.localScale.magnitude < 1)
				{
					yield return null;
				}

				yield return StartCoroutine(CoroutineUtilities.WaitForUnscaledTime(0.2f));


				for (var i = stars.Count - 1; i >= newStarsCount; --i)
				{
					if (i >= stars.Count || i < 0)
						continue;

					if (stars[i].filled)
					{
						stars[i].Break();
						yield return StartCoroutine(CoroutineUtilities.WaitForUnscaledTime(0.75f));
					}
				}
			}

	        // Reached only after a tier change; the same-tier paths store the rank and return
	        // earlier.
	        currentRankFullNumber = newRankFullNumber;
	        FinishAnimation(afterAnimationMethod);
	    }

		/// <summary>
		/// Runs the callback when one was given; a run cancelled by StopAnimation never gets here,
		/// so its callback is not called.
		/// </summary>
		private void FinishAnimation(AfterAnimationMethod afterAnimationMethod = null)
		{
			if(afterAnimationMethod != null)
			{
				afterAnimationMethod();
			}
		}

	    protected void StopAnimation()
	    {
	        if (_starAnimCoroutine != null)
	        {
	            StopCoroutine(_starAnimCoroutine);
	            _starAnimCoroutine = null;
	        }

	        // Disables the tweener and restores full scale, so a badge stopped while shrunk does
	        // not stay small.
	        var tween = GetComponent<ScaleTweenerReplace>();
	        tween.enabled = false;
	        transform.localScale = Vector3.one;
	    }


		public delegate void AfterAnimationMethod();

		[Serializable]
		public struct RankBackSprite
		{
			/// <summary>
			/// Lowest rank that uses this background.
			/// </summary>
			public int rank;
			public GameObject rankBack;
		}

		[Serializable]
		public struct RankTierProgressSprite
		{
			/// <summary>
			/// Lowest rank that uses this tier-progress piece.
			/// </summary>
			public int rank;
			public GameObject rankTierProgressElement;
		}

		[Serializable]
		public struct StarPositions
		{
			public Transform[] positions;
		}
	}
}
