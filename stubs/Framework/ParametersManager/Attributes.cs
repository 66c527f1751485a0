// Stand-in for the framework's parameter attributes (outside the project): typed values with
// conversions, properties (PPT#) and change notification.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Descriptors.DataTypes.Enums;
using ParametersManager.Valorizations.Attributes.Ranges;

namespace ParametersManager.Valorizations.Attributes
{
    public delegate void IAttributeValueChangedHandler(object sender, IAttribute attribute);

    public interface IAttribute : IElement
    {
        IDataType DataType { get; }
        Range Range { get; }
        event IAttributeValueChangedHandler ValueChanged;
        object AsObject();
        string AsString();
        bool AsBoolean();
        byte[] AsBytes();
        string AsHexString();
        string AsDisplayedValue();
        bool ChangeFrom(object sender, object value);
        bool ChangeFromString(object sender, string value);
        bool ChangeFromDisplayedString(object sender, string value);
        bool ChangeFromHexString(object sender, string hexValue);
        IAttribute GetProperty(string propertyId);
    }

    public interface IExtendedAttribute : IAttribute
    {
        IList<IAttribute> GetProperties();
    }

    /// <summary>
    /// A value of its data type. A change converts the value to the type, returns false when that fails
    /// or the value leaves the range, and raises ValueChanged only when the value really changes.
    /// </summary>
    public class Attribute : Element, IExtendedAttribute
    {
        private object value;

        public IDataType DataType { get; private set; }
        public Range Range { get; private set; }
        public event IAttributeValueChangedHandler ValueChanged;

        protected DataType Type { get { return (DataType)DataType; } }

        internal void Initialize(string id, DataType dataType, string initialValue)
        {
            Id = id;
            Prefix = "ATB";
            DataType = dataType;
            value = dataType.Convert(initialValue);
        }

        /// <summary>Makes this attribute a property (PPT#) of its parent attribute.</summary>
        public void MakeProperty()
        {
            Prefix = "PPT";
        }

        public void UpdateRange(string rangeText)
        {
            UpdateRange(Range.Parse(rangeText));
        }

        public void UpdateRange(Range range)
        {
            Range = range;
        }

        public object AsObject() { return value; }
        public string AsString() { return Type.Format(value); }
        public virtual string AsDisplayedValue() { return AsString(); }
        public bool AsBoolean() { return (bool)new BooleanType().Convert(value); }

        public byte[] AsBytes()
        {
            if (value is bool) return BitConverter.GetBytes((bool)value);
            if (value is short) return BitConverter.GetBytes((short)value);
            if (value is ushort) return BitConverter.GetBytes((ushort)value);
            if (value is int) return BitConverter.GetBytes((int)value);
            if (value is uint) return BitConverter.GetBytes((uint)value);
            if (value is long) return BitConverter.GetBytes((long)value);
            if (value is double) return BitConverter.GetBytes((double)value);
            return System.Text.Encoding.ASCII.GetBytes(AsString());
        }

        /// <summary>The value in hexadecimal without leading zeros (1 gives "1"), the bytes of its type.</summary>
        public string AsHexString()
        {
            string hex = string.Concat(AsBytes().Reverse().Select(b => b.ToString("X2"))).TrimStart('0');
            return hex.Length == 0 ? "0" : hex;
        }

        public virtual bool ChangeFrom(object sender, object newValue)
        {
            object converted;
            try
            {
                converted = Type.Convert(newValue);
            }
            catch (Exception)
            {
                return false;
            }
            if (Range != null && !Range.IsInRange(converted))
                return false;
            if (Equals(converted, value) || (value is IList && converted is IList && ((IList)value).Cast<object>().SequenceEqual(((IList)converted).Cast<object>())))
                return true;
            value = converted;
            OnValueChanged(sender);
            return true;
        }

        protected void OnValueChanged(object sender)
        {
            IAttributeValueChangedHandler handler = ValueChanged;
            if (handler != null)
                handler(sender, this);
        }

        public bool ChangeFromString(object sender, string newValue) { return ChangeFrom(sender, newValue); }
        public bool ChangeFromDisplayedString(object sender, string newValue) { return ChangeFrom(sender, newValue); }

