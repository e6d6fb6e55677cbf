/*
 * Lists the kinds of game object. Each member carries a GameObjectTypeProcessor attribute that
 * holds a name string and two bool flags.
 */
using Core.Shared.GameLogic.Aspects;

namespace Core.Shared.GameLogic.GameObjects
{
    public enum GameObjectType
    {
        /// <summary>
        /// The first flag is false on every member, and only Unit and UserObject pass true as the
        /// second flag.
        /// </summary>
        [GameObjectTypeProcessor("NetworkUnit", false, true)]
        Unit,

        [GameObjectTypeProcessor("NetworkProjectile", false, false)]
        Projectile,

        [GameObjectTypeProcessor("NetworkSceneObject", false, false)]
        SceneObject,

        [GameObjectTypeProcessor("NetworkTower", false, false)]
        Tower,

        [GameObjectTypeProcessor("NetworkPoint", false, false)]
        Point,

        [GameObjectTypeProcessor("NetworkAura", false, false)]
        Aura,

        [GameObjectTypeProcessor("UserObject", false, true)]
        UserObject,

        [GameObjectTypeProcessor("RightGates", false, false)]
        RightGates,
        
        [GameObjectTypeProcessor("LeftGates", false, false)]
        LeftGates,
    }
}
