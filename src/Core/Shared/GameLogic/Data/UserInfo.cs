/*
 * Wraps one player's in-game user model in a settable property.
 */
using Shared.Models;

namespace Core.Shared.GameLogic.Data
{
    public class UserInfo
    {
        public InGameUserModel InGameUserModel { get; set; }
    }
}
