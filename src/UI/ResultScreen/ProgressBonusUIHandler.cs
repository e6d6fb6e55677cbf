/*
 * Shows one finish-game bonus on the result screen and animates its amounts.
 * InitializeWithProgressBonus stores the bonus and hides the experience or details field when its
 * amount is 0 or it is a best-player bonus. It also picks sprites and a localized type label, and
 * shows "+0" for a received bonus or the full amount otherwise. StartCountBonuses starts a
 * count-up that Update drives from 0 to the full amounts, while LateUpdate plays throttled counter
 * sounds. A not-yet-received bonus shows an action prompt; pressing it raises
 * onBonusPressedCallback, and SwitchNonReceivedBonusState turns it into a received one.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

using Core.Shared.GameLogic.SessionFinisher;

namespace UI.ResultScreen
{
    public class ProgressBonusUIHandler : MonoBehaviour
    {
        [SerializeField]
        [Header("Switching type elements")]
        protected GameObject nonReceivedAdsBonusSprite;

        [SerializeField]
        protected GameObject nonReceivedPremuiumBonusSprite;

        [SerializeField]
        protected GameObject nonReceivedBonusActionText;

        [SerializeField] [Header("Settings")]
        protected float counterAnimationTime;

        [SerializeField]
        protected AudioClip[] counterSounds;

        [SerializeField]
        protected AudioSource audioSource;

        [SerializeField]
        protected Color countInProgressColor;

        [SerializeField]
        protected Color experienceDefaultColor;

        [SerializeField]
        protected Color detailsDefaultColor;

        [SerializeField]
        [Header("UI elements")]
        protected Text experienceBonusText;
	
        [SerializeField]
        protected Text detailsBonusText;
	
        [SerializeField]
        protected Text bonusTypeText;

        [SerializeField]
        protected Text timeoutLabelText;

        [SerializeField]
        protected GameObject bonusInfoHolder;

        [SerializeField]
        [Header("Icons")]
        protected Image experienceIcon;

        [SerializeField]
        protected Image detailsIcon;

        [SerializeField]
        protected Image chestIcon;

        [SerializeField][Header("Bonus type sprites")]
        protected GameObject matchBonusSprite;
		
        [SerializeField]
        protected GameObject adsBonusSprite;
		
        [SerializeField]
        protected GameObject bestPlayerBonusSprite;
		
        [SerializeField]
        protected GameObject friendMatchBonusSprite;
		
        [SerializeField]
        protected GameObject premiumBonusSprite;

        [SerializeField]
        protected GameObject firstMatchBonusSprite;

        /// <summary>
        /// Each callback receives this handler: at the end of counting, at its start, and on a
        /// press of a not-yet-received bonus.
        /// </summary>
        public Action<ProgressBonusUIHandler> onCounterEndCallback;
        public Action<ProgressBonusUIHandler> onCounterStartCallback;
        public Action<ProgressBonusUIHandler> onBonusPressedCallback;

        protected FinishGameBonus progressBonus;
        protected Animator animator;

        // calculation of counting routine 
        protected bool counterEnabled = false;
        /// <summary>
        /// Unscaled seconds since StartCountBonuses. Update divides this by counterAnimationTime to
        /// get the count progress.
        /// </summary>
        protected float animationDurationTime = 0.0f;

        // sounds playing
        protected bool playCounterSound = false;
        /// <summary>
        /// Unscaled time of the last counter sound, used by LateUpdate for throttling.
        /// </summary>
        protected float lastCounterSoundTime = 0.0f;
        /// <summary>
        /// Minimum gap between counter sounds. The default of 0.05 s allows at most 20 sounds per
        /// second.
        /// </summary>
        [SerializeField] protected float minCounterTime = 0.05f;

        /// <summary>
        /// Both read the stored bonus, so they reflect the bonus last passed to
        /// InitializeWithProgressBonus.
        /// </summary>
        public bool IsAdvertisementBonus { get {return progressBonus.IsAdvertisementBonus;} }
        public bool IsPremiumBonus { get {return progressBonus.BonusType == FinishGameBonusType.PremiumBonus;} }

        /// <summary>
        /// Hashed once, so animator calls skip hashing the parameter name on each call.
        /// </summary>
        protected static int ANIMATION_RECEIVE_BONUS = Animator.StringToHash("receiveBonus");
        protected static int ANIMATION_TIMEOUT_BONUS = Animator.StringToHash("timeoutBonus");

        protected static string BONUS_PREFIX = "+";

        /// <summary>
        /// Gates presses only for advertisement bonuses; other bonus types ignore it.
        /// </summary>
        protected bool actionEnabled = true;

        private void Update()
        {
            // Blanked every frame, so text assigned to this label elsewhere does not persist past
            // the current frame.
            if(timeoutLabelText != null)
                timeoutLabelText.text = string.Empty;

            if(progressBonus.Received && counterEnabled)
            {
                // Example: Experience 200, counterAnimationTime 2 and 0.5 s elapsed give 0.25 and
                // the text "+50". Elapsed time is added only after this frame's display, so the
                // first frame shows "+0".
                var calculatedTime = Mathf.Clamp01(animationDurationTime / counterAnimationTime);

                var calculatedExperience = BONUS_PREFIX + (int)(progressBonus.Experience * calculatedTime);
                // The text is rewritten, and a sound requested, only when the value changes. This
                // applies only to fields left enabled by initialization.
                if(experienceBonusText.enabled && experienceBonusText.text != calculatedExperience)
                {
                    experienceBonusText.text = calculatedExperience;
                    playCounterSound = true;
                }

                var calculatedDetails = BONUS_PREFIX + (int)(progressBonus.Details * calculatedTime);
                if(detailsBonusText.enabled && detailsBonusText.text != calculatedDetails)
                {
                    detailsBonusText.text = calculatedDetails;
                    playCounterSound = true;
                }

                // Once progress reaches 1, both texts show the full amounts. Colors return to
                // their defaults and counting stops before the end callback fires, so
                // IsBonusCounterInProgress already reports false inside it.
                if(calculatedTime >= 1.0f) 
                {
                    ConfigureColors(false);
                    counterEnabled = false;
                    if(onCounterEndCallback != null) onCounterEndCallback(this);
                }

                animationDurationTime += Time.unscaledDeltaTime;
            }
        }

        /// <summary>
        /// Runs after Update, so it sees this frame's sound request. A request made while throttled
        /// stays pending and plays once minCounterTime has passed since the last sound.
        /// </summary>
        protected void LateUpdate()
        {
            if(!progressBonus.Received) return;
            
            if(!playCounterSound) return;

            var currentTime = Time.unscaledTime;
            if(currentTime - lastCounterSoundTime < minCounterTime) return;
			
            lastCounterSoundTime = currentTime;
            playCounterSound = false;

            if(counterSounds != null && counterSounds.Length > 0)
            {
                // Random.Range with int bounds excludes the upper bound, so any clip in the array
                // can be picked.
                audioSource.PlayOneShot(counterSounds[UnityEngine.Random.Range(0, counterSounds.Length)]);
            }
        }
	
        /// <summary>
        /// Ignored for a bonus that is not received. Calling it again restarts the count from 0.
        /// </summary>
        public void StartCountBonuses()
        {
            if(!progressBonus.Received) return;

            counterEnabled = true;
            animationDurationTime = 0.0f;

            ConfigureColors(true);

            if(onCounterStartCallback != null) onCounterStartCallback(this);
        }

        public void InitializeWithProgressBonus(FinishGameBonus bonus)
        {
            // Compared with default(FinishGameBonus) to reject an uninitialized bonus. In that
            // case the method only logs an error and keeps the previous state.
            if(!bonus.Equals(default(FinishGameBonus))) 
            {
                if(chestIcon != null) chestIcon.enabled = bonus.IsBestPlayerBonus;

                // Fields are only ever disabled here, never re-enabled, so reusing this handler
                // for another bonus keeps previously hidden fields hidden.
                if(bonus.Experience == 0 || bonus.IsBestPlayerBonus) 
                {
                    experienceBonusText.enabled = false;
                    experienceIcon.enabled = false;
                }
				
                if(bonus.Details == 0 || bonus.IsBestPlayerBonus) 
                {
                    detailsBonusText.enabled = false;
                    detailsIcon.enabled = false;
                }

                if(!bonus.Received)
                {
                    // The animator is fetched only for a bonus that is not yet received, and
                    // SwitchNonReceivedBonusState depends on it.
                    animator = GetComponent<Animator>();
                    animator.SetBool(ANIMATION_RECEIVE_BONUS, false);
                }

                progressBonus = bonus;

                counterEnabled = false;
		
                ConfigureWithBonusType(progressBonus.BonusType);
		

                // A received bonus starts at "+0" for the count-up; a pending one shows its full
                // amount straight away.
                if(experienceBonusText.enabled) experienceBonusText.text = BONUS_PREFIX + (progressBonus.Received ? "0" : progressBonus.Experience.ToString());
                if(detailsBonusText.enabled) detailsBonusText.text = BONUS_PREFIX + (progressBonus.Received ? "0" : progressBonus.Details.ToString());

                ConfigureColors(false);
            }
            else
            {
                Debug.LogError("ProgressBonusUIHandler - non-initialized bonus passed!");
            }
        }

        public float GetCounterAnimationDuration()
        {
            return counterAnimationTime;
        }

        public int GetExperienceAmount()
        {
            // Returns 0 when no bonus has been stored.
            return !progressBonus.Equals(default(FinishGameBonus)) ? progressBonus.Experience : 0;
        }
		
        public int GetDetailsAmount()
        {
            return !progressBonus.Equals(default(FinishGameBonus)) ? progressBonus.Details : 0;
        }

        public bool IsReceivedBonus()
        {
            return progressBonus.Received;
        }

        /// <summary>
        /// Sets Received on the stored bonus, plays the receive animation and swaps the pending
        /// visuals for the received ones. A bonus that is already received is left alone.
        /// Afterwards StartCountBonuses can count it.
        /// </summary>
        public void SwitchNonReceivedBonusState()
        {
            if(progressBonus.Received == false)
            {
                progressBonus.Received = true;

                animator.SetBool(ANIMATION_RECEIVE_BONUS, true);

                ConfigureWithBonusType(progressBonus.BonusType);
            }
        }

        /// <summary>Returns true if bonus is received and counting routine is in progress. If bonus is not even received, then returns false</summary>
        public bool IsBonusCounterInProgress()
        {
            return progressBonus.Received ? counterEnabled : false;
        }

        public void OnAvailableBonusPressed()
        {
            // Advertisement bonuses respond only while actionEnabled is true. Any bonus raises the
            // callback only while it is not yet received.
            if(!progressBonus.IsAdvertisementBonus || actionEnabled)
            { 
                if(onBonusPressedCallback != null && !progressBonus.Received) onBonusPressedCallback(this);
            }
        }

        /// <summary>
        /// The received branch hides every type sprite and prompt, then shows the one matching the
        /// type with its localized label; unlisted types get an empty label. The pending branch
        /// shows the action prompt and handles only advertisement and premium bonuses, each with
        /// its own sprite and action title. There the other type sprites keep their current active
        /// state.
        /// </summary>
        protected void ConfigureWithBonusType(FinishGameBonusType sourceType)
        {
            if(progressBonus.Received) 
            {
                SafeEnableObject(nonReceivedBonusActionText, false);
                SafeEnableObject(nonReceivedAdsBonusSprite, false);
                SafeEnableObject(nonReceivedPremuiumBonusSprite, false);

                SafeEnableObject(matchBonusSprite, false);
                SafeEnableObject(adsBonusSprite, false);
                SafeEnableObject(bestPlayerBonusSprite, false);
                SafeEnableObject(friendMatchBonusSprite, false);
                SafeEnableObject(premiumBonusSprite, false);
                SafeEnableObject(firstMatchBonusSprite, false);

                switch(sourceType)
                {
                    case FinishGameBonusType.AdvertisementBonus:
                        SafeEnableObject(adsBonusSprite, true);
                        bonusTypeText.text = UI.UGUI.Localization.Get("finishboard_bonustype_ads", true);
                        break;
                    case FinishGameBonusType.BestPlayerBonus:
                        SafeEnableObject(bestPlayerBonusSprite, true);
                        bonusTypeText.text = UI.UGUI.Localization.Get("finishboard_bonustype_best_player", true);
                        break;
                    case FinishGameBonusType.FriendMatchBonus:
                        SafeEnableObject(friendMatchBonusSprite, true);
                        bonusTypeText.text = UI.UGUI.Localization.Get("finishboard_bonustype_friend_match", true);
                        break;
                    case FinishGameBonusType.MatchBonus:
                        SafeEnableObject(matchBonusSprite, true);
                        bonusTypeText.text = UI.UGUI.Localization.Get("finishboard_bonustype_match", true);
                        break;
                    case FinishGameBonusType.PremiumBonus:
                        SafeEnableObject(premiumBonusSprite, true);
                        bonusTypeText.text = UI.UGUI.Localization.Get("finishboard_bonustype_premium", true);
                        break;
                    case FinishGameBonusType.FirstMatchBonus:
                        SafeEnableObject(firstMatchBonusSprite, true);
                        bonusTypeText.text = UI.UGUI.Localization.Get("finishboard_bonustype_first_match", true);
                        break;
                    default:
                        bonusTypeText.text = string.Empty;
                        break;
                }
            }
            else
            {
                SafeEnableObject(nonReceivedBonusActionText, true);

                SafeEnableObject(adsBonusSprite, false);
                SafeEnableObject(premiumBonusSprite, false);
                SafeEnableObject(nonReceivedAdsBonusSprite, false);
                SafeEnableObject(nonReceivedPremuiumBonusSprite, false);

                switch(sourceType)
                {
                    case FinishGameBonusType.AdvertisementBonus:
                        SafeEnableObject(nonReceivedAdsBonusSprite, true);
                        bonusTypeText.text = UI.UGUI.Localization.Get("finishboard_bonustype_ads", true);
                        nonReceivedBonusActionText.GetComponent<Text>().text = UI.UGUI.Localization.Get("finish_board_ads_action_title", true);
                        break;
                    case FinishGameBonusType.PremiumBonus:
                        SafeEnableObject(nonReceivedPremuiumBonusSprite, true);
                        bonusTypeText.text = UI.UGUI.Localization.Get("finishboard_bonustype_premium", true);
                        nonReceivedBonusActionText.GetComponent<Text>().text = UI.UGUI.Localization.Get("finish_board_premium_action_title", true);
                        break;
                    default:
                        bonusTypeText.text = string.Empty;
                        break;
                }
            }
        }

        /// <summary>
        /// Only received bonuses change color: the count color while counting, and each field's own
        /// default otherwise.
        /// </summary>
        protected void ConfigureColors(bool counterInProgress)
        {
            if(progressBonus.Received)
            {
                experienceBonusText.color = counterInProgress ? countInProgressColor : experienceDefaultColor;
                detailsBonusText.color = counterInProgress ? countInProgressColor : detailsDefaultColor;
            }
        }

        /// <summary>
        /// Null references are skipped, so the sprite and prompt fields may be left unassigned.
        /// </summary>
        protected void SafeEnableObject(GameObject obj, bool enable)
        {
            if(obj != null) obj.SetActive(enable);
        }
    }
}
