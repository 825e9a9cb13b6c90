/*
 * Holds an rfa document as an opaque byte array: Read takes the whole stream into memory and Write
 * emits those bytes unchanged. Opslaan resolves BestandsNaam to a full path, creates the directory
 * if needed, and hands the object to DhBestandsSysteem.SchrijfBinair. Lezen, under a lock shared
 * by all instances, first asks DhDocumentBeheer for contents and reads from disk only when none
 * are returned. XML storage wraps the base class data in a version-1 element named after this
 * class.
 */
using System;
using System.IO;
using System.Xml;

using LorsaLin;

namespace DhDocument
{
  //------------------------------------------------------------------------------------------
  /// <summary>
  /// Aanmaken en beheren van rfa code documenten
  /// </summary>
  //------------------------------------------------------------------------------------------
  [System.Runtime.InteropServices.Guid("af69a8fa-cbfe-4edd-bb27-b2a2ba695148")]
  [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
  public class DhRfaDocument : DhBasisDocument
  {
    //---------------------------------------------------------------------------------------------
    /// <summary>
    /// Naam van de klasse voor XML opslag
    /// </summary>
    const string mKlasseNaam = "DhDocument.DhRfaDocument";

    //---------------------------------------------------------------------------------------------
    /// <summary>
    /// Initialiseert met een leeg rfa document
    /// </summary>
    //---------------------------------------------------------------------------------------------
    public DhRfaDocument()
    {
    }

    //---------------------------------------------------------------------------------------------
    /// <summary>
    /// Initialiseert met een bestaand rfa document
    /// </summary>
    /// <param name="Doc">Document dat moet worden gedupliceerd.</param>
    //---------------------------------------------------------------------------------------------
    public DhRfaDocument( DhRfaDocument Doc ) : base( Doc )
    {
      // The copy gets its own array, so changing either document's bytes leaves the other alone; a
      // null array stays null.
      EigBytes = ( Doc.EigBytes == null ) ? null : ( byte [ ] ) Doc.EigBytes.Clone();
    }

    //---------------------------------------------------------------------------------------------
    /// <inheritdoc/>
    //---------------------------------------------------------------------------------------------
    public override LorsaLin.IDhBasisObject Copy()
    {
      // Goes through the copy constructor, so base(Doc) duplicates the base state and the bytes
      // are cloned.
      return new DhRfaDocument( this );
    }

    //---------------------------------------------------------------------------------------------
    private byte [ ] EigBytes;

    //---------------------------------------------------------------------------------------------
    /// <inheritdoc/>
    //---------------------------------------------------------------------------------------------
    public override void Write( System.IO.BinaryWriter Bestand )
    {
      // A document that was never read has null bytes; Write then outputs nothing instead of
      // throwing.
      if ( EigBytes != null )
      {
        Bestand.Write( EigBytes );
      }
    }

    //---------------------------------------------------------------------------------------------
    /// <inheritdoc/>
    //---------------------------------------------------------------------------------------------
    public override void Read( System.IO.BinaryReader Bestand )
    {
      // The length is that of the whole base stream, not what remains; if the reader is not at
      // position 0, ReadBytes returns only the bytes left.
      EigBytes = Bestand.ReadBytes( ( int ) Bestand.BaseStream.Length );
    }

    //---------------------------------------------------------------------------------------------
    /// <summary>
    /// Object opslaan naar .rfa.dh file
    /// </summary>
    /// <returns>Status resultaat</returns>
    //---------------------------------------------------------------------------------------------
    public override DhResultaat Opslaan()
    {
      // Resolved the same way Lezen finds the file, so a saved document can be read back under the
      // same name.
      string VolledigPad = DhBestandsSysteem.GeefVolledigPad( BestandsNaam );

      string Dir = System.IO.Path.GetDirectoryName( VolledigPad );
      // A missing target directory is created first so the write does not fail on a new path.
      if ( !DhBestandsSysteem.DirectoryBestaat( Dir ) )
      {
        DhBestandsSysteem.MaakDirectory( Dir );
      }
      string Extensie = System.IO.Path.GetExtension( VolledigPad ).ToLower();
      DhBestandsSysteem.SchrijfBinair( this, VolledigPad );
      // The outcome of the write is not inspected; the result returned is a freshly created
      // default one.
      return new DhResultaat();
    }

    //---------------------------------------------------------------------------------------------
    /// <inheritdoc/>
    //---------------------------------------------------------------------------------------------
    public override DhResultaat Lezen()
    {
      // The lock is static, so at most one Lezen runs at a time across all DhRfaDocument
      // instances.
      lock ( ms_DocumentLezenLock )
      {
        DhResultaat Res = new DhResultaat();

        // When DhDocumentBeheer has contents for this name, nothing is read from disk and the
        // default result is returned.
        object Inhoud = DhDocumentBeheer.GeefInhoud( BestandsNaam );
        if ( Inhoud == null )
        {
          string VolledigPad = DhBestandsSysteem.GeefVolledigPad( BestandsNaam );

          // An empty resolved path and a path to a file that does not exist both end in a failed
          // result with a message naming the file.
          if ( ( VolledigPad == "" )
            || ( !DhBestandsSysteem.BestandBestaat( VolledigPad ) ) )
          {
            Res.Resultaat = false;
            Res.Melding = "Bestand " + BestandsNaam +
              " bestaat niet in de syvenex, buro of project map";
            return Res;
          }


          // Only after loading from disk is the status reset to DhOnbepaald; the cache path leaves
          // the status untouched.
          DhBestandsSysteem.LeesBinair( this, VolledigPad );
          WijzigStatus = eWijzigStatus.DhOnbepaald;
        }

        return Res;
      }
    }

    /// <summary>
    /// Shared by every instance and never replaced, so it serialises all reads.
    /// </summary>
    private static object ms_DocumentLezenLock = new object();

    //---------------------------------------------------------------------------------------------
    /// <inheritdoc/>
    //---------------------------------------------------------------------------------------------
    public override void XmlOpslaan( XmlNode ParentNode )
    {
      // The base class data is written inside this element, so the element name and version tag
      // wrap it.
      XmlElement Node = DhXml.XmlCreateElement( ParentNode, mKlasseNaam );
      DhXml.XmlWriteVersion( Node, 1 );

      base.XmlOpslaan( Node );
    }

    //---------------------------------------------------------------------------------------------
    /// <inheritdoc/>
    //---------------------------------------------------------------------------------------------
    public override void XmlLezen( XmlNode Node )
    {
      XmlElement ThisNode = LorsaLin.DhXml.XmlGetElement( Node );

      // Versions are accepted up to 1; with a version below 1 nothing is read and the object keeps
      // its current state.
      int Versie = DhXml.XmlReadVersion( ThisNode, 1, mKlasseNaam );
      if ( Versie >= 1 )
      {
        // The base data is taken from the first child, matching XmlOpslaan, where the base writes
        // into this element.
        base.XmlLezen( ThisNode.ChildNodes[ 0 ] );
      }
    }
  }
}
