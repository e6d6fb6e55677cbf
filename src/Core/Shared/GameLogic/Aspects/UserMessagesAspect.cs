using Core.GameLogic.Aspects;
using Core.Shared.GameLogic.GameObjects;

namespace Core.Shared.GameLogic.Aspects
{
    /// <summary> Аспект для хранения общих методов отображения сообщений игроку </summary>
    public class UserMessagesAspect : BaseAspect, IUserMessagesAspect
    {
        /// <summary>
        /// Nothing to release.
        /// </summary>
        public override void Release()
        {
        }
    }
}
