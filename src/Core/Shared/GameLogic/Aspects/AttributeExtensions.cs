/*
 * Declares attribute classes that attach metadata to classes or fields. The data includes the game
 * object types an aspect class is registered for, prefab and authority settings on
 * game-object-type fields, display names and tooltips for serialized fields, and info text for
 * configs. The rest are markers with no data. Each class only keeps its constructor arguments in
 * public fields or properties and holds no logic of its own.
 */
using System;
using Core.Shared.GameLogic.GameObjects;

namespace Core.Shared.GameLogic.Aspects
{
    [AttributeUsage(AttributeTargets.Class)]
    public class NetworkAspectProcessor : Attribute
    {
        public GameObjectType[] GameObjectTypes;
        /// <summary>
        /// No constructor sets this; in an attribute usage it can be given as a named argument,
        /// otherwise it stays 0.
        /// </summary>
        public double version;

        /// <summary>
        /// With exactly one or two arguments C# prefers the fixed-arity constructors below, so this
        /// one runs for zero or three or more types (four in the obstacle aspect's usage) or a
        /// passed array, which is stored as given.
        /// </summary>
        public NetworkAspectProcessor(params GameObjectType[] gameObjectTypes)
        {
            GameObjectTypes = gameObjectTypes;
        }

        public NetworkAspectProcessor(GameObjectType gameObjectType1, GameObjectType gameObjectType2)
        {
            GameObjectTypes = new[] {gameObjectType1, gameObjectType2};
        }

        public NetworkAspectProcessor(GameObjectType gameObjectType)
        {
            GameObjectTypes = new[] {gameObjectType};
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class GameObjectTypeProcessor : Attribute
    {
        public string PrefabName;
        public bool IsServerOnly;
        public bool LocalPlayerAuthority;

        public GameObjectTypeProcessor(string prefabName, bool isServerOnly, bool localPlayerAuthority)
        {
            PrefabName = prefabName;
            IsServerOnly = isServerOnly;
            LocalPlayerAuthority = localPlayerAuthority;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class ShowObjectId : Attribute
    {
        public ShowObjectId()
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ItsCreateIGameObject : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class ObjectIsCreated : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SkipAsSkillNode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeFieldName : Attribute
    {
        public string CustomName { get; }
        public string ToolTip { get; }

        /// <summary>
        /// With one argument the name doubles as the tooltip.
        /// </summary>
        public SerializeFieldName(string customName)
        {
            CustomName = customName;
            ToolTip = customName;
        }

        public SerializeFieldName(string customName, string toolTip)
        {
            CustomName = customName;
            ToolTip = toolTip;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class SerializeConfigInfo : Attribute
    {
        public string Info;

        /// <summary>
        /// The parameter has the same name as the field, so this.Info is needed to assign the field
        /// rather than the parameter.
        /// </summary>
        public SerializeConfigInfo(string Info)
        {
            this.Info = Info;
        }
    }
}
