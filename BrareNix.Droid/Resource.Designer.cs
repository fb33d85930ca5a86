#pragma warning disable 1591

namespace BrareNix.Droid {
    
    
    /// <summary>
    ///  A Helper class for accessing resources from Mono.Android package.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "12.1.0.11")]
    public partial class Resource {
        static Resource() {
            global::Android.Runtime.ResourceIdManager.UpdateIdValues();
        }
		
		public partial class Style {
			static Style() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Style() {
			}
		}
    }
}
#pragma warning restore 1591
