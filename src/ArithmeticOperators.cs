using System;

public partial class ArithmeticOperators
{
    private sealed partial class IntValue : StackEntry
    {
        /// <summary>
        /// Converts the held int for a conversion opcode; isUnsigned reads the 32 bits as uint
        /// first, so -1 becomes 4294967295 before any range check.
        /// </summary>
        public override object ConvertTo(Type type, bool isUnsigned)
        {
            if (type == typeof(IntPtr))
            {
                if (IntPtr.Size == 4)
                {
                    // On 32-bit, an unsigned source above int.MaxValue throws OverflowException
                    // instead of wrapping to a negative pointer.
                    return new IntPtr(isUnsigned ? checked((int)(uint)int32Value) : int32Value);
                }

                // On 64-bit the unsigned reading is widened to long, so 0xFFFFFFFF becomes
                // 4294967295, not -1.
                return new IntPtr(isUnsigned ? (long)(uint)int32Value : int32Value);
            }

            if (type == typeof(UIntPtr))
            {
                // A signed negative source throws here; read as unsigned, the same bits pass
                // through unchanged.
                return new UIntPtr(isUnsigned ? (uint)int32Value : checked((uint)int32Value));
            }

            switch (Type.GetTypeCode(type))
            {
                case TypeCode.SByte:
                    // Casting through uint first makes the range check see the unsigned value, so
                    // -1 read as unsigned (4294967295) overflows instead of yielding -1.
                    return isUnsigned ? checked((sbyte)(uint)int32Value) : checked((sbyte)int32Value);
                case TypeCode.Byte:
                    return isUnsigned ? checked((byte)(uint)int32Value) : checked((byte)int32Value);
                case TypeCode.Int16:
                    return isUnsigned ? checked((short)(uint)int32Value) : checked((short)int32Value);
                case TypeCode.UInt16:
                    return isUnsigned ? checked((ushort)(uint)int32Value) : checked((ushort)int32Value);
                case TypeCode.Int32:
                    // Read as unsigned, any negative int exceeds int.MaxValue and throws.
                    return isUnsigned ? checked((int)(uint)int32Value) : int32Value;
                case TypeCode.UInt32:
                    return isUnsigned ? (uint)int32Value : checked((uint)int32Value);
                case TypeCode.Int64:
                    // Widening through uint zero-extends; -1 read as unsigned gives 4294967295
                    // rather than -1.
                    return isUnsigned ? (long)(uint)int32Value : int32Value;
                case TypeCode.UInt64:
                    // Zero-extended through uint; a negative signed source throws instead of
                    // sign-extending to a huge ulong.
                    return isUnsigned ? (uint)int32Value : checked((uint)int32Value);
                case TypeCode.Double:
                    // Read as unsigned, -1 converts to 4294967295.0.
                    return isUnsigned ? (double)(uint)int32Value : int32Value;
            }

            // Target types not listed above, including Single, are rejected with
            // ArgumentException.
            throw new ArgumentException();
        }
    }

    /// <summary>
    /// Stack entry holding a 64-bit signed integer.
    /// </summary>
    private sealed class Int64Value : StackEntry
    {
        private long int64Value;

        public Int64Value(long value)
        {
            int64Value = value;
        }

        public override Type GetClrType()
        {
            return typeof(long);
        }

        public override TypeCode GetTypeCode()
        {
            return TypeCode.Int64;
        }

        /// <summary>
        /// Reinterprets the same 64 bits as unsigned, so -1 becomes ulong.MaxValue.
        /// </summary>
        public override Operand Widen()
        {
            return new UInt64Value((ulong)int64Value);
        }

        public override Operand Copy()
        {
            return new Int64Value(int64Value);
        }

        public override object Value()
        {
            return int64Value;
        }

        public override void SetValue(object value)
        {
            int64Value = Convert.ToInt64(value);
        }

        public override bool ToBoolean()
        {
            return int64Value != 0;
        }

        /// <summary>
        /// The unchecked casts below keep only the low bits; 0x1_0000_0041 becomes 'A' as a char.
        /// </summary>
        public override char ToChar()
        {
            return (char)int64Value;
        }

        public override byte ToByte()
        {
            return (byte)int64Value;
        }

        public override sbyte ToSByte()
        {
            return (sbyte)int64Value;
        }

        public override short ToInt16()
        {
            return (short)int64Value;
        }

        public override int ToInt32()
        {
            return (int)int64Value;
        }

