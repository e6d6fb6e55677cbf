/*
 * Packs the X and Z of a direction into one int as two scaled 16-bit fixed-point halves, and
 * unpacks them again; Y is dropped.
 */
using UnityEngine;

namespace Shared.UnityHelpers.NetworkExtension
{
    public static class NetworkCompressionExtensions
    {
        /// <summary>
        /// With accuracy 1000, (0.6, y, -0.8) puts 600 in the high half and -800 as 0xFCE0 in the
        /// low half; components past ±32.767 clamp.
        /// </summary>
        public static int EncodeDirectionVectorXZ(this Vector3 normalizedVector, uint accuracy = 1000)
        {
            var x = (short) Mathf.Clamp(normalizedVector.x * accuracy, short.MinValue, short.MaxValue);
            var z = (short) Mathf.Clamp(normalizedVector.z * accuracy, short.MinValue, short.MaxValue);
            return (x << 16) | (z & 0xffff);
        }

        public static Vector3 DecodeDirectionVectorXZ(this int value, uint accuracy = 1000)
        {
            // The arithmetic shift and the short casts restore each sign.
            var x = (short)(value >> 16);
            var z = (short)(value & 0xffff);
            return new Vector3(x / (float)accuracy, 0, z / (float)accuracy);
        }
    }
}
