// Stand-in for the framework's parameter models (outside the project): a model read from its XML file.
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Descriptors.DataTypes.Enums;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Files;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Parameters;
using Attribute = ParametersManager.Valorizations.Attributes.Attribute;

namespace ParametersManager.Valorizations.Model
{
    public interface IModel : IElement
    {
        IConfiguration GetConfiguration(string configurationId);
        IList<IConfiguration> GetConfigurations();
        IGroup GetGroup(string groupId);
        IList<IGroup> GetGroups();
    }

    /// <summary>
    /// A model. Its file: &lt;Model id&gt; holding &lt;Configuration id&gt; (nested freely), &lt;Parameter id&gt;,
    /// &lt;Attribute id type value [labels="code=label;..."] [range="[min;max]"]&gt; with &lt;Property&gt; children of the
    /// same form, and &lt;Group id&gt; holding &lt;Group&gt;, &lt;Attribute&gt; and &lt;ParameterRef path [localId]/&gt; (path
    /// relative to the model), and &lt;File id&gt; holding &lt;AttributeRef path/&gt;. A register attribute names its
    /// bits="id=bit;..." and fields="id=first bit:bit count;...".
    /// </summary>
    public class Model : Element, IModel
    {
        private readonly Dictionary<string, IFileContent> files = new Dictionary<string, IFileContent>();

        public Model(string id)
        {
            Id = id;
            Prefix = "MDL";
        }

        public IConfiguration GetConfiguration(string configurationId)
        {
            return FindChild("CFG", configurationId) as IConfiguration;
        }

        public IList<IConfiguration> GetConfigurations()
        {
            return Children<IConfiguration>("CFG").ToList();
        }

        public IGroup GetGroup(string groupId)
        {
            return FindChild("GRP", groupId) as IGroup;
        }

        public IList<IGroup> GetGroups()
        {
            return Children<IGroup>("GRP").ToList();
        }

        public static Model Read(string xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            Model model = new Model(doc.DocumentElement.GetAttribute("id"));
            List<KeyValuePair<Group, XmlElement>> references = new List<KeyValuePair<Group, XmlElement>>();
            model.ReadChildren(model, doc.DocumentElement, references);
            foreach (KeyValuePair<Group, XmlElement> reference in references)
            {
                IParameter parameter = (IParameter)model.GetChild(reference.Value.GetAttribute("path"));
                string localId = reference.Value.HasAttribute("localId") ? reference.Value.GetAttribute("localId") : parameter.Id;
                reference.Key.AddParameter(parameter, localId);
            }
            foreach (XmlElement file in doc.DocumentElement.SelectNodes("File"))
            {
                FileContent content = new FileContent(file.GetAttribute("id"));
                foreach (XmlElement reference in file.SelectNodes("AttributeRef"))
                    content.GetContent().Add(new FileContentElement((IAttribute)model.GetChild(reference.GetAttribute("path"))));
                model.files[content.GetName()] = content;
            }
            return model;
        }

        private void ReadChildren(Element parent, XmlElement element, List<KeyValuePair<Group, XmlElement>> references)
        {
            foreach (XmlElement child in element.ChildNodes.OfType<XmlElement>())
            {
                string id = child.GetAttribute("id");
                switch (child.Name)
                {
                    case "Configuration":
                        Configuration configuration = new Configuration(id);
                        parent.AddChild(configuration);
                        ReadChildren(configuration, child, references);
                        break;
                    case "Parameter":
                        Parameter parameter = new Parameter(id);
                        parent.AddChild(parameter);
                        ReadChildren(parameter, child, references);
                        break;
                    case "Group":
                        Group group = new Group(id);
                        if (parent is Group)
                            ((Group)parent).AddOwnSubGroup(group);
                        else
                            parent.AddChild(group);
                        ReadChildren(group, child, references);
                        break;
                    case "ParameterRef":
                        references.Add(new KeyValuePair<Group, XmlElement>((Group)parent, child));
                        break;
                    case "Attribute":
                    case "Property":
                        Attribute attribute = ReadAttribute(child);
                        parent.AddChild(attribute);
                        ReadChildren(attribute, child, references);
                        break;
                }
            }
        }

        private static Attribute ReadAttribute(XmlElement element)
        {
            DataType type = DataType.Create(element.GetAttribute("type"));
            AbstractEnumType enumType = type as AbstractEnumType;
            if (enumType != null)
                foreach (string pair in element.GetAttribute("labels").Split(new[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] codeLabel = pair.Split(new[] { '=' }, 2);
                    enumType.Labels[long.Parse(codeLabel[0].Trim())] = codeLabel[1];
                }
            GenericRegisterType registerType = type as GenericRegisterType;
            if (registerType != null)
                registerType.Define(element.GetAttribute("bits"), element.GetAttribute("fields"));
            Attribute attribute = type.InstantiateAttribute(element.GetAttribute("id"), element.Name == "Property", element.GetAttribute("value"));
            if (element.Name == "Property")
                attribute.MakeProperty();
            if (element.HasAttribute("range"))
                attribute.UpdateRange(element.GetAttribute("range"));
            return attribute;
        }
    }
}
