/*
 * A box-selectable item with selected and pre-selected flags. The lowercase transform property
 * matches Component.transform, so a component that implements the interface already has this
 * member.
 */
namespace UnityEngine.UI.Extensions
{
    public interface IBoxSelectable
    {
        bool selected { get; set; }

        bool preSelected { get; set; }

        Transform transform { get; }
    }
}
