/*
 * Packs a transform's position and yaw, and a velocity with a deceleration flag, into pairs of
 * ints for network sync, and unpacks received pairs back into vectors and a rotation. Each axis is
 * scaled by 100 and truncated, then stored as a 16-bit magnitude with its sign kept in a separate
 * bit, so values resolve to 0.01. The transform methods and DecompressionVelocityData move the
 * current packed pair into the Previous properties before writing the new one. The Is...Changed
 * checks compare against those Previous values.
 */
using System;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects
{
    [Serializable]
    public partial class SyncDataHelper
    {
        private Vector3 networkSyncedPosition;
        private Quaternion networkSyncedRotation;
        private Vector3 networkSyncedVelocity;

        public int PreviousTransformPartOne { get; private set; }
        public int PreviousTransformPartTwo { get; private set; }

        public int PreviousVelocityPartOne { get; private set; }
        public int PreviousVelicityPartTwo { get; private set; }
         
        public int TransformPartOne { get; private set; }
        public int TransformPartTwo { get; private set; }

        public int VelocityPartOne { get; private set; }
        public int VelocityPartTwo { get; private set; }

        public bool IsDeceleration;
        public bool VelocityIsDeceleration;

        public Vector3 NetworkSyncedPosition { get { return networkSyncedPosition; } }
        public Quaternion NetworkSyncedRotation { get { return networkSyncedRotation; } }
        public Vector3 NetworkSyncedVelocity { get { return networkSyncedVelocity; } }

        public bool IsTransformChanged()
        {
            // Compares packed ints rather than floats, so a movement smaller than the 0.01 packing
            // step does not count as a change.
            return TransformPartOne != PreviousTransformPartOne || TransformPartTwo != PreviousTransformPartTwo;
        }

        public bool IsVelocityChanged()
        {
            return VelocityPartOne != PreviousVelocityPartOne || VelocityPartTwo != PreviousVelicityPartTwo;
        }

        /// <summary>
        /// Expects the layout written by CompressionTransformData. In partOne, the x magnitude is
        /// in the top 16 bits and y in the bottom 16. In partTwo, z is in the top 16 bits, the yaw
        /// byte in bits 8 to 15, and the x, y and z sign bits in bits 2, 1 and 0.
        /// </summary>
        public void DecompressionTransformData(int partOne, int partTwo)
        {
            PreviousTransformPartOne = TransformPartOne;
            PreviousTransformPartTwo = TransformPartTwo;

            TransformPartOne = partOne;
            TransformPartTwo = partTwo;

            // The unsigned shift means a magnitude of 32768 or more, which sets the int's sign
            // bit, still comes back positive.
            int xAbs = (int)((uint)TransformPartOne >> 16);
            // Subtracting the shifted-back high half leaves just the low 16 bits.
            int yAbs = TransformPartOne - (xAbs << 16);
            int zAbs = (int)((uint)TransformPartTwo >> 16);
            int info = TransformPartTwo - (zAbs << 16);

            // Only the low 16 bits remain in info, so shifting by 8 yields the yaw byte and the
            // subtraction leaves only the sign bits.
            byte newAngle = (byte)(info >> 8);
            info = info - (newAngle << 8);

            // Reverses the encoding. Byte 191 gives 191 * 1.4117647 - 180 ≈ 89.6 degrees. Only
            // rotation about the y axis is carried, so pitch and roll are lost.
            networkSyncedRotation = Quaternion.AngleAxis(newAngle * 1.4117647f - 180, Vector3.up);
            // A set bit means the component was positive. A zero component was sent with a clear
            // bit and decodes as -0, which equals 0.
            networkSyncedPosition.x = GetBit(info, 2) ? xAbs : -xAbs;
            networkSyncedPosition.y = GetBit(info, 1) ? yAbs : -yAbs;
            networkSyncedPosition.z = GetBit(info, 0) ? zAbs : -zAbs;
            // Example: partOne = (123 << 16) | 200 with the x and z sign bits set and a z
            // magnitude of 50 decodes to (1.23, -2, 0.5).
            networkSyncedPosition = networkSyncedPosition / 100;
        }

        /// <summary>
        /// Casting to int truncates toward zero, so 1.239 is sent as 123 and decodes as 1.23. Each
        /// scaled magnitude must stay below 65536, i.e. under 655.36 units, or it spills into the
        /// neighbouring field.
        /// </summary>
        public void CompressionTransformData(Transform syncedTransform)
        {
            Vector3 newSyncedPosition = syncedTransform.position * 100;
            // DeltaAngle brings the yaw into -180..180, and adding 180 and scaling fits it into a
            // byte. For example, 90 degrees gives 270 * 0.7083333 = 191.25, stored as 191.
            byte newAngle = (byte)((Mathf.DeltaAngle(0, syncedTransform.eulerAngles.y) + 180) * 0.7083333f);

            int info = newAngle << 8;
            // The sign bits sit below the yaw byte in bits 2, 1 and 0. The z magnitude later takes
            // the top 16 bits of the same int.
            info |= (newSyncedPosition.x > 0 ? 1 : 0) << 2;
            info |= (newSyncedPosition.y > 0 ? 1 : 0) << 1;
            info |= (newSyncedPosition.z > 0 ? 1 : 0) << 0;

            PreviousTransformPartOne = TransformPartOne;
            PreviousTransformPartTwo = TransformPartTwo;

            TransformPartOne = Math.Abs((int)(newSyncedPosition.x)) << 16;
            TransformPartOne |= Math.Abs((int)(newSyncedPosition.y));

            TransformPartTwo = Math.Abs((int)(newSyncedPosition.z)) << 16;
            TransformPartTwo |= info;
        }

        public void DecompressionVelocityData(int partOne, int partTwo)
        {
            PreviousVelocityPartOne = VelocityPartOne;
            PreviousVelicityPartTwo = VelocityPartTwo;

            VelocityPartOne = partOne;
            VelocityPartTwo = partTwo;

            // Uses the same layout as the transform pair, except that bit 3 of info carries the
            // deceleration flag where the yaw byte would be.
            int xAbs = partOne >> 16;
            int yAbs = partOne - (xAbs << 16);
            int zAbs = partTwo >> 16;
            int info = partTwo - (zAbs << 16);

            VelocityIsDeceleration = GetBit(info, 3);
            networkSyncedVelocity.x = GetBit(info, 2) ? xAbs : -xAbs;
            networkSyncedVelocity.y = GetBit(info, 1) ? yAbs : -yAbs;
            networkSyncedVelocity.z = GetBit(info, 0) ? zAbs : -zAbs;
            networkSyncedVelocity = networkSyncedVelocity / 100;
        }

        public void CompressionVelocityData(Vector3 velocity, bool isDecelerating)
        {
            // Scaled by 100 and truncated like positions, so speeds resolve to 0.01 units.
            Vector3 newSyncedPosition = velocity * 100;
            int enableDecelerationFloat = isDecelerating ? 1 : 0;

            int info = enableDecelerationFloat << 3;
            info |= (newSyncedPosition.x > 0 ? 1 : 0) << 2;
            info |= (newSyncedPosition.y > 0 ? 1 : 0) << 1;
            info |= (newSyncedPosition.z > 0 ? 1 : 0) << 0;

            VelocityPartOne = Math.Abs((int)(newSyncedPosition.x)) << 16;
            VelocityPartOne |= Math.Abs((int)(newSyncedPosition.y));

            VelocityPartTwo = Math.Abs((int)(newSyncedPosition.z)) << 16;
            VelocityPartTwo |= info;
        }

        /// <summary>
        /// True when the given bit of b is set, counting bit 0 as the lowest.
        /// </summary>
        private bool GetBit(int b, int bitNumber)
        {
            return (b & (1 << bitNumber)) != 0;
        }
    }
}
