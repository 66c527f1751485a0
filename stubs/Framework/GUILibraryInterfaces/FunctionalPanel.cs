// Stand-in for the framework's GUI library interfaces (outside the project): the panel base that the GUI
// manager shows, and the property models that the panels' designer code fills.
using System;
using System.Windows.Forms;
using ArchitectureLayer.Architecture;
using GUILibraryInterfaces.Common.PropertyModel;

namespace GUILibraryInterfaces.Common.PropertyModel
{
    public enum OperationValue
    {
        Equal,
        NONE,
        AlwaysUpdate,
        READ_CONNECTION,
        Read,
        DIRECT,
        NOTHING,
        None
    }

    /// <summary>A property of a widget bound to a model attribute (left empty by the designer code here).</summary>
    public class WidgetProperty
    {
        public string AttributeName { get; set; }
        public string AttributeType { get; set; }
        public OperationValue Operation { get; set; }
    }
}

namespace GUILibraryInterfaces.Common
{
    public enum ActionType
    {
        Service,
        MainThread
    }

    /// <summary>What a button's click runs.</summary>
    public class ActionEvent
    {
        public ActionType ActionType { get; set; }
        public string SynchronousServiceId { get; set; }
    }
}

namespace GUILibraryInterfaces.FunctionalPanel
{
    /// <summary>
    /// A panel of the GUI manager: it is given the kernel and its properties, built when shown and destroyed
    /// when hidden; its Linker delivers the linked attributes to NotificationLinkedDataHasChanged.
    /// </summary>
    public class FunctionalPanel : UserControl
    {
        protected IKernel kernel;

        public WidgetProperty PSBackColor { get; } = new WidgetProperty();
        public WidgetProperty PSVisible { get; } = new WidgetProperty();
        public WidgetProperty PSWidgetIdentifer { get; } = new WidgetProperty();
        public Linker.LinkManager Linker { get; private set; }

        public virtual void SetKernel(IKernel kernel)
        {
            this.kernel = kernel;
            if (Linker == null)
                Linker = new Linker.LinkManager(kernel, this);
        }

        public virtual void BuildLayout(string context) { }
        public virtual void DestroyLayout() { }
        public virtual void Unload() { }
        public virtual void SetPropertyValue(string propertyName, object propertyValue) { }
        /// <summary>A dialog panel's data, given before it is built.</summary>
        public virtual void SetUserData(params object[] userData) { }
        public virtual void NotificationLinkedDataHasChanged(object objectId, object newValue) { }
    }

    internal static class UiThread
    {
        /// <summary>Runs the action on the control's thread, at once when called there.</summary>
        public static void Run(System.Windows.Forms.Control control, Action action)
        {
            if (control.IsDisposed)
                return;
            if (control.InvokeRequired)
                control.Invoke(action);
            else
                action();
        }
    }
}

namespace GUILibraryInterfaces.BaseClassContainer { internal class Imported { } }
namespace GUILibraryInterfaces.ScreenProperties { internal class Imported { } }
namespace GUILibraryInterfaces.CoreBindings { internal class Imported { } }
namespace GUILibraryInterfaces.CoreBindings.WirableProperties { internal class Imported { } }
namespace GUILibraryInterfaces.UserInterface { internal class Imported { } }
namespace GUILibraryInterfaces.Control { internal class Imported { } }
namespace GUILibraryInterfaces.Common.ToolTip { internal class Imported { } }
namespace GUILibraryInterfaces.Common.Events { internal class Imported { } }
