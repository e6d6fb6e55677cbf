/*
 * User settings as nullable booleans, so an unset option stays null instead of false.
 */
namespace Core.PlayFab.Structures
{
    public class UserSettingsData
    {
        public bool? ReceiveHealthChange;
        public bool? UseAutoAim;
    }
}
