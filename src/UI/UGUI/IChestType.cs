using SolleTia.BackEnd;

namespace UI.UGUI
{
    /// <summary>
    /// Something that stands for one chest type, such as a chest button.
    /// </summary>
    public interface IChestType
    {
        ChestType ChestType { get; set; }
    }
}
