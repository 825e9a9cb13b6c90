/*
 * Holds one flag per BouwStatusType in the DhGeSet base, which is sized to BouwStatusType.Laatste
 * entries and accessed through an indexer that takes the enum. Binary and XML storage each add a
 * version 1 marker in front of the base data. After reading binary data, the length is set back to
 * Laatste.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using LorsaLin;
using System.Runtime.InteropServices;

namespace DhGeometrie
{
  [Guid("12E65A85-18F2-4DEB-AABA-F1D38E6D5846")]
  [ClassInterface(ClassInterfaceType.None)]
  public class DhGeBouwStatusSet : DhGeSet
  {
    private const string mKlasseNaam = "DhGeometrie.DhGeBouwStatusSet";

    public DhGeBouwStatusSet()
      : base( (int)BouwStatusType.Laatste )
    {
    }

    public DhGeBouwStatusSet( DhGeBouwStatusSet Object )
      : base( Object )
    {
    }

    public DhGeBouwStatusSet( bool Waarde )
      : base( (int)BouwStatusType.Laatste, Waarde )
    {
    }

    public override string TypeNaam
    {
      get
      {
        return "Bouwstatus set";
      }
    }

    public override object Copy()
    {
      return new DhGeBouwStatusSet( this );
    }

    public override void Write( System.IO.BinaryWriter Bestand )
    {
      int Versie = 1;
      Bestand.Write( Versie );

      base.Write( Bestand );
    }

    public override void Read( System.IO.BinaryReader Bestand )
    {
      int Versie = Bestand.ReadInt32();
      if ( Versie < 1 || Versie > 1 )
      {
        throw new DhException( "Versienummer bij lezen van DhGeBouwStatusSet onjuist" );
      }

      if ( Versie >= 1 )
      {
        base.Read( Bestand );
        if ( Length != (int)BouwStatusType.Laatste )
        {
          // Keeps the set sized to the current enum when the stored data had another length.
          Length = (int)BouwStatusType.Laatste;
        }
      }
    }

    public override void XmlWrite( XmlNode ParentNode )
    {
      XmlElement elNode = DhXml.XmlCreateElement( ParentNode, mKlasseNaam );
      DhXml.XmlWriteVersion( elNode, 1 );

      base.XmlWrite( elNode );
    }

    public override void XmlRead( XmlNode Node )
    {
      XmlElement elNode = DhXml.XmlGetElement( Node );

      int Versie = DhXml.XmlReadVersion( elNode, 1, mKlasseNaam );

      if ( Versie >= 1 )
      {
        // The base data is read from the first child of this class's element, where XmlWrite
        // nested it.
        base.XmlRead( elNode.ChildNodes[0] );
      }
    }

    public override void Dump()
    {
      Console.Write( "Object: " );
      Console.WriteLine( "DhGeBouwStatusSet" );

      base.Dump();
    }

    public override string BoomViewerInfo
    {
      get
      { // IDhGeBoomViewer
        StringBuilder Info = new StringBuilder();
        foreach ( BouwStatusType lBouwStatus in Enum.GetValues( typeof( BouwStatusType ) ) )
        {
          // Onbepaald and Laatste are skipped; each status that is set is printed followed by ",
          // ", including the last one.
          if ( lBouwStatus != BouwStatusType.Onbepaald && lBouwStatus != BouwStatusType.Laatste && this[lBouwStatus] )
          { // Alleen als de bouwstatus gedefineerd en gezet is
            Info.Append( lBouwStatus );
            Info.Append( ", " );
          }
        }
        return Info.ToString();
      }
    }

    /// <summary>
    /// Casts the status to its int value and uses it as the index into the base set.
    /// </summary>
    new public bool this[BouwStatusType Status]
    {
      get
      {
        return base[(int)Status];
      }
      set
      {
        base[(int)Status] = value;
      }
    }
  }
}
