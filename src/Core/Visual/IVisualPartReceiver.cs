/*
 * Target that visual parts are attached to and removed from, each part identified by its
 * IVisualPartConfig.
 */
using Core.GameLogic.Aspects.Configs.Visual;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.Configs;
using Core.Visual.Animations;
using UnityEngine;

namespace Core.Visual
{
    public interface IVisualPartReceiver
    {
        void AddVisualPart(IVisualPartConfig partConfig);
        void RemoveVisualPart(IVisualPartConfig partConfig);
    }
}
