// ReSharper disable once CheckNamespace

namespace Core.Shared.ComplexValue
{
  public static class NumberModificaionTypeExtencion
  {
    /// <summary>
    /// Priority is the serialized value (the enum is declared in IModificator.cs): base
    /// increments first, then result multiplications, result increments, then base
    /// multiplications.
    /// </summary>
    public static int GetPriority(this NumberModificaionType type)
    {
      return (int) type;
    }
  }
}
