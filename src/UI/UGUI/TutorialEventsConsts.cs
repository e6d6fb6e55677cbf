namespace UI.UGUI
{
    /// <summary>
    /// Names of the tutorial events that the menu raises through TutorialEventsCtrl.SetEvent.
    /// </summary>
    public static class TutorialEventsConsts
    {
        public const string CharacterPreviewCreatedEvent = "CharacterPreviewCreated";
    }
}
