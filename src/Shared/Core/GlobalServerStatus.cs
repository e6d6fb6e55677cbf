/*
 * Byte-backed global server stages, spaced by tens from NotRegisted to Finished.
 */
namespace Shared.Core
{
    public enum GlobalServerStatus : byte
    {
        NotRegisted = 10,
        Empty = 20,
        Matchmaked = 30,
        Started = 40,
        Finished = 50,
    }
}
