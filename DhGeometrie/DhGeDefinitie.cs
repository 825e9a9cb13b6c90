/*
 * Gives a definition object a versioned binary format and a tree-viewer face, and leaves all
 * stored data to DhBasisObject. Write puts an Int32 version 1 before the base data, and Read
 * rejects any other version. The tree view shows the type's full name, the text from Dump(out) as
 * info, and no child branches.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using LorsaLin;
using IDhGeometrie;

namespace DhGeometrie
{
  [Guid("B8F1B7E3-F819-4C1E-857A-0A8C938B688F")]
  [ClassInterface(ClassInterfaceType.None)]
  public class DhGeDefinitie : DhBasisObject, IDhGeDefinitie, IDhGeBoomViewer
  {
    // Constructoren ------------------------------------------------------------------------------

    public DhGeDefinitie()
      : base()
    {
    }

    public DhGeDefinitie( DhGeDefinitie Object )
      : base( Object )
    {
    }

    // Methoden (object) --------------------------------------------------------------------------

    public override bool Equals( IDhBasisObject PA )
    {
      return base.Equals( PA );
    }

    public override IDhBasisObject Copy()
    {
      return new DhGeDefinitie( this );
    }

    public override void Write( BinaryWriter Bestand )
    {
      int lVersie = 1;
      Bestand.Write( lVersie );

      base.Write( Bestand );
    }

    public override void Read( BinaryReader Bestand )
    {
      int lVersie = Bestand.ReadInt32();
      if ( lVersie < 1 || lVersie > 1 )
      {
        throw new DhException( "Versienummer bij lezen van DhGeDefinitie onjuist" );
      }

      base.Read( Bestand );
    }

    public override void Dump()
    {
      Console.Write( "Object: " );
      Console.WriteLine( "DhGeDefinitie" );

      base.Dump();
    }

    // IDhGeBoomViewer ----------------------------------------------------------------------------

    public virtual string BoomViewerNaam
    {
      get
      {
        return GetType().FullName;
      }
    }

    public virtual string BoomViewerInfo
    {
      get
      {
        string lInfo = "";
        Dump( out lInfo );
        return lInfo;
      }
    }

    public virtual List<IDhGeBoomViewer> BoomViewerTakken
    {
      get
      {
        return new List<IDhGeBoomViewer>();
      }
    }

    public virtual bool GeometrieEquals( IDhBasisObject GeometrieObject, DhResultaten Verschillen )
    {
      // Any DhGeDefinitie counts as geometrically equal, and Verschillen is never filled.
      return (GeometrieObject is DhGeDefinitie);
    }
  }
}
