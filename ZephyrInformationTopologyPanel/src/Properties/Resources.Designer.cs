namespace ZephyrInformationTopologyPanel.Properties
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ZephyrInformationTopologyPanel.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string ControlBoardHeader
        {
            get
            {
                return ResourceManager.GetString("ControlBoardHeader", resourceCulture);
            }
        }

        internal static string DeviceRowHeader
        {
            get
            {
                return ResourceManager.GetString("DeviceRowHeader", resourceCulture);
            }
        }

        internal static string NOT_SUPPORTED
        {
            get
            {
                return ResourceManager.GetString("NOT_SUPPORTED", resourceCulture);
            }
        }

        internal static string PowerBoardHeader
        {
            get
            {
                return ResourceManager.GetString("PowerBoardHeader", resourceCulture);
            }
        }

        internal static string UnityCurrent
        {
            get
            {
                return ResourceManager.GetString("UnityCurrent", resourceCulture);
            }
        }

        internal static string UnityVoltage
        {
            get
            {
                return ResourceManager.GetString("UnityVoltage", resourceCulture);
            }
        }
    }
}
