/*
 * Drives the matching status text. SetInfo shows fixed text and can animate a trail of dots that
 * grows by one each second, from zero up to five, then starts over. StartPlayersCounting runs a
 * singleton coroutine, keyed by PlayersCountCoroutineKey, that shows a connected-player count. The
 * count rises by 1 or 2 at random intervals up to 6. Once FinishPlayerCounting sets
 * finishPlayersCounting, the coroutine shows the starting message. SetInfo and OnDisable both stop
 * that coroutine, so only the latest mode drives infoText.
 */
using System.Collections;
using System.Text;
using static Core.SharedSingletons;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class MatchingPanelInfoSetter : MonoBehaviour
    {
        private const string PlayersCountCoroutineKey = "PlayersCountCoroutine";
        
        private const int MIN_CONNECTED_PLAYERS_COUNT = 1;
        private const int MAX_CONNECTED_PLAYERS_COUNT = 6;

        [SerializeField]
        private Text infoText;
        [SerializeField]
        private Text dotsText;
        
        [SerializeField]
        private float beforePlayersCountingDelay = 1f;
        [SerializeField]
        private float afterPlayersCountingDelay = 0.2f;
        [SerializeField]
        private float minNextPlayerCountDelay = 1.5f;
        [SerializeField]
        private float maxNextPlayerCountDelay = 2.5f;

        private float currentTime;
        private int savedDotsCount;

        private bool animateDots;

        private bool finishPlayersCounting;
        
        private readonly StringBuilder stringBuilder = new StringBuilder(MAX_CONNECTED_PLAYERS_COUNT + 14);

        private const int DOTS_MAX_COUNT = 6;

        /////////////////
        // Public
        /////////////////

        public void SetInfo(string text, bool animateDots)
        {
            // Stopping the coroutine first keeps a running count from overwriting the new text.
            CoroutinesController.StopSingletonCoroutine(PlayersCountCoroutineKey);

            this.animateDots = animateDots;
            
            infoText.text = text;
            ResetInfo();

            // Setting savedDotsCount to -1 in ResetInfo means this call sets it to 0 when dots are
            // animated, so the next change shows up one second later.
            Update();
        }

        private void SetPlayersInfo(string text)
        {
            infoText.text = text;
        }

        public void StartPlayersCounting()
        {
            finishPlayersCounting = false;
            animateDots = false;
            
            // Clears any dots left from the animation, since counting uses infoText alone.
            UpdateNotification(0);

            CoroutinesController.StartSingletonCoroutine(PlayersCountCoroutineKey, CountingPlayersCoroutine());
        }

        public void FinishPlayerCounting()
        {
            finishPlayersCounting = true;
        }

        /////////////////
        // Unity Callbacks
        /////////////////

        private void Update()
        {
            if (!animateDots)
                return;
            
            currentTime += Time.deltaTime;

            // At 0 seconds this gives (6 + 0) % 6 = 0 dots, and at 7.2 seconds it gives 13 % 6 = 1
            // dot.
            var dotsCount = (DOTS_MAX_COUNT + (int)currentTime) % DOTS_MAX_COUNT;
            if (savedDotsCount != dotsCount)
            {
                savedDotsCount = dotsCount;
                UpdateNotification(dotsCount);
            }
        }

        private IEnumerator CountingPlayersCoroutine()
        {
            SetPlayersInfo(Localization.Get("lobby_waiting_for_players"));

            yield return new WaitForSeconds(beforePlayersCountingDelay);

            var currentPlayersCount = MIN_CONNECTED_PLAYERS_COUNT;
            
            SetPlayerCount(currentPlayersCount);
            
            while (!finishPlayersCounting)
            {
                // Once the cap is reached, the loop only waits frame by frame for the finish flag.
                if (currentPlayersCount == MAX_CONNECTED_PLAYERS_COUNT)
                {
                    yield return null;
                }
                else
                {
                    var delay = Random.Range(minNextPlayerCountDelay, maxNextPlayerCountDelay);
                    yield return new WaitForSeconds(delay);
                
                    // There is a 60% chance of adding 1 player, otherwise 2; at 5 players, adding
                    // 2 gives 7, which the clamp cuts to 6.
                    var playersAddCount = Random.Range(0f, 1f) < 0.6f ? 1 : 2;

                    currentPlayersCount += playersAddCount;

                    currentPlayersCount = Mathf.Clamp(currentPlayersCount, MIN_CONNECTED_PLAYERS_COUNT,
                        MAX_CONNECTED_PLAYERS_COUNT);

                    SetPlayerCount(currentPlayersCount);
                }
            }
            
            // The full count is forced here even when finishing comes before the cap is reached.
            SetPlayerCount(MAX_CONNECTED_PLAYERS_COUNT);

            yield return new WaitForSeconds(afterPlayersCountingDelay);
            
            SetPlayersInfo(Localization.Get("lobby_starting_game"));

            finishPlayersCounting = true;
        }

        /////////////////
        // Private
        /////////////////

        private void ResetInfo()
        {
            currentTime = 0;
            // -1 matches no real dot count, so the next animated Update always rewrites the dots.
            savedDotsCount = -1;

            finishPlayersCounting = true;
            
            UpdateNotification(0);
        }

        private void SetPlayerCount(int playersCount)
        {
            SetPlayersInfo(string.Format(
                Localization.Get("lobby_now_players_connected"), playersCount));
        }

        private void UpdateNotification(int dotsCount)
        {
            stringBuilder.Clear();
            // Append with a count repeats the dot that many times; a count of 0 leaves the text
            // empty.
            stringBuilder.Append('.', dotsCount);

            dotsText.text = stringBuilder.ToString();
        }

        private void OnDisable()
        {
            // Disabling stops the counting, so it does not carry on while the panel is hidden.
            finishPlayersCounting = true;
            CoroutinesController.StopSingletonCoroutine(PlayersCountCoroutineKey);
        }
    }
}
