/*
 * Serializable kinds of special kill message. They are stored by numeric value, so keep the
 * numbers stable.
 */
namespace Core.GameLogic.InGameMessages
{
    [System.Serializable]
    public enum SpecialKillMessageType
    {
        // Даблкил
        DoubleKill = 0,
        // Непобедимый
        Unstoppable = 10,
    }
}
