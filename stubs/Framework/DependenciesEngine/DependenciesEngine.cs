// Stand-in for the framework's dependencies engine (outside the project): the groups of rules between
// parameters that a system device reads from its rules files and applies, each on until it is disabled.
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using ParametersManager.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;

namespace DependenciesEngine
{
    public class DependencyGroups
    {
        private readonly Dictionary<string, bool> groups = new Dictionary<string, bool>();

        /// <summary>
        /// Adds the group of a rules file, &lt;DependencyGroup id source targets="a;b;..."&gt; holding
        /// &lt;Rule value set="x;y;..."/&gt;, over the models of a parameters manager: while the group is on, an attribute
        /// named source that takes the value of a rule gives the attributes named in targets beside it the
        /// values of set, in that order.
        /// </summary>
        public void AddGroup(XmlElement group, IParametersManagerPort parametersManager)
        {
            string groupId = group.GetAttribute("id");
            string[] targets = group.GetAttribute("targets").Split(';');
            Dictionary<string, string[]> rules = group.SelectNodes("Rule").OfType<XmlElement>()
                .ToDictionary(rule => rule.GetAttribute("value"), rule => rule.GetAttribute("set").Split(';'));
            groups[groupId] = true;
            foreach (IAttribute source in parametersManager.GetModels().OfType<Element>().SelectMany(m => m.SelfAndBelow()).OfType<IAttribute>().Where(a => a.Id == group.GetAttribute("source")))
                source.ValueChanged += (sender, changed) =>
                {
                    string[] values;
                    if (groups[groupId] && rules.TryGetValue(changed.AsString(), out values))
                        for (int i = 0; i < targets.Length; i++)
                        {
                            IAttribute target = changed.Parent.GetChild("ATB#" + targets[i]) as IAttribute;
                            if (target != null)
                                target.ChangeFrom(this, values[i]);
                        }
                };
        }

        public bool GroupExists(string groupId)
        {
            return groups.ContainsKey(groupId);
        }

        public void DisableDependencies(string groupId)
        {
            if (GroupExists(groupId))
                groups[groupId] = false;
        }
    }
}
