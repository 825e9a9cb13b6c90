namespace Regelgeving.NEN7120.Xml
{
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "urn:nl.nen.7120.export")]
    public class RekenzonesRekenzoneTransmissie
    {

        private double totaaloppervlakteField;

        private ConstructiedelenConstructiedeel[] constructiedelenField;

        private ConstructievloerdelenVloerdeel[] constructievloerdelenField;

        private Koudebruggen koudebruggenField;

        public double Totaaloppervlakte
        {
            get
            {
                return this.totaaloppervlakteField;
            }
            set
            {
                this.totaaloppervlakteField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("Constructiedeel", IsNullable = false)]
        public ConstructiedelenConstructiedeel[] Constructiedelen
        {
            get
            {
                return this.constructiedelenField;
            }
            set
            {
                this.constructiedelenField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("Vloerdeel", IsNullable = false)]
        public ConstructievloerdelenVloerdeel[] Constructievloerdelen
        {
            get
            {
                return this.constructievloerdelenField;
            }
            set
            {
                this.constructievloerdelenField = value;
            }
        }

        public Koudebruggen Koudebruggen
        {
            get
            {
                return this.koudebruggenField;
            }
            set
            {
                this.koudebruggenField = value;
            }
        }
    }

}
