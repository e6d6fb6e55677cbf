/*
 * Exposes, through static methods backed by the single live instance, the water levels configured
 * for the current match type. Team death match has its own levels, with a separate pair for its
 * prologue, and capture point has one. Awake registers the instance and OnDestroy clears it, so
 * the static methods need a GameSessionManager in the scene, and GameFinished reports true once
 * none exists. The finish-related members only log errors, and the finish coroutine only waits,
 * clears its handle and logs.
 */
using System.Collections;
using SolleTia.Matching;
using UnityEngine;

namespace SolleTia.InGame.SessionControll
{
    public class GameSessionManager : MonoBehaviour
    {
        [System.Serializable]
        public struct GameFinisherPrefab
        {
            public PhotonMatchType.MatchType matchType;
            public GameObject finisherPrefab;
        }

        /// <summary>
        /// Set in Awake and cleared in OnDestroy. A second instance overwrites the first.
        /// </summary>
        private static GameSessionManager This;

        //DM settings
        [SerializeField]
        [Header("Death Match settings")]
        protected int deathMatchPrologueInitialWaterLevel;
        [SerializeField]
        protected int deathMatchPrologueVictoryWaterLevel;
        [SerializeField]
        protected int deathMatchInitialWaterLevel;
        [SerializeField]
        protected int deathMatchVictoryWaterLevel;
        //WD settings
        [SerializeField]
        [Header("Water Defence settings")]
        protected int capturePointInitialWaterLevel;

        [SerializeField]
        protected GameFinisherPrefab[] finisherPrefabs;

        Coroutine fastFinishCoroutine;
        float fastFinishDelay = 5f;
        int fastFinishTeamId = -1;

        public static bool GameFinished
        {
            get
            {
                Debug.LogError("CODES REMOVING");
                return This == null;
            }
        }

        void Awake()
        {
            This = this;

            // Each finisher entry whose match type equals the current one logs an error.
            foreach (var prefab in finisherPrefabs)
            {
                if (PhotonMatchType.matchType == prefab.matchType)
                {
                    Debug.LogError("CODES REMOVING");
                }
            }
        }

        void Start()
        {
            fastFinishCoroutine = null;
        }

        void OnDestroy()
        {
            This = null;
        }

        public static int InitialWaterLevel()
        {
            if (PhotonMatchType.isTeamDeathMatch)
            {
                return
                    PhotonMatchType.isTeamDeathMatchPrologue ?
                    This.deathMatchPrologueInitialWaterLevel :
                    This.deathMatchInitialWaterLevel;
            }

            return This.capturePointInitialWaterLevel;
        }

        public static int MaximumWaterLevel()
        {
            // Outside team death match, the maximum is capturePointInitialWaterLevel, the same
            // value InitialWaterLevel returns for that mode.
            return
                PhotonMatchType.isTeamDeathMatch ?
                PhotonMatchType.isTeamDeathMatchPrologue ?
                    This.deathMatchPrologueVictoryWaterLevel :
                    This.deathMatchVictoryWaterLevel :
                 This.capturePointInitialWaterLevel;
        }

        public static void FastFinishWithDelay(int teamId, float delay)
        {
            Debug.LogError("CODES REMOVING");
        }

        IEnumerator WaitForFastFinish()
        {
            // Waits fastFinishDelay seconds, 5 by default, then stops and forgets any stored
            // fastFinishCoroutine before logging.
            yield return new WaitForSeconds(fastFinishDelay);
            if (fastFinishCoroutine != null)
            {
                StopCoroutine(fastFinishCoroutine);
                fastFinishCoroutine = null;
            }

            Debug.LogError("CODES REMOVING");
        }
    }
}
