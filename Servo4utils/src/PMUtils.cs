/*
 * Copies attribute values from one configuration tree onto another with a matching shape. It
 * copies the configuration's own attributes first, then each parameter's attributes, and then, if
 * asked, each subconfiguration's attributes the same way. Parameters and subconfigurations are
 * paired by Id, and attributes and their properties are paired by name or Id. Anything present on
 * only one side is left alone. A value that fails to apply is logged, and the copy goes on with
 * the next one.
 */
using System;
using System.Collections.Generic;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Parameters;
using Servo4Debug;

namespace Servo4utils
{
    public class PMUtils
    {

        /// <summary>
        /// Copy configuration and subconfigurations attributes values
        /// </summary>
        /// <param name="sourceConfiguration">Source configuration</param>
        /// <param name="targetConfiguration">Destination configuration</param>
        public static void CopyConfiguration(IConfiguration sourceConfiguration, IConfiguration targetConfiguration)
        {
            // The short overload always copies the whole subconfiguration tree.
            CopyConfiguration(sourceConfiguration, targetConfiguration, true);
        }

        /// <summary>
        /// Copy configuration and eventually subconfigurations attributes values
        /// </summary>
        /// <param name="sourceConfiguration">Source configuration</param>
        /// <param name="targetConfiguration">Destination configuration</param>
        /// <param name="recursively">True if subconfigurations values are copied too</param>
        public static void CopyConfiguration(IConfiguration sourceConfiguration, IConfiguration targetConfiguration, bool recursively)
        {
            // If either side is null, nothing is copied and no error is raised.
            if(sourceConfiguration ==null || targetConfiguration==null)
                return;

            //Copy main configuration attributes
            Dictionary<string, IExtendedAttribute> sourceAttributes = sourceConfiguration.GetAttributes();
            Dictionary<string, IExtendedAttribute> targetAttributes = targetConfiguration.GetAttributes();

            // Top-level attributes are copied before parameters and subconfigurations, though no
            // step reads what an earlier step wrote.
            CopyAttributes(sourceAttributes, targetAttributes);

            //Copy parameters attributes
            IList<IParameter> sourceParameters = sourceConfiguration.GetParameters();
            foreach (IParameter parameter in sourceParameters)
            {
                // The target parameter is found by the source parameter's Id, so a parameter that
                // exists only in the source is skipped.
                IParameter targetParameter = targetConfiguration.GetParameter(parameter.Id);
                if (targetParameter == null)
                    continue;

                Dictionary<string, IExtendedAttribute> srcAttributes = parameter.GetAttributes();
                Dictionary<string, IExtendedAttribute> tgtAttributes = targetParameter.GetAttributes();
                // Only attributes whose names exist on both parameters are written.
                CopyAttributes(srcAttributes, tgtAttributes);
            }

            //Copy subconfigurations attributes
            if(recursively)
            {
                IList<IConfiguration> subConfigurations = sourceConfiguration.GetSubConfigurations();
                foreach (IConfiguration subConfiguration in subConfigurations)
                {
                    // Subconfigurations are also paired by Id, and a source branch with no
                    // counterpart in the target is skipped with its whole subtree.
                    IConfiguration targetSubconfiguration = targetConfiguration.GetSubConfiguration(subConfiguration.Id);
                    if (targetSubconfiguration == null)
                        continue;
                    // Passing true here means one recursive call copies every level below, not
                    // just the first one.
                    CopyConfiguration(subConfiguration, targetSubconfiguration, true);
                }
            }
        }



        /// <summary>
        /// Copy attributes values
        /// </summary>
        /// <param name="sourceAttributes">Source attributes</param>
        /// <param name="targetAttributes">Destination attributes</param>
        private static void CopyAttributes(Dictionary<string, IExtendedAttribute> sourceAttributes, IDictionary<string, IExtendedAttribute> targetAttributes)
        {
            if (sourceAttributes == null || targetAttributes == null)
                return;

            foreach (string sourceAttName in sourceAttributes.Keys)
            {
                // Only names present in both dictionaries are copied, so extra target attributes
                // keep their values.
                if (!targetAttributes.ContainsKey(sourceAttName))
                    continue;

                IExtendedAttribute targetAtt = targetAttributes[sourceAttName];
                IExtendedAttribute sourceAtt = sourceAttributes[sourceAttName];

                try
                {
                    // The source value goes through AsObject, so the target's ChangeFrom does any
                    // conversion. If that throws, the properties below are still copied.
                    targetAtt.ChangeFrom(null, sourceAtt.AsObject());
                }
                catch (Exception ex)
                {
                    DebugOutput.WriteException(ex);
                }

                // Each property of the source attribute is paired by Id with the target
                // attribute's property of the same Id. Properties missing in the target are
                // skipped.
                IList<IAttribute> tempAttributeProperties = sourceAtt.GetProperties();
                foreach (IAttribute sourceAttributeProperty in tempAttributeProperties)
                {
                    IAttribute tempTargetAttributeProperty = targetAtt.GetProperty(sourceAttributeProperty.Id);
                    if (tempTargetAttributeProperty != null)
                    {
                        try
                        {
                            // A failing property is logged on its own and does not stop the
                            // remaining properties.
                            tempTargetAttributeProperty.ChangeFrom(null, sourceAttributeProperty.AsObject());
                        }
                        catch (Exception ex)
                        {
                            DebugOutput.WriteException(ex);
                        }
                    }
                }
            }
        }


    }
}
