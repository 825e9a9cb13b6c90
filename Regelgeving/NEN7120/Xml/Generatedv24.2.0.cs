namespace Regelgeving.NEN7120.Xml {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nen.7120.export")]
    public class RekenzonesRekenzoneVerlichtingSector {
        
        private RekenzonesRekenzoneVerlichtingSectorRegelingVerlichting regelingVerlichtingField;
        
        private double aSectorField;
        
        private double aDaylField;
        
        private double pnspecField;
        
        private double fDartField;
        
        private double fDdaylField;

        public RekenzonesRekenzoneVerlichtingSectorRegelingVerlichting RegelingVerlichting {
            get {
                return this.regelingVerlichtingField;
            }
            set {
                this.regelingVerlichtingField = value;
            }
        }

        public double ASector {
            get {
                return this.aSectorField;
            }
            set {
                this.aSectorField = value;
            }
        }

        public double ADayl {
            get {
                return this.aDaylField;
            }
            set {
                this.aDaylField = value;
            }
        }

        public double Pnspec {
            get {
                return this.pnspecField;
            }
            set {
                this.pnspecField = value;
            }
        }

        public double FDart {
            get {
                return this.fDartField;
            }
            set {
                this.fDartField = value;
            }
        }

        public double FDdayl {
            get {
                return this.fDdaylField;
            }
            set {
                this.fDdaylField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nen.7120.export")]
    public class RekenzonesRekenzoneVerlichtingSectorRegelingVerlichting {
        
        private string kwaliteitsverklaringField;
        
        private RegelingVerlichtingEnumeration valueField;

        [System.Xml.Serialization.XmlAttributeAttribute(DataType="nonNegativeInteger")]
        public string kwaliteitsverklaring {
            get {
                return this.kwaliteitsverklaringField;
            }
            set {
                this.kwaliteitsverklaringField = value;
            }
        }

        [System.Xml.Serialization.XmlTextAttribute()]
        public RegelingVerlichtingEnumeration Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nen.7120.export")]
    public class RekenzonesRekenzoneVentilatie {
        
        private Reference ventilatiesysteemField;
        
        private bool eigenWaardeqv10SpecField;
        
        private double qv10SpecField;
        
        private double fJaarVEField;
        
        private bool fJaarVEFieldSpecified;
        
        private double lengteField;
        
        private double hoogteField;
        
        private double breedteField;
        
        private GebouwtypeEnumeration gebouwtypeField;
        
        private GeveltypeEnumeration geveltypeField;
        
        private double agHRUField;

        public Reference Ventilatiesysteem {
            get {
                return this.ventilatiesysteemField;
            }
            set {
                this.ventilatiesysteemField = value;
            }
        }

        public bool EigenWaardeqv10Spec {
            get {
                return this.eigenWaardeqv10SpecField;
            }
            set {
                this.eigenWaardeqv10SpecField = value;
            }
        }

        public double qv10Spec {
            get {
                return this.qv10SpecField;
            }
            set {
                this.qv10SpecField = value;
            }
        }

        public double fJaarVE {
            get {
                return this.fJaarVEField;
            }
            set {
                this.fJaarVEField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool fJaarVESpecified {
            get {
                return this.fJaarVEFieldSpecified;
            }
            set {
                this.fJaarVEFieldSpecified = value;
            }
        }

        public double Lengte {
            get {
                return this.lengteField;
            }
            set {
                this.lengteField = value;
            }
        }

        public double Hoogte {
            get {
                return this.hoogteField;
            }
            set {
                this.hoogteField = value;
            }
        }

        public double Breedte {
            get {
                return this.breedteField;
            }
            set {
                this.breedteField = value;
            }
        }

        public GebouwtypeEnumeration Gebouwtype {
            get {
                return this.gebouwtypeField;
            }
            set {
                this.gebouwtypeField = value;
            }
        }

        public GeveltypeEnumeration Geveltype {
            get {
                return this.geveltypeField;
            }
            set {
                this.geveltypeField = value;
            }
        }

        public double AgHRU {
            get {
                return this.agHRUField;
            }
            set {
                this.agHRUField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nen.7120.export")]
    public class RekenzonesRekenzoneKoeling {
        
        private Reference koelsysteemField;
        
        private WarmteKoudeTransportEnumeration koudetransportField;
        
        private bool lBKVoorKoelingInGebruikField;
        
        private bool aanwezigField;

        public Reference Koelsysteem {
            get {
                return this.koelsysteemField;
            }
            set {
                this.koelsysteemField = value;
            }
        }

        public WarmteKoudeTransportEnumeration Koudetransport {
            get {
                return this.koudetransportField;
            }
            set {
                this.koudetransportField = value;
            }
        }

        public bool LBKVoorKoelingInGebruik {
            get {
                return this.lBKVoorKoelingInGebruikField;
            }
            set {
                this.lBKVoorKoelingInGebruikField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool aanwezig {
            get {
                return this.aanwezigField;
            }
            set {
                this.aanwezigField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nen.7120.export")]
    public class RekenzonesRekenzoneBevochtiging {
        
        private Reference bevochtigingssysteemField;
        
        private double agHumField;
        
        private double xHumField;
        
        private double qvgSpecField;

        public Reference Bevochtigingssysteem {
            get {
                return this.bevochtigingssysteemField;
            }
            set {
                this.bevochtigingssysteemField = value;
            }
        }

        public double AgHum {
            get {
                return this.agHumField;
            }
            set {
                this.agHumField = value;
            }
        }

        public double XHum {
            get {
                return this.xHumField;
            }
            set {
                this.xHumField = value;
            }
        }

        public double QvgSpec {
            get {
                return this.qvgSpecField;
            }
            set {
                this.qvgSpecField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nen.7120.export")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="urn:nl.nen.7120.export", IsNullable=false)]
    public class OnverwarmdeRuimten {
        
        private OnverwarmdeRuimtenAORuimte[] aORuimteField;
        
        private OnverwarmdeRuimtenAOSerre[] aOSerreField;

        [System.Xml.Serialization.XmlElementAttribute("AORuimte")]
        public OnverwarmdeRuimtenAORuimte[] AORuimte {
            get {
                return this.aORuimteField;
            }
            set {
                this.aORuimteField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("AOSerre")]
        public OnverwarmdeRuimtenAOSerre[] AOSerre {
            get {
                return this.aOSerreField;
            }
            set {
                this.aOSerreField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nen.7120.export")]
    public class OnverwarmdeRuimtenAORuimte {
        
        private ConstructiedelenConstructiedeel[] constructiedelenField;
        
        private Koudebruggen koudebruggenField;
        
        private string idField;

        [System.Xml.Serialization.XmlArrayItemAttribute("Constructiedeel", IsNullable=false)]
        public ConstructiedelenConstructiedeel[] Constructiedelen {
            get {
                return this.constructiedelenField;
            }
            set {
                this.constructiedelenField = value;
            }
        }

        public Koudebruggen Koudebruggen {
            get {
                return this.koudebruggenField;
            }
            set {
                this.koudebruggenField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute(DataType="nonNegativeInteger")]
        public string id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nen.7120.export")]
    public class OnverwarmdeRuimtenAOSerre {
        
        private ConstructiedelenConstructiedeel[] constructiedelenField;
        
        private Koudebruggen koudebruggenField;
        
        private bool balkonafdichtingField;
        
        private bool balkonafdichtingFieldSpecified;
        
        private string idField;

        [System.Xml.Serialization.XmlArrayItemAttribute("Constructiedeel", IsNullable=false)]
        public ConstructiedelenConstructiedeel[] Constructiedelen {
            get {
                return this.constructiedelenField;
            }
            set {
                this.constructiedelenField = value;
            }
        }

        public Koudebruggen Koudebruggen {
            get {
                return this.koudebruggenField;
            }
            set {
                this.koudebruggenField = value;
            }
        }

        public bool Balkonafdichting {
            get {
                return this.balkonafdichtingField;
            }
            set {
                this.balkonafdichtingField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BalkonafdichtingSpecified {
            get {
                return this.balkonafdichtingFieldSpecified;
            }
            set {
                this.balkonafdichtingFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute(DataType="nonNegativeInteger")]
        public string id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nen.7120.export")]
    public class GebouwResultaten {
        
        private double gebruiksoppervlakteField;
        
        private double verliesoppervlakteField;
        
        private Energie energieField;
        
        private Informatief informatiefField;
        
        private string[] aandachtspuntenField;

        public double Gebruiksoppervlakte {
            get {
                return this.gebruiksoppervlakteField;
            }
            set {
                this.gebruiksoppervlakteField = value;
            }
        }

        public double Verliesoppervlakte {
            get {
                return this.verliesoppervlakteField;
            }
            set {
                this.verliesoppervlakteField = value;
            }
        }

        public Energie Energie {
            get {
                return this.energieField;
            }
            set {
                this.energieField = value;
            }
        }

        public Informatief Informatief {
            get {
                return this.informatiefField;
            }
            set {
                this.informatiefField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("Aandachtspunt", IsNullable=false)]
        public string[] Aandachtspunten {
            get {
                return this.aandachtspuntenField;
            }
            set {
                this.aandachtspuntenField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nen.7120.export")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="urn:nl.nen.7120.export", IsNullable=false)]
    public class Energie {
        
        private double karakteristiekEnergiegebruikField;
        
        private double karakteristiekEnergiegebruikEMGforfaitairField;
        
        private double totaalEnergiedragersField;
        
        private double geexporteerdeWarmteKoudeField;
        
        private double geexporteerdeElektriciteitField;
        
        private double geproduceerdeElektriciteitNietEnergiefunctiesField;
        
        private double toelaatbaarKarakteristiekEnergiegebruikField;
        
        private double toelaatbaarField;
        
        private double gebruiksOppervlakteField;
        
        private EnergieEnergieprestatieIndicatoren energieprestatieIndicatorenField;
        
        private EnergieVerwarming verwarmingField;
        
        private EnergieVerwarming_hulp_energie verwarming_hulp_energieField;
        
        private EnergieWarmtapwater warmtapwaterField;
        
        private EnergieWarmtapwater_hulp_energie warmtapwater_hulp_energieField;
        
        private EnergieKoeling koelingField;
        
        private EnergieKoeling_hulpenergie koeling_hulpenergieField;
        
        private EnergieZomercomfort zomercomfortField;
        
        private EnergieBevochtiging bevochtigingField;
        
        private EnergieVentilatoren ventilatorenField;
        
        private EnergieVerlichting verlichtingField;
        
        private EnergieGeproduceerde_energie_energiefuncties geproduceerde_energie_energiefunctiesField;
        
        private EnergieTotaal totaalField;

        public double KarakteristiekEnergiegebruik {
            get {
                return this.karakteristiekEnergiegebruikField;
            }
            set {
                this.karakteristiekEnergiegebruikField = value;
            }
        }

        public double KarakteristiekEnergiegebruikEMGforfaitair {
            get {
                return this.karakteristiekEnergiegebruikEMGforfaitairField;
            }
            set {
                this.karakteristiekEnergiegebruikEMGforfaitairField = value;
            }
        }

        public double TotaalEnergiedragers {
            get {
                return this.totaalEnergiedragersField;
            }
            set {
                this.totaalEnergiedragersField = value;
            }
        }

        public double GeexporteerdeWarmteKoude {
            get {
                return this.geexporteerdeWarmteKoudeField;
            }
            set {
                this.geexporteerdeWarmteKoudeField = value;
            }
        }

        public double GeexporteerdeElektriciteit {
            get {
                return this.geexporteerdeElektriciteitField;
            }
            set {
                this.geexporteerdeElektriciteitField = value;
            }
        }

        public double GeproduceerdeElektriciteitNietEnergiefuncties {
            get {
                return this.geproduceerdeElektriciteitNietEnergiefunctiesField;
            }
            set {
                this.geproduceerdeElektriciteitNietEnergiefunctiesField = value;
            }
        }

        public double ToelaatbaarKarakteristiekEnergiegebruik {
            get {
                return this.toelaatbaarKarakteristiekEnergiegebruikField;
            }
            set {
                this.toelaatbaarKarakteristiekEnergiegebruikField = value;
            }
        }

        public double Toelaatbaar {
            get {
                return this.toelaatbaarField;
            }
            set {
                this.toelaatbaarField = value;
            }
        }

        public double GebruiksOppervlakte {
            get {
                return this.gebruiksOppervlakteField;
            }
            set {
                this.gebruiksOppervlakteField = value;
            }
        }

        public EnergieEnergieprestatieIndicatoren EnergieprestatieIndicatoren {
            get {
                return this.energieprestatieIndicatorenField;
            }
            set {
                this.energieprestatieIndicatorenField = value;
            }
        }

        public EnergieVerwarming Verwarming {
            get {
                return this.verwarmingField;
            }
            set {
                this.verwarmingField = value;
            }
        }

        public EnergieVerwarming_hulp_energie Verwarming_hulp_energie {
            get {
                return this.verwarming_hulp_energieField;
            }
            set {
                this.verwarming_hulp_energieField = value;
            }
        }

        public EnergieWarmtapwater Warmtapwater {
            get {
                return this.warmtapwaterField;
            }
            set {
                this.warmtapwaterField = value;
            }
        }

        public EnergieWarmtapwater_hulp_energie Warmtapwater_hulp_energie {
            get {
                return this.warmtapwater_hulp_energieField;
            }
            set {
                this.warmtapwater_hulp_energieField = value;
            }
        }

        public EnergieKoeling Koeling {
            get {
                return this.koelingField;
            }
            set {
                this.koelingField = value;
            }
        }

        public EnergieKoeling_hulpenergie Koeling_hulpenergie {
            get {
                return this.koeling_hulpenergieField;
            }
            set {
                this.koeling_hulpenergieField = value;
            }
        }

        public EnergieZomercomfort Zomercomfort {
            get {
                return this.zomercomfortField;
            }
            set {
                this.zomercomfortField = value;
            }
        }

        public EnergieBevochtiging Bevochtiging {
            get {
                return this.bevochtigingField;
            }
            set {
                this.bevochtigingField = value;
            }
        }

        public EnergieVentilatoren Ventilatoren {
            get {
                return this.ventilatorenField;
            }
            set {
                this.ventilatorenField = value;
            }
        }

        public EnergieVerlichting Verlichting {
            get {
                return this.verlichtingField;
            }
            set {
                this.verlichtingField = value;
            }
        }

        public EnergieGeproduceerde_energie_energiefuncties Geproduceerde_energie_energiefuncties {
            get {
                return this.geproduceerde_energie_energiefunctiesField;
            }
            set {
                this.geproduceerde_energie_energiefunctiesField = value;
            }
        }

        public EnergieTotaal Totaal {
            get {
                return this.totaalField;
            }
            set {
                this.totaalField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nen.7120.export")]
    public class EnergieEnergieprestatieIndicatoren {
        
        private double specifiekeEnergieprestatieField;
        
        private double ePtotGedeeldDoorEPadmField;
        
        private double ePtotGedeeldDoorEPadmEMGforfaitairField;
        
        private EnergieEnergieprestatieIndicatorenGebruiksFunctie[] gebruiksFunctiesField;
        
        private double gebouwschilIndicatorVerwarmingField;
        
        private double gebouwschilIndicatorKoelingField;

        public double SpecifiekeEnergieprestatie {
            get {
                return this.specifiekeEnergieprestatieField;
            }
            set {
                this.specifiekeEnergieprestatieField = value;
            }
        }

        public double EPtotGedeeldDoorEPadm {
            get {
                return this.ePtotGedeeldDoorEPadmField;
            }
            set {
                this.ePtotGedeeldDoorEPadmField = value;
            }
        }

        public double EPtotGedeeldDoorEPadmEMGforfaitair {
            get {
                return this.ePtotGedeeldDoorEPadmEMGforfaitairField;
            }
            set {
                this.ePtotGedeeldDoorEPadmEMGforfaitairField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("GebruiksFunctie", IsNullable=false)]
        public EnergieEnergieprestatieIndicatorenGebruiksFunctie[] GebruiksFuncties {
            get {
                return this.gebruiksFunctiesField;
            }
            set {
                this.gebruiksFunctiesField = value;
            }
        }

        public double GebouwschilIndicatorVerwarming {
            get {
                return this.gebouwschilIndicatorVerwarmingField;
            }
            set {
                this.gebouwschilIndicatorVerwarmingField = value;
            }
        }

        public double GebouwschilIndicatorKoeling {
            get {
                return this.gebouwschilIndicatorKoelingField;
            }
            set {
                this.gebouwschilIndicatorKoelingField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nen.7120.export")]
    public class EnergieEnergieprestatieIndicatorenGebruiksFunctie {
        
        private double[] itemsField;
        
        private ItemsChoiceType4[] itemsElementNameField;
        
        private double gebruiksOppervlakteField;
        
        private double correctiefactorEisField;
        
        private GebruiksfunctieEnumeration typeField;

        [System.Xml.Serialization.XmlElementAttribute("EI", typeof(double))]
        [System.Xml.Serialization.XmlElementAttribute("EImetEMGforfaitair", typeof(double))]
        [System.Xml.Serialization.XmlElementAttribute("EPC", typeof(double))]
        [System.Xml.Serialization.XmlElementAttribute("NieuwbouwEisEPC", typeof(double))]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemsElementName")]
        public double[] Items {
            get {
                return this.itemsField;
            }
            set {
                this.itemsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("ItemsElementName")]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ItemsChoiceType4[] ItemsElementName {
            get {
                return this.itemsElementNameField;
            }
            set {
                this.itemsElementNameField = value;
            }
        }

        public double GebruiksOppervlakte {
            get {
                return this.gebruiksOppervlakteField;
            }
            set {
                this.gebruiksOppervlakteField = value;
            }
        }

        public double CorrectiefactorEis {
            get {
                return this.correctiefactorEisField;
            }
            set {
                this.correctiefactorEisField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public GebruiksfunctieEnumeration type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nen.7120.export")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="urn:nl.nen.7120.export", IsNullable=false)]
    public class EnergieResultaten {
        
        private double primair_alle_energiedragersField;
        
        private double energiebehoefteField;
        
        private EnergieResultatenEnergiedrager[] energiedragerField;

        public double Primair_alle_energiedragers {
            get {
                return this.primair_alle_energiedragersField;
            }
            set {
                this.primair_alle_energiedragersField = value;
            }
        }

        public double Energiebehoefte {
            get {
                return this.energiebehoefteField;
            }
            set {
                this.energiebehoefteField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("Energiedrager")]
        public EnergieResultatenEnergiedrager[] Energiedrager {
            get {
                return this.energiedragerField;
            }
            set {
                this.energiedragerField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nen.7120.export")]
    public class EnergieResultatenEnergiedrager {
        
        private double primairField;
        
        private double systeemField;
        
        private double cO2Field;
        
        private EnergiedragerEnumeration typeField;

        public double Primair {
            get {
                return this.primairField;
            }
            set {
                this.primairField = value;
            }
        }

        public double Systeem {
            get {
                return this.systeemField;
            }
            set {
                this.systeemField = value;
            }
        }

        public double CO2 {
            get {
                return this.cO2Field;
            }
            set {
                this.cO2Field = value;
            }
        }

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
}
