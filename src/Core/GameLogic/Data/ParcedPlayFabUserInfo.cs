using Core.Shared.Data;
using Shared.PlayFab.Wrapped;

namespace Core.GameLogic.Data
{
    /// <summary>
    /// Holds no members.
    /// </summary>
    public class ParcedPlayFabUserInfo
    {
    }
}
