// ReSharper disable once CheckNamespace

namespace Core.Shared.ComplexValue
{
  public static class LogicalModificationTypeExtencion
  {
    /// <summary>
    /// Priority is the enum's underlying integer, so lower values are applied first.
    /// </summary>
    public static int GetPriority(this LogicalModificationType type)
    {
      return (int) type;
    }
  }
}
