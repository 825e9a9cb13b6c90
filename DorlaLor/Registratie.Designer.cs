namespace DorlaLor {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "14.0.0.0")]
    public sealed class Registratie : global::System.Configuration.ApplicationSettingsBase {
        
        private static Registratie defaultInstance = ((Registratie)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Registratie())));
        
        public static Registratie Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:5555/SoftwareLicenseService/Service.svc")]
        public string WCFUrl {
            get {
                return ((string)(this["WCFUrl"]));
            }
            set {
                this["WCFUrl"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10")]
        public int ReminderDays {
            get {
                return ((int)(this["ReminderDays"]));
            }
            set {
                this["ReminderDays"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://platform.vendor.example/GebruikerRegistratie/PersoonlijkeGegevens")]
        public string RegistratieUrl {
            get {
                return ((string)(this["RegistratieUrl"]));
            }
            set {
                this["RegistratieUrl"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://licenties.vendor.example")]
        public string PortalWCFUrl {
            get {
                return ((string)(this["PortalWCFUrl"]));
            }
            set {
                this["PortalWCFUrl"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://wachtwoordvergeten.vendor.example/resetverzoek")]
        public string WachtWoordVergetenUrl
        {
            get
            {
                return ((string)(this["WachtWoordVergetenUrl"]));
            }
            set
            {
                this["WachtWoordVergetenUrl"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https//licentiesvrijgeven.vendor.example")]
        public string OnlineVrijGevenURL
        {
            get
            {
                return ((string)(this["OnlineVrijGevenURL"]));
            }
            set
            {
                this["OnlineVrijGevenURL"] = value;
            }
        }
    }
}
