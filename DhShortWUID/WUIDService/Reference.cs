namespace DhShortWUID.WUIDService {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="WUIDHelper", Namespace="http://schemas.datacontract.org/2004/07/WUIDServices")]
    [System.SerializableAttribute()]
    public partial class WUIDHelper : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string MededelingField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string WUIDField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Mededeling {
            get {
                return this.MededelingField;
            }
            set {
                if ((object.ReferenceEquals(this.MededelingField, value) != true)) {
                    this.MededelingField = value;
                    this.RaisePropertyChanged("Mededeling");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string WUID {
            get {
                return this.WUIDField;
            }
            set {
                if ((object.ReferenceEquals(this.WUIDField, value) != true)) {
                    this.WUIDField = value;
                    this.RaisePropertyChanged("WUID");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="shortenedWUID", Namespace="http://schemas.datacontract.org/2004/07/WUIDServices")]
    [System.SerializableAttribute()]
    public partial class shortenedWUID : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string MededelingField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ShortenedWUIDField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Mededeling {
            get {
                return this.MededelingField;
            }
            set {
                if ((object.ReferenceEquals(this.MededelingField, value) != true)) {
                    this.MededelingField = value;
                    this.RaisePropertyChanged("Mededeling");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ShortenedWUID {
            get {
                return this.ShortenedWUIDField;
            }
            set {
                if ((object.ReferenceEquals(this.ShortenedWUIDField, value) != true)) {
                    this.ShortenedWUIDField = value;
                    this.RaisePropertyChanged("ShortenedWUID");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="https://services.wuid.nl/", ConfigurationName="WUIDService.IWUIDService")]
    internal interface IWUIDService {
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="https://services.wuid.nl/IWUIDService/GeefWUID", ReplyAction="https://services.wuid.nl/IWUIDService/GeefWUIDResponse")]
        DhShortWUID.WUIDService.WUIDHelper GeefWUID(string ShortWUID, string ValidatieToken);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="https://services.wuid.nl/IWUIDService/GeefWUID", ReplyAction="https://services.wuid.nl/IWUIDService/GeefWUIDResponse")]
        System.Threading.Tasks.Task<DhShortWUID.WUIDService.WUIDHelper> GeefWUIDAsync(string ShortWUID, string ValidatieToken);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="https://services.wuid.nl/IWUIDService/GeefWUIDs", ReplyAction="https://services.wuid.nl/IWUIDService/GeefWUIDsResponse")]
        DhShortWUID.WUIDService.WUIDHelper[] GeefWUIDs(string[] ShortWUIDs, string ValidatieToken);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="https://services.wuid.nl/IWUIDService/GeefWUIDs", ReplyAction="https://services.wuid.nl/IWUIDService/GeefWUIDsResponse")]
        System.Threading.Tasks.Task<DhShortWUID.WUIDService.WUIDHelper[]> GeefWUIDsAsync(string[] ShortWUIDs, string ValidatieToken);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="https://services.wuid.nl/IWUIDService/GeefShortWUID", ReplyAction="https://services.wuid.nl/IWUIDService/GeefShortWUIDResponse")]
        DhShortWUID.WUIDService.shortenedWUID GeefShortWUID(string WUID, string ValidatieToken);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="https://services.wuid.nl/IWUIDService/GeefShortWUID", ReplyAction="https://services.wuid.nl/IWUIDService/GeefShortWUIDResponse")]
        System.Threading.Tasks.Task<DhShortWUID.WUIDService.shortenedWUID> GeefShortWUIDAsync(string WUID, string ValidatieToken);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="https://services.wuid.nl/IWUIDService/GeefShortWUIDs", ReplyAction="https://services.wuid.nl/IWUIDService/GeefShortWUIDsResponse")]
        DhShortWUID.WUIDService.shortenedWUID[] GeefShortWUIDs(string[] WUID, string ValidatieToken);
        
        /// <remarks/>
        [System.ServiceModel.OperationContractAttribute(Action="https://services.wuid.nl/IWUIDService/GeefShortWUIDs", ReplyAction="https://services.wuid.nl/IWUIDService/GeefShortWUIDsResponse")]
        System.Threading.Tasks.Task<DhShortWUID.WUIDService.shortenedWUID[]> GeefShortWUIDsAsync(string[] WUID, string ValidatieToken);
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    internal partial class WUIDServiceClient : System.ServiceModel.ClientBase<DhShortWUID.WUIDService.IWUIDService>, DhShortWUID.WUIDService.IWUIDService {
        
        /// <remarks/>
        public WUIDServiceClient() {
        }
        
        /// <remarks/>
        public WUIDServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        /// <remarks/>
        public WUIDServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        /// <remarks/>
        public WUIDServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        /// <remarks/>
        public WUIDServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        /// <remarks/>
        public DhShortWUID.WUIDService.WUIDHelper GeefWUID(string ShortWUID, string ValidatieToken) {
            return base.Channel.GeefWUID(ShortWUID, ValidatieToken);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<DhShortWUID.WUIDService.WUIDHelper> GeefWUIDAsync(string ShortWUID, string ValidatieToken) {
            return base.Channel.GeefWUIDAsync(ShortWUID, ValidatieToken);
        }
        
        /// <remarks/>
        public DhShortWUID.WUIDService.WUIDHelper[] GeefWUIDs(string[] ShortWUIDs, string ValidatieToken) {
            return base.Channel.GeefWUIDs(ShortWUIDs, ValidatieToken);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<DhShortWUID.WUIDService.WUIDHelper[]> GeefWUIDsAsync(string[] ShortWUIDs, string ValidatieToken) {
            return base.Channel.GeefWUIDsAsync(ShortWUIDs, ValidatieToken);
        }
        
        /// <remarks/>
        public DhShortWUID.WUIDService.shortenedWUID GeefShortWUID(string WUID, string ValidatieToken) {
            return base.Channel.GeefShortWUID(WUID, ValidatieToken);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<DhShortWUID.WUIDService.shortenedWUID> GeefShortWUIDAsync(string WUID, string ValidatieToken) {
            return base.Channel.GeefShortWUIDAsync(WUID, ValidatieToken);
        }
        
        /// <remarks/>
        public DhShortWUID.WUIDService.shortenedWUID[] GeefShortWUIDs(string[] WUID, string ValidatieToken) {
            return base.Channel.GeefShortWUIDs(WUID, ValidatieToken);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<DhShortWUID.WUIDService.shortenedWUID[]> GeefShortWUIDsAsync(string[] WUID, string ValidatieToken) {
            return base.Channel.GeefShortWUIDsAsync(WUID, ValidatieToken);
        }
    }
}
