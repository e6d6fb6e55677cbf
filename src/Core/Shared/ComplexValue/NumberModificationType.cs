// ReSharper disable once CheckNamespace

namespace Core.Shared.ComplexValue
{
  public enum NumberModificaionType
  {
    IncrementResult,
    IncrementMultiplicatedBase,
    MultiplicateResult,
    MultiplicateBase
  }

  public static class NumberModificaionTypeExtencion
  {
    /// <summary>
    /// Priority is the declaration order: increments of the result first, then base increments,
    /// result multiplications, then base multiplications.
    /// </summary>
    public static int GetPriority(this NumberModificaionType type)
    {
      return (int) type;
    }
  }
}