        public bool ChangeFromHexString(object sender, string hexValue)
        {
            long number;
            if (!long.TryParse(hexValue, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out number))
                return false;
            return ChangeFrom(sender, number);
        }

        public IAttribute GetProperty(string propertyId)
        {
            return FindChild("PPT", propertyId) as IAttribute;
        }

        public IList<IAttribute> GetProperties()
        {
            return Children<IAttribute>("PPT").ToList();
        }

        public override string ToString()
        {
            return AsString();
        }
    }

    public interface IIncrementable
    {
        bool Increment(object sender, double step);
        bool Decrement(object sender, double step);
    }

    /// <summary>A number that steps up and down; a step that leaves its type or range fails.</summary>
    public abstract class NumericAttribute : Attribute, IIncrementable
    {
        public bool Increment(object sender, double step)
        {
            return ChangeFrom(sender, Convert.ToDouble(AsObject(), CultureInfo.InvariantCulture) + step);
        }

        public bool Decrement(object sender, double step)
        {
            return Increment(sender, -step);
        }
    }

    public class BooleanAttribute : Attribute
    {
        public bool Value { get { return (bool)AsObject(); } }
    }

    public class StringAttribute : Attribute
    {
        public string Value { get { return (string)AsObject(); } }
    }

    public class ListOfStringsAttribute : Attribute
    {
        public IList AsList() { return (IList)AsObject(); }
    }

    public class Int16Attribute : NumericAttribute
    {
        public short Value { get { return (short)AsObject(); } }
    }

    public class UInt16Attribute : NumericAttribute
    {
        public ushort Value { get { return (ushort)AsObject(); } set { ChangeFrom(this, value); } }
    }

    public class Int32Attribute : NumericAttribute
    {
        public int Value { get { return (int)AsObject(); } }
    }

    public class UInt32Attribute : NumericAttribute
    {
        public uint Value { get { return (uint)AsObject(); } }
    }

    public class Int64Attribute : NumericAttribute
    {
        public long Value { get { return (long)AsObject(); } }
    }

    public class DoubleAttribute : NumericAttribute
    {
        public double Value { get { return (double)AsObject(); } }
    }
}

namespace ParametersManager.Valorizations.Attributes.Enum
{
    public interface IEnumerableAttribute
    {
        string[] GetPossibleDisplayedValues();
    }

    /// <summary>An enumerated attribute: AsString and AsDisplayedValue give the label of its code.</summary>
    public abstract class EnumAttribute : Attribute, IEnumerableAttribute
    {
        public string[] GetPossibleDisplayedValues()
        {
            return ((AbstractEnumType)DataType).Labels.Values.ToArray();
        }

        public string GetDisplayedValueFromCode(string code)
        {
            return Type.Format(Type.Convert(code));
        }
    }

    public class Int16EnumAttribute : EnumAttribute
    {
    }

    public class UInt16EnumAttribute : EnumAttribute
    {
    }

    public class UInt32EnumAttribute : EnumAttribute
    {
    }
}

namespace ParametersManager.Valorizations.Attributes.Mixed
{
    /// <summary>The attribute of a mixed type: a number that may also show as a label.</summary>
    public abstract class AbstractMixedAttribute : NumericAttribute
    {
    }

    public class UInt16MixedAttribute : AbstractMixedAttribute
    {
    }
}

namespace ParametersManager.Valorizations.Attributes.Ranges
{
    /// <summary>A closed interval of numbers, written "[min;max]".</summary>
    public class Range
    {
        public double Min { get; private set; }
        public double Max { get; private set; }

        public Range(double min, double max)
        {
            Min = min;
            Max = max;
        }

        public static Range Parse(string text)
        {
            string[] bounds = text.Trim().TrimStart('[').TrimEnd(']').Split(';');
            return new Range(double.Parse(bounds[0], CultureInfo.InvariantCulture), double.Parse(bounds[1], CultureInfo.InvariantCulture));
        }

        public bool IsInRange(object value)
        {
            double number;
            try { number = Convert.ToDouble(value, CultureInfo.InvariantCulture); }
            catch (Exception) { return false; }
            return number >= Min && number <= Max;
        }
    }
}
