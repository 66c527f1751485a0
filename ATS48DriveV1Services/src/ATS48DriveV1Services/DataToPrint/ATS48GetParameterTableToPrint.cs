/*
 * Prepares parameter tables for printing by mapping each document variable (code, label, value,
 * unit, limits, modified flag) to a column name. The mapping is chosen by the path prefix of the
 * element being printed. Parameter-list sources map the full set except unit, fault sources map
 * only code, label and value, and any other path maps nothing. Column alignment and the XML data
 * table come unchanged from the base class, and a nested comparer orders parameters by their Mnemo
 * attribute.
 */
using System;
using System.Collections.Generic;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Device;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations.Parameters;
using GUILibraryInterfaces.Common;
using AttMdlMgr = ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Attributes;
using ProtocolsManager.Xml;

namespace ATS48DriveV1Services.DataToPrint
{
    public class ATS48GetParameterTableToPrint : GetParameterTableToPrint
    {
        #region Class Variables

        private RENLAVO.SysDev.Architecture.DeviceBrick systemDevice;

        /// <summary>
        /// Comparer class for group elements
        /// </summary>
        private class IParameterComparer : Comparer<IParameter>
        {
            /// <summary>
            /// When both parameters have a Mnemo, compares them with the culture-sensitive string
            /// comparison, e.g. 'ACC' sorts before 'DEC'. If either lacks a Mnemo, it falls back to
            /// comparing Id, so a mixed pair ignores the Mnemo that exists.
            /// </summary>
            public override int Compare(IParameter x, IParameter y)
            {
                IExtendedAttribute vX = x.GetAttribute("Mnemo");
                IExtendedAttribute vY = y.GetAttribute("Mnemo");

                if (vX != null && vY != null)
                {
                    return vX.AsString().CompareTo(vY.AsString());
                }

                return x.Id.CompareTo(y.Id);
            }
        }
        #endregion

        #region Constructors

        public ATS48GetParameterTableToPrint(RENLAVO.SysDev.Architecture.DeviceBrick serviceOwner)
            : base(serviceOwner)
        {
        }

        #endregion

        #region User specified methods

        /// <summary>
        /// Passes through to the base alignment for every column.
        /// </summary>
        protected override string GetColumnAlignment(string columnId)
        {
            return base.GetColumnAlignment(columnId);
        }
        /// <summary>
        /// Returns the column name in m_elementToPrint for the variable, or null when that variable
        /// has no column; null also comes back for paths outside the two data-source groups.
        /// </summary>
        protected override string GetFdtDocumentVariableMapping(eFdtDocVariable fdtDocVariable)
        {
            // map currentElement as document data fields
            string strReturn = null;
            if (m_elementToPrint.Path.StartsWith("MDL#DeviceParameters|GRP#ParametersListDataSources"))
            {
                switch (fdtDocVariable)
                {
                    case eFdtDocVariable.eFdtDocVariable_Code: strReturn = "Code"; break;
                    case eFdtDocVariable.eFdtDocVariable_Label: strReturn = "LongLabel"; break;
                    case eFdtDocVariable.eFdtDocVariable_Value: strReturn = "CurrentValue"; break;
                    case eFdtDocVariable.eFdtDocVariable_Unit: strReturn = null; break;
                    case eFdtDocVariable.eFdtDocVariable_MinValue: strReturn = "MinValue"; break;
                    case eFdtDocVariable.eFdtDocVariable_MaxValue: strReturn = "MaxValue"; break;
                    case eFdtDocVariable.eFdtDocVariable_Modified: strReturn = "Modified"; break;
                    default: strReturn = null; break;
                }
            }
            else if (m_elementToPrint.Path.StartsWith("MDL#DeviceParameters|GRP#FaultDataSources"))
            {
                switch (fdtDocVariable)
                {
                    case eFdtDocVariable.eFdtDocVariable_Code: strReturn = "Code"; break;
                    case eFdtDocVariable.eFdtDocVariable_Label: strReturn = "LongLabel"; break;
                    // Fault entries under the TVFault.Board subgroup have no value column; other
                    // fault entries map it to 'Value'.
                    case eFdtDocVariable.eFdtDocVariable_Value: strReturn = m_elementToPrint.Path.StartsWith("MDL#DeviceParameters|GRP#FaultDataSources|GRP#FaultDataSources.TVFault.Board") ? null : "Value";; break;
                    case eFdtDocVariable.eFdtDocVariable_Unit: strReturn = null; break;
                    // Limits and the modified flag have no column for fault data.
                    case eFdtDocVariable.eFdtDocVariable_MinValue: strReturn = null; break;
                    case eFdtDocVariable.eFdtDocVariable_MaxValue: strReturn = null; break;
                    case eFdtDocVariable.eFdtDocVariable_Modified: strReturn = null; break;
                    default: strReturn = null; break;
                }
            }
            return strReturn;
        }

        /// <summary>
        /// Passes through to the base table builder.
        /// </summary>
        protected override string GetXmlDataTable()
        {            
            return base.GetXmlDataTable();
        }
        #endregion
    }
}
