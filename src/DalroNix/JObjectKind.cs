/*
 * Six value kinds: object, array, string, number, boolean and null, with Object as the zero
 * default.
 */
namespace DalroNix
{
    public enum JObjectKind
    {
        Object = 0,
        Array = 1,
        String = 2,
        Number = 3,
        Boolean = 4,
        Null = 5,
    }
}
