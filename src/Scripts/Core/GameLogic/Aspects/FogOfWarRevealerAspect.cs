/*
 * Registers a fog-of-war revealer for the owner on the client's fog controller, sized by the
 * synced RadiusVision value and tied to the owner's team. The revealer takes radius and team when
 * it is constructed, so CreateRevealer removes it and builds a new one whenever either changes. If
 * no controller exists yet, creation is skipped and Update retries every frame until it succeeds.
 * Release removes the revealer and unsubscribes from both change events.
 */
using Core;
using Core.GameLogic.Aspects;
using Core.Shared.ComplexValue;
using Core.Shared.FogOfWar;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;
using JetBrains.Annotations;
using Shared.UnityHelpers.NetworkExtension;
using UnityEngine;
using UnityEngine.Networking;


namespace Scripts.Core.GameLogic.Aspects
{
    [NetworkAspectProcessor( GameObjectType.Unit,
        GameObjectType.SceneObject,
        GameObjectType.Tower,
        GameObjectType.Aura)]
    public class FogOfWarRevealerAspect : BaseNetworkAspect, IFogOfWarRevealerAspect
    {
        /// <summary>
        /// see description of this value in <see cref="FogOfWarRevealerAspectConfig.VisionRange"/>
        /// </summary>
        public global::Core.Shared.ComplexValue.ComplexFloatValue RadiusVision { get; } = new ComplexFloatValue(6f);

        private Revealer revealer;
        private bool isRevealerSetted;

        public global::Core.Shared.GameLogic.Aspects.Configs.FogOfWarRevealerAspectConfig Config => GetConfig<global::Core.Shared.GameLogic.Aspects.Configs.FogOfWarRevealerAspectConfig>();
        
        /// <summary>
        /// Dereferences the team aspect without a check; CreateRevealer tests for the aspect before
        /// reading this.
        /// </summary>
        private Team team => Owner.GetActiveAspect<ITeamAspect>().Team;

        public override void AllAspectsStarted()
        {
            // Copies Config.VisionRange into the combine data's base value before RadiusVision is
            // initialized from that data.
            Config.VisionRangeData.BaseValue = Config.VisionRange;
            RadiusVision.InitializeValue(Config.VisionRangeData, Owner.UserId);

            CreateRevealer();
            
            if (Owner?.GetActiveAspect<ITeamAspect>() == null)
            {
                global::Core.Debug.LogError($"Team aspect or owner are null!!!");
            }
            else
            {
                Owner.GetActiveAspect<ITeamAspect>().OnTeamChanged += OnTeamChanged;
            }

            RadiusVision.OnChangeValue += OnChangeRadius;
        }

        public override void InitializeSerializableVariables()
        {
            AddNewVariable(RadiusVision);
        }

        public override void Release()
        {
            RadiusVision.Release();
            RemoveRevealer();

            RadiusVision.OnChangeValue -= OnChangeRadius;
            if (Owner?.GetActiveAspect<ITeamAspect>() == null)
            {
                global::Core.Debug.LogError($"Team aspect or owner are null!!!");
            }
            else
            {
                Owner.GetActiveAspect<ITeamAspect>().OnTeamChanged -= OnTeamChanged;
            }
        }

        public void OnTeamChanged(Team newTeam, [NotNull] IGameObject element)
        {
            CreateRevealer();
        }
        
        private void Update()
        {
            if (!isRevealerSetted)
            {
                CreateRevealer();
            }
        }

        private void CreateRevealer()
        {
            // Returns before touching the flag, so isRevealerSetted stays false and Update tries
            // again next frame.
            if (FogOfWarManager.FogController == null)
            {
                return;
            }
            
            RemoveRevealer();

            // Without a team aspect the old revealer is already gone and none replaces it; the
            // false flag keeps Update retrying.
            if (Owner.GetActiveAspect<ITeamAspect>() == null)
            {
                return;
            }
                        
            revealer = new Revealer(RadiusVision.CurrentValue, team, Config.UpVision, gameObject,
                Config.VisionRangeInsideBush, Config.VisionRangeAroundBush);
            FogOfWarManager.FogController.AddRevealer(revealer);
            isRevealerSetted = true;
        }


        private void OnChangeRadius(float radius)
        {
            CreateRevealer();
        }

        private void RemoveRevealer()
        {
            // Only an existing revealer is removed from the controller; the flag is reset either
            // way.
            if (revealer != null)
            {
                FogOfWarManager.FogController.RemoveRevealer(revealer);
            }
            revealer = null;
            isRevealerSetted = false;
        }
    }
}
