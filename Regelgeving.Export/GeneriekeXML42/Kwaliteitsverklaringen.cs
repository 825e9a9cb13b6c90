namespace Regelgeving.Export.GeneriekeXML42
{
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="urn:nl.nta.8800.export")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="urn:nl.nta.8800.export", IsNullable=false)]
    public partial class Kwaliteitsverklaringen {
        
        private KwaliteitsverklaringenKwaliteitsverklaring[] kwaliteitsverklaringField;

        [System.Xml.Serialization.XmlElementAttribute("Kwaliteitsverklaring")]
        public KwaliteitsverklaringenKwaliteitsverklaring[] Kwaliteitsverklaring {
            get {
                return this.kwaliteitsverklaringField;
            }
            set {
                this.kwaliteitsverklaringField = value;
            }
        }
    }
}
