namespace Regelgeving.Export.GeneriekeXML42
{
    using System;
    using System.Diagnostics;
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "urn:nl.nta.8800.export")]
    public partial class TapwatersystemenTapwatersysteem
    {

        private string omschrijvingField;

        private bool collectiefField;

        private double aangeslotenOppervlakField;

        private TapwatersystemenTapwatersysteemTapwatertoestel[] tapwaterOpwekkingField;

        private TapwatersystemenTapwatersysteemTapwaterdistributie tapwaterdistributieField;

        private TapwatersystemenTapwatersysteemAfgifte afgifteField;

        private TapwatersystemenTapwatersysteemDoucheWTW[] doucheWTWField;

        private TapwatersystemenTapwatersysteemVoorraadvaten voorraadvatenField;

        private string idField;

        /// <remarks/>
        public string Omschrijving
        {
            get
            {
                return this.omschrijvingField;
            }
            set
            {
                this.omschrijvingField = value;
            }
        }

        /// <remarks/>
        public bool Collectief
        {
            get
            {
                return this.collectiefField;
            }
            set
            {
                this.collectiefField = value;
            }
        }

        /// <remarks/>
        public double AangeslotenOppervlak
        {
            get
            {
                return this.aangeslotenOppervlakField;
            }
            set
            {
                this.aangeslotenOppervlakField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("Tapwatertoestel", IsNullable = false)]
        public TapwatersystemenTapwatersysteemTapwatertoestel[] TapwaterOpwekking
        {
            get
            {
                return this.tapwaterOpwekkingField;
            }
            set
            {
                this.tapwaterOpwekkingField = value;
            }
        }

        /// <remarks/>
        public TapwatersystemenTapwatersysteemTapwaterdistributie Tapwaterdistributie
        {
            get
            {
                return this.tapwaterdistributieField;
            }
            set
            {
                this.tapwaterdistributieField = value;
            }
        }

        /// <remarks/>
        public TapwatersystemenTapwatersysteemAfgifte Afgifte
        {
            get
            {
                return this.afgifteField;
            }
            set
            {
                this.afgifteField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("DoucheWTW")]
        public TapwatersystemenTapwatersysteemDoucheWTW[] DoucheWTW
        {
            get
            {
                return this.doucheWTWField;
            }
            set
            {
                this.doucheWTWField = value;
            }
        }

        /// <remarks/>
        public TapwatersystemenTapwatersysteemVoorraadvaten Voorraadvaten
        {
            get
            {
                return this.voorraadvatenField;
            }
            set
            {
                this.voorraadvatenField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "nonNegativeInteger")]
        public string id
        {
            get
            {
                return this.idField;
            }
            set
            {
                this.idField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "urn:nl.nta.8800.export")]
    public partial class TapwatersystemenTapwatersysteemTapwatertoestel
    {

        private string omschrijvingField;

        private TapwatersystemenTapwatersysteemTapwatertoestelToestel toestelField;

        private double vermogenOpwekkerField;

        private bool vermogenOpwekkerFieldSpecified;

        private EnergiedragerEnumeration energiedragerField;

        private CWKlasseEnumeration cWklasseField;

        private bool cWklasseFieldSpecified;

        private bool binnenThermischeSchilField;

        private bool waakvlamField;

        private bool waakvlamFieldSpecified;

        private string idField;

        /// <remarks/>
        public string Omschrijving
        {
            get
            {
                return this.omschrijvingField;
            }
            set
            {
                this.omschrijvingField = value;
            }
        }

        /// <remarks/>
        public TapwatersystemenTapwatersysteemTapwatertoestelToestel Toestel
        {
            get
            {
                return this.toestelField;
            }
            set
            {
                this.toestelField = value;
            }
        }

        /// <remarks/>
        public double VermogenOpwekker
        {
            get
            {
                return this.vermogenOpwekkerField;
            }
            set
            {
                this.vermogenOpwekkerField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool VermogenOpwekkerSpecified
        {
            get
            {
                return this.vermogenOpwekkerFieldSpecified;
            }
            set
            {
                this.vermogenOpwekkerFieldSpecified = value;
            }
        }

        /// <remarks/>
        public EnergiedragerEnumeration Energiedrager
        {
            get
            {
                return this.energiedragerField;
            }
            set
            {
                this.energiedragerField = value;
            }
        }

        /// <remarks/>
        public CWKlasseEnumeration CWklasse
        {
            get
            {
                return this.cWklasseField;
            }
            set
            {
                this.cWklasseField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CWklasseSpecified
        {
            get
            {
                return this.cWklasseFieldSpecified;
            }
            set
            {
                this.cWklasseFieldSpecified = value;
            }
        }

        /// <remarks/>
        public bool BinnenThermischeSchil
        {
            get
            {
                return this.binnenThermischeSchilField;
            }
            set
            {
                this.binnenThermischeSchilField = value;
            }
        }

        /// <remarks/>
        public bool Waakvlam
        {
            get
            {
                return this.waakvlamField;
            }
            set
            {
                this.waakvlamField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool WaakvlamSpecified
        {
            get
            {
                return this.waakvlamFieldSpecified;
            }
            set
            {
                this.waakvlamFieldSpecified = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "nonNegativeInteger")]
        public string id
        {
            get
            {
                return this.idField;
            }
            set
            {
                this.idField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "urn:nl.nta.8800.export")]
    public partial class TapwatersystemenTapwatersysteemTapwatertoestelToestel
    {

        private string kwaliteitsverklaringField;

        private TapwatertoesteltypeEnumeration valueField;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "positiveInteger")]
        public string kwaliteitsverklaring
        {
            get
            {
                return this.kwaliteitsverklaringField;
            }
            set
            {
                this.kwaliteitsverklaringField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlTextAttribute()]
        public TapwatertoesteltypeEnumeration Value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "urn:nl.nta.8800.export")]
    public partial class TapwatersystemenTapwatersysteemTapwaterdistributie
    {

        private bool recirculatieField;

        private LocatieDistributiesysteemEnumeration locatieDistributiesysteemField;

        private bool locatieDistributiesysteemFieldSpecified;

        private bool recirculatieTapwaterField;

        private bool recirculatieTapwaterFieldSpecified;

        private bool recirculatieCVwaterField;

        private bool recirculatieCVwaterFieldSpecified;

        private TapwatersystemenTapwatersysteemTapwaterdistributieDistributieleidingen distributieleidingenField;

        /// <remarks/>
        public bool Recirculatie
        {
            get
            {
                return this.recirculatieField;
            }
            set
            {
                this.recirculatieField = value;
            }
        }

        /// <remarks/>
        public LocatieDistributiesysteemEnumeration LocatieDistributiesysteem
        {
            get
            {
                return this.locatieDistributiesysteemField;
            }
            set
            {
                this.locatieDistributiesysteemField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LocatieDistributiesysteemSpecified
        {
            get
            {
                return this.locatieDistributiesysteemFieldSpecified;
            }
            set
            {
                this.locatieDistributiesysteemFieldSpecified = value;
            }
        }

        /// <remarks/>
        public bool RecirculatieTapwater
        {
            get
            {
                return this.recirculatieTapwaterField;
            }
            set
            {
                this.recirculatieTapwaterField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RecirculatieTapwaterSpecified
        {
            get
            {
                return this.recirculatieTapwaterFieldSpecified;
            }
            set
            {
                this.recirculatieTapwaterFieldSpecified = value;
            }
        }

        /// <remarks/>
        public bool RecirculatieCVwater
        {
            get
            {
                return this.recirculatieCVwaterField;
            }
            set
            {
                this.recirculatieCVwaterField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RecirculatieCVwaterSpecified
        {
            get
            {
                return this.recirculatieCVwaterFieldSpecified;
            }
            set
            {
                this.recirculatieCVwaterFieldSpecified = value;
            }
        }

        /// <remarks/>
        public TapwatersystemenTapwatersysteemTapwaterdistributieDistributieleidingen Distributieleidingen
        {
            get
            {
                return this.distributieleidingenField;
            }
            set
            {
                this.distributieleidingenField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "urn:nl.nta.8800.export")]
    public partial class TapwatersystemenTapwatersysteemTapwaterdistributieDistributieleidingen
    {

        private double leidinglengteField;

        private TapwaterleidingisolatieEnumeration leidingisolatieField;

        private double leidinglengteOnverwarmdField;

        private bool ingebedInConstructieField;

        private bool ingebedInConstructieFieldSpecified;

        private TapwatersystemenTapwatersysteemTapwaterdistributieDistributieleidingenCirculatiepomp circulatiepompField;

        private double pompvermogenField;

        private bool pompvermogenFieldSpecified;

        private double eEIField;

        private bool eEIFieldSpecified;

        private string kwaliteitsverklaringField;

        /// <remarks/>
        public double Leidinglengte
        {
            get
            {
                return this.leidinglengteField;
            }
            set
            {
                this.leidinglengteField = value;
            }
        }

        /// <remarks/>
        public TapwaterleidingisolatieEnumeration Leidingisolatie
        {
            get
            {
                return this.leidingisolatieField;
            }
            set
            {
                this.leidingisolatieField = value;
            }
        }

        /// <remarks/>
        public double LeidinglengteOnverwarmd
        {
            get
            {
                return this.leidinglengteOnverwarmdField;
            }
            set
            {
                this.leidinglengteOnverwarmdField = value;
            }
        }

        /// <remarks/>
        public bool IngebedInConstructie
        {
            get
            {
                return this.ingebedInConstructieField;
            }
            set
            {
                this.ingebedInConstructieField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IngebedInConstructieSpecified
        {
            get
            {
                return this.ingebedInConstructieFieldSpecified;
            }
            set
            {
                this.ingebedInConstructieFieldSpecified = value;
            }
        }

        /// <remarks/>
        public TapwatersystemenTapwatersysteemTapwaterdistributieDistributieleidingenCirculatiepomp Circulatiepomp
        {
            get
            {
                return this.circulatiepompField;
            }
            set
            {
                this.circulatiepompField = value;
            }
        }

        /// <remarks/>
        public double Pompvermogen
        {
            get
            {
                return this.pompvermogenField;
            }
            set
            {
                this.pompvermogenField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PompvermogenSpecified
        {
            get
            {
                return this.pompvermogenFieldSpecified;
            }
            set
            {
                this.pompvermogenFieldSpecified = value;
            }
        }

        /// <remarks/>
        public double EEI
        {
            get
            {
                return this.eEIField;
            }
            set
            {
                this.eEIField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EEISpecified
        {
            get
            {
                return this.eEIFieldSpecified;
            }
            set
            {
                this.eEIFieldSpecified = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "positiveInteger")]
        public string kwaliteitsverklaring
        {
            get
            {
                return this.kwaliteitsverklaringField;
            }
            set
            {
                this.kwaliteitsverklaringField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "urn:nl.nta.8800.export")]
    public partial class TapwatersystemenTapwatersysteemTapwaterdistributieDistributieleidingenCirculatiepomp
    {

        private string kwaliteitsverklaringField;

        private CirculatiepompEnumeration valueField;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "nonNegativeInteger")]
        public string kwaliteitsverklaring
        {
            get
            {
                return this.kwaliteitsverklaringField;
            }
            set
            {
                this.kwaliteitsverklaringField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlTextAttribute()]
        public CirculatiepompEnumeration Value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "urn:nl.nta.8800.export")]
    public partial class TapwatersystemenTapwatersysteemAfgifte
    {

        private TapwatersystemenTapwatersysteemAfgifteUittappunten uittappuntenField;

        /// <remarks/>
        public TapwatersystemenTapwatersysteemAfgifteUittappunten Uittappunten
        {
            get
            {
                return this.uittappuntenField;
            }
            set
            {
                this.uittappuntenField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "urn:nl.nta.8800.export")]
    public partial class TapwatersystemenTapwatersysteemAfgifteUittappunten
    {

        private object[] itemsField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("LeidingBinnen3m", typeof(bool))]
        [System.Xml.Serialization.XmlElementAttribute("Uittappunt", typeof(TapwatersystemenTapwatersysteemAfgifteUittappuntenUittappunt))]
        public object[] Items
        {
            get
            {
                return this.itemsField;
            }
            set
            {
                this.itemsField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "urn:nl.nta.8800.export")]
    public partial class TapwatersystemenTapwatersysteemAfgifteUittappuntenUittappunt
    {

        private LocatieTappuntEnumeration locatieTappuntField;

        private LengteUittapleidingEnumeration lengteUittapleidingField;

        private DinEnumeration dinField;

        /// <remarks/>
        public LocatieTappuntEnumeration LocatieTappunt
        {
            get
            {
                return this.locatieTappuntField;
            }
            set
            {
                this.locatieTappuntField = value;
            }
        }

        /// <remarks/>
        public LengteUittapleidingEnumeration LengteUittapleiding
        {
            get
            {
                return this.lengteUittapleidingField;
            }
            set
            {
                this.lengteUittapleidingField = value;
            }
        }

        /// <remarks/>
        public DinEnumeration Din
        {
            get
            {
                return this.dinField;
            }
            set
            {
                this.dinField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "urn:nl.nta.8800.export")]
    public partial class TapwatersystemenTapwatersysteemDoucheWTW
    {

        private DoucheWTWEnumeration typeField;

        private double rendementField;

        private bool horizontaalAangeslotenField;

        private string aantalAangeslotenDouchesField;

        private string kwaliteitsverklaringField;

        /// <remarks/>
        public DoucheWTWEnumeration Type
        {
            get
            {
                return this.typeField;
            }
            set
            {
                this.typeField = value;
            }
        }

        /// <remarks/>
        public double Rendement
        {
            get
            {
                return this.rendementField;
            }
            set
            {
                this.rendementField = value;
            }
        }

        /// <remarks/>
        public bool HorizontaalAangesloten
        {
            get
            {
                return this.horizontaalAangeslotenField;
            }
            set
            {
                this.horizontaalAangeslotenField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType = "nonNegativeInteger")]
        public string AantalAangeslotenDouches
        {
            get
            {
                return this.aantalAangeslotenDouchesField;
            }
            set
            {
                this.aantalAangeslotenDouchesField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "nonNegativeInteger")]
        public string kwaliteitsverklaring
        {
            get
            {
                return this.kwaliteitsverklaringField;
            }
            set
            {
                this.kwaliteitsverklaringField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "urn:nl.nta.8800.export")]
    public partial class TapwatersystemenTapwatersysteemVoorraadvaten
    {

        private OpstellingVoorraadvatenEnumeration opstellingVoorraadvatenField;

        private StookmethodeVoorraadvatenEnumeration stookmethodeVoorraadvatenField;

        private bool stookmethodeVoorraadvatenFieldSpecified;

        /// <remarks/>
        public OpstellingVoorraadvatenEnumeration OpstellingVoorraadvaten
        {
            get
            {
                return this.opstellingVoorraadvatenField;
            }
            set
            {
                this.opstellingVoorraadvatenField = value;
            }
        }

        /// <remarks/>
        public StookmethodeVoorraadvatenEnumeration StookmethodeVoorraadvaten
        {
            get
            {
                return this.stookmethodeVoorraadvatenField;
            }
            set
            {
                this.stookmethodeVoorraadvatenField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool StookmethodeVoorraadvatenSpecified
        {
            get
            {
                return this.stookmethodeVoorraadvatenFieldSpecified;
            }
            set
            {
                this.stookmethodeVoorraadvatenFieldSpecified = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "urn:nl.nta.8800.export")]
    public partial class KoelsystemenKoelsysteem
    {

        private string omschrijvingField;

        private double aangeslotenOppervlakField;

        private KoelsystemenKoelsysteemKoudeopwekker[] koudeopwekkersField;

        private KoelsystemenKoelsysteemKoudedistributie koudedistributieField;

        private string idField;

        /// <remarks/>
        public string Omschrijving
        {
            get
            {
                return this.omschrijvingField;
            }
            set
            {
                this.omschrijvingField = value;
            }
        }

        /// <remarks/>
        public double AangeslotenOppervlak
        {
            get
            {
                return this.aangeslotenOppervlakField;
            }
            set
            {
                this.aangeslotenOppervlakField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("Koudeopwekker", IsNullable = false)]
        public KoelsystemenKoelsysteemKoudeopwekker[] Koudeopwekkers
        {
            get
            {
                return this.koudeopwekkersField;
            }
            set
            {
                this.koudeopwekkersField = value;
            }
        }

        /// <remarks/>
        public KoelsystemenKoelsysteemKoudedistributie Koudedistributie
        {
            get
            {
                return this.koudedistributieField;
            }
            set
            {
                this.koudedistributieField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "nonNegativeInteger")]
        public string id
        {
            get
            {
                return this.idField;
            }
            set
            {
                this.idField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "urn:nl.nta.8800.export")]
    public partial class KoelsystemenKoelsysteemKoudeopwekker
    {

        private string omschrijvingField;

        private KoelsystemenKoelsysteemKoudeopwekkerTypeKoeltoestel typeKoeltoestelField;

        private double vermogenOpwekkerField;

        private bool vermogenOpwekkerFieldSpecified;

        private SubtypeKoeltoestelEnumeration subtypeKoeltoestelField;

        private bool subtypeKoeltoestelFieldSpecified;

        private EnergiedragerEnumeration energiedragerField;

        private ElektrischVermogenEnumeration elektrVermogenField;

        /// <remarks/>
        public string Omschrijving
        {
            get
            {
                return this.omschrijvingField;
            }
            set
            {
                this.omschrijvingField = value;
            }
        }

        /// <remarks/>
        public KoelsystemenKoelsysteemKoudeopwekkerTypeKoeltoestel TypeKoeltoestel
        {
            get
            {
                return this.typeKoeltoestelField;
            }
            set
            {
                this.typeKoeltoestelField = value;
            }
        }

        /// <remarks/>
        public double VermogenOpwekker
        {
            get
            {
                return this.vermogenOpwekkerField;
            }
            set
            {
                this.vermogenOpwekkerField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool VermogenOpwekkerSpecified
        {
            get
            {
                return this.vermogenOpwekkerFieldSpecified;
            }
            set
            {
                this.vermogenOpwekkerFieldSpecified = value;
            }
        }

        /// <remarks/>
        public SubtypeKoeltoestelEnumeration SubtypeKoeltoestel
        {
            get
            {
                return this.subtypeKoeltoestelField;
            }
            set
            {
                this.subtypeKoeltoestelField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SubtypeKoeltoestelSpecified
        {
            get
            {
                return this.subtypeKoeltoestelFieldSpecified;
            }
            set
            {
                this.subtypeKoeltoestelFieldSpecified = value;
            }
        }

        /// <remarks/>
        public EnergiedragerEnumeration Energiedrager
        {
            get
            {
                return this.energiedragerField;
            }
            set
            {
                this.energiedragerField = value;
            }
        }

        /// <remarks/>
        public ElektrischVermogenEnumeration ElektrVermogen
        {
            get
            {
                return this.elektrVermogenField;
            }
            set
            {
                this.elektrVermogenField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "urn:nl.nta.8800.export")]
    public partial class KoelsystemenKoelsysteemKoudeopwekkerTypeKoeltoestel
    {

        private string kwaliteitsverklaringField;

        private TypeKoeltoestelEnumeration valueField;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "positiveInteger")]
        public string kwaliteitsverklaring
        {
            get
            {
                return this.kwaliteitsverklaringField;
            }
            set
            {
                this.kwaliteitsverklaringField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlTextAttribute()]
        public TypeKoeltoestelEnumeration Value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "urn:nl.nta.8800.export")]
    public partial class KoelsystemenKoelsysteemKoudedistributie
    {

        private OntwerptemperatuurEnumeration ontwerptemperatuurField;

        private bool ontwerptemperatuurFieldSpecified;

        private KoelsystemenKoelsysteemKoudedistributieDistributieleidingen distributieleidingenField;

        private string kwaliteitsverklaringField;

        /// <remarks/>
        public OntwerptemperatuurEnumeration Ontwerptemperatuur
        {
            get
            {
                return this.ontwerptemperatuurField;
            }
            set
            {
                this.ontwerptemperatuurField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool OntwerptemperatuurSpecified
        {
            get
            {
                return this.ontwerptemperatuurFieldSpecified;
            }
            set
            {
                this.ontwerptemperatuurFieldSpecified = value;
            }
        }

        /// <remarks/>
        public KoelsystemenKoelsysteemKoudedistributieDistributieleidingen Distributieleidingen
        {
            get
            {
                return this.distributieleidingenField;
            }
            set
            {
                this.distributieleidingenField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "positiveInteger")]
        public string kwaliteitsverklaring
        {
            get
            {
                return this.kwaliteitsverklaringField;
            }
            set
            {
                this.kwaliteitsverklaringField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "urn:nl.nta.8800.export")]
    public partial class KoelsystemenKoelsysteemKoudedistributieDistributieleidingen
    {

        private KoeldistributieMediumEnumeration distributieMediumField;

        private WaterzijdigeInregelingtypeEnumeration distributiesysteemIngeregeldField;

        private bool distributiesysteemIngeregeldFieldSpecified;

        private double leidinglengteField;

        private LeidingisolatieEnumeration leidingisolatieField;

        private bool leidingisolatieFieldSpecified;

        private bool leidingenInOnverwarmdeRuimteField;

        private bool leidingenInOnverwarmdeRuimteFieldSpecified;

        private bool ingebedInConstructieField;

        private bool ingebedInConstructieFieldSpecified;

        /// <remarks/>
        public KoeldistributieMediumEnumeration DistributieMedium
        {
            get
            {
                return this.distributieMediumField;
            }
            set
            {
                this.distributieMediumField = value;
            }
        }

        /// <remarks/>
        public WaterzijdigeInregelingtypeEnumeration DistributiesysteemIngeregeld
        {
            get
            {
                return this.distributiesysteemIngeregeldField;
            }
            set
            {
                this.distributiesysteemIngeregeldField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DistributiesysteemIngeregeldSpecified
        {
            get
            {
                return this.distributiesysteemIngeregeldFieldSpecified;
            }
            set
            {
                this.distributiesysteemIngeregeldFieldSpecified = value;
            }
        }

        /// <remarks/>
        public double Leidinglengte
        {
            get
            {
                return this.leidinglengteField;
            }
            set
            {
                this.leidinglengteField = value;
            }
        }

        /// <remarks/>
        public LeidingisolatieEnumeration Leidingisolatie
        {
            get
            {
                return this.leidingisolatieField;
            }
            set
            {
                this.leidingisolatieField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LeidingisolatieSpecified
        {
            get
            {
                return this.leidingisolatieFieldSpecified;
            }
            set
            {
                this.leidingisolatieFieldSpecified = value;
            }
        }

        /// <remarks/>
        public bool LeidingenInOnverwarmdeRuimte
        {
            get
            {
                return this.leidingenInOnverwarmdeRuimteField;
            }
            set
            {
                this.leidingenInOnverwarmdeRuimteField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool LeidingenInOnverwarmdeRuimteSpecified
        {
            get
            {
                return this.leidingenInOnverwarmdeRuimteFieldSpecified;
            }
            set
            {
                this.leidingenInOnverwarmdeRuimteFieldSpecified = value;
            }
        }

        /// <remarks/>
        public bool IngebedInConstructie
        {
            get
            {
                return this.ingebedInConstructieField;
            }
            set
            {
                this.ingebedInConstructieField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IngebedInConstructieSpecified
        {
            get
            {
                return this.ingebedInConstructieFieldSpecified;
            }
            set
            {
                this.ingebedInConstructieFieldSpecified = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "urn:nl.nta.8800.export")]
    public partial class BevochtigingssystemenBevochtigingssysteem
    {

        private string omschrijvingField;

        private BevochtigingEnumeration typeField;

        private EnergiedragerEnumeration energiedragerField;

        private double opwekkingsrendementField;

        private bool vochtterugwinningField;

        private uint idField;

        private string kwaliteitsverklaringField;

        /// <remarks/>
        public string Omschrijving
        {
            get
            {
                return this.omschrijvingField;
            }
            set
            {
                this.omschrijvingField = value;
            }
        }

        /// <remarks/>
        public BevochtigingEnumeration Type
        {
            get
            {
                return this.typeField;
            }
            set
            {
                this.typeField = value;
            }
        }

        /// <remarks/>
        public EnergiedragerEnumeration Energiedrager
        {
            get
            {
                return this.energiedragerField;
            }
            set
            {
                this.energiedragerField = value;
            }
        }

        /// <remarks/>
        public double Opwekkingsrendement
        {
            get
            {
                return this.opwekkingsrendementField;
            }
            set
            {
                this.opwekkingsrendementField = value;
            }
        }

        /// <remarks/>
        public bool Vochtterugwinning
        {
            get
            {
                return this.vochtterugwinningField;
            }
            set
            {
                this.vochtterugwinningField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint id
        {
            get
            {
                return this.idField;
            }
            set
            {
                this.idField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(DataType = "positiveInteger")]
        public string kwaliteitsverklaring
        {
            get
            {
                return this.kwaliteitsverklaringField;
            }
            set
            {
                this.kwaliteitsverklaringField = value;
            }
        }
    }
}
