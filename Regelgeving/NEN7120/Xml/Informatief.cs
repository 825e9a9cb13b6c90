namespace Regelgeving.NEN7120.Xml {

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlType(Namespace="urn:nl.nen.7120.export", AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="urn:nl.nen.7120.export", IsNullable=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Informatief {
        
        private double totaleCO2EmissieField;
        
        private double geproduceerdeElectriciteitField;
        
        private InformatiefRisicoTeHogeTemperaturen risicoTeHogeTemperaturenField;
        
        /// <remarks/>
        public double TotaleCO2Emissie {
            get {
                return this.totaleCO2EmissieField;
            }
            set {
                this.totaleCO2EmissieField = value;
            }
        }
        
        /// <remarks/>
        public double GeproduceerdeElectriciteit {
            get {
                return this.geproduceerdeElectriciteitField;
            }
            set {
                this.geproduceerdeElectriciteitField = value;
            }
        }
        
        /// <remarks/>
        public InformatiefRisicoTeHogeTemperaturen RisicoTeHogeTemperaturen {
            get {
                return this.risicoTeHogeTemperaturenField;
            }
            set {
                this.risicoTeHogeTemperaturenField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:nl.nen.7120.export", AnonymousType=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class InformatiefRisicoTeHogeTemperaturen {
        
        private InformatiefRisicoTeHogeTemperaturenRekenzoneOrientatie[][] rekenzonesField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("Rekenzone", IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Orientatie", IsNullable=false, NestingLevel=1)]
        public InformatiefRisicoTeHogeTemperaturenRekenzoneOrientatie[][] Rekenzones {
            get {
                return this.rekenzonesField;
            }
            set {
                this.rekenzonesField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:nl.nen.7120.export", AnonymousType=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class InformatiefRisicoTeHogeTemperaturenRekenzoneOrientatie {
        
        private object tOjuliorziField;
        
        private RisicoEnumeration risicoField;
        
        private OrientatieEnumeration orField;
        
        /// <remarks/>
        public object TOjuliorzi {
            get {
                return this.tOjuliorziField;
            }
            set {
                this.tOjuliorziField = value;
            }
        }
        
        /// <remarks/>
        public RisicoEnumeration Risico {
            get {
                return this.risicoField;
            }
            set {
                this.risicoField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public OrientatieEnumeration @or {
            get {
                return this.orField;
            }
            set {
                this.orField = value;
            }
        }
    }
}
