/*
 * Geometry document on top of DhBasisDocument that adds a version tag to binary and XML storage
 * and chooses the file format by extension. Opslaan makes sure the target directory exists and
 * then writes .xml through the base class, .txt as a text dump of the contents container, and any
 * other extension as a binary container. Lezen takes the same path in reverse under a process-wide
 * lock, and skips loading when DhDocumentBeheer already holds contents for the file name.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;
using LorsaLin;
using DhDocument;
using IDhGeometrie;

namespace DhGeometrie
{
  // ===============================================================================
  [ClassInterface(ClassInterfaceType.None)]
  [Guid("888512C6-177C-4871-9738-99940C0A6967")]
  public class DhGeDocument : DhBasisDocument, IDhGeDocument
  // ===============================================================================
  {
    private const string mKlasseNaam = "DhGeometrie.DhGeDocument";
    /// <summary>
    /// Static lock shared by all instances, so at most one Lezen runs at a time.
    /// </summary>
    private static Object ms_DocumentLezenLock = new Object();

    public DhGeDocument() { }

    public DhGeDocument(DhGeDocument Doc)
    :base(Doc)
    { }

    /// <summary>
    /// Used by ContextCopy to give the base context copy the derived type, carrying over its
    /// ObjectId and context.
    /// </summary>
    private DhGeDocument(DhBasisDocument Doc)
    {
      ObjectId = Doc.ObjectId;
      base.ContextReplace(Doc);
    }

    public override IDhBasisObject Copy()
    {
      return new DhGeDocument(this);
    }

    public override IDhBasisObject ContextCopy()
    {
      return new DhGeDocument(base.ContextCopy() as DhBasisDocument);
    }

    /// <summary>
    /// Binary layout is an int32 version (1) followed by the base data; Read accepts only version
    /// 1.
    /// </summary>
    public override void Write(BinaryWriter Bestand)
    {
      int versie = 1;
      Bestand.Write(versie);
      base.Write(Bestand);
    }

    public override void Read(BinaryReader Bestand)
    {
      int versie = Bestand.ReadInt32();
      if ((versie < 1) || (versie > 1))
        throw new DhException("Illegaal versienummer bij lezen van DhGeDocument");
      if (versie >= 1)
        base.Read(Bestand);
    }
#region IXmlSerializable Members

    /// <summary>
    /// Wraps the base XML in an element named after this class that carries version 1; XmlRead
    /// reads the base data from that element's first child node.
    /// </summary>
    public override void XmlWrite(XmlNode ParentNode)
    {
      XmlElement XmlElem = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
      DhXml.XmlWriteVersion(XmlElem, 1);
      base.XmlWrite(XmlElem);
    }

    public override void XmlRead(XmlNode Node)
    {
      XmlElement XmlElem = DhXml.XmlGetElement(Node);
      if (DhXml.XmlReadVersion(XmlElem, 1, mKlasseNaam) >= 1)
        base.XmlRead(XmlElem.ChildNodes[0]);
    }

    /// <summary>
    /// The extension is compared in lower case, so ".XML" is saved as XML.
    /// </summary>
    public override DhResultaat Opslaan()
    {
      DhResultaat ResOpslaan = null;
      string VolledigPad = DhBestandsSysteem.GeefVolledigPad(BestandsNaam);
      string PadNaam = Path.GetDirectoryName(VolledigPad);
      if (!DhBestandsSysteem.DirectoryBestaat(PadNaam)) {
        DhBestandsSysteem.MaakDirectory(PadNaam);
      }
      string extensie = Path.GetExtension(VolledigPad).ToLower();
      if (extensie == ".xml") {
        ResOpslaan = base.Opslaan();
      }
      else if (extensie == ".txt") {
        ((DhGeInhoud)Inhoud).Container.Dump(VolledigPad);
        ResOpslaan = new DhResultaat();
      }
      else {
        ((DhGeInhoud)Inhoud).Container.Write(VolledigPad);
        // Only the binary branch resets the change status here; the XML branch leaves that to
        // base.Opslaan.
        WijzigStatus = LorsaLin.eWijzigStatus.DhOnbepaald;
        ResOpslaan = new DhResultaat();
      }
      return ResOpslaan;
    }

    public override DhResultaat Lezen()
    {
      lock(ms_DocumentLezenLock) {
        DhResultaat Res = new DhResultaat();
        // When contents for this file name are already loaded, nothing is read and a default
        // result is returned.
        if (DhDocumentBeheer.GeefInhoud(BestandsNaam) == null) {
          string VolledigPad = DhBestandsSysteem.GeefVolledigPad(BestandsNaam);
          // An empty resolved path is treated the same as a missing file.
          if ((VolledigPad == "") || (!DhBestandsSysteem.BestandBestaat(VolledigPad))) {
            Res.Resultaat = false;
            Res.Melding = "Bestand " + BestandsNaam + " bestaat niet in de syvenex, buro of project map";
            return Res;
          }
          string extensie = Path.GetExtension(VolledigPad).ToLower();
          if (extensie == ".xml") {
            return base.Lezen();
          }
          else if (extensie == ".txt") {
            // Opslaan writes .txt as a text dump, which cannot be read back as contents.
            Res.Resultaat = false;
            Res.Melding = "Bestand " + BestandsNaam + " is een tekstdump en kan niet worden gelezen";
            return Res;
          }
          else {
            // Every extension other than .xml and .txt is read as binary.
            DhGeInhoud Inh = new DhGeInhoud();
            Inh.Container.Read(VolledigPad);
            // The container is read before it is assigned, so a failing Read leaves the current
            // Inhoud in place.
            Inhoud = Inh;
            WijzigStatus = LorsaLin.eWijzigStatus.DhOnbepaald;
          }
        }
        return Res;
      }
    }

    /// <summary>
    /// Same wrapping as XmlWrite; XmlLezen expects the base data as the first child node.
    /// </summary>
    public override void XmlOpslaan(XmlNode ParentNode)
    {
      XmlElement XmlElem = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
      DhXml.XmlWriteVersion(XmlElem, 1);
      base.XmlOpslaan(XmlElem);
    }

    public override void XmlLezen(XmlNode Node)
    {
      XmlElement XmlElem = DhXml.XmlGetElement(Node);
      if (DhXml.XmlReadVersion(XmlElem, 1, mKlasseNaam) >= 1)
        base.XmlLezen(XmlElem.ChildNodes[0]);
    }
#endregion

  }
}
