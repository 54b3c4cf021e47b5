namespace PRIVARA.OrderController.Imaging.Properties {
    /// <summary>
    ///   The strings of the imaging controls (001 cannot use SummarySheet's table, which uses 001).
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PRIVARA.OrderController.Imaging.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string Str_Com_Neutral {
            get {
                return ResourceManager.GetString("Str_Com_Neutral", resourceCulture);
            }
        }
        
        internal static string Str_Com_Plus {
            get {
                return ResourceManager.GetString("Str_Com_Plus", resourceCulture);
            }
        }
    }
}
