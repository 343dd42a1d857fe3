#pragma warning disable 1591

namespace PrideNor.Droid {
    
    
    /// <summary>
    ///  Defines resource identifiers that are used in the application's Android platform code.
    /// </summary>
    public partial class Resource {
        /// <summary>Defines style identifiers used in the application.</summary>
        public partial class Style {
            
            static Style() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Style() {
            }
        }
        
        /// <summary>Defines XML attribute identifiers used in the application.</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
        public class Xml {
            
            // aapt resource value: 0x7f070000
            public const int xamarin_essentials_fileprovider_file_paths = 2131165184;
            
            static Xml() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Xml() {
            }
        }
    }
}
#pragma warning restore 1591
