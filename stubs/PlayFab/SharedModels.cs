// Stand-in for the PlayFab client SDK (PlayFab.SharedModels): the bases of every request and result.
namespace PlayFab.SharedModels
{
    /// <summary>
    /// Base of every request model.
    /// </summary>
    public class PlayFabRequestCommon
    {
    }

    /// <summary>
    /// Base of every result model; Request is the request that was answered.
    /// </summary>
    public class PlayFabResultCommon
    {
        public PlayFabRequestCommon Request;
        public object CustomData;
    }
}
