/*
 * Puts a minimap indicator on the main camera for objects that belong to the local user. When all
 * aspects have started, an object that does not yet belong to the user subscribes to its
 * ownership-change event and waits; otherwise it registers the indicator at once. Release drops
 * that subscription and removes the indicator from the minimap controller.
 */
using Assets.Scripts.UI.Common;
using Assets.Scripts.UI.MiniMap.Indicators;

using Core.Shared.GameLogic.Aspects.Configs;


using UnityEngine;

namespace Core.GameLogic.Aspects
{
    public class CameraMinimapIndicatorAspect : BaseAspect, IMinimapIndicatorAspect
    {
        private UIMiniMapMovableIndicator<UIMiniMapIndicator> miniMapIndicator;
        
        private CameraMinimapIndicatorAspectConfig Config => GetConfig<CameraMinimapIndicatorAspectConfig>();

        public void SetIndicator<T>(UIMiniMapMovableIndicator<T> indicator) where T : UIMiniMapIndicator
        {
            // The cast result is cached so this aspect holds the indicator the minimap controller
            // gives back, and its content is switched on straight away.
            miniMapIndicator = indicator as UIMiniMapMovableIndicator<UIMiniMapIndicator>;
            miniMapIndicator.SetActiveContent(true);
        }

        public override void Release()
        {
            if (Owner != null)
                Owner.OnChangeBelongToUser -= OnChangeBelongToUser;
            UIController.Instance.MiniMapController.RemoveMinimapIndicator(this);
        }

        public override void AllAspectsStarted()
        {
            if (Owner.BelongsToUser == false)
            {
                Owner.OnChangeBelongToUser += OnChangeBelongToUser;
                return;
            }

            Initialize();
        }

        private void OnChangeBelongToUser(bool belong)
        {
            // Losing ownership does nothing here; only a change to belonging starts
            // initialization.
            if (belong) Initialize();
        }

        private void Initialize()
        {
            // The indicator is built from the configured prefab and made to follow the main
            // camera's game object; the null-conditional skips that when the controller returns no
            // indicator.
            var indicator = UIController.Instance.MiniMapController.AddMinimapIndicator(this, Config.indicatorPrefab);
            indicator?.Initialize(Camera.main.gameObject, true);
        }
    }
}
