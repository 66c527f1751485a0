// Stand-in for the framework's printing of a device's parameter tables (outside the project) and for
// namespaces of the device layer that the project imports without naming their types.
using System.Linq;
using System.Xml;
using ArchitectureLayer.Services;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Parameters;
using RENLAVO.SysDev.Architecture;

namespace RENLAVO.SysDev.Device
{
    /// <summary>The columns of a printed parameter table.</summary>
    public enum eFdtDocVariable
    {
        eFdtDocVariable_Code,
        eFdtDocVariable_Label,
        eFdtDocVariable_Value,
        eFdtDocVariable_Unit,
        eFdtDocVariable_MinValue,
        eFdtDocVariable_MaxValue,
        eFdtDocVariable_Modified
    }

    /// <summary>
    /// "GetParameterTableToPrint" { path of a group of the device's models } -> { the table as XML }: a row a
    /// parameter of the group, a cell a column, holding the parameter's attribute that the column maps to.
    /// </summary>
    public class GetParameterTableToPrint : SynchronousService
    {
        protected IElement m_elementToPrint;
        private readonly DeviceBrick device;

        public GetParameterTableToPrint(DeviceBrick serviceOwner) : base("GetParameterTableToPrint", serviceOwner)
        {
            device = serviceOwner;
        }

        protected override object[] DoExecute(params object[] arguments)
        {
            m_elementToPrint = device.ParametersManager.GetElement((string)arguments[0]);
            return new object[] { GetXmlDataTable() };
        }

        protected virtual string GetColumnAlignment(string columnId)
        {
            return "Left";
        }

        /// <summary>The attribute of a parameter that fills the column, or null for an empty cell.</summary>
        protected virtual string GetFdtDocumentVariableMapping(eFdtDocVariable fdtDocVariable)
        {
            return null;
        }

        protected virtual string GetXmlDataTable()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement table = (XmlElement)doc.AppendChild(doc.CreateElement("Table"));
            foreach (IParameter parameter in ((IGroup)m_elementToPrint).GetParameters())
            {
                XmlElement row = (XmlElement)table.AppendChild(doc.CreateElement("Row"));
                foreach (eFdtDocVariable column in global::System.Enum.GetValues(typeof(eFdtDocVariable)).Cast<eFdtDocVariable>())
                {
                    string attributeId = GetFdtDocumentVariableMapping(column);
                    XmlElement cell = (XmlElement)row.AppendChild(doc.CreateElement("Cell"));
                    cell.SetAttribute("column", column.ToString());
                    cell.SetAttribute("align", GetColumnAlignment(column.ToString()));
                    cell.InnerText = attributeId == null || parameter.GetAttribute(attributeId) == null ? "" : parameter.GetAttribute(attributeId).AsString();
                }
            }
            return doc.OuterXml;
        }
    }
}

namespace RENLAVO.SysDev.Architecture.Common { internal class Imported { } }
namespace RENLAVO.SysDev.Architecture.Attributes { internal class Imported { } }
namespace RENLAVO.SysDev.Modules.Kernel { internal class Imported { } }
