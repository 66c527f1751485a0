// Stand-in for the framework's HMI control (outside the project): the control that shows a kernel's
// views, the main control of its GUI manager between its command bar and its status bar.
using System.Linq;
using System.Windows.Forms;
using ArchitectureLayer.Architecture;
using GUIManager.Architecture;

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
            GUIManagerBrick guiManager = kernel.ElementsProvider.GetElements<GUIManagerBrick>().FirstOrDefault();
            if (guiManager != null)
                Controls.Add(guiManager.MainControl);
            if (guiManager != null && guiManager.StatusBar != null)
                Controls.Add(guiManager.StatusBar);
            if (guiManager != null && guiManager.CommandBar != null)
                Controls.Add(guiManager.CommandBar);
        }
    }
}
