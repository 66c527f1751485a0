// Stand-in for the framework's parameter data types (outside the project): each type converts values to
// its .NET type, formats them, gives its range and creates attributes of its kind.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Ranges;
using Attribute = ParametersManager.Valorizations.Attributes.Attribute;

namespace ParametersManager.Descriptors.DataTypes
{
    public interface IDataType
    {
        string Id { get; }
        Type ValueType { get; }
    }

    public abstract class DataType : IDataType
    {
        private static readonly Dictionary<string, Func<DataType>> types = new Dictionary<string, Func<DataType>>
        {
            { "Boolean", () => new BooleanType() },
            { "String", () => new StringType() },
            { "ListOfStrings", () => new ListOfStringsType() },
            { "Int16", () => new Int16Type() },
            { "UInt16", () => new UInt16Type() },
            { "Int32", () => new Int32Type() },
            { "UInt32", () => new UInt32Type() },
            { "Int64", () => new Int64Type() },
            { "Double", () => new DoubleType() },
            { "Enum", () => new Enums.Int16EnumType() },
            { "Int16Enum", () => new Enums.Int16EnumType() },
            { "UInt16Enum", () => new Enums.UInt16EnumType() },
            { "UInt32Enum", () => new Enums.UInt32EnumType() },
            { "UInt16Mixed", () => new Mixed.UInt16MixedType() },
            { "UInt16Register", () => new GenericRegisterType(new UInt16Type()) },
            { "UInt32Register", () => new GenericRegisterType(new UInt32Type()) },
        };

        /// <summary>The data type named in a model file.</summary>
        public static DataType Create(string name)
        {
            Func<DataType> create;
            if (!types.TryGetValue(name, out create))
                throw new ArgumentException("Unknown data type: " + name);
            return create();
        }

        public string Id { get; private set; }
        public Type ValueType { get; private set; }

        protected DataType(string id, Type valueType)
        {
            Id = id;
            ValueType = valueType;
        }

        /// <summary>The value in this type; throws when it cannot be converted.</summary>
        public virtual object Convert(object value)
        {
            if (value is string)
                return System.Convert.ChangeType(((string)value).Trim(), ValueType, CultureInfo.InvariantCulture);
            return System.Convert.ChangeType(value, ValueType, CultureInfo.InvariantCulture);
        }

        public virtual string Format(object value)
        {
            return System.Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public virtual string GetDefaultValue()
        {
            return Format(Convert("0"));
        }

        public virtual Range GetRange()
        {
            return null;
        }

        protected abstract Attribute NewAttribute();

        public virtual Attribute InstantiateAttribute(string id, bool isProperty, string initialValue)
        {
            Attribute attribute = NewAttribute();
            attribute.Initialize(id, this, initialValue ?? GetDefaultValue());
            return attribute;
        }
    }

    public class BooleanType : DataType
    {
        public BooleanType() : base("BOOL", typeof(bool)) { }

        public override object Convert(object value)
        {
            string text = value as string;
            if (text != null)
            {
                long number;
                if (long.TryParse(text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
                    return number != 0;
                return bool.Parse(text.Trim());
            }
            return System.Convert.ToBoolean(value, CultureInfo.InvariantCulture);
        }

        public override string GetDefaultValue() { return "False"; }
        protected override Attribute NewAttribute() { return new BooleanAttribute(); }
    }

    public class StringType : DataType
    {
        public StringType() : base("STRING", typeof(string)) { }
        public override string GetDefaultValue() { return ""; }
        protected override Attribute NewAttribute() { return new StringAttribute(); }
    }

    public class ListOfStringsType : DataType
    {
        public ListOfStringsType() : base("LISTOFSTRINGS", typeof(List<string>)) { }

        public override object Convert(object value)
        {
            string text = value as string;
            if (text != null)
                return text.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).ToList();
            return ((IEnumerable<string>)value).ToList();
        }

        public override string Format(object value) { return string.Join(";", (List<string>)value); }
        public override string GetDefaultValue() { return ""; }
        protected override Attribute NewAttribute() { return new ListOfStringsAttribute(); }
    }

    /// <summary>An integer or floating type with its natural range.</summary>
    public abstract class NumericType : DataType
    {
        private readonly double min;
        private readonly double max;

        protected NumericType(string id, Type valueType, double min, double max) : base(id, valueType)
        {
            this.min = min;
            this.max = max;
        }

        public override object Convert(object value)
        {
            if (value is bool)
                value = (bool)value ? 1 : 0;
            double number = System.Convert.ToDouble(value is string ? ((string)value).Trim() : value, CultureInfo.InvariantCulture);
            if (number < min || number > max)
                throw new OverflowException();
            return base.Convert(value is string && ValueType != typeof(double) ? (object)number : value);
        }

        public override Range GetRange()
        {
            return new Range(min, max);
        }
    }

