namespace Core.Shared.ComplexValue
{
    /// <summary>
    /// Marks the serialized data of a complex value; the upgrades find the upgradable fields of a config by it.
    /// </summary>
    public interface IComplexData
    {
    }
}
