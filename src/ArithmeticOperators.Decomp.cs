using System;

public partial class ArithmeticOperators
{
	private Operand Or(Operand e, Operand o)
	{
		switch (GetCommonTypeCode(e, o))
		{
		case TypeCode.Int32:
			return new IntValue(e.ToInt32() | o.ToInt32());
		case TypeCode.Int64:
			return new Int64Value(e.ToInt64() | o.ToInt64());
		case TypeCode.Single:
			// Or on float operands never combines bits: the result is NaN when IntPtr.Size is 4
			// (32-bit process) and 0 otherwise, whatever the inputs.
			return new FloatValue(IntPtr.Size == 4 ? float.NaN : 0f);
		case TypeCode.Double:
			return new DoubleValue(IntPtr.Size == 4 ? double.NaN : 0.0);
		default:
			throw new InvalidOperationException();
		}
	}

	private Operand And(Operand e, Operand o)
	{
		switch (GetCommonTypeCode(e, o))
		{
		case TypeCode.Int32:
			return new IntValue(e.ToInt32() & o.ToInt32());
		case TypeCode.Int64:
			return new Int64Value(e.ToInt64() & o.ToInt64());
		case TypeCode.Single:
			// Same float rule as Or: NaN in a 32-bit process, 0 otherwise, independent of the
			// operand values.
			return new FloatValue(IntPtr.Size == 4 ? float.NaN : 0f);
		case TypeCode.Double:
			return new DoubleValue(IntPtr.Size == 4 ? double.NaN : 0.0);
		default:
			throw new InvalidOperationException();
		}
	}

	private int Compare(Operand e, Operand o, bool isUnsigned, int fallback)
	{
		TypeCode left = e.GetTypeCode();
		TypeCode right = o.GetTypeCode();
		if (left == TypeCode.Object || right == TypeCode.Object)
		{
			object leftValue = e.Value();
			object rightValue = o.Value();
			// Reference equality only; two distinct boxed equal values compare as unequal. A
			// non-null right side makes the result -1, so only a null right operand yields 1.
			if (leftValue == rightValue)
			{
				return 0;
			}
			if (rightValue != null)
			{
				return -1;
			}
			return 1;
		}
		// The fallback is returned unchanged when no branch matches, for example when neither type
		// code is Int32, Int64, Single or Double.
		int result = fallback;
		if (left == TypeCode.Double || right == TypeCode.Double)
		{
			result = e.ToDouble().CompareTo(o.ToDouble());
		}
		else if (left == TypeCode.Single || right == TypeCode.Single)
		{
			result = e.ToSingle().CompareTo(o.ToSingle());
		}
		else if (left == TypeCode.Int64 || right == TypeCode.Int64)
		{
			if (!isUnsigned)
			{
				result = e.ToInt64().CompareTo(o.ToInt64());
			}
			else
			{
				result = e.ToUInt64().CompareTo(o.ToUInt64());
			}
		}
		else if (left == TypeCode.Int32 || right == TypeCode.Int32)
		{
			if (!isUnsigned)
			{
				result = e.ToInt32().CompareTo(o.ToInt32());
			}
			else
			{
				result = e.ToUInt32().CompareTo(o.ToUInt32());
			}
		}
		// Collapse CompareTo results to exactly -1, 0 or 1; NaN compares below any number under
		// CompareTo.
		if (result < 0)
		{
			return -1;
		}
		if (result > 0)
		{
			return 1;
		}
		return result;
	}

	private Operand BitwiseNot(Operand e)
	{
		TypeCode typeCode = e.GetTypeCode();
		if (typeCode == TypeCode.Int32)
		{
			return new IntValue(~e.ToInt32());
		}
		if (typeCode == TypeCode.Int64)
		{
			return new Int64Value(~e.ToInt64());
		}
		throw new InvalidOperationException();
	}

	private Operand Negate(Operand e)
	{
		switch (e.GetTypeCode())
		{
		case TypeCode.Int32:
			// Negating int.MinValue wraps back to int.MinValue in an unchecked context.
			return new IntValue(-e.ToInt32());
		case TypeCode.Int64:
			return new Int64Value(-e.ToInt64());
		case TypeCode.Single:
			return new FloatValue(-e.ToSingle());
		case TypeCode.Double:
			return new DoubleValue(-e.ToDouble());
		default:
			throw new InvalidOperationException();
		}
	}

	private Operand ShiftRight(Operand e, Operand o, bool isUnsigned)
	{
		TypeCode typeCode = e.GetTypeCode();
		if (typeCode == TypeCode.Int32)
		{
			if (isUnsigned)
			{
				uint value = e.ToUInt32();
				// The shift count is masked to its low five bits, so a count of 33 shifts by 1,
				// matching the C# operator.
				int shift = o.ToInt32() & 31;
				return new IntValue((int)(value >> shift));
			}
			int signedValue = e.ToInt32();
			int signedShift = o.ToInt32() & 31;
			return new IntValue(signedValue >> signedShift);
		}
		if (typeCode == TypeCode.Int64)
		{
			if (isUnsigned)
			{
				ulong value = e.ToUInt64();
				int shift = o.ToInt32() & 63;
				return new Int64Value((long)(value >> shift));
			}
			long signedValue = e.ToInt64();
			int signedShift = o.ToInt32() & 63;
			return new Int64Value(signedValue >> signedShift);
		}
		throw new InvalidOperationException();
	}

	private Operand ShiftLeft(Operand e, Operand o)
	{
		TypeCode typeCode = e.GetTypeCode();
		if (typeCode == TypeCode.Int32)
		{
			int value = e.ToInt32();
			int shift = o.ToInt32() & 31;
			return new IntValue(value << shift);
		}
		if (typeCode == TypeCode.Int64)
		{
			long value = e.ToInt64();
			int shift = o.ToInt32() & 63;
			return new Int64Value(value << shift);
		}
		throw new InvalidOperationException();
	}
}
