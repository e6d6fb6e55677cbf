/*
 * Holds the commentator's voice clips and plays them in response to capture-point, match-state and
 * team-losing events. Subscribe wraps a point in a PointEventHolder that forwards its events back
 * here. Unsubscribe, or a change to a state that is not in-game, releases those handlers. Every
 * phrase goes through PlayPhrase, which stops the previous phrase first. Initialisation must run
 * for the state-change cleanup to happen, and the caller pairs SubscribeToLoose with
 * UnsubscribeOnLoose.
 */
using System;
using System.Collections.Generic;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.CaptureAspects;
using Core.Shared.GameLogic.Aspects.Util;
using Core.Shared.GameLogic.GameModes;
using UnityEngine;

namespace Core.Sounds
{
    [Serializable]
    public class CommentatorConfig
    {
        private const string DEFAULT_LAYER_NAME = "Commentator";

        [Header("Phrases")]
        public AudioClip PointHasBeenCapturedByEnemy;

        public AudioClip PointIsUnderAttack;
        public AudioClip PointHaveCaptured;
        public AudioClip PointHaveLost;

        [Space]
        public AudioClip GameVictory;
        public AudioClip GameLoose;

        [Space]
        public AudioClip YouGoingToLoose;
        public AudioClip EnemyGoingToLoose;

        [Space]
        public AudioClip ToBattleClip;

        [Space]
        public AudioClip MyTeamMissWolf;
        public List<AudioClip> EnemyTeamMissWolfList;

        /// <summary>
        /// Earliest time the next missed-unit phrase may play; the default value lets the first
        /// call through.
        /// </summary>
        private DateTime nextMissedTime;
        private const float MissUnitsDelay = 2;

        [Header("Options")]
        public string LayerName = DEFAULT_LAYER_NAME;

        [Range(0,1f)]
        public float Volume = 1;
        
        [SerializeField]
        [Space]
        private List<SourcesWithId> sources = new List<SourcesWithId>();

        private bool isInit;
        private List<PointEventHolder> eventHolders = new List<PointEventHolder>();
        private IDisposable lastPhraseDisposable;

        public void PlayPhrase(AudioClip phrase, float volume = 1)
        {
            if (phrase == null)
                return;
           
            // Disposing the last handle stops that phrase if its source still holds that clip, so
            // a new phrase cuts off the old one.
            lastPhraseDisposable?.Dispose();
            // Both volumes multiply: with Volume 0.8 and volume 0.5 the clip plays at 0.4, at the
            // world origin on LayerName.
            lastPhraseDisposable = Client.Game.SoundFactory.PlayOnce(phrase, Vector3.zero, Volume * volume, LayerName);
        }

        public void PlayMissedUnit(bool isMine)
        {
            if (DateTime.Now < nextMissedTime) //check delay at min 2 second
                return;
           
            nextMissedTime = DateTime.Now.AddSeconds(MissUnitsDelay);

            // isMine picks the single own-team clip; otherwise a random entry of
            // EnemyTeamMissWolfList is used.
            PlayPhrase(isMine ? MyTeamMissWolf : EnemyTeamMissWolfList[UnityEngine.Random.Range(0, EnemyTeamMissWolfList.Count)]);
        }

        public void Subscribe(CapturablePointAspect point)
        {
            Debug.Log($"Commentator Subscribe: {point.name}");
            eventHolders.Add(new PointEventHolder(this, point));
        }

        public void Unsubscribe(CapturablePointAspect point)
        {
            Debug.Log($"Commentator unsubscribe: {point.name}");
            // Only the first holder for this point is released, and the break right after Remove
            // keeps the foreach from continuing over the changed list, which would throw.
            foreach (var eventHolder in eventHolders)
            {
                if (eventHolder.Point != point)
                    continue;

                eventHolder.Release();
                eventHolders.Remove(eventHolder);
                break;
            }
        }
        
        public void SubscribeToLoose()
        {
            Client.Game.Data.ModeData.SessionFinisher.OnTeamGoingToLoose += OnTeamGoingToLoose;
        }
        
        public void UnsubscribeOnLoose()
        {
            Client.Game.Data.ModeData.SessionFinisher.OnTeamGoingToLoose -= OnTeamGoingToLoose;
        }
        
        public void Initialisation()
        {
            // Keeps the state handler from being added twice when Initialisation is called again.
            if (isInit)
                return;
            GameState.onStateChanged += OnGameStateChanged;
            isInit = true;
        }

        private void OnTeamGoingToLoose(Team loosingTeam)
        {
            if (!GameState.AnyIngameState())
                return;

            // The local user's team being an ally of the losing team selects YouGoingToLoose;
            // otherwise EnemyGoingToLoose plays.
            PlayPhrase(Client.Game.Data.Users.GetCurrent().InGameUserModel.Team.IsAlly(loosingTeam)
                ? YouGoingToLoose : EnemyGoingToLoose);
        }

