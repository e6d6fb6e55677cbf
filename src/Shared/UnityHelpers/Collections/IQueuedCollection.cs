/*
 * Hooks for a collection: a check for queued elements, plus calls around the start and end of
 * enumeration.
 */
namespace Shared.UnityHelpers.Collections
{
    public interface IQueuedCollection<T>
    {
        bool IsQuedElement(T element);

        void OnStartEnumerator();

        void OnEndEnumerator();
    }
}
