namespace ZephyrDriveV1Services.Properties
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ZephyrDriveV1Services.Properties.Resources", typeof(Resources).Assembly);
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

        internal static string DownloadParameters
        {
            get
            {
                return ResourceManager.GetString("DownloadParameters", resourceCulture);
            }
        }

        internal static global::System.Drawing.Bitmap Information
        {
            get
            {
                object obj = ResourceManager.GetObject("Information", resourceCulture);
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

        internal static string Message_DangerDialogBody
        {
            get
            {
                return ResourceManager.GetString("Message_DangerDialogBody", resourceCulture);
            }
        }

        internal static string Message_DangerDialogFailure
        {
            get
            {
                return ResourceManager.GetString("Message_DangerDialogFailure", resourceCulture);
            }
        }

        internal static string Message_DangerDialogHeader
        {
            get
            {
                return ResourceManager.GetString("Message_DangerDialogHeader", resourceCulture);
            }
        }

        internal static string TransferInterruption_Avoidance
        {
            get
            {
                return ResourceManager.GetString("TransferInterruption_Avoidance", resourceCulture);
            }
        }

        internal static string TransferInterruption_Hazard
        {
            get
            {
                return ResourceManager.GetString("TransferInterruption_Hazard", resourceCulture);
            }
        }

        internal static string Upload_Warning
        {
            get
            {
                return ResourceManager.GetString("Upload_Warning", resourceCulture);
            }
        }

        internal static string UPLOADING_PARAMETERS
        {
            get
            {
                return ResourceManager.GetString("UPLOADING_PARAMETERS", resourceCulture);
            }
        }
    }
}
