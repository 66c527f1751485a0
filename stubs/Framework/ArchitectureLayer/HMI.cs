// Stand-in for the framework's screens (outside the project): a control of the user interface that is
// given its graphical service.
using System.Windows.Forms;
using ArchitectureLayer.Services;

namespace ArchitectureLayer.HMI
{
    public class UserScreen : UserControl
    {
        protected GraphicalService graphicalService;

        /// <summary>Gives the screen its graphical service (none for a screen used alone).</summary>
        public virtual void Initialize(GraphicalService service)
        {
            graphicalService = service;
        }
    }
}

namespace ArchitectureLayer.Services
{
    /// <summary>The service through which a screen reaches the user interface.</summary>
    public class GraphicalService
    {
    }
}
