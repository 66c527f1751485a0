// Stand-in for the framework's parameter valorizations (outside the project): the tree of models,
// configurations, parameters, attributes, properties and groups, and the paths that address them.
using System;
using System.Collections.Generic;
using System.Linq;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Parameters;

namespace ParametersManager.Valorizations
{
    public interface IElement
    {
        string Id { get; }
        IElement Parent { get; }
        string Path { get; }
        object GetChild(string childPath);
    }

    /// <summary>
    /// An element of a model. A path is a list of PFX#id segments joined by '|' (MDL, CFG, PRM, ATB, PPT,
    /// GRP); a CFG# segment finds the configuration of that id at any depth below the previous one.
    /// </summary>
    public class Element : IElement
    {
        private readonly List<Element> children = new List<Element>();

        public string Id { get; protected set; }
        public IElement Parent { get; set; }
        public string Prefix { get; protected set; }

        public string Path
        {
            get
            {
                string own = Prefix + "#" + Id;
                return Parent == null ? own : Parent.Path + "|" + own;
            }
        }

        protected IEnumerable<T> Children<T>(string prefix) where T : class
        {
            return children.Where(c => c.Prefix == prefix).OfType<T>();
        }

        /// <summary>The elements directly below this one, in file order.</summary>
        public IList<Element> GetChildren()
        {
            return children.ToList();
        }

        /// <summary>This element and every element below it, in file order.</summary>
        public IEnumerable<Element> SelfAndBelow()
        {
            return new[] { this }.Concat(children.SelectMany(c => c.SelfAndBelow()));
        }

        public void AddChild(Element child)
        {
            child.Parent = this;
            children.Add(child);
        }

        public void RemoveChild(string prefix, string id)
        {
            children.RemoveAll(c => c.Prefix == prefix && c.Id == id);
        }

        internal Element FindChild(string prefix, string id)
        {
            Element child = children.FirstOrDefault(c => c.Prefix == prefix && c.Id == id);
            if (child == null && prefix == "CFG")
                foreach (Element configuration in children.Where(c => c.Prefix == "CFG"))
                    if ((child = configuration.FindChild(prefix, id)) != null)
                        break;
            return child;
        }

        public object GetChild(string childPath)
        {
            Element current = this;
            foreach (string segment in childPath.Split('|'))
            {
                int hash = segment.IndexOf('#');
                if (hash < 0 || current == null)
                    return null;
                current = current.FindChild(segment.Substring(0, hash), segment.Substring(hash + 1));
            }
            return current;
        }
    }
}

namespace ParametersManager.Valorizations.Parameters
{
    public interface IParameter : IElement
    {
        IExtendedAttribute GetAttribute(string attributeId);
        Dictionary<string, IExtendedAttribute> GetAttributes();
    }

    public class Parameter : Element, IParameter
    {
        public Parameter(string id)
        {
            Id = id;
            Prefix = "PRM";
        }

        public IExtendedAttribute GetAttribute(string attributeId)
        {
            return FindChild("ATB", attributeId) as IExtendedAttribute;
        }

        public Dictionary<string, IExtendedAttribute> GetAttributes()
        {
            return Children<IExtendedAttribute>("ATB").ToDictionary(a => a.Id);
        }
    }
}

namespace ParametersManager.Valorizations.Configurations
{
    public interface IConfiguration : IElement
    {
        IParameter GetParameter(string parameterId);
        IList<IParameter> GetParameters();
        IConfiguration GetSubConfiguration(string configurationId);
        IList<IConfiguration> GetSubConfigurations();
        IExtendedAttribute GetAttribute(string attributeId);
        Dictionary<string, IExtendedAttribute> GetAttributes();
    }

    public class Configuration : Element, IConfiguration
    {
        public Configuration(string id)
        {
            Id = id;
            Prefix = "CFG";
        }

        public IParameter GetParameter(string parameterId)
        {
            return FindChild("PRM", parameterId) as IParameter;
        }

        public IList<IParameter> GetParameters()
        {
            return Children<IParameter>("PRM").ToList();
        }

        public IConfiguration GetSubConfiguration(string configurationId)
        {
            return FindChild("CFG", configurationId) as IConfiguration;
        }

        public IList<IConfiguration> GetSubConfigurations()
        {
            return Children<IConfiguration>("CFG").ToList();
        }

        public IExtendedAttribute GetAttribute(string attributeId)
        {
            return FindChild("ATB", attributeId) as IExtendedAttribute;
        }

        public Dictionary<string, IExtendedAttribute> GetAttributes()
        {
            return Children<IExtendedAttribute>("ATB").ToDictionary(a => a.Id);
        }
    }
}

namespace ParametersManager.Valorizations.Groups
{
    public interface IGroup : IElement
    {
        IList<IParameter> GetParameters();
        IDictionary<string, IParameter> GetParametersByLocalId();
        IList<IGroup> GetSubgroups();
        IExtendedAttribute GetAttribute(string attributeId);
        void AddParameter(IParameter parameter, string localId);
        void RemoveParameter(string localId);
        void AddSubGroup(IGroup group);
        void RemoveSubGroup(string groupId);
        void Clear();
    }

    /// <summary>A group: parameters of the model under local ids, sub-groups and attributes.</summary>
    public class Group : Element, IGroup
    {
        private readonly List<KeyValuePair<string, IParameter>> parameters = new List<KeyValuePair<string, IParameter>>();
        private readonly List<IGroup> subgroups = new List<IGroup>();

        public Group(string id)
        {
            Id = id;
            Prefix = "GRP";
        }

        public IList<IParameter> GetParameters()
        {
            return parameters.Select(p => p.Value).ToList();
        }

        public IDictionary<string, IParameter> GetParametersByLocalId()
        {
            return parameters.ToDictionary(p => p.Key, p => p.Value);
        }

        public IList<IGroup> GetSubgroups()
        {
            return subgroups.ToList();
        }

        public IExtendedAttribute GetAttribute(string attributeId)
        {
            return FindChild("ATB", attributeId) as IExtendedAttribute;
        }

        public void AddParameter(IParameter parameter, string localId)
        {
            parameters.Add(new KeyValuePair<string, IParameter>(localId, parameter));
        }

        public void RemoveParameter(string localId)
        {
            parameters.RemoveAll(p => p.Key == localId);
        }

        /// <summary>Adds a group under this one; the group keeps its place in its own parent.</summary>
        public void AddSubGroup(IGroup group)
        {
            subgroups.Add(group);
        }

        public void RemoveSubGroup(string groupId)
        {
            subgroups.RemoveAll(g => g.Id == groupId);
        }

        public void Clear()
        {
            parameters.Clear();
        }

        internal void AddOwnSubGroup(Group group)
        {
            AddChild(group);
            subgroups.Add(group);
        }
    }
}
