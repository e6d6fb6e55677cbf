namespace Core.Shared.ComplexValue
{
    /// <summary>
    /// A modifier must be able to copy itself so one instance is not shared between values.
    /// </summary>
    public interface IModificator
    {
        IModificator Copy();
    }

    /// <summary>
    /// Force variants are distinct members from plain TurnOn and TurnOff.
    /// </summary>
    [System.Serializable]
    public enum LogicalModificationType
    {
        TurnOn,
        TurnOff,
        TurnOnForce,
        TurnOffForce
    }

    /// <summary>
    /// Value 1 is unused; the remaining values must stay as they are because the enum is
    /// serialized.
    /// </summary>
    [System.Serializable]
    public enum NumberModificaionType
    {
        /// <summary>
        /// 1. Сложить все модификаторы этого типа, таким обратзаом мы получим новый модифицированный Base
        /// 2. Множитель модификаторов применяется к результату
        /// </summary>
        IncrementMultiplicatedBase = 0, //+*r
        /// <summary>
        /// Применяем множитель модификаторов к результату
        /// </summary>
        MultiplicateResult = 2, //*r        
        /// <summary>
        /// Прибавлем к результату
        /// </summary>
        IncrementResult = 3, //+r         
        /// <summary>
        /// Умножаем модифицируемый факторо Base 
        /// </summary>
        MultiplicateBase = 4 //AoB*r        
    }
}
