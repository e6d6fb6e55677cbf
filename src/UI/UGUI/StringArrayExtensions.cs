/*
 * Formats a string array for debug output as a label followed by its items.
 */
namespace UI.UGUI
{
    public static class StringArrayExtensions
    {
        public static string GetDebugString(this string[] array, string items)
        {
            // A null or empty array gives "<items> clear". Otherwise, for example, ["a","b"] with
            // "guns" gives "guns: a b " with a trailing space.
            if (array == null || array.Length == 0)
            {
                return items + " clear";
            }

            var result = items + ": ";
            foreach (var item in array)
            {
                result = result + item + " ";
            }

            return result;
        }
    }
}
