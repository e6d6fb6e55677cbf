namespace UI.UGUI
{
    /// <summary>
    /// Equipment selector that keeps the buttons it creates, so they are looked up by id instead
    /// of being rebuilt; the subclasses hold the cache.
    /// </summary>
    public abstract class EquipmentSelectorWithCache : EquipmentSelector
    {
    }
}