        public override long ToInt64()
        {
            return int64Value;
        }

        public override ushort ToUInt16()
        {
            return (ushort)int64Value;
        }

        public override uint ToUInt32()
        {
            return (uint)int64Value;
        }

        public override ulong ToUInt64()
        {
            return (ulong)int64Value;
        }

        /// <summary>
        /// Large magnitudes lose precision: long.MaxValue rounds to 9.223372E+18.
        /// </summary>
        public override float ToSingle()
        {
            return int64Value;
        }

        public override double ToDouble()
        {
            return int64Value;
        }

        /// <summary>
        /// On 32-bit the value is truncated to its low 32 bits rather than rejected.
        /// </summary>
        public override IntPtr ToIntPtr()
        {
            if (IntPtr.Size != 4)
            {
                return new IntPtr(int64Value);
            }

            return new IntPtr((int)int64Value);
        }

        public override UIntPtr ToUIntPtr()
        {
            if (UIntPtr.Size != 4)
            {
                return new UIntPtr((ulong)int64Value);
            }

            return new UIntPtr((uint)int64Value);
        }

        public override object ConvertTo(Type type, bool isUnsigned)
        {
            if (type == typeof(IntPtr))
            {
                // Read as unsigned, any negative long exceeds long.MaxValue and throws; unlike
                // IntValue there is no pointer-size branch, so on 32-bit the IntPtr constructor
                // itself decides about values beyond int range.
                return new IntPtr(isUnsigned ? checked((long)(ulong)int64Value) : int64Value);
            }

            if (type == typeof(UIntPtr))
            {
                return new UIntPtr(isUnsigned ? (ulong)int64Value : checked((ulong)int64Value));
            }

            switch (Type.GetTypeCode(type))
            {
                case TypeCode.SByte:
                    return isUnsigned ? checked((sbyte)(ulong)int64Value) : checked((sbyte)int64Value);
                case TypeCode.Byte:
                    return isUnsigned ? checked((byte)(ulong)int64Value) : checked((byte)int64Value);
                case TypeCode.Int16:
                    return isUnsigned ? checked((short)(ulong)int64Value) : checked((short)int64Value);
                case TypeCode.UInt16:
                    // This unsigned path narrows through uint rather than ulong, so only the low
                    // 32 bits reach the range check.
                    return isUnsigned ? checked((ushort)(uint)int64Value) : checked((ushort)int64Value);
                case TypeCode.Int32:
                    return isUnsigned ? checked((int)(ulong)int64Value) : checked((int)int64Value);
                case TypeCode.UInt32:
                    return isUnsigned ? checked((uint)(ulong)int64Value) : checked((uint)int64Value);
                case TypeCode.Int64:
                    return isUnsigned ? checked((long)(ulong)int64Value) : int64Value;
                case TypeCode.UInt64:
                    // Signed reading throws on negatives; unsigned reading reinterprets, so -1
                    // becomes ulong.MaxValue.
                    return isUnsigned ? (ulong)int64Value : checked((ulong)int64Value);
                case TypeCode.Double:
                    // Read as unsigned, -1 converts to about 1.8446744073709552E+19.
                    return isUnsigned ? (double)(ulong)int64Value : int64Value;
            }

            throw new ArgumentException();
        }
    }

    private sealed partial class FloatValue : StackEntry
    {
        private float singleValue;

        public override Type GetClrType()
        {
            return typeof(float);
        }

        public override TypeCode GetTypeCode()
        {
            return TypeCode.Single;
        }

        public override Operand Copy()
        {
            return new FloatValue(singleValue);
        }

        public override object Value()
        {
            return singleValue;
        }

        /// <summary>
        /// Convert.ToSingle accepts any IConvertible value and throws if it is null-free but not
        /// convertible.
        /// </summary>
        public override void SetValue(object value)
        {
            singleValue = Convert.ToSingle(value);
        }

        public override bool ToBoolean()
        {
            // Any nonzero value, including NaN, yields true; only 0 and -0 yield false.
            return Convert.ToBoolean(singleValue);
        }

        public override sbyte ToSByte()
        {
            // Unchecked float-to-integer casts leave out-of-range and NaN results unspecified
            // rather than throwing.
            return (sbyte)singleValue;
        }

        public override short ToInt16()
        {
            return (short)singleValue;
        }

        public override int ToInt32()
        {
            return (int)singleValue;
        }

