/*
 * Something in the UI with a readable and writable selection flag.
 */
namespace UI.UGUI
{
    public interface IUISelectable
    {
        bool Selection { get; set; }
    }
}
