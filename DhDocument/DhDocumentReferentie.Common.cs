/*
 * Holds an optional document and an optional GUID list as one object that can be copied, compared,
 * merged by context and stored in binary and XML form. Every operation treats the two fields as
 * separately nullable: both null counts as equal, exactly one null as different, and a null field
 * is written as a false flag or a missing element. The binary writer puts the fields before the
 * base data, while the XML writer puts the base data first, and each reader depends on that order.
 * Both readers accept older versions and rename the old document type name before creating the
 * instance by name.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using System.Runtime.InteropServices;
using LorsaLin;

namespace DhDocument {
  /// <summary>
  /// With ClassInterfaceType.None no class interface is generated for COM, so COM clients reach the
  /// object only through the interfaces it implements, under this fixed GUID.
  /// </summary>
  [GuidAttribute("7D25B7E1-77DD-4D3C-A41B-95E98871103A")]
  [ClassInterface(ClassInterfaceType.None)]
  public class DhBasisDocumentReferentie : DhBasisObject {
    // ==================
    #region Variabelen

    private const String mKlasseNaam = "DhDocument.DhBasisDocumentReferentie";

    /// <summary>
    /// Null means no document is referenced; every method below checks for this case.
    /// </summary>
    private DhBasisDocument      mDocument;
    private DhBasisGuidLijst     mGuidLijst;

    #endregion Variabelen
    // ==========================


    // ============================
    #region Contructor en Copy

    /// <summary> Constructor, maakt instantie van DhBasisDocumentReferentie </summary>
    public DhBasisDocumentReferentie() : base() {
      mDocument  = null;
      mGuidLijst = null;
    }

    /// <summary> Copy-Constructor </summary>
    public DhBasisDocumentReferentie(DhBasisDocumentReferentie Object) : base(Object) {
      if (Object.mDocument == null) {
        mDocument = null;
      } else {
        // The document is deep-copied through its own Copy, so changes to the copy do not reach
        // the source.
        mDocument = Object.mDocument.Copy() as DhBasisDocument;
      }
      if (Object.mGuidLijst == null) {
        mGuidLijst  = null;
      } else {
        mGuidLijst  = new DhBasisGuidLijst(Object.mGuidLijst);
      }
    }

    #endregion Constructor en Copy
    // ==============================

    // =====================
    #region Accessors

    public DhBasisDocument Document {
      get {
        return mDocument;
      }
      set {
          mDocument = value;
      }
     }

    public DhBasisGuidLijst GuidLijst {
      get {
        return mGuidLijst;
      }
      set {
        mGuidLijst = value;
      }
    }

    #endregion Accessors
    // =========================

    #region Equals

    public override Boolean Equals(IDhBasisObject PA) {
      // Any other type skips the field checks and is judged by base.Equals alone.
      if (PA is DhBasisDocumentReferentie) {
        DhBasisDocumentReferentie Object = PA as DhBasisDocumentReferentie;
        // This runs only when at least one side has a document; two null documents count as equal
        // and fall through.
        if(mDocument != null || Object.mDocument != null) {
          if(mDocument == null || Object.mDocument == null) return false;
          if(!mDocument.Equals(Object.mDocument)) return false;
        }
        if (mGuidLijst != null || Object.mGuidLijst != null) {
          if (mGuidLijst == null || Object.mGuidLijst == null) return false;
          if (!mGuidLijst.Equals(Object.mGuidLijst)) return false;
        }
      }
      // Even when both fields match, the base data (such as ObjectId) must also match.
      return base.Equals(PA);
    }
    #endregion // Equals

    #region Copy

    public override IDhBasisObject Copy() {
      return new DhBasisDocumentReferentie(this);
    }
    #endregion // Copy

    #region ContextEquals

    public override Boolean ContextEquals(IDhBasisObject Obj) {
      if (!(Obj is DhBasisDocumentReferentie)) throw new DhException("Illegale aanroep van DhBasisDocumentReferentie.ContextEquals");
      DhBasisDocumentReferentie mOther = Obj as DhBasisDocumentReferentie;
      if (mDocument != null || mOther.mDocument != null) {
        if (mDocument == null || mOther.mDocument == null) return false;
        if (!mDocument.ContextEquals(mOther.mDocument)) return false;
      }
      if (mGuidLijst != null || mOther.mGuidLijst != null) {
        if (mGuidLijst == null || mOther.mGuidLijst == null) return false;
        // Unlike the document, the GUID list is compared with plain Equals, also in context
        // comparison.
        if (!mGuidLijst.Equals(mOther.mGuidLijst)) return false;
      }
      return true;
    }
    #endregion // ContextEquals
            
    #region ContextCopy

    public override IDhBasisObject ContextCopy() {
      DhBasisDocumentReferentie NewObject = new DhBasisDocumentReferentie();
      // ObjectId is carried over because ContextReplace rejects an object whose ObjectId differs.
      NewObject.ObjectId = ObjectId;
      if (mDocument != null) {
        NewObject.mDocument = mDocument.ContextCopy() as DhBasisDocument;
      }
      if (mGuidLijst != null) {
        NewObject.mGuidLijst = mGuidLijst.Copy();
      }
      return NewObject;
    }
    #endregion // ContextCopy

    #region ContextReplace

    public override void ContextReplace(IDhBasisObject Obj) {
      if (!(Obj is DhBasisDocumentReferentie)) throw new DhException("Illegale aanroep van DhBasisDocumentReferentie.ContextReplace");
      DhBasisDocumentReferentie ObjectNieuw = Obj as DhBasisDocumentReferentie;
      // Replacing is only allowed between context copies of the same object.
      if (ObjectId != ObjectNieuw.ObjectId) throw new DhException("ObjectId verandert bij DhBasisDocumentReferentie.ContextReplace");
      if (ObjectNieuw.mDocument == null) {
        mDocument = null;
      } else if (mDocument == null) {
        // ContextCopy keeps the ObjectId, so a later ContextReplace with the same document works.
        mDocument = ObjectNieuw.mDocument.ContextCopy() as DhBasisDocument;
      } else {
        mDocument.ContextReplace(ObjectNieuw.mDocument);
      }
      // The GUID list is taken by reference, so this object and ObjectNieuw share the same list
      // instance afterwards.
      mGuidLijst = ObjectNieuw.mGuidLijst;
    }
    #endregion // ContextReplace

    // =========================
    #region Methoden file formaat

    public override void Write(BinaryWriter Bestand) {
      // Layout: version, document flag, full type name and document data, list flag and list data,
      // then the base data; Read expects exactly this order.
      Int32 Versie = 2;
      Bestand.Write(Versie);
      Boolean aanwezig = mDocument != null;
      Bestand.Write(aanwezig);
      if (aanwezig) {
        // The type name is stored so Read can create the right subclass through
        // DhRegistratie.Maak.
        Bestand.Write(mDocument.GetType().FullName);
        mDocument.Write(Bestand);
      }
      aanwezig = mGuidLijst != null;
      Bestand.Write(aanwezig);
      if(aanwezig) {
        mGuidLijst.Write(Bestand);
      }
      base.Write(Bestand);
    }

    public override void Read(BinaryReader Bestand) {
      Int32 Versie = Bestand.ReadInt32();
      // Only versions 1 and 2 are accepted, so the Versie >= 1 test below always holds.
      if (Versie < 1 || Versie > 2) throw new DhException("Illegaal versienummer bij lezen van DhBasisDocumentReferentie");
      if (Versie >= 1) {
        if (Bestand.ReadBoolean()) {
          String TypeNaam = Bestand.ReadString();
          // Version 1 files may name the document type under its old namespace, which is mapped to
          // the current one.
          if (Versie == 1 && TypeNaam == "DhBasis.DhBasisDocument") TypeNaam = "DhDocument.DhBasisDocument";
          mDocument = DhRegistratie.Maak(TypeNaam) as DhBasisDocument;
          mDocument.Read(Bestand);
        } else {
          mDocument = null;
        }
        if (Bestand.ReadBoolean()) {
          mGuidLijst = new DhBasisGuidLijst();
          mGuidLijst.Read(Bestand);
        } else {
          mGuidLijst = null;
        }
        base.Read(Bestand);
      }
    }
    #endregion // file formaat

    #region Xml Conversie Methodes

    public override void XmlWrite(XmlNode ParentNode) {
      XmlElement Node = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
      DhXml.XmlWriteVersion(Node, 3);
      // The base data becomes the first child element, which is why XmlRead reads the base from
      // ChildNodes[0].
      base.XmlWrite(Node);
      if (mDocument != null) {
        XmlElement Doc = DhXml.XmlCreateElement(Node, "Document");
        mDocument.XmlWrite(Doc);
      }
      if (mGuidLijst != null) {
        XmlElement Gl = DhXml.XmlCreateElement(Node, "GuidLijst");
        mGuidLijst.XmlWrite(Gl);
      }
    }

    public override void XmlRead(XmlNode Node) {
      XmlElement Element = DhXml.XmlGetElement(Node);
      String classNaam = DhXml.XmlGetClassName(Element);
      // Version 3 is the newest accepted; versions 1 and 2 take the compatibility paths below.
      Int32 Versie = DhXml.XmlReadVersion(Element, 3, classNaam);

      if (Versie >= 1) {
        base.XmlRead(Element.ChildNodes[0]);
      }

      mDocument = null;
      // Version 1 stored no document body, only attributes naming its class, directory and file.
      if(Versie == 1) {
        if(DhXml.XmlExistsAttribute(Element, "KlasseNaam")) {
          String TypeNaam = DhXml.XmlReadString(Element, "KlasseNaam", classNaam);
          if (TypeNaam == "DhBasis.DhBasisDocument") TypeNaam = "DhDocument.DhBasisDocument";
          mDocument = DhRegistratie.Maak(TypeNaam) as DhBasisDocument;
          System.String Bestand = DhXml.XmlReadString(Element, "Bestand", classNaam);
          System.String Directory = DhXml.XmlReadString(Element, "Directory", classNaam);
          // For example Directory "d" and Bestand "x" give "d" + separator + "x.xml", so "d/x.xml"
          // on Unix; the document itself is not read here.
          mDocument.BestandsNaam = Directory + System.IO.Path.DirectorySeparatorChar.ToString() + Bestand + ".xml";
        }
      } else {
        Int32 Nr = DhXml.XmlFindNode(Element, "Document");
        if (Nr >= 0) {
          XmlElement Document = DhXml.XmlGetElement(Element, Nr, "Document", classNaam);
          String TypeNaam = DhXml.XmlGetClassName(Document.ChildNodes[0]);
          // Versions 1 and 2 may hold the old type name, which is mapped before creating the
          // instance.
          if (Versie <= 2 && TypeNaam == "DhBasis.DhBasisDocument") TypeNaam = "DhDocument.DhBasisDocument";
          mDocument = DhRegistratie.Maak(TypeNaam) as DhBasisDocument;
          mDocument.XmlRead(Document.ChildNodes[0]);
        }
      }

      // This test always holds after XmlReadVersion, so the GUID list is reset and read for every
      // version.
      if (Versie >= 1) {
        mGuidLijst = null;
        Int32 Nr = DhXml.XmlFindNode(Element, "GuidLijst");
        if (Nr >= 0) {
          XmlElement Gl = DhXml.XmlGetElement(Element, Nr, "GuidLijst", classNaam);
          mGuidLijst = new DhBasisGuidLijst();
          mGuidLijst.XmlRead(Gl.ChildNodes[0]);
        }
      }
    }

    #endregion // Xml Conversie Methodes

    /// <summary>
    /// Returns the document's content only if the document's full type name equals sdoctype and the
    /// content's full type name equals sinhoudtype. The names must match exactly, so a subclass of
    /// either type gives null, as does a missing document or content.
    /// </summary>
    public DhBasisObject GeefInhoud(string sdoctype, string sinhoudtype) {
      if(this.Document==null) return null;
      if(this.Document.GetType().FullName != sdoctype) return null;
      if(this.Document.Inhoud==null) return null;
      if(this.Document.Inhoud.GetType().FullName==sinhoudtype) return this.Document.Inhoud;
      return null;
    }

  }
}
