namespace Regelgeving.NEN7120.Xml
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "urn:nl.nen.7120.export")]
    public class RekenzonesRekenzoneVerlichting
    {

        private bool armatuurafzuigingField;

        private bool aanwezigheidsdetectieField;

        private bool adaylForfaitairField;

        private RekenzonesRekenzoneVerlichtingSector[] sectorenField;

        public bool Armatuurafzuiging
        {
            get
            {
                return this.armatuurafzuigingField;
            }
            set
            {
                this.armatuurafzuigingField = value;
            }
        }

        public bool Aanwezigheidsdetectie
        {
            get
            {
                return this.aanwezigheidsdetectieField;
            }
            set
            {
                this.aanwezigheidsdetectieField = value;
            }
        }

        public bool AdaylForfaitair
        {
            get
            {
                return this.adaylForfaitairField;
            }
            set
            {
                this.adaylForfaitairField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("Sector", IsNullable = false)]
        public RekenzonesRekenzoneVerlichtingSector[] Sectoren
        {
            get
            {
                return this.sectorenField;
            }
            set
            {
                this.sectorenField = value;
            }
        }
    }

}
