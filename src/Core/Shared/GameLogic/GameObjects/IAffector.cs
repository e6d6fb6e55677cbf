/*
 * An effect applied to a target by a caster. Initialize takes a hash, Start binds the target and
 * the caster, Update and Stack are called on it, and Dispose ends it.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    public interface IAffector
    {
        AffectorConfig Config { get; }
        IGameObject Caster { get; }
        int AffectorHash { get; }
        AffectorTag[] AffectorTags { get; }
        int CountStackAffectors { get; set; }
        void Initialize(int hash);
        void Start(IGameObject target, IGameObject caster);
        void Dispose();
        void Update();
        void Stack();
    }
}
