// Stand-in for the framework's register type and attribute (outside the project): an unsigned word with
// named bits (children BIT#id, "True"/"False") and fields (children FIELD#id, decimal); a change of the
// word updates its bits and fields, and a change of a bit or field updates the word.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizations.Attributes.Ranges;
using Attribute = ParametersManager.Valorizations.Attributes.Attribute;

namespace ParametersManager.Descriptors.DataTypes
{
    public class GenericRegisterType : DataType
    {
        private readonly DataType wordType;
        private readonly Dictionary<string, int[]> bits = new Dictionary<string, int[]>();
        private readonly Dictionary<string, int[]> fields = new Dictionary<string, int[]>();

        public GenericRegisterType(DataType wordType) : base("REGISTER", wordType.ValueType)
        {
            this.wordType = wordType;
        }

        /// <summary>Bits "id=bit;..." and fields "id=first bit:bit count;...".</summary>
        public void Define(string bitList, string fieldList)
        {
            foreach (string[] bit in Pairs(bitList))
                bits[bit[0]] = new[] { int.Parse(bit[1]), 1 };
            foreach (string[] field in Pairs(fieldList))
                fields[field[0]] = field[1].Split(':').Select(int.Parse).ToArray();
        }

        private static IEnumerable<string[]> Pairs(string list)
        {
            return list.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split('=').Select(s => s.Trim()).ToArray());
        }

        public override object Convert(object value) { return wordType.Convert(value); }
        public override Range GetRange() { return wordType.GetRange(); }
        protected override Attribute NewAttribute() { return new Valorizations.Attributes.RegisterBaseAttribute(); }

        public override Attribute InstantiateAttribute(string id, bool isProperty, string initialValue)
        {
            Valorizations.Attributes.RegisterBaseAttribute register = (Valorizations.Attributes.RegisterBaseAttribute)base.InstantiateAttribute(id, isProperty, initialValue);
            register.Build(wordType, bits, fields);
            return register;
        }
    }
}

namespace ParametersManager.Valorizations.Attributes
{
    public class RegisterBaseAttribute : Attribute
    {
        private readonly List<Part> parts = new List<Part>();

        /// <summary>The word in its own type (UINT16 or UINT32).</summary>
        public Attribute Value { get; private set; }

        public IList<IAttribute> GetBits() { return Children<IAttribute>("BIT").ToList(); }
        public IList<IAttribute> GetFields() { return Children<IAttribute>("FIELD").ToList(); }

        internal void Build(DataType wordType, Dictionary<string, int[]> bits, Dictionary<string, int[]> fields)
        {
            Value = wordType.InstantiateAttribute("Value", false, null);
            foreach (KeyValuePair<string, int[]> bit in bits)
                parts.Add(new Part(this, "BIT", bit.Key, new BooleanType(), bit.Value));
            foreach (KeyValuePair<string, int[]> field in fields)
                parts.Add(new Part(this, "FIELD", field.Key, new UInt32Type(), field.Value));
            parts.ForEach(AddChild);
            Refresh(null);
        }

        public override bool ChangeFrom(object sender, object newValue)
        {
            if (!base.ChangeFrom(sender, newValue))
                return false;
            Refresh(sender);
            return true;
        }

        private void Refresh(object sender)
        {
            ulong word = Convert.ToUInt64(AsObject(), CultureInfo.InvariantCulture);
            Value.ChangeFrom(sender, word);
            foreach (Part part in parts)
                part.Read(sender, word);
        }

        private class Part : Attribute
        {
            private readonly RegisterBaseAttribute register;
            private readonly int first;
            private readonly ulong mask;

            public Part(RegisterBaseAttribute register, string prefix, string id, DataType type, int[] bits)
            {
                this.register = register;
                first = bits[0];
                mask = (1UL << bits[1]) - 1;
                Initialize(id, type, type.GetDefaultValue());
                Prefix = prefix;
            }

            internal void Read(object sender, ulong word)
            {
                base.ChangeFrom(sender, (word >> first) & mask);
            }

            /// <summary>Writes the bit or field into the register; false when it does not fit.</summary>
            public override bool ChangeFrom(object sender, object newValue)
            {
                ulong value;
                try { value = Convert.ToUInt64(Type.Convert(newValue), CultureInfo.InvariantCulture); }
                catch (Exception) { return false; }
                if ((value & ~mask) != 0)
                    return false;
                ulong word = Convert.ToUInt64(register.AsObject(), CultureInfo.InvariantCulture);
                return register.ChangeFrom(sender, (word & ~(mask << first)) | (value << first));
            }
        }
    }
}
