// Stand-in for the framework's parameters-manager services (outside the project): the rules by which the
// framework shows and edits the drives' parameters, which a DTM overrides.
using System;
using System.Globalization;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using ParametersManager.Valorizations;
using ParametersManager.Descriptors.DataTypes.Enums;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Parameters;
using RENLAVO.SysDev.Architecture;

namespace ParametersManager.Services
{
    /// <summary>
    /// A service of the system device. The grid shows a parameter by the text GetDisplayModeValue gives for its
    /// DisplayedValue and writes an edited text by WriteEditModeValue; a step goes up or down by one. Once the
    /// kernel has loaded its modules, a parameter's DisplayedValue and CurrentValue follow its Value, Modified
    /// tells whether it differs from FactoryValue, and every change of an attribute of the drives' parameters goes
    /// to OnAttributeValueChanged.
    /// </summary>
    public class ParametersManagerServices : Service
    {
        public const string ServiceIdentifier = "ParametersManagerServices";

        public ParametersManagerServices(IServiceOwner serviceOwner) : base(ServiceIdentifier, serviceOwner)
        {
            ((Kernel)kernel).ArchitectureUpdated += WatchParameters;
        }

        private void WatchParameters()
        {
            ((Kernel)kernel).ArchitectureUpdated -= WatchParameters;
            foreach (IDeviceBrick device in ((IDeviceBrick)serviceOwner).SubDevices.Values)
                foreach (IElement model in device.ParametersManager.GetModels())
                    Watch(model);
        }

        private void Watch(IElement element)
        {
            foreach (Element child in ((Element)element).GetChildren())
            {
                IParameter parameter = child as IParameter;
                if (child is IConfiguration)
                    Watch(child);
                if (parameter == null)
                    continue;
                foreach (IAttribute attribute in parameter.GetAttributes().Values)
                    attribute.ValueChanged += OnAttributeValueChanged;
                IAttribute value = parameter.GetAttribute("Value");
                IAttribute displayed = parameter.GetAttribute("DisplayedValue");
                IAttribute current = parameter.GetAttribute("CurrentValue");
                IAttribute modified = parameter.GetAttribute("Modified");
                IAttribute factory = parameter.GetAttribute("FactoryValue");
                if (value == null)
                    continue;
                value.ValueChanged += (sender, attribute) =>
                {
                    if (displayed != null)
                        displayed.ChangeFrom(sender, attribute.AsDisplayedValue());
                    if (current != null)
                        current.ChangeFrom(sender, attribute.AsObject());
                    if (modified != null && factory != null)
                        modified.ChangeFrom(sender, attribute.AsString() != factory.AsString());
                };
            }
        }

        public string GetDisplayModeValue(IAttribute relatedAttribute)
        {
            return GetDisplayModeValueOfAttribute(relatedAttribute);
        }

        public string GetEditModeValueUp(IAttribute relatedAttribute, string editModeValue)
        {
            return GetEditModeIncrementedValue(relatedAttribute, editModeValue);
        }

        public string GetEditModeValueDown(IAttribute relatedAttribute, string editModeValue)
        {
            return GetEditModeDecrementedValue(relatedAttribute, editModeValue);
        }

        public bool WriteEditModeValue(object sender, IAttribute relatedAttribute, string editModeValue)
        {
            return WriteEditModeValueToAttribute(sender, relatedAttribute, editModeValue);
        }

        protected virtual string GetDisplayModeValueOfAttribute(IAttribute relatedAttribute)
        {
            return relatedAttribute.AsDisplayedValue();
        }

        protected virtual string GetEditModeIncrementedValue(IAttribute relatedAttribute, string oldEditModeValue)
        {
            return Step(oldEditModeValue, 1);
        }

        protected virtual string GetEditModeDecrementedValue(IAttribute relatedAttribute, string oldEditModeValue)
        {
            return Step(oldEditModeValue, -1);
        }

        /// <summary>A number within the MinValue and MaxValue of the attribute's parameter, when it has them; an enumeration's label or other text is left to the attribute.</summary>
        protected virtual bool IsValueInRangeOfAttribute(IAttribute relatedAttribute, string editModeValueToCheck)
        {
            double number;
            IParameter parameter = relatedAttribute.Parent as IParameter;
            if (parameter == null || relatedAttribute.DataType is IEnumDerivedType || !double.TryParse(editModeValueToCheck, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                return true;
            IAttribute min = parameter.GetAttribute("MinValue");
            IAttribute max = parameter.GetAttribute("MaxValue");
            return (min == null || number >= Convert.ToDouble(min.AsObject(), CultureInfo.InvariantCulture)) && (max == null || number <= Convert.ToDouble(max.AsObject(), CultureInfo.InvariantCulture));
        }

        protected virtual bool WriteEditModeValueToAttribute(object sender, IAttribute relatedAttribute, string newEditModeValue)
        {
            return IsValueInRangeOfAttribute(relatedAttribute, newEditModeValue) && relatedAttribute.ChangeFromString(sender, newEditModeValue);
        }

        protected virtual void OnAttributeValueChanged(object sender, IAttribute relatedAttribute)
        {
        }

        /// <summary>The number one step away; text that is not a number stays as it is.</summary>
        private static string Step(string editModeValue, int step)
        {
            double number;
            return double.TryParse(editModeValue, out number) ? (number + step).ToString() : editModeValue;
        }
    }
}
