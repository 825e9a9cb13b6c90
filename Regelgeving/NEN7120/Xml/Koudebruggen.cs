namespace Regelgeving.NEN7120.Xml
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "urn:nl.nen.7120.export")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "urn:nl.nen.7120.export", IsNullable = false)]
    public class Koudebruggen
    {

        private KoudebruggenHD[] hdField;

        private KoudebruggenHG[] hgField;

        [System.Xml.Serialization.XmlElementAttribute("HD")]
        public KoudebruggenHD[] HD
        {
            get
            {
                return this.hdField;
            }
            set
            {
                this.hdField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("HG")]
        public KoudebruggenHG[] HG
        {
            get
            {
                return this.hgField;
            }
            set
            {
                this.hgField = value;
            }
        }
    }

}
