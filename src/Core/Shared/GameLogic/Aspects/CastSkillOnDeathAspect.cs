/*
 * Plain, non-networked aspect that only exposes its CastSkillOnDeathConfig through a private
 * accessor; its Release is empty, so it keeps no state that needs tearing down.
 */
using Core.GameLogic;
using Core.GameLogic.Aspects;
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.Configures;
using Core.Shared.GameLogic.GameObjects;
using Shared.UnityHelpers.NetworkExtension;
using UnityEngine.Networking;

namespace Core.Shared.GameLogic.Aspects
{
    public class CastSkillOnDeathAspect : BaseAspect, ICastSkillOnDeathAspect
    {
        public CastSkillOnDeathAspect()
        {
        }

        #region Networking, Configs, get set

        private CastSkillOnDeathConfig Config
        {
            get { return GetConfig<CastSkillOnDeathConfig>(); }
        }

        #endregion

        #region Func

        public override void Release()
        {
        }

        #endregion
    }
}
