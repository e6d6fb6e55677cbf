/*
 * Holds four string keys for stored user data: two for name changes, one for the dynamic tutorial
 * and one for user settings.
 */
namespace Core.Constants.PlayFabConstants
{
    public class PlayFabUserData
    {
        
        public const string CHANGE_NAME_COUNT_KEY = "changeNameCount";
        public const string CHANGE_NAME_VIEWED_KEY = "changeNameViewed";
        
        
        public const string DYNAMIC_TUTORIAL_KEY = "DynamicTutorial";
        
        public const string USER_SETTINGS_KEY = "Settings";
    }
}
