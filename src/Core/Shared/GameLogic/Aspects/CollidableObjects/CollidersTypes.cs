/*
 * Collider shapes numbered in steps of ten: box, sphere, capsule and mesh.
 */
namespace Core.Shared.GameLogic.Aspects.CollidableObjects
{
    public enum CollidersTypes
    {
        BoxCollider = 0,
        SphereCollider = 10,
        CapsuleCollider = 20,
        MeshCollider = 30,
    }
}
