namespace ZephyrFactorySettings.Properties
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ZephyrFactorySettings.Properties.Resources", typeof(Resources).Assembly);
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

        internal static string FacotrySettingOp
        {
            get
            {
                return ResourceManager.GetString("FacotrySettingOp", resourceCulture);
            }
        }

        internal static string FCSWarning
        {
            get
            {
                return ResourceManager.GetString("FCSWarning", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap info
        {
            get
            {
                object obj = ResourceManager.GetObject("info", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static string MESSAGE_DANGER
        {
            get
            {
                return ResourceManager.GetString("MESSAGE_DANGER", resourceCulture);
            }
        }

        internal static string MESSAGE_SUCCESSFUL
        {
            get
            {
                return ResourceManager.GetString("MESSAGE_SUCCESSFUL", resourceCulture);
            }
        }

        internal static string MESSAGE_UNSUCCESSFUL
        {
            get
            {
                return ResourceManager.GetString("MESSAGE_UNSUCCESSFUL", resourceCulture);
            }
        }

        internal static string MESSAGE_WARNING_TEXT
        {
            get
            {
                return ResourceManager.GetString("MESSAGE_WARNING_TEXT", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap Warning
        {
            get
            {
                object obj = ResourceManager.GetObject("Warning", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
    }
}
