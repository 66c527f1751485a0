namespace ATS48ProtectionRemovePassword.Properties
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ATS48ProtectionRemovePassword.Properties.Resources", typeof(Resources).Assembly);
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

        internal static string PROTECTION_PASSWORD_DELETION_FAILED
        {
            get
            {
                return ResourceManager.GetString("PROTECTION_PASSWORD_DELETION_FAILED", resourceCulture);
            }
        }

        internal static string PROTECTION_PASSWORD_DELETION_SUCCESSFULL
        {
            get
            {
                return ResourceManager.GetString("PROTECTION_PASSWORD_DELETION_SUCCESSFULL", resourceCulture);
            }
        }

        internal static string pswValueNotValidError
        {
            get
            {
                return ResourceManager.GetString("pswValueNotValidError", resourceCulture);
            }
        }

        internal static string tapedPswDiffError
        {
            get
            {
                return ResourceManager.GetString("tapedPswDiffError", resourceCulture);
            }
        }

        internal static string TITLE_DIALOG_BOX
        {
            get
            {
                return ResourceManager.GetString("TITLE_DIALOG_BOX", resourceCulture);
            }
        }
    }
}
