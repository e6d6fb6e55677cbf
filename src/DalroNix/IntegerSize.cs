/*
 * Integer widths from 64 down to 8 bits, unsigned before signed at each width.
 */
namespace DalroNix
{
    public enum IntegerSize
    {
        UInt64 = 0,
        Int64 = 1,
        UInt32 = 2,
        Int32 = 3,
        UInt16 = 4,
        Int16 = 5,
        UInt8 = 6,
        Int8 = 7,
    }
}
