/*
 * Byte-backed enums, so each value fits in one byte: the statuses of a load-test client and the
 * kinds of message it sends.
 */
namespace Core.LoadTestBots
{
    public enum LoadTestClientStatus : byte
    {
        Unknown = 0,
        CreateUser = 1,
        SelectCharacter = 2,
        Matching = 3,
        InGame = 4,

        BeginLoadGame = 5,
    }

    public enum MessageType : byte
    {
        Status = 0,

        MatchingRequests = 1,

        DeviceIdRequest = 2
    }
}
