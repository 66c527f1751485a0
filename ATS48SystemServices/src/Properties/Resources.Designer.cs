namespace ATS48SystemServices.Properties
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ATS48SystemServices.Properties.Resources", typeof(Resources).Assembly);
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

        internal static string AUTHORIZED_OPERATION_HEADER
        {
            get
            {
                return ResourceManager.GetString("AUTHORIZED_OPERATION_HEADER", resourceCulture);
            }
        }

        internal static string AUTHORIZED_OPERATION_TEXT
        {
            get
            {
                return ResourceManager.GetString("AUTHORIZED_OPERATION_TEXT", resourceCulture);
            }
        }

        internal static string CHECK_OPERATION_HEADER
        {
            get
            {
                return ResourceManager.GetString("CHECK_OPERATION_HEADER", resourceCulture);
            }
        }

        internal static string CHECK_OPERATION_TEXT
        {
            get
            {
                return ResourceManager.GetString("CHECK_OPERATION_TEXT", resourceCulture);
            }
        }

        internal static string Message_ConnectionError
        {
            get
            {
                return ResourceManager.GetString("Message_ConnectionError", resourceCulture);
            }
        }

        internal static string Message_DeviceMismatch
        {
            get
            {
                return ResourceManager.GetString("Message_DeviceMismatch", resourceCulture);
            }
        }
    }
}
