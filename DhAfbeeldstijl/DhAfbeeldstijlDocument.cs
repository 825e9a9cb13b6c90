/*
 * Loads and saves a drawing style document, either through the base document's XML handling or,
 * for any other extension, as a binary geometry container file. Lezen skips reading when
 * DhDocumentBeheer already holds content for the file name. After a successful read it resolves
 * any line styles that DhGeGeometrie has queued for conversion against pen definitions from
 * Pennen.dhg or Pennen.xml. Opslaan and XmlOpslaan both give each drawing style definition a fresh
 * ObjectId before writing and put the old IDs back afterwards through a dictionary passed between
 * the two private helpers, so the definitions keep their in-memory IDs.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml;
using System.IO;

using LorsaLin;
using DhGeometrie;
using DhDocument;

namespace DhAfbeeldstijl
{
  #region Interface IDhAfbeeldstijlDocument =================================

  [Guid("A1F8FA6C-4C6A-4F32-A71E-1EED8698728E")]
  [ComVisible(true)]
  public interface IDhAfbeeldstijlDocument
  {
    DhResultaat Lezen();
    void ForceerBestandsNaam(String VolledigPad);
  }

  #endregion Interface IDhAfbeeldstijlDocument

  #region Object DhAfbeeldstijlDocument =======================================

  [Guid("CBC4C886-9E93-499F-B7ED-D019D6FEF583")]
  [ClassInterface(ClassInterfaceType.None)]
  [ComVisible(true)]
  public class DhAfbeeldstijlDocument : DhBasisDocument, IDhAfbeeldstijlDocument
  {
    #region Constructors ====================================================

    public DhAfbeeldstijlDocument()
      : base()
    {
    }

    public DhAfbeeldstijlDocument(DhAfbeeldstijlDocument Doc)
      : base(Doc)
    {
    }

    /// <summary>
    /// Called only by ContextCopy: takes the ObjectId and context of the base copy so the result
    /// has this document's type.
    /// </summary>
    private DhAfbeeldstijlDocument(DhBasisDocument Doc)
    {
      ObjectId = Doc.ObjectId;
      ContextReplace(Doc);
    }

    #endregion Constructors

    #region Methods ===========================================================

    #region Algemeen

    public override IDhBasisObject Copy()
    {
      DhAfbeeldstijlDocument retObject = new DhAfbeeldstijlDocument(this);

      return (retObject);
    }

    public override IDhBasisObject ContextCopy()
    {
      return (new DhAfbeeldstijlDocument(base.ContextCopy() as DhDocument.DhBasisDocument));
    }

    #endregion Algemeen

    #region Bestand

    public override void Write(BinaryWriter Bestand)
    {
      Int32 Version = 1;
      Bestand.Write(Version);
      base.Write(Bestand);
    }

    public override void Read(BinaryReader Bestand)
    {
      Int32 Version = Bestand.ReadInt32();
      // Only version 1 is accepted; any other number throws DhException before the base data is
      // read.
      if ((Version < 1) || (Version > 1))
        throw (new DhException("Illegaal versienummer bij lezen van DhAfbeeldstijlDocument"));
      if (Version >= 1)
        base.Read(Bestand);
    }

    public override void XmlWrite(XmlNode ParentNode)
    {
      XmlElement mainNode = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
      DhXml.XmlWriteVersion(mainNode, 1);

      base.XmlWrite(mainNode);
    }

    public override void XmlRead(XmlNode Node)
    {
      XmlElement mainNode = DhXml.XmlGetElement(Node);
      int version = DhXml.XmlReadVersion(mainNode, 1, mKlasseNaam);
      if (version >= 1)
        base.XmlRead(mainNode.ChildNodes[0]);
    }

    #endregion Bestand

    #region Opslaan

    public override DhResultaat Opslaan()
    {
      DhResultaat retResultaat = null;

      String PathFileName = DhBestandsSysteem.GeefVolledigPad(BestandsNaam);

      String ExportFolder = Path.GetDirectoryName(PathFileName);
      if (!DhBestandsSysteem.DirectoryBestaat(ExportFolder))
        DhBestandsSysteem.MaakDirectory(ExportFolder);

      // The extension decides the format: .xml in any letter case goes through the base document,
      // and everything else is written directly from the geometry container.
      if (Path.GetExtension(PathFileName).ToLower() == ".xml")
      {
        retResultaat = base.Opslaan();
      }
      else
      {
        Dictionary<Guid, Guid> ObjectIdsMapping = new Dictionary<Guid, Guid>();
        // Must run before writing and be undone afterwards; the mapping goes from each new ID to
        // the original one.
        VeranderTekenstijlDefinitieIds(ObjectIdsMapping);

        (Inhoud as DhGeInhoud).Container.Write(PathFileName);

        VeranderTekenstijlDefinitieIdsTerug(ObjectIdsMapping);

        // The binary path sets the status and result itself, because the base Opslaan is not
        // called here.
        WijzigStatus = eWijzigStatus.DhOnbepaald;
        retResultaat = new DhResultaat();
      }

      return (retResultaat);
    }

    #endregion Opslaan

    #region Lezen

    public override DhResultaat Lezen()
    {
      DhResultaat retResultaat = new DhResultaat();

      // Content already registered under this file name is not read again, and the freshly created
      // result is returned.
      if (DhDocumentBeheer.GeefInhoud(BestandsNaam) == null)
      {
        String PathFileName = DhBestandsSysteem.GeefVolledigPad(BestandsNaam);

        // An unresolved or nonexistent path fails with a message in the result instead of
        // throwing.
        if ((PathFileName == "") || (!DhBestandsSysteem.BestandBestaat(PathFileName)))
        {
          retResultaat.Resultaat = false;
          retResultaat.Melding = "Bestand " + BestandsNaam + " bestaat niet in de syvenex, buro of project map";
          return retResultaat;
        }

        if (Path.GetExtension(PathFileName).ToLower() == ".xml")
        {
          retResultaat = base.Lezen();
        }
        else
        {
          DhGeInhoud inhoud = new DhGeInhoud();
          inhoud.Container.Read(PathFileName);
          Inhoud = inhoud;
          WijzigStatus = eWijzigStatus.DhOnbepaald;
        }

        // Line styles queued in the static list are resolved against the pen definitions;
        // LosPennenOp receives a copy of that list.
        if (retResultaat.Resultaat == true && DhGeGeometrie.TeConverterenLijnStijlen.Count > 0)
        {
          List<DhGeLijnStijl> lijnstijlen = new List<DhGeLijnStijl>(DhGeGeometrie.TeConverterenLijnStijlen);
          DhGeDefinities pennen = LeesPennen();
          DhGeGeometrie.LosPennenOp(lijnstijlen, pennen);
        }
      }
      return (retResultaat);
    }

    #endregion Lezen

    #region XMLOpslaan

    public override void XmlOpslaan(XmlNode ParentNode)
    {
      Dictionary<Guid, Guid> ObjectIdsMapping = new Dictionary<Guid, Guid>();
      // IDs are swapped before the base writes and restored after, the same as the binary path in
      // Opslaan.
      VeranderTekenstijlDefinitieIds(ObjectIdsMapping);

      XmlElement mainNode = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
      DhXml.XmlWriteVersion(mainNode, 1);

      base.XmlOpslaan(mainNode);

      VeranderTekenstijlDefinitieIdsTerug(ObjectIdsMapping);
    }

    #endregion XMLOpslaan

    #region XMLLezen

    public override void XmlLezen(XmlNode Node)
    {
      XmlElement mainNode = DhXml.XmlGetElement(Node);
      int version = DhXml.XmlReadVersion(mainNode, 1, mKlasseNaam);
      if (version >= 1)
        base.XmlLezen(mainNode.ChildNodes[0]);
    }

    #endregion XMLLezen

    #endregion Methods

    #region Private ===========================================================

    private const String mKlasseNaam = "DhAfbeeldstijl.DhAfbeeldstijlDocument";
    
    /// <summary>
    /// Looks in the DigiHuis-level style folder for Pennen.dhg, then Pennen.xml; when neither
    /// exists it returns the definitions of a new, empty content.
    /// </summary>
    private DhGeDefinities LeesPennen()
    {
      DhAfbeeldstijlDocument doc = new DhAfbeeldstijlDocument();

      String mapPennen = DhConfiguratie.GeefAfbeeldstijlenPad(DhConfiguratie.NivoType.DigiHuis);



      doc.BestandsNaam = mapPennen + Path.DirectorySeparatorChar + "Pennen" + ".dhg";

      DhGeInhoud pennen = null;
      if (DhBestandsSysteem.BestandBestaat(DhBestandsSysteem.GeefVolledigPad(doc.BestandsNaam)))
      {
        doc.Lezen();
        pennen = doc.Inhoud as DhGeInhoud;
      }
      else
      {
        doc.BestandsNaam = mapPennen + Path.DirectorySeparatorChar + "Pennen" + ".xml";
        if (DhBestandsSysteem.BestandBestaat(DhBestandsSysteem.GeefVolledigPad(doc.BestandsNaam)))
        {
          doc.Lezen();
          pennen = doc.Inhoud as DhGeInhoud;
        }
        else
        {
          pennen = new DhGeInhoud();
          doc.Inhoud = pennen;
        }
      }

      return pennen.Container.AfbeeldDefinities;
    }

    private void VeranderTekenstijlDefinitieIds(Dictionary<Guid, Guid> ObjectIdsMapping)
    {
      DhGeInhoud inhoud = Inhoud as DhGeInhoud;
      if (inhoud != null)
      {
        if (inhoud.Container != null)
        {
          foreach (DhGeDefinitie item in inhoud.Container.AfbeeldDefinities)
          {
            if (item is DhGeTekenStijlDefinitie)
            {
              DhGeTekenStijlDefinitie definitie = item as DhGeTekenStijlDefinitie;

              // The drawing style itself also gets a new ID, which is not recorded in the mapping
              // and so is not restored.
              definitie.TekenStijl.ObjectId = Guid.NewGuid();

              Guid tempGuid = definitie.ObjectId;
              definitie.ObjectId = Guid.NewGuid();
              // Keyed by the new ID so the restore pass can look up the original by the
              // definition's current ObjectId.
              ObjectIdsMapping.Add(definitie.ObjectId, tempGuid);
            }
          }
        }
      }
    }

    private void VeranderTekenstijlDefinitieIdsTerug(Dictionary<Guid, Guid> ObjectIdsMapping)
    {
      DhGeInhoud inhoud = Inhoud as DhGeInhoud;
      if (inhoud != null)
      {
        if (inhoud.Container != null)
        {
          foreach (DhGeDefinitie item in inhoud.Container.AfbeeldDefinities)
          {
            if (item is DhGeTekenStijlDefinitie)
            {
              DhGeTekenStijlDefinitie definitie = item as DhGeTekenStijlDefinitie;

              Guid temp;
              // A definition missing from the mapping ends with Guid.Empty, because TryGetValue
              // leaves temp at its default and that value is written back.
              ObjectIdsMapping.TryGetValue(definitie.ObjectId, out temp);
              definitie.ObjectId = temp;
            }
          }
        }
      }
    }

    /// <summary>
    /// Explicit implementation so COM clients reach the base ForceerBestandsNaam through
    /// IDhAfbeeldstijlDocument.
    /// </summary>
    void IDhAfbeeldstijlDocument.ForceerBestandsNaam(String VolledigPad)
    {
      base.ForceerBestandsNaam(VolledigPad);
    }

    #endregion Private
  }

  #endregion DhAfbeeldstijlDocument
}
