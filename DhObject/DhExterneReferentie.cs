/*
 * Represents a value that points to an external document file. It holds a DhBasisDocument and a
 * GUID list from the base class, and serves as an IDhWaarde. As text it is the document's file
 * name, and parsing a file name builds a document whose class is picked by the item value type.
 * The context operations (copy, replace, equals) work on document contents through the document's
 * own context methods. Binary and XML persistence write a version number and then delegate to the
 * base class. XML reading still accepts two older layouts, where the document and GUID list were
 * stored directly inside this element.
 */
using LorsaLin;
using DhDocument;

namespace DhObject
{
    /// <summary>
    /// With ClassInterfaceType.None, COM clients get no generated class interface and reach the
    /// object only through the interfaces it implements.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class DhExterneReferentie : DhBasisDocumentReferentie, IDhWaarde
    {
        /// <summary>
        /// Used as the XML element name on write, and passed as the class name when reading
        /// elements and attributes.
        /// </summary>
        private const string mKlasseNaam = "DhObject.DhExterneReferentie";

        public DhExterneReferentie() { }
        /// <summary>
        /// Copy constructor that delegates entirely to the base; Copy relies on it to produce an
        /// independent instance.
        /// </summary>
        public DhExterneReferentie(DhExterneReferentie Object) : base(Object) { }

        public override bool Equals(IDhBasisObject PA)
        {
            return base.Equals(PA);
        }

        public override IDhBasisObject Copy()
        {
            return new DhExterneReferentie(this);
        }

        public override bool ContextEquals(IDhBasisObject Obj)
        {
            // Comparing with any other type is treated as a programming error and throws, rather
            // than returning false.
            if (!(Obj is DhExterneReferentie)) throw new DhException("Illegale aanroep van DhExterneReferentie.ContextEquals");
            DhExterneReferentie PA = Obj as DhExterneReferentie;
            return base.ContextEquals(PA);
        }

        public override IDhBasisObject ContextCopy()
        {
            // The new reference keeps the same ObjectId, context-copies the document and copies
            // the GUID list. A null document or list stays null in the copy.
            DhExterneReferentie Ref = new DhExterneReferentie();
            Ref.ObjectId = this.ObjectId;
            if (Document != null)
            {
                Ref.Document = (Document.ContextCopy()) as DhBasisDocument;
            }
            if (GuidLijst != null)
            {
                Ref.GuidLijst = this.GuidLijst.Copy();
            }
            return Ref;
        }

        public override void ContextReplace(IDhBasisObject Obj)
        {
            if (!(Obj is DhExterneReferentie)) throw new DhException("Illegale aanroep van DhExterneReferentie.ContextReplace");
            DhExterneReferentie Referentie = Obj as DhExterneReferentie;
            // Replacing must keep the identity of the reference, so a different ObjectId is
            // rejected before anything changes.
            if (this.ObjectId != Referentie.ObjectId) throw new DhException("ObjectId verandert bij DhExterneReferentie.ContextReplace");
            // There are three cases. If the source has no document, ours is dropped. If we have
            // none, we take a context copy of theirs. If both exist, the existing document object
            // is kept and its contents are replaced in place.
            if (Referentie.Document == null)
            {
                this.Document = null;
            }
            else if (this.Document == null)
            {
                this.Document = (Referentie.Document.ContextCopy()) as DhBasisDocument;
            }
            else
            {
                this.Document.ContextReplace(Referentie.Document);
            }
            // The list is assigned directly, not through Copy as in ContextCopy, so afterwards
            // this instance refers to the same list object as Obj.
            this.GuidLijst = Referentie.GuidLijst;
        }

        public override void Write(System.IO.BinaryWriter Bestand)
        {
            // Version 1 is written before the base data; Read accepts only this exact number.
            int Versie = 1;
            Bestand.Write(Versie);
            base.Write(Bestand);
        }

        public override void Read(System.IO.BinaryReader Bestand)
        {
            int Versie = Bestand.ReadInt32();
            // Any version other than 1 is rejected, so the base data is read only for version 1.
            if ((Versie < 1) || (Versie > 1)) throw new DhException("Illegaal versienummer bij lezen van DhExterneReferentie");
            if (Versie >= 1)
            {
                base.Read(Bestand);
            }
        }

        public override void XmlWrite(System.Xml.XmlNode ParentNode)
        {
            System.Xml.XmlElement ChildNode = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            // Version 3 nests the base class's XML inside this element, instead of writing the
            // document and GUID list here as versions 1 and 2 did.
            DhXml.XmlWriteVersion(ChildNode, 3);
            base.XmlWrite(ChildNode);
        }

        public override void XmlRead(System.Xml.XmlNode Node)
        {
            System.Xml.XmlElement ChildNode = DhXml.XmlGetElement(Node);
            // Reads the stored version, with 3 as the newest this class knows.
            int Versie = DhXml.XmlReadVersion(ChildNode, 3, mKlasseNaam);
            // Versions 1 and 2 stored the document directly in this element. The document is reset
            // first, so it stays null when nothing is found.
            if (Versie <= 2)
            {
                this.Document = null;
                if (Versie == 1)
                {
                    // Version 1 stored a class name plus file and directory attributes. The file
                    // name is rebuilt from them; for example Directory "proj" and Bestand "plan"
                    // give "proj\plan.xml" on Windows.
                    if (DhXml.XmlExistsAttribute(ChildNode, "KlasseNaam"))
                    {
                        string Klasse = DhXml.XmlReadString(ChildNode, "KlasseNaam", mKlasseNaam);
                        // An old namespace for the base document class is mapped to the current
                        // one before the instance is created.
                        if (Klasse == "DhBasis.DhBasisDocument") Klasse = "DhDocument.DhBasisDocument";
                        this.Document = DhRegistratie.Maak(Klasse) as DhBasisDocument;
                        string Bestand = DhXml.XmlReadString(ChildNode, "Bestand", mKlasseNaam);
                        string Directory = DhXml.XmlReadString(ChildNode, "Directory", mKlasseNaam);
                        Document.BestandsNaam = Directory + System.IO.Path.DirectorySeparatorChar + Bestand + ".xml";
                    }
                }
                else
                {
                    // Version 2 keeps an optional "Document" child whose first child node holds
                    // the serialized document and names its class.
                    int Nummer = DhXml.XmlFindNode(ChildNode, "Document");
                    if (Nummer >= 0)
                    {
                        System.Xml.XmlElement DocNode = DhXml.XmlGetElement(ChildNode, Nummer, "Document", mKlasseNaam);
                        string Klasse = DhXml.XmlGetClassName(DocNode.ChildNodes[0]);
                        if (Klasse == "DhBasis.DhBasisDocument") Klasse = "DhDocument.DhBasisDocument";
                        this.Document = DhRegistratie.Maak(Klasse) as DhBasisDocument;
                        this.Document.XmlRead(DocNode.ChildNodes[0]);
                    }
                }
                if (Versie >= 1)
                {
                    // The GUID list is cleared and filled only when a "GuidLijst" child exists, so
                    // a missing node leaves it null.
                    this.GuidLijst = null;
                    int Nummer = DhXml.XmlFindNode(ChildNode, "GuidLijst");
                    if (Nummer >= 0)
                    {
                        System.Xml.XmlElement DocNode = DhXml.XmlGetElement(ChildNode, Nummer, "GuidLijst", mKlasseNaam);
                        this.GuidLijst = new DhBasisGuidLijst();
                        this.GuidLijst.XmlRead(DocNode.ChildNodes[0]);
                    }
                }
            }
            if (Versie >= 3)
            {
                // In version 3 the base class reads its own data from the first child of this
                // element.
                base.XmlRead(ChildNode.ChildNodes[0]);
            }
        }

        public string WaardeToString()
        {
            // Uses the current culture, which the other overload ignores anyway.
            return WaardeToString(System.Globalization.CultureInfo.CurrentCulture);
        }

        public string WaardeToString(System.Globalization.CultureInfo Cultuur)
        {
            // An empty reference has no file name to show and gives an empty text; the culture is
            // not used.
            return Document == null ? "" : Document.BestandsNaam;
        }

        public void WaardeFromString(eItemWaardeType WaardeType, string Waarde)
        {
            // Delegates with the current culture.
            WaardeFromString(WaardeType, Waarde, System.Globalization.CultureInfo.CurrentCulture);
        }

        public void WaardeFromString(eItemWaardeType WaardeType, string Waarde, System.Globalization.CultureInfo Cultuur)
        {
            // A new document is created only when there is none or the file name differs. Setting
            // the same name again keeps the existing document object and whatever it has loaded.
            bool Renew = false;
            if (Document == null)
            {
                Renew = true;
            }
            else if (Waarde != Document.BestandsNaam)
            {
                Renew = true;
            }
            if (Renew)
            {
                // The document class comes from the requested value type, not from the class of
                // the document being replaced.
                switch (WaardeType)
                {
                    case eItemWaardeType.DhGeometrie:
                        Document = new DhGeometrie.DhGeDocument();
                        break;
                    case eItemWaardeType.DhBestek:
                        Document = new BelroRia.BelroRiaDocument();
                        break;
                    case eItemWaardeType.DhAfbeeldStijl:
                        Document = new DhAfbeeldstijl.DhAfbeeldstijlDocument();
                        break;
                    // Images, text files and plain files all share the base document class;
                    // WaardeToType tells them apart again by file extension.
                    case eItemWaardeType.DhAfbeeldingen:
                    case eItemWaardeType.DhTekstBestanden:
                    case eItemWaardeType.DhBestanden:
                        Document = new DhBasisDocument();
                        break;
                    default:
                        // Unknown value types throw before anything is assigned, so the previous
                        // document and its name stay unchanged.
                        throw new DhException("Ik weet niet welk document ik moet maken in DhExterneReferentie.WaardeFromString");
                }
                // The name is set after construction; WaardeCheck uses the same assignment to load
                // and inspect a file.
                Document.BestandsNaam = Waarde;
            }
        }

        public eItemWaardeType WaardeToType()
        {
            // The document class decides first; only for a plain base document is the type derived
            // from the file extension, compared without case. An empty reference has no file name.
            if (Document is DhGeometrie.DhGeDocument) return eItemWaardeType.DhGeometrie;
            if (Document is BelroRia.BelroRiaDocument) return eItemWaardeType.DhBestek;
            if (Document is DhAfbeeldstijl.DhAfbeeldstijlDocument) return eItemWaardeType.DhAfbeeldStijl;
            // For example "Plan.JPG" gives ".JPG", which matches ".jpg" and yields DhAfbeeldingen.
            // A name without an extension, or an empty reference, gives "" and falls through to
            // DhBestanden.
            string ext = System.IO.Path.GetExtension(WaardeToString());
            if (string.Compare(ext, ".bmp", true) == 0 ||
                string.Compare(ext, ".dib", true) == 0 ||
                string.Compare(ext, ".jpg", true) == 0 ||
                string.Compare(ext, ".jpeg", true) == 0 ||
                string.Compare(ext, ".jfif", true) == 0 ||
                string.Compare(ext, ".gif", true) == 0 ||
                string.Compare(ext, ".tiff", true) == 0 ||
                string.Compare(ext, ".tif", true) == 0 ||
                string.Compare(ext, ".png", true) == 0 ||
                string.Compare(ext, ".ico", true) == 0 ||
                string.Compare(ext, ".wmf", true) == 0 ||
                string.Compare(ext, ".emf", true) == 0)
            {
                return eItemWaardeType.DhAfbeeldingen;
            }
            else if (string.Compare(ext, ".rtf", true) == 0 ||
                string.Compare(ext, ".txt", true) == 0 ||
                string.Compare(ext, ".asc", true) == 0 ||
                string.Compare(ext, ".utxt", true) == 0 ||
                string.Compare(ext, ".htm", true) == 0 ||
                string.Compare(ext, ".html", true) == 0 ||
                string.Compare(ext, ".xml", true) == 0 ||
                string.Compare(ext, ".svg", true) == 0)
            {
                return eItemWaardeType.DhTekstBestanden;
            }
            return eItemWaardeType.DhBestanden;
        }

        public IDhWaarde WaardeCopy()
        {
            // A value copy is the context copy, so the document contents are copied and not
            // shared.
            return ContextCopy() as IDhWaarde;
        }

        public bool WaardeEquals(IDhWaarde Waarde)
        {
            DhExterneReferentie Waard = Waarde as DhExterneReferentie;
            if (Waard == null) return false;
            // When either side has no document, the two are equal only if both are empty. Any
            // value that is not an external reference is never equal.
            if (Document == null || Waard.Document == null) return Document == Waard.Document;
            return Document.ContextEquals(Waard.Document);
        }

        public int WaardeCompare(IDhWaarde Waarde)
        {
            // Equal contents give 0 even when the file names differ. A value that is not an
            // external reference makes this one sort first. Otherwise the file names are compared
            // culture-sensitively, with an empty reference counting as "".
            if (WaardeEquals(Waarde)) return 0;
            DhExterneReferentie Waard = Waarde as DhExterneReferentie;
            if (Waard == null) return -1;
            return string.Compare(WaardeToString(), Waard.WaardeToString());
        }

        public DhResultaat WaardeCheck(eItemWaardeType WaardeType, string Waarde)
        {
            DhResultaat Status = new DhResultaat();
            // The value is resolved to a full path, and existence is checked before anything else.
            string volledigpad=DhBestandsSysteem.GeefVolledigPad(Waarde);
            if (!DhBestandsSysteem.BestandBestaat(volledigpad))
            {
                Status.Resultaat = false;
                Status.Melding = "Bestand bestaat niet";
                return Status;
            }
            // When GeefRelatiefPad returns the full path unchanged, the file is rejected with the
            // message that it is not under one of the listed directories.
            if (volledigpad == DhBestandsSysteem.GeefRelatiefPad(volledigpad))
            {
                Status.Resultaat = false;
                Status.Melding = "Bestand staat niet onder de SyveNex, Buro of Project directory";
                return Status;
            }
            // For the three document types the file is loaded by setting BestandsNaam, and its
            // content class is inspected. Any exception while loading becomes a failed result
            // instead of propagating. Other value types pass with only the path checks.
            try
            {
                if (WaardeType == eItemWaardeType.DhGeometrie)
                {
                    DhBasisDocument Doc = new DhGeometrie.DhGeDocument();
                    Doc.BestandsNaam = Waarde;
                    if (!(Doc.Inhoud is DhGeometrie.DhGeInhoud))
                    {
                        Status.Resultaat = false;
                        Status.Melding = "Bestand bevat geen geometrie";
                    }
                }
                else if (WaardeType == eItemWaardeType.DhBestek)
                {
                    DhBasisDocument Doc = new BelroRia.BelroRiaDocument();
                    Doc.BestandsNaam = Waarde;
                    if (!(Doc.Inhoud is BelroRia.DhBestekRegels))
                    {
                        Status.Resultaat = false;
                        Status.Melding = "Bestand bevat geen bestek";
                    }
                }
                else if (WaardeType == eItemWaardeType.DhAfbeeldStijl)
                {
                    // An afbeeldstijl file must hold geometry content whose container itself
                    // contains no geometry. For example, content with drawn elements is rejected
                    // even though its class matches.
                    DhAfbeeldstijl.DhAfbeeldstijlDocument Doc = new DhAfbeeldstijl.DhAfbeeldstijlDocument();
                    Doc.BestandsNaam = Waarde;
                    if (!(Doc.Inhoud is DhGeometrie.DhGeInhoud))
                    {
                        Status.Resultaat = false;
                        Status.Melding = "Bestand bevat geen geometrie";
                        return Status;
                    }
                    else
                    {
                        DhGeometrie.DhGeInhoud Inhoud = (Doc.Inhoud as DhGeometrie.DhGeInhoud);
                        if (Inhoud.Container.BevatGeometrie)
                        {
                            Status.Resultaat = false;
                            Status.Melding = "Afbeeldstijl bestand bevat geometrie";
                        }
                    }
                }
            }
            catch
            {
                Status.Resultaat = false;
                Status.Melding = "Van dit bestand gaat het systeem over zijn nek. Is het wel het juiste formaat?";
            }
            return Status;
        }

        /// <summary>
        /// Accepts objects that can stand for the given value type: the matching document, its
        /// content classes, or an external reference. For image, text and plain-file types it
        /// always returns false.
        /// </summary>
        public bool WaardeCheckType(eItemWaardeType WaardeType, object Waarde)
        {
            if (WaardeType == eItemWaardeType.DhGeometrie)
            {
                if (Waarde is DhGeometrie.DhGeDocument) return true;
                if (Waarde is DhGeometrie.DhGeInhoud) return true;
                if (Waarde is DhGeometrie.DhGeGeometrie) return true;
                if (Waarde is DhGeometrie.DhGeElementen) return true;
                if (Waarde is DhGeometrie.DhGeElement) return true;
                if (Waarde is DhExterneReferentie)
                {
                    DhExterneReferentie DocRef = Waarde as DhExterneReferentie;
                    // An empty reference is accepted for each of the three types; a filled one
                    // only when its document class matches.
                    if (DocRef.Document == null) return true;
                    if (DocRef.Document is DhGeometrie.DhGeDocument) return true;
                }
            }
            else if (WaardeType == eItemWaardeType.DhBestek)
            {
                if (Waarde is BelroRia.BelroRiaDocument) return true;
                if (Waarde is BelroRia.DhBestekRegels) return true;
                if (Waarde is BelroRia.DhBestekRegel) return true;
                if (Waarde is DhExterneReferentie)
                {
                    DhExterneReferentie DocRef = Waarde as DhExterneReferentie;
                    if (DocRef.Document == null) return true;
                    if (DocRef.Document is BelroRia.BelroRiaDocument) return true;
                }
            }
            else if (WaardeType == eItemWaardeType.DhAfbeeldStijl)
            {
                if (Waarde is DhAfbeeldstijl.DhAfbeeldstijlDocument) return true;
                // Style values also accept geometry content and the definition and draw-style
                // classes that such content holds.
                if (Waarde is DhGeometrie.DhGeInhoud) return true;
                if (Waarde is DhGeometrie.DhGeGeometrie) return true;
                if (Waarde is DhGeometrie.DhGeAfbeeldstijlDefinitie) return true;
                if (Waarde is DhGeometrie.DhGeDefinities) return true;
                if (Waarde is DhGeometrie.DhGeTekenStijlDefinitie) return true;
                if (Waarde is DhGeometrie.DhGeTekenStijl) return true;
                if (Waarde is DhExterneReferentie)
                {
                    DhExterneReferentie DocRef = Waarde as DhExterneReferentie;
                    if (DocRef.Document == null) return true;
                    if (DocRef.Document is DhAfbeeldstijl.DhAfbeeldstijlDocument) return true;
                }
            }
            return false;
        }

    }
}
