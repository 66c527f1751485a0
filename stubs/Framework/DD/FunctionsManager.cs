// Stand-in for the framework's function manager (outside the project): the state of the functions
// (menu entries) by group, id and property.
using System.Collections.Generic;
using ArchitectureLayer.Architecture;

namespace DD.FM.Architecture
{
    public interface IFunctionsProvider
    {
        void ChangeFunctionState(string functionGroup, string functionId, string property, string value);
    }

    public class FunctionsManagerBrick : Brick, IFunctionsProvider
    {
        private readonly Dictionary<string, string> states = new Dictionary<string, string>();

        public void ChangeFunctionState(string functionGroup, string functionId, string property, string value)
        {
            states[functionGroup + "|" + functionId + "|" + property] = value;
        }

        /// <summary>The state last set, or null.</summary>
        public string GetFunctionState(string functionGroup, string functionId, string property)
        {
            string value;
            return states.TryGetValue(functionGroup + "|" + functionId + "|" + property, out value) ? value : null;
        }
    }
}
