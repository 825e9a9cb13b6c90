namespace DhRevitDBBCommon.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static  global::System.Resources.ResourceManager resourceMan;
        
        private static  global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DhRevitDBBCommon.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Thin Lines / Lineweight Names:100
        ///Thin Lines / Lineweight Names:50
        ///Thin Lines / Lineweight Names:25
        ///Thin Lines / Lineweight Names:15
        ///Overhead Lines:50
        ///Hidden Lines:Dash
        ///Hidden Lines:Dot
        ///Ruimtelijke indeling - Achtergrond:Solid
        ///Spatial separation - Background:Solid
        ///Ruimtelijke indeling - Hoofdvoorkomen:Solid
        ///Spatial separation - Primary occurrence:Solid
        ///Ruimtelijke indeling - Geprojecteerd voorkomen:Solid
        ///Spatial separation - Projected occurrence:Solid
        ///Visueel comfort:Solid
        ///Visual comfort:Solid
        ///Legenda - Objecten:50
        ///Legend - Objects:50
        ///Model Projectie - Geheel:100
        ///Model Projectie - Onderdelen:50 [Rest of string was truncated]&quot;;.
        /// </summary>
        internal static string AnnotationLineWeigths_txt {
            get {
                return ResourceManager.GetString("AnnotationLineWeigths_txt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Standard:Common
        ///Thin Lines:Common
        ///Hidden Lines:108
        ///Zone - Achtergrond:109
        ///Zone - Zone:109
        ///Zone - Functieclassificatie:109
        ///Ruimtelijke indeling - Achtergrond:100
        ///Spatial separation - Background:100
        ///Ruimtelijke indeling - Hoofdvoorkomen:103
        ///Spatial separation - Primary occurrence:103
        ///Ruimtelijke indeling - Geprojecteerd voorkomen:104
        ///Spatial separation - Projected occurrence:104
        ///Visueel comfort:105
        ///Visual comfort:105
        ///Model Projectie - Geheel:106
        ///Model Projectie - Onderdelen:105
        ///Model Projectie - Boxen:106
        ///Ruimte:5
        ///Sky:Sky
        ///Annotations:6
        ///Main Model:7
        ///Halftone Underlays:8 [Rest of string was truncated]&quot;;.
        /// </summary>
        internal static string KoppelingMateriaalAanPen_txt {
            get {
                return ResourceManager.GetString("KoppelingMateriaalAanPen_txt", resourceCulture);
            }
        }
    }
}
