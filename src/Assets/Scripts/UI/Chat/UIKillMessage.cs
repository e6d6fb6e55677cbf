/*
 * Shows a pooled kill line: the victim's name in its team colour, the killer's name, and an icon
 * chosen by the killer config's type. Units and user objects show the player sprite and towers
 * show the tower sprite. A missing killer, a self-kill, a missing config or any other type shows
 * "Neutral" with the neutral sprite. Every path that fills the line starts the same timer, which
 * fades it out, hides the three sprites and raises OnNeedRelease so the instance can be reused.
 */
using System.Collections;
using Assets.Scripts.UI.Common;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;
using JetBrains.Annotations;
using System;
using Assets.Scripts.UI.Effects;
using Assets.Scripts.UI.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Chat
{
    public class UIKillMessage : MonoBehaviour, IAutoReleasable<UIKillMessage>
    {
        [UsedImplicitly]
        [SerializeField] private Text whoLabel;
        [UsedImplicitly]
        [SerializeField] private Text deadLabel;
        [UsedImplicitly]
        [SerializeField] private Color t0Color;
        [UsedImplicitly]
        [SerializeField] private Color t1Color;
        [UsedImplicitly]
        [SerializeField] private Color neutralColor;
        [UsedImplicitly]
        [SerializeField] private Image playerSprite;
        [UsedImplicitly]
        [SerializeField] private Image towerSprite;
        [UsedImplicitly]
        [SerializeField] private Image neutralSprite;
        [UsedImplicitly]
        [SerializeField] private CanvasGroup canvasGroup;

        /// <summary>
        /// Seconds at full opacity before the half-second fade; every filled path of ShowDeath
        /// passes it to DeathCorotinue.
        /// </summary>
        public float messageLife = 4f;

        public void ShowDeath(IGameObject killer, IGameObject victim, GameObjectConfig killerConfig)
        {
            // A null victim is logged and the line is left unfilled.
            if (victim == null)
            {
                Core.Debug.LogError($"Some of object are null!!! Victim? = { victim != null}, killer? = {killer != null}, Config? = { killerConfig != null}");
                return;
            }

            // A victim without a user record is logged and the line is left unfilled.
            var user = Core.Client.Game.Data.Users.GetUser(victim.UserId);

            if (user == null)
            {
                Core.Debug.LogError($"Victim user object are null!!!");
                return;
            }

            // Reset because a reused instance ends its previous run at alpha 0.
            canvasGroup.alpha = 1;

            deadLabel.text = Core.Client.Game.Data.Users.GetUser(victim.UserId).InGameUserModel.UserName;
            // Team0 gets t0Color and any other team gets t1Color; the killer label below uses the
            // same rule.
            deadLabel.color = victim.GetActiveAspect<ITeamAspect>().Team.Equals(Core.Team.Team0) ? t0Color : t1Color;

            // A missing killer or a self-kill is shown as a neutral kill. From here on killer and
            // killerConfig are both not null.
            if (killer == null || killer == victim || killerConfig == null)
            {
                FromNeutral();
                StartCoroutine(DeathCorotinue(messageLife));
                return;
            }

            // Unit and UserObject killers show the killer's user name and the player sprite.
            if (killerConfig.GameObjectType.Equals(GameObjectType.Unit) || killerConfig.GameObjectType.Equals(GameObjectType.UserObject))
            {
                whoLabel.text = Core.Client.Game.Data.Users.GetUser(killer.UserId).InGameUserModel.UserName;
                whoLabel.color = killer.GetActiveAspect<ITeamAspect>().Team.Equals(Core.Team.Team0) ? t0Color : t1Color;
                if (killer.GetGroups.Contains(Shared.Core.Groups.ObjectGroup.Reinforcement))
                {
                    playerSprite.gameObject.SetActive(true);
                }
                else
                {
                    playerSprite.gameObject.SetActive(true);
                }
                StartCoroutine(DeathCorotinue(messageLife));
                return;
            }

            // Tower kills show the name of the user found by killer.UserId, with the tower sprite.
            if (killerConfig.GameObjectType.Equals(GameObjectType.Tower))
            {
                whoLabel.text = Core.Client.Game.Data.Users.GetUser(killer.UserId).InGameUserModel.UserName;
                whoLabel.color = killer.GetActiveAspect<ITeamAspect>().Team.Equals(Core.Team.Team0) ? t0Color : t1Color;
                towerSprite.gameObject.SetActive(true);
                StartCoroutine(DeathCorotinue(messageLife));
                return;
            }
            // Any other killer type falls back to the neutral display.
            FromNeutral();
            StartCoroutine(DeathCorotinue(messageLife));
        }

        private void FromNeutral()
        {
            // Fixed text and colour for kills without a player or tower source.
            whoLabel.text = "Neutral";
            whoLabel.color = neutralColor;
            neutralSprite.gameObject.SetActive(true);
        }

        private IEnumerator DeathCorotinue(float time)
        {
            yield return StartCoroutine(CoroutineUtilities.WaitForRealTime(time));

            yield return StartCoroutine(UIEffects.LerpAlpha(canvasGroup, 1, 0, .5f));

            // Sprites are switched off after the fade, so the next use of this instance shows only
            // the one its branch turns on.
            playerSprite.gameObject.SetActive(false);
            neutralSprite.gameObject.SetActive(false);
            towerSprite.gameObject.SetActive(false);

            OnNeedRelease.SafeInvoke(this);
        }

        public event Action<UIKillMessage> OnNeedRelease;
    }
}
