/*
 * Reads and writes arrays and movement and effect value types through the NetworkReader and
 * NetworkWriter of UnityEngine.Networking. Each type has a Read method and a Write method that
 * must visit the same fields in the same order with the same encodings, because the stream carries
 * no field names or types. Larger writers call smaller ones, for example TimeRange inside
 * SynhTimeRange inside BazierEffector, and the readers nest the same way. An array is a 16-bit
 * count followed by its elements, and a null array is written as a count of 0.
 */
namespace Unity {
    using System;
    using System.Runtime.InteropServices;
    using UnityEngine.Networking;

    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class GeneratedNetworkCode {
        
        /// <summary>
        /// Reads a UInt16 count, then that many packed UInt32 values; a count of 0 gives a new
        /// empty array, never null. For example a count of 3 followed by packed 1, 2 and 300 yields
        /// {1, 2, 300}.
        /// </summary>
        public static System.UInt32[] _ReadArrayUInt32_None(UnityEngine.Networking.NetworkReader reader)
        {
            int length = reader.ReadUInt16();
            
            if (length == 0)
            {
                return new System.UInt32[0];
            }
            else
            {
                System.UInt32[] value = new System.UInt32[length];
                for (int i = 0;i < length;i++)
                {
                    value[i] = reader.ReadPackedUInt32();
                }
                return value;
            }
        }
    
        /// <summary>
        /// Mirror of _ReadArrayUInt32_None: the count is written as a ushort to match the reader's
        /// ReadUInt16, and each element uses the variable-length packed form, where small values
        /// take fewer bytes.
        /// </summary>
        public static void _WriteArrayUInt32_None(UnityEngine.Networking.NetworkWriter writer, System.UInt32[] value)
        {
            // Null and empty arrays both write a single count of 0, so on the reading side a null
            // array arrives as an empty one.
            if(value == null)
            {
                writer.Write((ushort)0);
                return;
            }
            
            ushort length = (ushort) value.Length;
            writer.Write(length);
            for (ushort i = 0;i < value.Length;i++)
            {
                writer.WritePackedUInt32(value[i]);
            }
        }

        /// <summary>
        /// Two floats, Start then End, in the order _WriteTimeRange_None writes them.
        /// </summary>
        public static Core.Shared.GameLogic.Aspects.Util.TimeRange _ReadTimeRange_None(UnityEngine.Networking.NetworkReader reader)
        {
            Core.Shared.GameLogic.Aspects.Util.TimeRange value = new Core.Shared.GameLogic.Aspects.Util.TimeRange();
            value.Start = reader.ReadSingle();
            value.End = reader.ReadSingle();
            return value;
        }
    
        /// <summary>
        /// The TimeRange's two floats come first, then the IsServer flag, matching
        /// _WriteSynhTimeRange_None.
        /// </summary>
        public static Core.Shared.GameLogic.Aspects.Util.SynhTimeRange _ReadSynhTimeRange_None(UnityEngine.Networking.NetworkReader reader)
        {
            Core.Shared.GameLogic.Aspects.Util.SynhTimeRange value = new Core.Shared.GameLogic.Aspects.Util.SynhTimeRange();
            value.TimeRange = _ReadTimeRange_None(reader);
            value.IsServer = reader.ReadBoolean();
            return value;
        }
        
        /// <summary>
        /// Fixes the wire layout: four Vector3 values, a SynhTimeRange (two floats and a bool),
        /// Mark as a packed uint, then the string key. Reordering this method or
        /// _WriteBazierEffector_None alone shifts every later field and misreads the rest of the
        /// stream.
        /// </summary>
        public static Core.Shared.GameLogic.Aspects.Movable.BazierEffector _ReadBazierEffector_None(UnityEngine.Networking.NetworkReader reader)
        {
            Core.Shared.GameLogic.Aspects.Movable.BazierEffector value = new Core.Shared.GameLogic.Aspects.Movable.BazierEffector();
            value.PointStart = reader.ReadVector3();
            value.PointEnd = reader.ReadVector3();
            value.SpeedStart = reader.ReadVector3();
            value.SpeedEnd = reader.ReadVector3();
            value.TimeRange = _ReadSynhTimeRange_None(reader);
            // Casting back to Int32 restores the bit pattern that the writer's cast to uint
            // produced, so negative marks survive the round trip.
            value.Mark = (System.Int32) reader.ReadPackedUInt32();
            value.AnimationSetKey = reader.ReadString();
            return value;
        }
        
        /// <summary>
        /// Writes Start then End as plain floats, the order _ReadTimeRange_None expects.
        /// </summary>
        public static void _WriteTimeRange_None(UnityEngine.Networking.NetworkWriter writer, Core.Shared.GameLogic.Aspects.Util.TimeRange value)
        {
            writer.Write(value.Start);
            writer.Write(value.End);
        }
    
        /// <summary>
        /// Delegates the range to _WriteTimeRange_None before the flag, so the flag follows the two
        /// floats as the reader expects.
        /// </summary>
        public static void _WriteSynhTimeRange_None(UnityEngine.Networking.NetworkWriter writer, Core.Shared.GameLogic.Aspects.Util.SynhTimeRange value)
        {
            _WriteTimeRange_None(writer, value.TimeRange);
            writer.Write(value.IsServer);
        }

        /// <summary>
        /// Must keep the exact field order of _ReadBazierEffector_None: the four vectors, the
        /// nested time range, Mark, then AnimationSetKey.
        /// </summary>
        public static void _WriteBazierEffector_None(UnityEngine.Networking.NetworkWriter writer, Core.Shared.GameLogic.Aspects.Movable.BazierEffector value)
        {
            writer.Write(value.PointStart);
            writer.Write(value.PointEnd);
            writer.Write(value.SpeedStart);
            writer.Write(value.SpeedEnd);
            _WriteSynhTimeRange_None(writer, value.TimeRange);
            // A negative Mark becomes a large unsigned value here and so takes the longest packed
            // form.
            writer.WritePackedUInt32((uint) value.Mark);
            writer.Write(value.AnimationSetKey);
        }

        /// <summary>
        /// Reads the point, the time, the relative-time flag, then Mark as a packed uint cast back
        /// to Int32, mirroring _WriteTarget_GravityEffector.
        /// </summary>
        public static Core.Shared.GameLogic.Aspects.Movable.GravityEffector.Target _ReadTarget_GravityEffector(UnityEngine.Networking.NetworkReader reader)
        {
            Core.Shared.GameLogic.Aspects.Movable.GravityEffector.Target value = new Core.Shared.GameLogic.Aspects.Movable.GravityEffector.Target();
            value.Point = reader.ReadVector3();
            value.Time = reader.ReadSingle();
            value.IsRelativeTime = reader.ReadBoolean();
            value.Mark = (System.Int32) reader.ReadPackedUInt32();
            return value;
        }
    
        /// <summary>
        /// Same order as _ReadTarget_GravityEffector; Mark uses the same uint round trip as in
        /// BazierEffector.
        /// </summary>
        public static void _WriteTarget_GravityEffector(UnityEngine.Networking.NetworkWriter writer, Core.Shared.GameLogic.Aspects.Movable.GravityEffector.Target value)
        {
            writer.Write(value.Point);
            writer.Write(value.Time);
            writer.Write(value.IsRelativeTime);
            writer.WritePackedUInt32((uint) value.Mark);
        }
    
        /// <summary>
        /// Reads Timing first through _ReadTimeRange_None, then Type as a fixed four-byte Int32,
        /// then the position, four floats, the direction and MaxWiggleShift, in the order
        /// _WritePhisycEffector_None writes them.
        /// </summary>
        public static Core.Shared.GameLogic.Aspects.PhisycEffector _ReadPhisycEffector_None(UnityEngine.Networking.NetworkReader reader)
        {
            Core.Shared.GameLogic.Aspects.PhisycEffector value = new Core.Shared.GameLogic.Aspects.PhisycEffector();
            value.Timing = _ReadTimeRange_None(reader);
            // The cast accepts any integer, including values that match no named EffectorType
            // member.
            value.Type = (Core.Shared.GameLogic.Aspects.PhisycEffector.EffectorType) reader.ReadInt32();
            value.Position = reader.ReadVector3();
            value.Power = reader.ReadSingle();
            value.Power2 = reader.ReadSingle();
            value.Radius = reader.ReadSingle();
            value.Radius2 = reader.ReadSingle();
            value.Direction = reader.ReadVector3();
            value.MaxWiggleShift = reader.ReadSingle();
            return value;
        }
        
        /// <summary>
        /// Type goes out as a fixed Int32 instead of the packed form, matching the reader's
        /// ReadInt32; changing one side alone breaks every field after it.
        /// </summary>
        public static void _WritePhisycEffector_None(UnityEngine.Networking.NetworkWriter writer, Core.Shared.GameLogic.Aspects.PhisycEffector value)
        {
            _WriteTimeRange_None(writer, value.Timing);
            writer.Write((System.Int32) value.Type);
            writer.Write(value.Position);
            writer.Write(value.Power);
            writer.Write(value.Power2);
            writer.Write(value.Radius);
            writer.Write(value.Radius2);
            writer.Write(value.Direction);
            writer.Write(value.MaxWiggleShift);
        }

        /// <summary>
        /// Reads targetId as a packed uint, the position, then follow as a fixed Int32 cast to
        /// FollowType.
        /// </summary>
        public static Core.Shared.GameLogic.GameObjects.SimpleMovableTask.Point _ReadPoint_SimpleMovableTask(UnityEngine.Networking.NetworkReader reader)
        {
            Core.Shared.GameLogic.GameObjects.SimpleMovableTask.Point value = new Core.Shared.GameLogic.GameObjects.SimpleMovableTask.Point();
            value.targetId = reader.ReadPackedUInt32();
            value.position = reader.ReadVector3();
            value.follow = (Core.Shared.GameLogic.GameObjects.SimpleMovableTask.Point.FollowType) reader.ReadInt32();
            return value;
        }
        
        /// <summary>
        /// Reads Time and Speed, then two Points through _ReadPoint_SimpleMovableTask, From before
        /// To, then GravityMode, as _WriteSimpleMovableTask_None writes them.
        /// </summary>
        public static Core.Shared.GameLogic.GameObjects.SimpleMovableTask _ReadSimpleMovableTask_None(UnityEngine.Networking.NetworkReader reader)
        {
            Core.Shared.GameLogic.GameObjects.SimpleMovableTask value = new Core.Shared.GameLogic.GameObjects.SimpleMovableTask();
            value.Time = reader.ReadSingle();
            value.Speed = reader.ReadSingle();
            value.FromPoint = _ReadPoint_SimpleMovableTask(reader);
            value.ToPoint = _ReadPoint_SimpleMovableTask(reader);
            value.GravityMode = reader.ReadBoolean();
            return value;
        }
        
        /// <summary>
        /// Mirrors _ReadPoint_SimpleMovableTask: packed targetId, position, then follow as a
        /// four-byte Int32.
        /// </summary>
        public static void _WritePoint_SimpleMovableTask(UnityEngine.Networking.NetworkWriter writer, Core.Shared.GameLogic.GameObjects.SimpleMovableTask.Point value)
        {
            writer.WritePackedUInt32(value.targetId);
            writer.Write(value.position);
            writer.Write((System.Int32) value.follow);
        }
    
        /// <summary>
        /// FromPoint must go before ToPoint because the reader fills them in that order.
        /// </summary>
        public static void _WriteSimpleMovableTask_None(UnityEngine.Networking.NetworkWriter writer, Core.Shared.GameLogic.GameObjects.SimpleMovableTask value)
        {
            writer.Write(value.Time);
            writer.Write(value.Speed);
            _WritePoint_SimpleMovableTask(writer, value.FromPoint);
            _WritePoint_SimpleMovableTask(writer, value.ToPoint);
            writer.Write(value.GravityMode);
        }
        
        /// <summary>
        /// Same framing as _ReadArrayUInt32_None, with each packed uint cast back to Int32 so
        /// negative values written by _WriteArrayInt32_None come back unchanged.
        /// </summary>
        public static System.Int32[] _ReadArrayInt32_None(UnityEngine.Networking.NetworkReader reader)
        {
            int length = reader.ReadUInt16();
            
            if (length == 0)
            {
                return new System.Int32[0];
            }
            else
            {
                System.Int32[] value = new System.Int32[length];
                for (int i = 0;i < length;i++)
                {
                    value[i] = (System.Int32) reader.ReadPackedUInt32();
                }
                return value;
            }
        }
        
        /// <summary>
        /// Writes a ushort count, then each element as a packed uint; null gives a count of 0 and
        /// so reads back as an empty array.
        /// </summary>
        public static void _WriteArrayInt32_None(UnityEngine.Networking.NetworkWriter writer, System.Int32[] value)
        {
            if(value == null)
            {
                writer.Write((ushort)0);
                return;
            }
            
            ushort length = (ushort) value.Length;
            writer.Write(length);
            for (ushort i = 0;i < value.Length;i++)
            {
                writer.WritePackedUInt32((uint) value[i]);
            }
        }

		/// <summary>
		/// Writes exactly the layout of _WriteArrayInt32_None, so _ReadArrayInt32_None reads its
		/// output.
		/// </summary>
		public static void _WriteArrayInt32_Secondary(UnityEngine.Networking.NetworkWriter writer, System.Int32[] value) 
		{
		    if(value == null)
		    {
		        writer.Write((ushort)0);
		        return;
		    }
		    
		    ushort length = (ushort) value.Length;
		    writer.Write(length);
		    for (ushort i = 0;i < value.Length;i++)
		    {
		        writer.WritePackedUInt32((uint) value[i]);
		    }
		}
		

		/// <summary>
		/// Writes a ushort count, then each string through NetworkWriter.Write, the layout
		/// _ReadArrayString_None reads; null gives a count of 0.
		/// </summary>
		public static void _WriteArrayString_None(UnityEngine.Networking.NetworkWriter writer, System.String[] value)
		{
		    if(value == null)
		    {
		        writer.Write((ushort)0);
		        return;
		    }
		    
		    ushort length = (ushort) value.Length;
		    writer.Write(length);
		    for (ushort i = 0;i < value.Length;i++)
		    {
		        writer.Write(value[i]);
		    }
		}
		

        /// <summary>
        /// Same layout as _WriteArrayString_None, so _ReadArrayString_None reads its output too.
        /// </summary>
        public static void _WriteArrayString_Secondary(UnityEngine.Networking.NetworkWriter writer, string[] value)
        {
            if(value == null) 
            {
                writer.Write((ushort)0);
                return;
            }

            ushort length = (ushort) value.Length;
            writer.Write(length);
            for (ushort i = 0;i < value.Length;i++) 
            {
                writer.Write(value[i]);
            }
        }


        /// <summary>
        /// Reads a UInt16 count, then that many strings; a count of 0 gives a new empty array, so a
        /// null array that was written arrives empty.
        /// </summary>
        public static System.String[] _ReadArrayString_None(UnityEngine.Networking.NetworkReader reader)
        {
            int length = reader.ReadUInt16();
            
            if (length == 0)
            {
                return new System.String[0];
            }
            else
            {
                System.String[] value = new System.String[length];
                for (int i = 0;i < length;i++)
                {
                    value[i] = reader.ReadString();
                }
                return value;
            }
        }
		

        /// <summary>
        /// Same layout as _WriteArrayString_None, readable by _ReadArrayString_None.
        /// </summary>
        public static void _WriteArrayString_Tertiary(UnityEngine.Networking.NetworkWriter writer, string[] value)
        {
            if(value == null) 
            {
                writer.Write((ushort)0);
                return;
            }

            ushort length = (ushort) value.Length;
            writer.Write(length);
            for (ushort i = 0;i < value.Length;i++) 
            {
                writer.Write(value[i]);
            }
        }
		

        /// <summary>
        /// Same layout as _WriteArrayString_None, readable by _ReadArrayString_None.
        /// </summary>
        public static void _WriteArrayString_Quaternary(UnityEngine.Networking.NetworkWriter writer, string[] value)
        {
            if(value == null) 
            {
                writer.Write((ushort)0);
                return;
            }

            ushort length = (ushort) value.Length;
            writer.Write(length);
            for (ushort i = 0;i < value.Length;i++) 
            {
                writer.Write(value[i]);
            }
        }

	}
}
