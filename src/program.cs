using System;
using System.Reflection;

public partial class ArithmeticOperators
{
    private sealed partial class DoubleValue : StackEntry
    {
        /// <summary>
        /// Converts the double with checked casts, so NaN, infinities and out-of-range values throw
        /// OverflowException instead of wrapping; fractions are truncated toward zero, so 3.9 gives
        /// 3.
        /// </summary>
        public override object ConvertTo(Type type, bool unsigned)
        {
            // IntPtr and UIntPtr have no TypeCode, so they must be tested before the switch or
            // they would fall through to the ArgumentException.
            if (type == typeof(IntPtr))
            {
                // Goes through a 64-bit value; on a 32-bit process the IntPtr constructor itself
                // can still throw when the long does not fit.
                return new IntPtr(checked((long)doubleValue));
            }
            if (type == typeof(UIntPtr))
            {
                return new UIntPtr(checked((ulong)doubleValue));
            }
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.SByte:
                    // With unsigned set, the double is first read as a uint and then narrowed, so
                    // only 0 to 127 survive; -1.0 fails at the uint step, not the sbyte step.
                    if (unsigned)
                    {
                        return checked((sbyte)(uint)doubleValue);
                    }
                    return checked((sbyte)doubleValue);
                case TypeCode.Byte:
                    return checked((byte)doubleValue);
                case TypeCode.Int16:
                    // Same two-step check as SByte: the value must fit a uint and then a short, so
                    // 40000.0 passes the first cast and throws on the second.
                    if (unsigned)
                    {
                        return checked((short)(uint)doubleValue);
                    }
                    return checked((short)doubleValue);
                case TypeCode.UInt16:
                    return checked((ushort)doubleValue);
                case TypeCode.Int32:
                    return checked((int)doubleValue);
                case TypeCode.UInt32:
                    return checked((uint)doubleValue);
                case TypeCode.Int64:
                    return checked((long)doubleValue);
                case TypeCode.UInt64:
                    return checked((ulong)doubleValue);
                // Double is returned as is; Single, Boolean, Char, Decimal and the other codes
                // fall through to the ArgumentException below.
                case TypeCode.Double:
                    return doubleValue;
            }
            throw new ArgumentException();
        }
    }

    /// <summary>
    /// Holds a string reference that may be null; it reports TypeCode.Object rather than
    /// TypeCode.String.
    /// </summary>
    private sealed class StringValue : StackEntry
    {
        private string text;
        public StringValue(string value)
        {
            text = value;
        }
        public override Type GetClrType()
        {
            return typeof(string);
        }
        public override TypeCode GetTypeCode()
        {
            return TypeCode.Object;
        }
        public override Operand Copy()
        {
            return new StringValue(text);
        }
        public override object Value()
        {
            return text;
        }
        /// <summary>
        /// A null input stays null instead of becoming an empty string; anything else goes through
        /// Convert.ToString with the current culture.
        /// </summary>
        public override void SetValue(object value)
        {
            string converted;
            if (value == null)
            {
                converted = null;
            }
            else
            {
                converted = System.Convert.ToString(value);
            }
            this.text = converted;
        }
        /// <summary>
        /// Truth is only about the reference: an empty string is still true, and only null is
        /// false.
        /// </summary>
        public override bool ToBoolean()
        {
            return text != null;
        }
        public override string ToString()
        {
            // Returns the raw text, so ToString can return null here.
            return text;
        }
    }

    private sealed partial class Int16Value : Operand
    {
        private short int16Value;
        public override Type GetClrType()
        {
            return typeof(short);
        }
        public override Operand Copy()
        {
            return new Int16Value(int16Value);
        }
        public override object Value()
        {
            return int16Value;
        }
        public override void SetValue(object value)
        {
            // Convert.ToInt16 is checked, so an out-of-range input such as 40000 throws here
            // rather than wrapping.
            int16Value = System.Convert.ToInt16(value);
        }
        /// <summary>
        /// Narrow integers widen to an IntValue when used as a reference, so the value is sign- or
        /// zero-extended to 32 bits.
        /// </summary>
        public override StackEntry AsReference()
        {
            return new IntValue(ToInt32());
        }
        /// <summary>
        /// The narrowing casts in this class are unchecked and keep only the low bits: 300 gives 44
        /// as a byte, and -1 gives 65535 as a ushort.
        /// </summary>
        public override sbyte ToSByte()
        {
            return (sbyte)int16Value;
        }
        public override byte ToByte()
        {
            return (byte)int16Value;
        }
        public override short ToInt16()
        {
            return int16Value;
        }
        public override ushort ToUInt16()
        {
            return (ushort)int16Value;
        }
        public override int ToInt32()
        {
            return int16Value;
        }
        public override uint ToUInt32()
        {
            return (uint)int16Value;
        }
    }

    private sealed partial class UInt16Value : Operand
    {
        private ushort uint16Value;
        public override Type GetClrType()
        {
            return typeof(ushort);
        }
        public override Operand Copy()
        {
            return new UInt16Value(uint16Value);
        }
        public override object Value()
        {
            return uint16Value;
        }
        public override void SetValue(object value)
        {
            uint16Value = System.Convert.ToUInt16(value);
        }
        public override StackEntry AsReference()
        {
            return new IntValue(ToInt32());
        }
        /// <summary>
        /// Unchecked narrowing: 200 gives -56 as an sbyte, and 40000 gives -25536 as a short;
        /// widening to int or uint is always exact.
        /// </summary>
        public override sbyte ToSByte()
        {
            return (sbyte)uint16Value;
        }
        public override byte ToByte()
        {
            return (byte)uint16Value;
        }
        public override short ToInt16()
        {
            return (short)uint16Value;
        }
        public override ushort ToUInt16()
        {
            return uint16Value;
        }
        public override int ToInt32()
        {
            return uint16Value;
        }
        public override uint ToUInt32()
        {
            return uint16Value;
        }
    }

    private sealed class BoolValue : Operand
    {
        private bool boolValue;
        public BoolValue(bool value)
        {
            boolValue = value;
        }
        public override Type GetClrType()
        {
            return typeof(bool);
        }
        public override Operand Copy()
        {
            return new BoolValue(boolValue);
        }
        public override object Value()
        {
            return boolValue;
        }
        public override void SetValue(object value)
        {
            boolValue = System.Convert.ToBoolean(value);
        }
        public override StackEntry AsReference()
        {
            // Widens through ToInt32, so a reference to a bool is the integer 0 or 1.
            return new IntValue(ToInt32());
        }
        /// <summary>
        /// Maps false to 0 and true to 1.
        /// </summary>
        public override int ToInt32()
        {
            if (!boolValue)
                return 0;
            return 1;
        }
    }

    private sealed class CharValue : Operand
    {
        private char charValue;
        public CharValue(char value)
        {
            charValue = value;
        }
        public override Type GetClrType()
        {
            return typeof(char);
        }
        public override Operand Copy()
        {
            return new CharValue(charValue);
        }
        public override object Value()
        {
            return charValue;
        }
        /// <summary>
        /// Convert.ToChar throws for bool, double and strings whose length is not one, and for
        /// numbers outside 0 to 65535.
        /// </summary>
        public override void SetValue(object value)
        {
            charValue = System.Convert.ToChar(value);
        }
        public override StackEntry AsReference()
        {
            return new IntValue(ToInt32());
        }
        /// <summary>
        /// A char is an unsigned 16-bit code unit, so the sbyte, byte and short casts keep only the
        /// low bits.
        /// </summary>
        public override sbyte ToSByte()
        {
            return (sbyte)charValue;
        }
        public override byte ToByte()
        {
            return (byte)charValue;
        }
        public override short ToInt16()
        {
            return (short)charValue;
        }
        public override ushort ToUInt16()
        {
            return charValue;
        }
        public override int ToInt32()
        {
            return charValue;
        }
        public override uint ToUInt32()
        {
            return charValue;
        }
    }

    private sealed partial class ByteValue : Operand
    {
        private byte byteValue;
        public override Type GetClrType()
        {
            return typeof(byte);
        }
        public override Operand Copy()
        {
            return new ByteValue(byteValue);
        }
        public override object Value()
        {
            return byteValue;
        }
        public override void SetValue(object value)
        {
            byteValue = System.Convert.ToByte(value);
        }
        public override StackEntry AsReference()
        {
            return new IntValue(ToInt32());
        }
        /// <summary>
        /// Values above 127 wrap: 255 gives -1 as an sbyte.
        /// </summary>
        public override sbyte ToSByte()
        {
            return (sbyte)byteValue;
        }
        public override byte ToByte()
        {
            return byteValue;
        }
        public override short ToInt16()
        {
            return byteValue;
        }
        public override ushort ToUInt16()
        {
            return byteValue;
        }
        public override int ToInt32()
        {
            return byteValue;
        }
        public override uint ToUInt32()
        {
            return byteValue;
        }
    }

    private sealed partial class SByteValue : Operand
    {
        private sbyte sbyteValue;
        public override Type GetClrType()
        {
            return typeof(sbyte);
        }
        public override Operand Copy()
        {
            return new SByteValue(sbyteValue);
        }
        public override object Value()
        {
            return sbyteValue;
        }
        public override void SetValue(object value)
        {
            sbyteValue = System.Convert.ToSByte(value);
        }
        public override StackEntry AsReference()
        {
            return new IntValue(ToInt32());
        }
        public override sbyte ToSByte()
        {
            return sbyteValue;
        }
        /// <summary>
        /// Negative values are reinterpreted: -1 gives 255 as a byte, 65535 as a ushort and
        /// 4294967295 as a uint.
        /// </summary>
        public override byte ToByte()
        {
            return (byte)sbyteValue;
        }
        public override short ToInt16()
        {
            return sbyteValue;
        }
        public override ushort ToUInt16()
        {
            return (ushort)sbyteValue;
        }
        public override int ToInt32()
        {
            return sbyteValue;
        }
        public override uint ToUInt32()
        {
            return (uint)sbyteValue;
        }
    }

    private sealed class UInt32Value : Operand
    {
        private uint uint32Value;
        public UInt32Value(uint value)
        {
            this.uint32Value = value;
        }
        public override Type GetClrType()
        {
            return typeof(uint);
        }
        public override Operand Copy()
        {
            return new UInt32Value(uint32Value);
        }
        public override object Value()
        {
            return uint32Value;
        }
        public override void SetValue(object value)
        {
            uint32Value = System.Convert.ToUInt32(value);
        }
        /// <summary>
        /// Goes through the unchecked ToInt32 cast, so values above int.MaxValue become negative in
        /// the IntValue.
        /// </summary>
        public override StackEntry AsReference()
        {
            return new IntValue(ToInt32());
        }
        public override sbyte ToSByte()
        {
            return (sbyte)uint32Value;
        }
        public override byte ToByte()
        {
            return (byte)uint32Value;
        }
        public override short ToInt16()
        {
            return (short)uint32Value;
        }
        public override ushort ToUInt16()
        {
            return (ushort)uint32Value;
        }
        /// <summary>
        /// Unchecked reinterpretation: 4294967295 gives -1.
        /// </summary>
        public override int ToInt32()
        {
            return (int)uint32Value;
        }
        public override uint ToUInt32()
        {
            return uint32Value;
        }
    }

    private sealed partial class UInt64Value : Operand
    {
        private ulong uint64Value;
        public override Type GetClrType()
        {
            return typeof(ulong);
        }
        public override Operand Copy()
        {
            return new UInt64Value(uint64Value);
        }
        public override object Value()
        {
            return uint64Value;
        }
        public override void SetValue(object value)
        {
            uint64Value = System.Convert.ToUInt64(value);
        }
        /// <summary>
        /// Widens through ToInt64, so values above long.MaxValue become negative in the Int64Value.
        /// </summary>
        public override StackEntry AsReference()
        {
            return new Int64Value(ToInt64());
        }
        public override sbyte ToSByte()
        {
            return (sbyte)uint64Value;
        }
        public override byte ToByte()
        {
            return (byte)uint64Value;
        }
        public override short ToInt16()
        {
            return (short)uint64Value;
        }
        public override ushort ToUInt16()
        {
            return (ushort)uint64Value;
        }
        public override int ToInt32()
        {
            return (int)uint64Value;
        }
        public override uint ToUInt32()
        {
            return (uint)uint64Value;
        }
        /// <summary>
        /// Unchecked: ulong.MaxValue gives -1.
        /// </summary>
        public override long ToInt64()
        {
            return (long)uint64Value;
        }
        public override ulong ToUInt64()
        {
            return uint64Value;
        }
    }

    private sealed partial class ObjectValue : StackEntry
    {
        private object objectValue;
        public override Type GetClrType()
        {
            return typeof(object);
        }
        public override TypeCode GetTypeCode()
        {
            return TypeCode.Object;
        }
        public override Operand Copy()
        {
            return new ObjectValue(objectValue);
        }
        public override object Value()
        {
            return objectValue;
        }
        public override void SetValue(object value)
        {
            objectValue = value;
        }
        /// <summary>
        /// False only for a null reference; a boxed false or 0 is still true.
        /// </summary>
        public override bool ToBoolean()
        {
            return objectValue != null;
        }
    }

    private sealed partial class PointerValue : StackEntry
    {
        private object boxedValue;
        private Type runtimeType;
        private Operand numericValue;
        /// <summary>
        /// Turns a boxed pointer into an integer operand that matches the process pointer size:
        /// IntValue in 32-bit processes, Int64Value otherwise. Null maps to address zero.
        /// </summary>
        private static unsafe Operand CreatePointerValue(object value)
        {
            IntPtr pointer;
            if (value == null)
            {
                pointer = IntPtr.Zero;
            }
            else
            {
                // Pointer.Unbox requires a System.Reflection.Pointer box; any other non-null
                // object throws here.
                void* unboxed = System.Reflection.Pointer.Unbox(value);
                pointer = new IntPtr(unboxed);
            }
            if (IntPtr.Size == 4)
            {
                return new IntValue(pointer.ToInt32());
            }
            return new Int64Value(pointer.ToInt64());
        }
        public override Type GetClrType()
        {
            return runtimeType;
        }
        /// <summary>
        /// Pointers report as unsigned integers of the native width, even though the numeric
        /// operand behind them is signed.
        /// </summary>
        public override TypeCode GetTypeCode()
        {
            if (IntPtr.Size != 4)
            {
                return TypeCode.UInt64;
            }
            return TypeCode.UInt32;
        }
        public override Operand Copy()
        {
            // The copy is rebuilt from the boxed pointer and type, so the numeric form is derived
            // again rather than shared.
            return new PointerValue(boxedValue, runtimeType);
        }
        public override object Value()
        {
            return boxedValue;
        }
        /// <summary>
        /// Both fields must change together: the numeric conversions below read numericValue, while
        /// Value and ToPointer2 read boxedValue.
        /// </summary>
        public override void SetValue(object value)
        {
            boxedValue = value;
            numericValue = CreatePointerValue(value);
        }
        /// <summary>
        /// A boxed null-address pointer still counts as true, because only a missing box is false.
        /// </summary>
        public override bool ToBoolean()
        {
            return boxedValue != null;
        }
        public override sbyte ToSByte()
        {
            return numericValue.ToSByte();
        }
        public override short ToInt16()
        {
            return numericValue.ToInt16();
        }
        public override int ToInt32()
        {
            return numericValue.ToInt32();
        }
        public override long ToInt64()
        {
            return numericValue.ToInt64();
        }
        public override byte ToByte()
        {
            return numericValue.ToByte();
        }
        public override ushort ToUInt16()
        {
            return numericValue.ToUInt16();
        }
        public override uint ToUInt32()
        {
            return numericValue.ToUInt32();
        }
        public override ulong ToUInt64()
        {
            return numericValue.ToUInt64();
        }
        public override float ToSingle()
        {
            return numericValue.ToSingle();
        }
        public override double ToDouble()
        {
            return numericValue.ToDouble();
        }
        public override IntPtr ToIntPtr()
        {
            return numericValue.ToIntPtr();
        }
        public override UIntPtr ToUIntPtr()
        {
            return numericValue.ToUIntPtr();
        }
        /// <summary>
        /// Unboxes again from the stored box instead of using the cached integer.
        /// </summary>
        public override unsafe void* ToPointer2()
        {
            return Pointer.Unbox(boxedValue);
        }
        /// <summary>
        /// Conversions use the integer form, so the rules of IntValue or Int64Value apply,
        /// including any overflow checks.
        /// </summary>
        public override object ConvertTo(Type type, bool unsigned)
        {
            return numericValue.ConvertTo(type, unsigned);
        }
    }

    private sealed partial class HandleVariant : StackEntry
    {
        private object boxedObject;
        public override Type GetClrType()
        {
            return typeof(ValueType);
        }
        public override Operand Copy()
        {
            return new HandleVariant(boxedObject);
        }
        public override object Value()
        {
            return boxedObject;
        }
        /// <summary>
        /// Only null or value-type boxes are accepted; a reference-type object throws
        /// ArgumentException.
        /// </summary>
        public override void SetValue(object value)
        {
            if (value != null && !(value is System.ValueType))
            {
                throw new System.ArgumentException();
            }
            boxedObject = value;
        }
    }

    private sealed class ArrayValue : StackEntry
    {
        private Array arrayValue;
        public ArrayValue(Array value)
        {
            arrayValue = value;
        }
        public override Type GetClrType()
        {
            return typeof(Array);
        }
        public override Operand Copy()
        {
            return new ArrayValue(arrayValue);
        }
        public override object Value()
        {
            return arrayValue;
        }
        /// <summary>
        /// The direct cast throws InvalidCastException for a non-array; null is accepted and later
        /// makes ToBoolean false.
        /// </summary>
        public override void SetValue(object value)
        {
            arrayValue = (System.Array)value;
        }
        public override bool ToBoolean()
        {
            return arrayValue != null;
        }
    }

    /// <summary>
    /// Every derived accessor reports itself as boxed.
    /// </summary>
    private abstract class MemberAccessor : StackEntry
    {
        public override bool IsBoxed()
        {
            return true;
        }
    }

    /// <summary>
    /// Wraps another operand and forwards reads and writes to it, so a write through this value
    /// changes the wrapped operand.
    /// </summary>
    private sealed class ByRefValue : MemberAccessor
    {
        private Operand innerValue;
        public ByRefValue(Operand value)
        {
            innerValue = value;
        }
        public override Type GetClrType()
        {
            return innerValue.GetClrType();
        }
        /// <summary>
        /// The copy shares the same inner operand, so both copies alias one storage location.
        /// </summary>
        public override Operand Copy()
        {
            return new ByRefValue(innerValue);
        }
        public override object Value()
        {
            return innerValue.Value();
        }
        public override void SetValue(object value)
        {
            innerValue.SetValue(value);
        }
        /// <summary>
        /// Checks that the wrapped operand exists, not the value it holds, so a reference to false
        /// or null is still true.
        /// </summary>
        public override bool ToBoolean()
        {
            return innerValue != null;
        }
    }

    private sealed partial class BinaryNode : MemberAccessor
    {
        private Operand first;
        private Operand rightValue;
        /// <summary>
        /// Reports the type of the first operand; rightValue does not affect it.
        /// </summary>
        public override Type GetClrType()
        {
            return first.GetClrType();
        }
    }
}
