/*
 * Small ScriptableObject assets that each build a string-to-object dictionary. They turn
 * designer-set values, or the optional IGameObject passed in, into named context entries. Callers
 * receive a new dictionary on each call; the position, rotation and float generators return fixed
 * serialized values, and the two GameObject generators read the object argument. Keys come from
 * serialized name fields, so an unset name or two equal names in one generator make the dictionary
 * build throw.
 */
using System;
using System.Collections.Generic;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;
using JetBrains.Annotations;
using UnityEngine;

namespace Core.Shared.GameLogic.Configs.ContextGeneration
{
    /// <summary>
    /// The IGameObject argument defaults to null, so every override must cope with being called
    /// without an object.
    /// </summary>
    public abstract class ContextGenerator : ScriptableObject
    { 
        public abstract Dictionary<string, object> GenerateContext(IGameObject iGameObject = null);
    }

    [Serializable]
    [CreateAssetMenu(fileName = "PositionContextGenerator", menuName = "Configs/ContextGenerators/PositionContextGenerator")]
    public partial class PositionContextGenerator : ContextGenerator
    {
        [SerializeField]
        private Vector3 position;

        [SerializeField] private string fieldName;

        /// <summary>
        /// The key is fieldName. If it was never set, Dictionary throws ArgumentNullException when
        /// the entry is added.
        /// </summary>
        public override Dictionary<string, object> GenerateContext(IGameObject iGameObject = null)
        {
            return new Dictionary<string, object>
            {
                {fieldName, position}
            };
        }
    }

    [Serializable]
    [CreateAssetMenu(fileName = "ActivateDoorContextGenerator",
        menuName = "Configs/ContextGenerators/ActivateDoorContextGenerator")]
    public class ActivateDoorContextGenerator : ContextGenerator
    {
        [SerializeField] private string objectName;
        [SerializeField] private GameObjectConfig objectConfig;
        [SerializeField] private string valueName;
        [SerializeField] private bool value;


        public override Dictionary<string, object> GenerateContext(IGameObject iGameObject = null)
        {
            return null;
        }
    }

    [Serializable]
    [CreateAssetMenu(fileName = "PositionAndRotationContextGenerator",
        menuName = "Configs/ContextGenerators/PositionAndRotationContextGenerator")]
    public partial class PositionAndRotationContextGenerator : ContextGenerator
    {
        [SerializeField]
        private Vector3 position;
        [SerializeField]
        private Vector3 rotation;

        [SerializeField] private string fieldName;
        [SerializeField] private string fieldRotationName;

        /// <summary>
        /// The collection initializer calls Add twice. If fieldName and fieldRotationName are the
        /// same string, for example both are "Spawn", the second Add throws ArgumentException.
        /// </summary>
        public override Dictionary<string, object> GenerateContext(IGameObject iGameObject = null)
        {
            return new Dictionary<string, object>
            {
                {fieldName, position},
                {fieldRotationName, rotation}
            };
        }
    }

    [Serializable]
    [CreateAssetMenu(fileName = "PositionAndRotationListContextGenerator",
        menuName = "Configs/ContextGenerators/PositionAndRotationListContextGenerator")]
    public class PositionAndRotationListContextGenerator : ContextGenerator
    {
        [SerializeField] List<Container> positions = new List<Container>();
        [SerializeField] List<Container> rotations = new List<Container>();

        /// <summary>
        /// Positions are added before rotations, all into one dictionary, so a name used twice in
        /// either list or shared across both lists throws on Add. Empty lists give an empty
        /// dictionary.
        /// </summary>
        public override Dictionary<string, object> GenerateContext(IGameObject iGameObject = null)
        {
            var res = new Dictionary<string, object>();
            foreach (var posGen in positions)
            {
                res.Add(posGen.Name, posGen.Vector);
            }
            foreach (var rotGen in rotations)
            {
                res.Add(rotGen.Name, rotGen.Vector);
            }
            return res;
        }
    }

    [Serializable]
    public partial class Container
    {
        public Vector3 Vector;

        public string Name;
    }

    [Serializable]
    [CreateAssetMenu(fileName = "FloatContextGenerator",
        menuName = "Configs/ContextGenerators/FloatContextGenerator")]
    public class FloatContextGenerator : ContextGenerator
    {
        [SerializeField] private string fieldName;
        [SerializeField] private float value;

        /// <summary>
        /// The float is boxed into the object value, so readers must unbox it as float.
        /// </summary>
        public override Dictionary<string, object> GenerateContext(IGameObject iGameObject = null)
        {
            return new Dictionary<string, object>
            {
                {fieldName, value}
            };
        }
    }
    
    [Serializable]
    [CreateAssetMenu(fileName = "GameObjectPositionContextGenerator",
        menuName = "Configs/ContextGenerators/GameObjectPositionContextGenerator")]
    public class GameObjectPositionContextGenerator : ContextGenerator
    {
        [SerializeField][UsedImplicitly()] private string uniqueId;

        /// <summary>
        /// With no object supplied, the entry still exists under uniqueId but holds Vector3.zero.
        /// This means a missing object cannot be told apart from one at the origin.
        /// </summary>
        public override Dictionary<string, object> GenerateContext(IGameObject iGameObject = null)
        {
            if (iGameObject != null)
                return new Dictionary<string, object>
                {
                    {uniqueId, iGameObject.Position}
                };
            else
                return new Dictionary<string, object>
                {
                    {uniqueId, Vector3.zero}
                };
        }
    }

    [Serializable]
    [CreateAssetMenu(fileName = "GameObjectContextGenerator",
        menuName = "Configs/ContextGenerators/GameObjectContextGenerator")]
    public class GameObjectContextGenerator : ContextGenerator
    {
        [SerializeField] public string TeleportPositionId = "TeleportId";
        
        /// <summary>
        /// The IGameObject itself is stored, not its position, and it is stored even when null. The
        /// key defaults to "TeleportId".
        /// </summary>
        public override Dictionary<string, object> GenerateContext(IGameObject iGameObject = null)
        {
            return new Dictionary<string, object>
            {
                {TeleportPositionId, iGameObject}
            };
        }
    }
}
