using System;
using Core.Shared.GameLogic.Aspects;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    /// <summary>
    /// Sifter of a game object chosen in the config: the result of GameObjectSifter, or else the
    /// context object under GameObjectId.
    /// </summary>
    [Serializable]
    [SerializeConfigInfo("Получает объект из контекста по сифтеру или по id")]
    [CreateAssetMenu(fileName = "CustomIGameObjectSifterConfig", menuName = "Configs/ContextSifts/CustomIGameObjectSifterConfig")]
    public class CustomIGameObjectSifterConfig : ContextSiftterIGameObjectConfig
    {
        [SerializeField]
        public ContextSiftterIGameObjectConfig GameObjectSifter;

        [SerializeField]
        [ShowObjectId]
        public int GameObjectId;

        public override IGameObject Evaluate(ProcessContext context)
        {
            return ActionConfig.GetObject(context, GameObjectSifter, GameObjectId);
        }
    }
}
