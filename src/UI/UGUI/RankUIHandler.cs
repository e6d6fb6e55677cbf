/*
 * Displays a player's rank badge. It consists of a background picked by rank threshold, star
 * prefabs showing progress within the rank, tier progress elements, and an icon for the selected
 * character. SetRank draws a state at once. AnimateToRank runs a coroutine that glows, fills or
 * breaks stars, shrinks the badge through a ScaleTweenerReplace, swaps to the new rank's visuals
 * and grows the badge back. currentRankFullNumber is the starting point for each animation, and
 * StopAnimation cancels a running coroutine and restores unit scale.
 */
using Assets.Scripts.UI.Common;
using Assets.Scripts.UI.ResultScreen;
using SolleTia.BackEnd;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
	public class RankUIHandler : MonoBehaviour
	{
		public Image armorerCharacterIconSprite;
		public Image scoutCharacterIconSprite;
		public Image tankCharacterIconSprite;
		public Image catCharacterIconSprite;
		public Image bearCharacterIconSprite;
		public Image hedgehogCharacterIconSprite;
		public Image raccoonCharacterIconSprite;
		public Image skunkCharacterIconSprite;
		public Image mopsCharacterIconSprite;
		public Image batCharacterIconSprite;
		public Image chameleonCharacterIconSprite;
		public Image characterKittyIconSprite;
		public Image characterButterflySprite;

		public const string CHARACTER_ARMORER = "Character-Armorer";
		public const string CHARACTER_TANK = "Character-Tank";
		public const string CHARACTER_SCOUT = "Character-Scout";
		public const string CHARACTER_CAT = "Character-Cat";
		public const string CHARACTER_RACCOON = "Character-Raccoon";
		public const string CHARACTER_RACCOON_ROBOT = "Character-RaccoonRobot";
		public const string CHARACTER_SKUNK = "Character-Skunk";
		public const string CHARACTER_HEDGEHOG = "Character-Hedgehog";
		public const string CHARACTER_BEAR = "Character-Bear";
		public const string CHARACTER_MOPS = "Character-Mops";
		public const string CHARACTER_BAT = "Character-Bat";
		public const string CHARACTER_CHAMELEON = "Character-Chameleon";
		public const string CHARACTER_KITTY = "Character-Kitty";
		public const string CHARACTER_BUTTERFLY = "Character-Butterfly";

		/// <summary>
		/// At this rank, neither stars nor tier progress elements are shown.
		/// </summary>
		public const int MAX_RANK = 25;
		
		[Serializable]
		public struct RankBackSprite
		{
			public int rank;

			public GameObject rankBack;
		}

		[Serializable]
		public struct RankTierProgressSprite
		{
			public int rank;

			public GameObject rankTierProgressElement;
		}

		[Serializable]
		public struct StarPositions
		{
			public Transform[] positions;
		}

		public RankBackSprite[] backSprites;
		public RankTierProgressSprite[] rankTierProgressSprites;

		public GameObject starPrefab;

		public StarPositions[] starPositions;

		public StarPositions[] rankTierProgressPositions;

		protected Coroutine _starAnimCoroutine;

		/// <summary>
		/// -1 means no rank has been set yet. The animation splits this value into rank and star
		/// count with /1000 and %1000.
		/// </summary>
		protected int currentRankFullNumber = -1;

		protected List<RankStarUIHandler> stars = new List<RankStarUIHandler>();

		private List<GameObject> rankTierProgressObjects = new List<GameObject>();
	

		public void Show(bool withStars = true)
		{
			SetRank(PlayFabUserInfoCtrl.rank, withStars);

			SetCharacterType(EquipmentManager.SelectedCharacterId);
		}

		public void SetRank(int rankFullNumber, bool withStars = false)
		{
			// Validation runs first, so the stored value and every part derived below come from
			// the same corrected number.
			rankFullNumber = UIRankTools.ValidateRank(rankFullNumber);

			currentRankFullNumber = rankFullNumber;

			int rank = UIRankTools.RankFromFullRankValue(rankFullNumber);
			int rankProgress = UIRankTools.RankProgressFromFullRankValue(rankFullNumber);
			
            int starsNumber = UIRankTools.GetStarsForRank(rank);

            int rankTierProgress = UIRankTools.RankTierProgressFromFullRankValue(rankFullNumber);
			
            SetRankBack(rank);
			
            // Stars are drawn only when requested and below MAX_RANK. The filled count is clamped,
            // so a progress of 5 against 3 stars fills 3.
            if (withStars && rank != MAX_RANK)
            {
                ShowStars(starsNumber, Mathf.Clamp(rankProgress, 0, starsNumber));
            }
			else
			{
				RemoveStars();
			}

			if (rank != MAX_RANK)
			{
				ShowRankTierProgress(rank, rankTierProgress);
			}
			else
			{
				ClearRankTierProgress();
			}
		}

		public void AnimateToRank(int newRankFullNumber, float startDelay = 0.3f)
		{
			newRankFullNumber = UIRankTools.ValidateRank(newRankFullNumber);

			StopAnimation();

			// StopAnimation cancels any earlier run and resets scale before the new coroutine
			// starts out from currentRankFullNumber.
			_starAnimCoroutine = StartCoroutine(StarAnimCoroutine(newRankFullNumber, startDelay));
		}

		public void SetCharacterType(string character)
		{
			armorerCharacterIconSprite.gameObject.SetActive(character == CHARACTER_ARMORER);
			scoutCharacterIconSprite.gameObject.SetActive(character == CHARACTER_SCOUT);
			tankCharacterIconSprite.gameObject.SetActive(character == CHARACTER_TANK);
			catCharacterIconSprite.gameObject.SetActive(character == CHARACTER_CAT);
			bearCharacterIconSprite.gameObject.SetActive(character == CHARACTER_BEAR);
			// Both raccoon character ids share one icon.
			raccoonCharacterIconSprite.gameObject.SetActive(character == CHARACTER_RACCOON || character == CHARACTER_RACCOON_ROBOT);
			skunkCharacterIconSprite.gameObject.SetActive(character == CHARACTER_SKUNK);
			hedgehogCharacterIconSprite.gameObject.SetActive(character == CHARACTER_HEDGEHOG);
			mopsCharacterIconSprite.gameObject.SetActive(character == CHARACTER_MOPS);
			batCharacterIconSprite.gameObject.SetActive(character == CHARACTER_BAT);
			chameleonCharacterIconSprite.gameObject.SetActive(character == CHARACTER_CHAMELEON);
			characterKittyIconSprite.gameObject.SetActive(character == CHARACTER_KITTY);
			characterButterflySprite.gameObject.SetActive(character == CHARACTER_BUTTERFLY);
		}

		protected void SetRankBack(int rank)
		{
			foreach (RankBackSprite rankBackSprite in backSprites)
			{
				rankBackSprite.rankBack.SetActive(false);
			}

			// The first entry whose threshold is at or below the rank is activated, so the array
			// order decides the result. With thresholds listed as 20, 10, 0 and rank 12, the 10
			// entry shows. A rank below every threshold shows no background.
			foreach (RankBackSprite rankBackSprite in backSprites)
			{
				if (rank >= rankBackSprite.rank)
				{
					rankBackSprite.rankBack.SetActive(true);
					break;
				}
			}
		}

		/// <summary>
		/// Returns the first layout with at least count slots and falls back to the last one. The
		/// caller fills every slot of the result, so with layouts of 3 and 5 slots, a count of 4
		/// yields 5 stars.
		/// </summary>
		protected Transform[] GetStarsPositions(int count)
		{
			foreach (StarPositions starPosition in starPositions)
			{
				if (starPosition.positions.Length >= count)
				{
					return starPosition.positions;
				}
			}

			return starPositions[starPositions.Length - 1].positions;
		}

		protected void RemoveStars()
		{
			foreach (RankStarUIHandler star in stars)
			{
				Destroy(star.gameObject);
			}

			stars.Clear();
		}

		protected void ShowStars(int count, int filledCount, bool stopAnimation = true)
		{
			if (stopAnimation)
			{
				StopAnimation();
			}

			RemoveStars();

			Transform[] positions = GetStarsPositions(count);

			int index = 0;
			foreach (Transform position in positions)
			{
				GameObject star = UIHelper.AddChild(position.gameObject, starPrefab);

				RankStarUIHandler rankStarUIHandler = star.GetComponent<RankStarUIHandler>();

				stars.Add(rankStarUIHandler);

				// index counts only filled stars, so the first filledCount slots fill and the rest
				// stay empty. With 5 slots and filledCount 2, slots 0 and 1 fill.
				if (index < filledCount)
				{
					index++;

					rankStarUIHandler.InstantFill();
				}
				else
				{
					rankStarUIHandler.InstantEmpty();
				}
			}
		}

		protected Transform[] GetRankTierProgressPositions(int count)
		{
			foreach (StarPositions rankTierProgressPositionses in rankTierProgressPositions)
			{
				if (rankTierProgressPositionses.positions.Length >= count)
				{
					return rankTierProgressPositionses.positions;
				}
			}

			return rankTierProgressPositions[rankTierProgressPositions.Length - 1].positions;
		}

		protected void ShowRankTierProgress(int rank, int rankTierProgress)
		{
			ClearRankTierProgress();

			// The tier layout is picked by the progress value itself, and one element is cloned
			// into each slot of that layout.
			Transform[] positions = GetRankTierProgressPositions(rankTierProgress);

			GameObject rankTierProgressSprite = GetRankTierProgressSprite(rank);

			foreach (Transform position in positions)
			{
				GameObject rankTierProgressObj = UITools.AddChild(position.gameObject, rankTierProgressSprite);

				rankTierProgressObjects.Add(rankTierProgressObj);
			}
		}

		protected void ClearRankTierProgress()
		{
			foreach (GameObject rankTierProgressObject in rankTierProgressObjects)
			{
				Destroy(rankTierProgressObject);
			}

			rankTierProgressObjects.Clear();
		}

		/// <summary>
		/// Uses the same first-match threshold rule as SetRankBack, and returns null when no
		/// threshold is at or below the rank.
		/// </summary>
		protected GameObject GetRankTierProgressSprite(int rank)
		{
			foreach (RankTierProgressSprite rankTierProgressSprite in rankTierProgressSprites)
			{
				if (rank >= rankTierProgressSprite.rank)
				{
					return rankTierProgressSprite.rankTierProgressElement;
				}
			}

			return null;
		}

		private IEnumerator StarAnimCoroutine(int newRankFullNumber, float startDelay)
		{
			// An equal value ends the coroutine without changing anything.
			if (currentRankFullNumber == newRankFullNumber)
			{
				yield break;
			}

			// A full value such as 12003 splits into rank 12 with 3 stars.
			int oldRank = currentRankFullNumber/1000;
			int newRank = newRankFullNumber/1000;

			int oldStarsCount = currentRankFullNumber%1000;
			int newStarsCount = newRankFullNumber%1000;

			yield return StartCoroutine(CoroutineUtilities.WaitForUnscaledTime(startDelay));

			if (newRankFullNumber > currentRankFullNumber)
			{
				foreach (RankStarUIHandler star in stars)
				{
					if (star.filled)
					{
						star.Glow();

						yield return StartCoroutine(CoroutineUtilities.WaitForUnscaledTime(0.25f));
					}
				}

				yield return StartCoroutine(CoroutineUtilities.WaitForUnscaledTime(0.3f));

				// Going from 12001 to 12003 fills stars 1 and 2 and then stops. Going from 12001
				// to 13002 fills every remaining star, changes rank, and then fills 2 stars of the
				// new rank.
				int targetStarsCount = oldRank == newRank ? newStarsCount : stars.Count;

				for (int i = oldStarsCount; i < targetStarsCount; i++)
				{
					if ((i >= stars.Count) || (i < 0))
					{
						continue;
					}

					stars[i].Fill();

					yield return StartCoroutine(CoroutineUtilities.WaitForUnscaledTime(0.5f));
				}

				if (oldRank == newRank)
				{
					currentRankFullNumber = newRankFullNumber;

					yield break;
				}

				ScaleTweenerReplace tween = GetComponent<ScaleTweenerReplace>();

				tween.Play(true);

				tween.ResetToBeginning();

				// Waits frame by frame until the tween brings the scale to zero, so the visuals
				// are swapped while the badge is hidden.
				while (transform.localScale.magnitude > 0f)
				{
					yield return null;
				}

				SetRankBack(newRank);

				if (newRank != MAX_RANK)
				{
					// The new rank starts with all stars empty, and the loop further down fills
					// them one at a time.
					ShowStars(UIRankTools.GetStarsForRank(newRank), 0, false);

					ShowRankTierProgress(newRank, UIRankTools.RankTierProgressFromFullRankValue(newRankFullNumber));
				}
				else
				{
					RemoveStars();

					ClearRankTierProgress();
				}

				tween.Play(false);

				// For a uniform scale, a magnitude of 1 is about 0.577 per axis, so this wait ends
				// before the badge is back at full size.
				while (transform.localScale.magnitude < 1f)
				{
					yield return null;
				}

				yield return StartCoroutine(CoroutineUtilities.WaitForUnscaledTime(0.2f));

				for (int i = 1; i <= newStarsCount; i++)
				{
					if (stars.Count > (i - 1))
					{
						stars[i - 1].Fill();

						yield return StartCoroutine(CoroutineUtilities.WaitForUnscaledTime(0.5f));
					}
				}
			}
			else
			{
				// Within the same rank, the first newStarsCount stars glow and the rest break from
				// the end. Going from 12003 to 12001 glows star 0 and breaks stars 2 and 1. A
				// rank-down glows none and breaks all filled stars.
				int targetStarsCount = oldRank == newRank ? newStarsCount : 0;

				for (int i = 0; i < targetStarsCount; i++)
				{
					if ((i >= stars.Count) || (i < 0))
					{
						continue;
					}

					if (stars[i].filled)
					{
						stars[i].Glow();

						yield return StartCoroutine(CoroutineUtilities.WaitForUnscaledTime(0.25f));
					}
				}

				yield return StartCoroutine(CoroutineUtilities.WaitForUnscaledTime(0.3f));

				for (int i = stars.Count - 1; i >= targetStarsCount; i--)
				{
					if ((i >= stars.Count) || (i < 0))
					{
						continue;
					}

					if (stars[i].filled)
					{
						stars[i].Break();

						yield return StartCoroutine(CoroutineUtilities.WaitForUnscaledTime(0.75f));
					}
				}

				if (oldRank == newRank)
				{
					currentRankFullNumber = newRankFullNumber;

					yield break;
				}

				ScaleTweenerReplace tween = GetComponent<ScaleTweenerReplace>();

				tween.Play(true);

				tween.ResetToBeginning();

				while (transform.localScale.magnitude > 0f)
				{
					yield return null;
				}

				SetRankBack(newRank);

				if (newRank != MAX_RANK)
				{
					// After a rank-down, the new rank is drawn fully filled, and the loop further
					// down breaks stars from the end down to newStarsCount.
					ShowStars(UIRankTools.GetStarsForRank(newRank), UIRankTools.GetStarsForRank(newRank), false);

					ShowRankTierProgress(newRank, UIRankTools.RankTierProgressFromFullRankValue(newRankFullNumber));
				}
				else
				{
					RemoveStars();

					ClearRankTierProgress();
				}

				tween.Play(false);

				while (transform.localScale.magnitude < 1f)
				{
					yield return null;
				}

				yield return StartCoroutine(CoroutineUtilities.WaitForUnscaledTime(0.2f));

				for (int i = stars.Count - 1; i >= newStarsCount; i--)
				{
					if ((i >= stars.Count) || (i < 0))
					{
						continue;
					}

					if (stars[i].filled)
					{
						stars[i].Break();

						yield return StartCoroutine(CoroutineUtilities.WaitForUnscaledTime(0.75f));
					}
				}
			}

			// Reached only after a rank change. The same-rank paths store the value before their
			// yield break.
			currentRankFullNumber = newRankFullNumber;
		}

		/// <summary>
		/// Requires a ScaleTweenerReplace on the same object. It disables the tween and restores
		/// unit scale, so an animation cut off mid-shrink does not leave the badge scaled down.
		/// </summary>
		protected void StopAnimation()
		{
			if (_starAnimCoroutine != null)
			{
				StopCoroutine(_starAnimCoroutine);

				_starAnimCoroutine = null;
			}

			ScaleTweenerReplace tween = GetComponent<ScaleTweenerReplace>();

			tween.enabled = false;

			transform.localScale = Vector3.one;
		}
	}
}