    public class Int16Type : NumericType
    {
        public Int16Type() : base("INT16", typeof(short), short.MinValue, short.MaxValue) { }
        protected override Attribute NewAttribute() { return new Int16Attribute(); }
    }

    public class UInt16Type : NumericType
    {
        public UInt16Type() : base("UINT16", typeof(ushort), ushort.MinValue, ushort.MaxValue) { }
        protected override Attribute NewAttribute() { return new UInt16Attribute(); }
    }

    public class Int32Type : NumericType
    {
        public Int32Type() : base("INT32", typeof(int), int.MinValue, int.MaxValue) { }
        protected override Attribute NewAttribute() { return new Int32Attribute(); }
    }

    public class UInt32Type : NumericType
    {
        public UInt32Type() : base("UINT32", typeof(uint), uint.MinValue, uint.MaxValue) { }
        protected override Attribute NewAttribute() { return new UInt32Attribute(); }
    }

    public class Int64Type : NumericType
    {
        public Int64Type() : base("INT64", typeof(long), long.MinValue, long.MaxValue) { }
        protected override Attribute NewAttribute() { return new Int64Attribute(); }
    }

    public class DoubleType : NumericType
    {
        public DoubleType() : base("DOUBLE", typeof(double), double.MinValue, double.MaxValue) { }
        protected override Attribute NewAttribute() { return new DoubleAttribute(); }
    }
}

namespace ParametersManager.Descriptors.DataTypes.Enums
{
    /// <summary>A type derived from an enumeration.</summary>
    public interface IEnumDerivedType : IDataType
    {
    }

    /// <summary>An enumerated type: a numeric code with a label for each known code.</summary>
    public abstract class AbstractEnumType : DataType, IEnumDerivedType
    {
        private readonly NumericType internalType;

        public Dictionary<long, string> Labels { get; private set; }

        protected AbstractEnumType(string id, NumericType internalType) : base(id, internalType.ValueType)
        {
            this.internalType = internalType;
            Labels = new Dictionary<long, string>();
        }

        public IDataType GetInternalType()
        {
            return internalType;
        }

        /// <summary>A label or a code that has a label; throws for a code without one.</summary>
        public override object Convert(object value)
        {
            string text = value as string;
            if (text != null)
            {
                foreach (KeyValuePair<long, string> label in Labels)
                    if (label.Value == text.Trim())
                        return internalType.Convert(label.Key);
            }
            object code = internalType.Convert(value);
            if (!Labels.ContainsKey(System.Convert.ToInt64(code, CultureInfo.InvariantCulture)))
                throw new ArgumentOutOfRangeException("value", "No label for the code " + code);
            return code;
        }

        /// <summary>The label of the code, or the code when it has none.</summary>
        public override string Format(object value)
        {
            string label;
            return Labels.TryGetValue(System.Convert.ToInt64(value, CultureInfo.InvariantCulture), out label) ? label : base.Format(value);
        }

        public override string GetDefaultValue() { return "0"; }
        public override Range GetRange() { return internalType.GetRange(); }
    }

    public class Int16EnumType : AbstractEnumType
    {
        public Int16EnumType() : base("INT16ENUM", new Int16Type()) { }
        protected override Attribute NewAttribute() { return new Valorizations.Attributes.Enum.Int16EnumAttribute(); }
    }

    public class UInt16EnumType : AbstractEnumType
    {
        public UInt16EnumType() : base("UINT16ENUM", new UInt16Type()) { }
        protected override Attribute NewAttribute() { return new Valorizations.Attributes.Enum.UInt16EnumAttribute(); }
    }

    public class UInt32EnumType : AbstractEnumType
    {
        public UInt32EnumType() : base("UINT32ENUM", new UInt32Type()) { }
        protected override Attribute NewAttribute() { return new Valorizations.Attributes.Enum.UInt32EnumAttribute(); }
    }
}

namespace ParametersManager.Descriptors.DataTypes.Mixed
{
    /// <summary>A numeric type shown through its own id (e.g. a value that may also be a label); its numbers are those of its internal type.</summary>
    public abstract class AbstractMixedType : DataType
    {
        private readonly NumericType internalType;

        protected AbstractMixedType(string id, NumericType internalType) : base(id, internalType.ValueType)
        {
            this.internalType = internalType;
        }

        public IDataType GetInternalType()
        {
            return internalType;
        }

        public override object Convert(object value) { return internalType.Convert(value); }
        public override Range GetRange() { return internalType.GetRange(); }
    }

    public class UInt16MixedType : AbstractMixedType
    {
        public UInt16MixedType() : base("MIXED", new UInt16Type()) { }
        protected override Attribute NewAttribute() { return new Valorizations.Attributes.Mixed.UInt16MixedAttribute(); }
    }
}
