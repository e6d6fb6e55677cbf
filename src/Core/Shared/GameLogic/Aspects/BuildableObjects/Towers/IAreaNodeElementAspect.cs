namespace Core.Shared.GameLogic.Aspects.BuildableObjects.Towers
{
    /// <summary>
    /// Aspect that node of a buildable towers area.
    /// </summary>
    public interface IAreaNodeElementAspect : global::Core.Shared.GameLogic.Aspects.IAspect
    {
    }
}
