namespace DorlaLor {
    /// <summary>
    ///   Een strongly-typed resource class, voor het opzoeken van gelokaliseerde tekenreeksen enz.
    /// </summary>
    // Deze klasse is automatisch gegenereerd door de StronglyTypedResourceBuilder
    // class via een tool zoals ResGen of Visual Studio.
    // Als u een lid wilt toevoegen of verwijderen, bewerkt u het .ResX-bestand en voert u ResGen
    // opnieuw uit met de /str optie, of u bouwt uw VS-project opnieuw.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Meldingen {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Meldingen() {
        }
        
        /// <summary>
        ///   Retourneert de in de cache opgeslagen ResourceManager-instantie die wordt gebruikt door deze klasse.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DorlaLor.Meldingen", typeof(Meldingen).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overschrijft de CurrentUICulture-eigenschap van de huidige thread voor alle
        ///   resourceopzoekingen met deze strongly-typed resourceklasse.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string EnterActivationKey {
            get {
                return ResourceManager.GetString("EnterActivationKey", resourceCulture);
            }
        }
        
        internal static string Geactiveerd {
            get {
                return ResourceManager.GetString("Geactiveerd", resourceCulture);
            }
        }
        
        internal static string HelpFormulier {
            get {
                return ResourceManager.GetString("HelpFormulier", resourceCulture);
            }
        }
        
        internal static string LicenseError {
            get {
                return ResourceManager.GetString("LicenseError", resourceCulture);
            }
        }
        
        internal static string LicenseExpired {
            get {
                return ResourceManager.GetString("LicenseExpired", resourceCulture);
            }
        }
        
        internal static string LicenseUnlimited {
            get {
                return ResourceManager.GetString("LicenseUnlimited", resourceCulture);
            }
        }
        
        internal static string LicenseValidUntil {
            get {
                return ResourceManager.GetString("LicenseValidUntil", resourceCulture);
            }
        }
        
        internal static string LicentieAlAangeschafNuCodeAangevraagd {
            get {
                return ResourceManager.GetString("LicentieAlAangeschafNuCodeAangevraagd", resourceCulture);
            }
        }
        
        internal static string LicentieGeldigheidTekst {
            get {
                return ResourceManager.GetString("LicentieGeldigheidTekst", resourceCulture);
            }
        }
        
        internal static string LicentieGroepTekst {
            get {
                return ResourceManager.GetString("LicentieGroepTekst", resourceCulture);
            }
        }
        
        internal static string LicentieRestantDuur {
            get {
                return ResourceManager.GetString("LicentieRestantDuur", resourceCulture);
            }
        }
        
        internal static string NietGoedIngevoerdeEmailadres {
            get {
                return ResourceManager.GetString("NietGoedIngevoerdeEmailadres", resourceCulture);
            }
        }
        
        internal static string NoLicense {
            get {
                return ResourceManager.GetString("NoLicense", resourceCulture);
            }
        }
        
        internal static string PermanentLicenseRequestAccepted {
            get {
                return ResourceManager.GetString("PermanentLicenseRequestAccepted", resourceCulture);
            }
        }
        
        internal static string ServerMelding {
            get {
                return ResourceManager.GetString("ServerMelding", resourceCulture);
            }
        }
        
        internal static string ServerNotActive {
            get {
                return ResourceManager.GetString("ServerNotActive", resourceCulture);
            }
        }
        
        internal static string ServerNotActiveDeelTwee {
            get {
                return ResourceManager.GetString("ServerNotActiveDeelTwee", resourceCulture);
            }
        }
        
        internal static string SlFolderBestaatNiet {
            get {
                return ResourceManager.GetString("SlFolderBestaatNiet", resourceCulture);
            }
        }
        
        internal static string TrialRequestAccepted {
            get {
                return ResourceManager.GetString("TrialRequestAccepted", resourceCulture);
            }
        }
    }
}
