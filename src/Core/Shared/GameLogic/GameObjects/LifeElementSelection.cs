/*
 * Picks the eldest or the newest element; Eldest is 0 and therefore the default.
 */
using System;

namespace Core.Shared.GameLogic.GameObjects
{
    [Serializable]
    public enum LifeElementSelection
    {
        Eldest,
        Newest = 10,
    }
}
