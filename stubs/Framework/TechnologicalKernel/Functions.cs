// Stand-in for the framework's HMI control (outside the project): the control that shows a kernel's views.
using System.Windows.Forms;
using ArchitectureLayer.Architecture;

namespace TechnologicalKernel.Functions
{
    public class HMIActiveX : UserControl
    {
        public IKernel Kernel { get; private set; }

        public HMIActiveX()
        {
            Dock = DockStyle.Fill;
        }

        public virtual void Attach(IKernel kernel)
        {
            Kernel = kernel;
        }
    }
}