        public void PlayAudioClip(AudioClip clip)
        {
            PlayPhrase(clip);
        }
        
        public void PlayAudioClipById(String id)
        {
            // Ids are compared exactly and the first match wins; an unknown id plays nothing.
            foreach (var source in sources)
            {
                if (source.Id == id)
                {
                    PlayPhrase(source.Clip);
                    break;
                }
            }
        }
        
        private void OnGameStateChanged(GameState.State state)
        {
            // Holders are kept only during in-game states; on leaving them every point's handlers
            // are detached and the list is emptied.
            if (GameState.AnyIngameState())
                return;
            
            if (eventHolders.Count <= 0)
                return;
            
            Debug.Log($"Commentator unsubscribe ALL");
            foreach (var eventHolder in eventHolders)
            {
                eventHolder.Release();
            }

            eventHolders.Clear();
        }

        private void OnLoosed(Team team, CapturablePointAspect point)
        {
            if (!GameState.AnyIngameState())
                return;
            
            var myTeam = Client.Game.Data.Users.GetCurrent().InGameUserModel.Team;
            if (!myTeam.IsAlly(team))
                return;
            
            // Example: if the local side loses a point whose DefaultTeam is its own team,
            // YouGoingToLoose plays; a point with a neutral default plays PointHaveLost; a point
            // that started with another team also plays YouGoingToLoose. Losses by non-allied
            // teams were already filtered out above.
            if (point.DefaultTeam == myTeam)
            {
                PlayPhrase(YouGoingToLoose);
                return;
            }
            
            if (point.DefaultTeam == Team.Neutral || point.DefaultTeam == 0)
                PlayPhrase(PointHaveLost);
            else 
                PlayPhrase(YouGoingToLoose);
        }
        
        private void OnCaptured(Team team, CapturablePointAspect point)
        {
            if (!GameState.AnyIngameState())
                return;

            if (Client.Game.Data.Users.GetCurrent().InGameUserModel.Team.IsAlly(team))
            {
                PlayPhrase(PointHaveCaptured);
            }
            else
            {
                PlayPhrase(PointHasBeenCapturedByEnemy);
            }
        }

        private void OnCapturablePercentChanged(float newValue, float lastValue, CapturablePointAspect point)
        {
            if (!GameState.AnyIngameState())
                return;
            
            if (!Client.Game.Data.Users.GetCurrent().InGameUserModel.Team.IsAlly(point.PointTeam))
                return;
            
            // Only a drop from fully held to below full counts: 1.0 to 0.95 plays
            // PointIsUnderAttack, while 0.95 to 0.9 stays silent, so the phrase does not repeat
            // while the value keeps falling.
            if (lastValue >= 1 && newValue < 1)
                PlayPhrase(PointIsUnderAttack);
        }

        /// <summary>
        /// Subscribes to one point's events and forwards them to the owner with the point attached.
        /// Release must be called to detach the handlers.
        /// </summary>
        protected class PointEventHolder
        {
            public readonly CapturablePointAspect Point;
            private readonly CommentatorConfig owner;
            /// <summary>
            /// -1 means no percentage has been seen yet, so the first change only records a
            /// baseline and never triggers the under-attack check.
            /// </summary>
            private float lastValue = -1;

            public PointEventHolder(CommentatorConfig commentator, CapturablePointAspect pointAspect)
            {
                owner = commentator;
                Point = pointAspect;

                Point.OnCaptured += OnCaptured;
                Point.OnLoosed += OnLoosed;
                Point.OnCapturablePercentChanged += OnCapturablePercentChanged;
                
                // IsActive becomes true only when this delayed callback runs; until then every
                // forwarded event is dropped, so events raised right after subscribing stay
                // silent.
                SynhTimePoint.ByDelay(5).OnEvent(() => IsActive = true);
            }

            public bool IsActive { get; private set; }

            
            private void OnCapturablePercentChanged(float f)
            {
                if (lastValue >= 0 && IsActive) 
                    owner.OnCapturablePercentChanged(f, lastValue, Point);
                // lastValue updates even while inactive, so the first active change is compared
                // against a real previous value.
                lastValue = f;
            }

            private void OnLoosed(Team team)
            {
                if (IsActive)
                    owner.OnLoosed(team, Point);
            }

            private void OnCaptured(Team team, ICapturableAspect capturableAspect)
            {
                if (IsActive)
                    owner.OnCaptured(team, Point);
            }

            public void Release()
            {
                Point.OnCaptured -= OnCaptured;
                Point.OnLoosed -= OnLoosed;
                Point.OnCapturablePercentChanged -= OnCapturablePercentChanged;
            }
        }
    }

    /// <summary>
    /// Pairs a clip with the id that PlayAudioClipById looks up.
    /// </summary>
    [Serializable]
    public class SourcesWithId
    {
        public string Id;
        public AudioClip Clip;
    }
}
