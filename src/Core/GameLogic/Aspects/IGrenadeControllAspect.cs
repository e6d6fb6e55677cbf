namespace Core.GameLogic.Aspects
{
    /// <summary>
    /// Aspect that controls a thrown grenade.
    /// </summary>
    public interface IGrenadeControllAspect : global::Core.Shared.GameLogic.Aspects.IAspect
    {
    }
}
