namespace Regelgeving.Export.GeneriekeXML41 {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class EnergieRisicoTeHogeTemperaturen {
        
        private EnergieRisicoTeHogeTemperaturenRekenzoneOrientatie[][] rekenzonesField;

        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("Rekenzone", IsNullable=false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Orientatie", IsNullable=false, NestingLevel=1)]
        public EnergieRisicoTeHogeTemperaturenRekenzoneOrientatie[][] Rekenzones {
            get {
                return this.rekenzonesField;
            }
            set {
                this.rekenzonesField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class EnergieRisicoTeHogeTemperaturenRekenzoneOrientatie {
        
        private double tOjuliorziField;
        
        private OrientatieEnumeration orField;

        /// <remarks/>
        public double TOjuliorzi {
            get {
                return this.tOjuliorziField;
            }
            set {
                this.tOjuliorziField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public OrientatieEnumeration or {
            get {
                return this.orField;
            }
            set {
                this.orField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class EnergiePrimaireEnergiePerEnergieDrager {
        
        private EnergiePrimaireEnergiePerEnergieDragerAfgenomenPrimaireEnergiePerEnergiedrager[] afgenomenPrimaireEnergiePerEnergiedragerField;
        
        private string vermedenPrimaireFossieleEnergieWarmteKoudeField;
        
        private string vermedenPrimaireFossieleEnergieElektriciteitField;
        
        private string vermedenPrimaireFossieleEnergieElektriciteitEigenGebruikField;
        
        private double specifiekElectriciteitsgebruikPerm2Field;
        
        private double specifiekEnergiegebruikWarmteKoudeOverigPerm2Field;
        
        private double specifiekEnergiegebruikOverigPerm2Field;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("AfgenomenPrimaireEnergiePerEnergiedrager")]
        public EnergiePrimaireEnergiePerEnergieDragerAfgenomenPrimaireEnergiePerEnergiedrager[] AfgenomenPrimaireEnergiePerEnergiedrager {
            get {
                return this.afgenomenPrimaireEnergiePerEnergiedragerField;
            }
            set {
                this.afgenomenPrimaireEnergiePerEnergiedragerField = value;
            }
        }
        
        /// <remarks/>
        public string VermedenPrimaireFossieleEnergieWarmteKoude {
            get {
                return this.vermedenPrimaireFossieleEnergieWarmteKoudeField;
            }
            set {
                this.vermedenPrimaireFossieleEnergieWarmteKoudeField = value;
            }
        }
        
        /// <remarks/>
        public string VermedenPrimaireFossieleEnergieElektriciteit {
            get {
                return this.vermedenPrimaireFossieleEnergieElektriciteitField;
            }
            set {
                this.vermedenPrimaireFossieleEnergieElektriciteitField = value;
            }
        }
        
        /// <remarks/>
        public string VermedenPrimaireFossieleEnergieElektriciteitEigenGebruik {
            get {
                return this.vermedenPrimaireFossieleEnergieElektriciteitEigenGebruikField;
            }
            set {
                this.vermedenPrimaireFossieleEnergieElektriciteitEigenGebruikField = value;
            }
        }
        
        /// <remarks/>
        public double SpecifiekElectriciteitsgebruikPerm2 {
            get {
                return this.specifiekElectriciteitsgebruikPerm2Field;
            }
            set {
                this.specifiekElectriciteitsgebruikPerm2Field = value;
            }
        }
        
        /// <remarks/>
        public double SpecifiekEnergiegebruikWarmteKoudeOverigPerm2 {
            get {
                return this.specifiekEnergiegebruikWarmteKoudeOverigPerm2Field;
            }
            set {
                this.specifiekEnergiegebruikWarmteKoudeOverigPerm2Field = value;
            }
        }
        
        /// <remarks/>
        public double SpecifiekEnergiegebruikOverigPerm2 {
            get {
                return this.specifiekEnergiegebruikOverigPerm2Field;
            }
            set {
                this.specifiekEnergiegebruikOverigPerm2Field = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class EnergiePrimaireEnergiePerEnergieDragerAfgenomenPrimaireEnergiePerEnergiedrager {
        
        private string afgenomenPrimaireEnergiePrimaireFossieleField;
        
        private EnergiePrimaireEnergiePerEnergieDragerAfgenomenPrimaireEnergiePerEnergiedragerGebruiksFuncties[] gebruiksFunctiesField;

        /// <remarks/>
        public string AfgenomenPrimaireEnergiePrimaireFossiele {
            get {
                return this.afgenomenPrimaireEnergiePrimaireFossieleField;
            }
            set {
                this.afgenomenPrimaireEnergiePrimaireFossieleField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("GebruiksFuncties")]
        public EnergiePrimaireEnergiePerEnergieDragerAfgenomenPrimaireEnergiePerEnergiedragerGebruiksFuncties[] GebruiksFuncties {
            get {
                return this.gebruiksFunctiesField;
            }
            set {
                this.gebruiksFunctiesField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class EnergiePrimaireEnergiePerEnergieDragerAfgenomenPrimaireEnergiePerEnergiedragerGebruiksFuncties {

        private EnergiePrimaireEnergiePerEnergieDragerAfgenomenPrimaireEnergiePerEnergiedragerGebruiksFunctiesGebruiksFunctie[] gebruiksFunctieField;

        private double cO2Field;
        
        private EnergiedragerEnumeration typeField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("GebruiksFunctie")]
        public EnergiePrimaireEnergiePerEnergieDragerAfgenomenPrimaireEnergiePerEnergiedragerGebruiksFunctiesGebruiksFunctie[] GebruiksFunctie {
            get {
                return this.gebruiksFunctieField;
            }
            set {
                this.gebruiksFunctieField = value;
            }
        }
        
        /// <remarks/>
        public double CO2 {
            get {
                return this.cO2Field;
            }
            set {
                this.cO2Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public EnergiedragerEnumeration type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class EnergiePrimaireEnergiePerEnergieDragerAfgenomenPrimaireEnergiePerEnergiedragerGebruiksFunctiesGebruiksFunctie {
        
        private string energieGebruikVerwarmingField;
        
        private string energieGebruikBevochtigingField;
        
        private string energieGebruikVentilatieField;
        
        private string energieGebruikVerlichtingField;
        
        private string energieGebruikKoelingField;
        
        private string energieGebruikTapwaterField;
        
        private string hulpenergieField;
        
        private string hulpenergieVerwarmingField;
        
        private string hulpenergieKoelingField;
        
        private string hulpenergieTapwaterField;

        /// <remarks/>
        public string EnergieGebruikVerwarming {
            get {
                return this.energieGebruikVerwarmingField;
            }
            set {
                this.energieGebruikVerwarmingField = value;
            }
        }
        
        /// <remarks/>
        public string EnergieGebruikBevochtiging {
            get {
                return this.energieGebruikBevochtigingField;
            }
            set {
                this.energieGebruikBevochtigingField = value;
            }
        }
        
        /// <remarks/>
        public string EnergieGebruikVentilatie {
            get {
                return this.energieGebruikVentilatieField;
            }
            set {
                this.energieGebruikVentilatieField = value;
            }
        }
        
        /// <remarks/>
        public string EnergieGebruikVerlichting {
            get {
                return this.energieGebruikVerlichtingField;
            }
            set {
                this.energieGebruikVerlichtingField = value;
            }
        }
        
        /// <remarks/>
        public string EnergieGebruikKoeling {
            get {
                return this.energieGebruikKoelingField;
            }
            set {
                this.energieGebruikKoelingField = value;
            }
        }
        
        /// <remarks/>
        public string EnergieGebruikTapwater {
            get {
                return this.energieGebruikTapwaterField;
            }
            set {
                this.energieGebruikTapwaterField = value;
            }
        }
        
        /// <remarks/>
        public string Hulpenergie {
            get {
                return this.hulpenergieField;
            }
            set {
                this.hulpenergieField = value;
            }
        }
        
        /// <remarks/>
        public string HulpenergieVerwarming {
            get {
                return this.hulpenergieVerwarmingField;
            }
            set {
                this.hulpenergieVerwarmingField = value;
            }
        }
        
        /// <remarks/>
        public string HulpenergieKoeling {
            get {
                return this.hulpenergieKoelingField;
            }
            set {
                this.hulpenergieKoelingField = value;
            }
        }
        
        /// <remarks/>
        public string HulpenergieTapwater {
            get {
                return this.hulpenergieTapwaterField;
            }
            set {
                this.hulpenergieTapwaterField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    [System.Xml.Serialization.XmlRootAttribute("Informatief", Namespace="urn:nl.nta.8800.export", IsNullable=false)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class Informatief {
        
        private double totaleCO2EmissieField;
        
        private double geproduceerdeElectriciteitField;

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
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class GebouwSoftwareSpecifiek {

        private System.Xml.XmlElement[] anyField;
        
        private string softwareField;

        /// <remarks/>
        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement[] Any {
            get {
                return this.anyField;
            }
            set {
                this.anyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string software {
            get {
                return this.softwareField;
            }
            set {
                this.softwareField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    [System.Xml.Serialization.XmlRootAttribute("Verwarmingssystemen", Namespace="urn:nl.nta.8800.export", IsNullable=false)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class Verwarmingssystemen {
        
        private VerwarmingssystemenVerwarmingssysteem[] verwarmingssysteemField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Verwarmingssysteem")]
        public VerwarmingssystemenVerwarmingssysteem[] Verwarmingssysteem {
            get {
                return this.verwarmingssysteemField;
            }
            set {
                this.verwarmingssysteemField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    [System.Xml.Serialization.XmlRootAttribute("Tapwatersystemen", Namespace="urn:nl.nta.8800.export", IsNullable=false)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class Tapwatersystemen {
        
        private TapwatersystemenTapwatersysteem[] tapwatersysteemField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Tapwatersysteem")]
        public TapwatersystemenTapwatersysteem[] Tapwatersysteem {
            get {
                return this.tapwatersysteemField;
            }
            set {
                this.tapwatersysteemField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    [System.Xml.Serialization.XmlRootAttribute("Koelsystemen", Namespace="urn:nl.nta.8800.export", IsNullable=false)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class Koelsystemen {
        
        private KoelsystemenKoelsysteem[] koelsysteemField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Koelsysteem")]
        public KoelsystemenKoelsysteem[] Koelsysteem {
            get {
                return this.koelsysteemField;
            }
            set {
                this.koelsysteemField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    [System.Xml.Serialization.XmlRootAttribute("Bevochtigingssystemen", Namespace="urn:nl.nta.8800.export", IsNullable=false)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class Bevochtigingssystemen {
        
        private BevochtigingssystemenBevochtigingssysteem[] bevochtigingssysteemField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Bevochtigingssysteem")]
        public BevochtigingssystemenBevochtigingssysteem[] Bevochtigingssysteem {
            get {
                return this.bevochtigingssysteemField;
            }
            set {
                this.bevochtigingssysteemField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    [System.Xml.Serialization.XmlRootAttribute("Ventilatiesystemen", Namespace="urn:nl.nta.8800.export", IsNullable=false)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class Ventilatiesystemen {
        
        private VentilatiesystemenVentilatiesysteem[] ventilatiesysteemField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Ventilatiesysteem")]
        public VentilatiesystemenVentilatiesysteem[] Ventilatiesysteem {
            get {
                return this.ventilatiesysteemField;
            }
            set {
                this.ventilatiesysteemField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    [System.Xml.Serialization.XmlRootAttribute("ZonneEnergiesystemen", Namespace="urn:nl.nta.8800.export", IsNullable=false)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class ZonneEnergiesystemen {
        
        private ZonneEnergiesystemenZonneEnergiesysteem[] zonneEnergiesysteemField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("ZonneEnergiesysteem")]
        public ZonneEnergiesystemenZonneEnergiesysteem[] ZonneEnergiesysteem {
            get {
                return this.zonneEnergiesysteemField;
            }
            set {
                this.zonneEnergiesysteemField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    [System.Xml.Serialization.XmlRootAttribute("Rekenzones", Namespace="urn:nl.nta.8800.export", IsNullable=false)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class Rekenzones {
        
        private RekenzonesRekenzone[] rekenzoneField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Rekenzone")]
        public RekenzonesRekenzone[] Rekenzone {
            get {
                return this.rekenzoneField;
            }
            set {
                this.rekenzoneField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    [System.Xml.Serialization.XmlRootAttribute("Constructiedelen", Namespace="urn:nl.nta.8800.export", IsNullable=false)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class Constructiedelen {
        
        private ConstructiedelenConstructiedeel[] constructiedeelField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Constructiedeel")]
        public ConstructiedelenConstructiedeel[] Constructiedeel {
            get {
                return this.constructiedeelField;
            }
            set {
                this.constructiedeelField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    [System.Xml.Serialization.XmlRootAttribute("Koudebruggen", Namespace="urn:nl.nta.8800.export", IsNullable=false)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class Koudebruggen {
        
        private KoudebruggenKoudebrug[] koudebrugField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Koudebrug")]
        public KoudebruggenKoudebrug[] Koudebrug {
            get {
                return this.koudebrugField;
            }
            set {
                this.koudebrugField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    [System.Xml.Serialization.XmlRootAttribute("Energiedragers", Namespace="urn:nl.nta.8800.export", IsNullable=false)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class Energiedragers {
        
        private EnergiedragersEnergiedrager[] energiedragerField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Energiedrager")]
        public EnergiedragersEnergiedrager[] Energiedrager {
            get {
                return this.energiedragerField;
            }
            set {
                this.energiedragerField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    [System.Xml.Serialization.XmlRootAttribute("Energieprestatie", Namespace="urn:nl.nta.8800.export", IsNullable=false)]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class Energieprestatie {
        
        private decimal versieField;
        
        private string softwareField;
        
        private Gebouw gebouwField;
        
        private KwaliteitsverklaringenKwaliteitsverklaring[] kwaliteitsverklaringenField;

        /// <remarks/>
        public decimal Versie {
            get {
                return this.versieField;
            }
            set {
                this.versieField = value;
            }
        }
        
        /// <remarks/>
        public string Software {
            get {
                return this.softwareField;
            }
            set {
                this.softwareField = value;
            }
        }
        
        /// <remarks/>
        public Gebouw Gebouw {
            get {
                return this.gebouwField;
            }
            set {
                this.gebouwField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("Kwaliteitsverklaring", IsNullable=false)]
        public KwaliteitsverklaringenKwaliteitsverklaring[] Kwaliteitsverklaringen {
            get {
                return this.kwaliteitsverklaringenField;
            }
            set {
                this.kwaliteitsverklaringenField = value;
            }
        }
    }
}
