/*
 * Server event kinds. Value 2 has no member, so PlayerKicked is 3.
 */
namespace Shared.Core.ServerEvents
{
    public enum ServerEventsTypes
    {
        ServerStatusChanged = 0,
        MatchMakeQueueChanged = 1,
        PlayerKicked = 3,
        TransferUsersModels = 4,
    }
}