        public override long ToInt64()
        {
            return (long)singleValue;
        }

        public override char ToChar()
        {
            // Goes through ushort so the char gets the same 16-bit result as ToUInt16.
            return (char)(ushort)singleValue;
        }

        public override byte ToByte()
        {
            return (byte)singleValue;
        }

        public override ushort ToUInt16()
        {
            return (ushort)singleValue;
        }

        public override uint ToUInt32()
        {
            return (uint)singleValue;
        }

        public override ulong ToUInt64()
        {
            return (ulong)singleValue;
        }

        public override float ToSingle()
        {
            return singleValue;
        }

        public override double ToDouble()
        {
            return singleValue;
        }

        public override IntPtr ToIntPtr()
        {
            if (IntPtr.Size != 4)
            {
                return new IntPtr((long)singleValue);
            }

            return new IntPtr((int)singleValue);
        }

        public override UIntPtr ToUIntPtr()
        {
            if (IntPtr.Size == 4)
            {
                return new UIntPtr((uint)singleValue);
            }

            return new UIntPtr((ulong)singleValue);
        }

        /// <summary>
        /// Every target is range-checked; NaN or out-of-range values throw OverflowException.
        /// </summary>
        public override object ConvertTo(Type type, bool isUnsigned)
        {
            if (type == typeof(IntPtr))
            {
                return new IntPtr(checked((long)singleValue));
            }

            if (type == typeof(UIntPtr))
            {
                return new UIntPtr(checked((ulong)singleValue));
            }

            switch (Type.GetTypeCode(type))
            {
                case TypeCode.SByte:
                    // With isUnsigned, the float is first converted to uint, so negative values
                    // fail there before the sbyte check.
                    return isUnsigned ? checked((sbyte)(uint)singleValue) : checked((sbyte)singleValue);
                case TypeCode.Byte:
                    return checked((byte)singleValue);
                case TypeCode.Int16:
                    return isUnsigned ? checked((short)(uint)singleValue) : checked((short)singleValue);
                case TypeCode.UInt16:
                    return checked((ushort)singleValue);
                case TypeCode.Int32:
                    return checked((int)singleValue);
                case TypeCode.UInt32:
                    return checked((uint)singleValue);
                case TypeCode.UInt64:
                    return checked((ulong)singleValue);
            }

            throw new ArgumentException();
        }
    }

    private sealed partial class DoubleValue : StackEntry
    {
        private double doubleValue;

        public override Type GetClrType()
        {
            return typeof(double);
        }

        public override TypeCode GetTypeCode()
        {
            return TypeCode.Double;
        }

        public override Operand Copy()
        {
            return new DoubleValue(doubleValue);
        }

        public override object Value()
        {
            return doubleValue;
        }

        public override void SetValue(object value)
        {
            // The unboxing cast needs a boxed double exactly; a boxed float or int throws
            // InvalidCastException.
            doubleValue = (double)value;
        }

        public override bool ToBoolean()
        {
            // Any nonzero value, including NaN, yields true.
            return Convert.ToBoolean(doubleValue);
        }

        public override sbyte ToSByte()
        {
            return (sbyte)doubleValue;
        }

        public override short ToInt16()
        {
            return (short)doubleValue;
        }

        public override int ToInt32()
        {
            return (int)doubleValue;
        }

        public override long ToInt64()
        {
            return (long)doubleValue;
        }

        public override char ToChar()
        {
            return (char)(ushort)doubleValue;
        }

        public override byte ToByte()
        {
            return (byte)doubleValue;
        }

        public override ushort ToUInt16()
        {
            return (ushort)doubleValue;
        }

        public override uint ToUInt32()
        {
            return (uint)doubleValue;
        }

        public override ulong ToUInt64()
        {
            return (ulong)doubleValue;
        }

        public override float ToSingle()
        {
            // Magnitudes beyond float range become infinity; others round to the nearest float.
            return (float)doubleValue;
        }

        public override double ToDouble()
        {
            return doubleValue;
        }

        public override IntPtr ToIntPtr()
        {
            if (IntPtr.Size != 4)
            {
                return new IntPtr((long)doubleValue);
            }

            return new IntPtr((int)doubleValue);
        }

        public override UIntPtr ToUIntPtr()
        {
            if (IntPtr.Size == 4)
            {
                return new UIntPtr((uint)doubleValue);
            }

            return new UIntPtr((ulong)doubleValue);
        }
    }
}
