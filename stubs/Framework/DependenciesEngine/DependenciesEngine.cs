// Stand-in for the framework's dependencies engine (outside the project): the groups of rules between
// parameters that a system device applies, each on until it is disabled.
using System.Collections.Generic;

namespace DependenciesEngine
{
    public class DependencyGroups
    {
        private readonly Dictionary<string, bool> groups = new Dictionary<string, bool>();

        public void AddGroup(string groupId)
        {
            groups[groupId] = true;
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
