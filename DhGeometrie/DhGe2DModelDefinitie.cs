/*
 * Defines a reusable 2D model whose own elements are copied into a target model each time a
 * placement of it is expanded; Elementen returns the object itself. The definition has a code that
 * keys it in a DhGeModelDefinities collection, an optional layer and display info for placements,
 * and marker elements (reference, insert and click points). The markers are added through the
 * VoegXPuntToe methods and read back by scanning the elements. PlaatsAfhankelijkeElementen builds
 * one transformation from the placement, then copies, transforms and adds each visible element,
 * expanding nested placements recursively. Write and Read handle this class's fields before the
 * base class's data.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using LorsaLin;

namespace DhGeometrie
{
  [ClassInterface(ClassInterfaceType.None)]
  [Guid("DD040FBA-503D-40D8-86A4-A453E11E7B9A")]
  [System.Diagnostics.DebuggerDisplay("2D Modeldefinitie: {Code}")]
  public class DhGe2DModelDefinitie : DhGe2DModel, IDhGeModelDefinitie, IDhGeBoomViewer
  {
    private string mCode;
    private DhGeLaag mPlaatsLaag;
    private DhGeAfbeeldInfo mPlaatsAfbeeldInfo;
    /// <summary>
    /// Set only through the write-only HeeftBBPlaatsingen property and read by ClearCurrency, Dump
    /// and BoomViewerInfo; it is neither copied by the copy constructor nor serialized.
    /// </summary>
    private bool mHeeftBBPlaatsingen;

    public DhGe2DModelDefinitie() : base() 
    {
      mCode = "";
      mPlaatsLaag = null;
      mPlaatsAfbeeldInfo = new DhGeAfbeeldInfo( true );
      // Every new definition starts with one reference point at a default-constructed point, so
      // ReferentiePunt finds one unless it is removed later.
      VoegReferentiePuntToe( new DhGePunt());
      mHeeftBBPlaatsingen = false;
    }
    public DhGe2DModelDefinitie(DhGe2DModelDefinitie Object) : base(Object)
    {
      mCode = Object.mCode;
      if( Object.mPlaatsLaag == null )
      {
        mPlaatsLaag = null;
      }
      else
      {
        mPlaatsLaag = new DhGeLaag(Object.mPlaatsLaag);
      }
      // The layer and display info are deep copies here, unlike in CopyElementloos, and the
      // bounding-box flag below starts as false instead of being copied.
      mPlaatsAfbeeldInfo = new DhGeAfbeeldInfo(Object.mPlaatsAfbeeldInfo);
      mHeeftBBPlaatsingen = false;
    }

    public DhGe2DModelDefinitie(string Code) 
    {
      mCode = Code;
      mPlaatsLaag = null;
      mPlaatsAfbeeldInfo = new DhGeAfbeeldInfo( true );
      VoegReferentiePuntToe( new DhGePunt());
      mHeeftBBPlaatsingen = false;
    }

    public DhGe2DModelDefinitie(
      DhStringMappings Information, 
      DhGeBasisVlakPlat Snede,
      string Code, 
      DhGeLaag Laag, 
      DhGeAfbeeldInfo AfbeeldInfo) : base(Information, Snede)
    {
      mCode = Code;
      mPlaatsLaag = Laag;
      mPlaatsAfbeeldInfo = AfbeeldInfo;
      VoegReferentiePuntToe( new DhGePunt());
      mHeeftBBPlaatsingen = false;
    }

    public override string TypeNaam 
    {
      get { return "2D Model definitie"; }
    }

    public string Code
    { 
      get { return mCode; }
      set 
      { 
        // The owning collection keys its hashtable by Code, so renaming a stored definition would
        // leave it under its old key; the setter refuses while the parent is such a collection.
        if( Parent is DhGeModelDefinities )
        {
          throw new DhException("Code van modeldefinitie mag niet gewijzigd worden terwijl het in een verzameling zit");
        }
        mCode = value; 
      }
    }

    public DhGePunten ReferentiePunten 
    {
      get 
      {
        // Always holds exactly one point: the first reference point, or a default-constructed
        // point when the definition has none.
        DhGePunten Facet = new DhGePunten();
        DhGeReferentiePunt RefPunt = this.ReferentiePunt;
        if( RefPunt == null )
        {
          Facet.Add(new DhGePunt());
        }
        else
        {
          Facet.Add(RefPunt.Punt);
        }
        return Facet;
      }
    }

    public DhGePunten InvoegPunten
    {
      get
      {
        DhGePunten PuntenLijst = new DhGePunten();
        // Collects the points of all insert-point elements in index order; the list is empty when
        // there are none.
        for( Int32 i = 0; i < Count; i++)
        {
          DhGeInvoegPunt InvPunt = this[i] as DhGeInvoegPunt;
          if( InvPunt != null )
          {
            PuntenLijst.Add( InvPunt.Punt );
          }
        }
        return PuntenLijst;
      }
    }

    public DhGePunten AanklikPunten
    {
      get
      {
        DhGePunten PuntenLijst = new DhGePunten();
        for( Int32 i = 0; i < Count; i++)
        {
          DhGeAanklikPunt AanklikPunt = this[i] as DhGeAanklikPunt;
          if( AanklikPunt != null )
          {
            PuntenLijst.Add( AanklikPunt.Punt );
          }
        }
        return PuntenLijst;
      }
    }

    /// <summary>
    /// Laag waarin de plaatsing wordt aangebracht 
    /// </summary>
    public DhGeLaag PlaatsLaag
    {
      get { return mPlaatsLaag; }
      set { mPlaatsLaag = value; }
    }

    /// <summary>
    /// Afbeeldinformatie van de plaatsing
    /// </summary>
    public DhGeAfbeeldInfo PlaatsAfbeeldInfo
    {
      get { return mPlaatsAfbeeldInfo; }
      set { mPlaatsAfbeeldInfo = value; }
    }

    // Overschaduw in IDhGeModelDefinitie
    public DhGeElementen Elementen
    {
      // The definition is its own element collection, so interface callers work directly on this
      // object.
      get { return this; }
    }
    public bool HeeftBBPlaatsingen
    {
      set 
      {
        mHeeftBBPlaatsingen = value;
      }
    }

    public override Object Copy()
    {
      return new DhGe2DModelDefinitie(this);
    }

    public override Object CopyElementloos()
    {
      // Copies the cross-section plane but passes the layer and display info objects themselves,
      // so both definitions share them; the new one holds only the fresh reference point its
      // constructor adds.
      return new DhGe2DModelDefinitie(this.Info, SnedeVlak.Copy() as DhGeBasisVlakPlat, mCode, mPlaatsLaag, mPlaatsAfbeeldInfo);
    } 

    public virtual bool GeometrieEquals(
      DhGe2DModelDefinitie GeometrieObject,
      DhResultaten Verschillen)
    {
      DhGe2DModelDefinitie ModelDefinitie = GeometrieObject;
      // Each difference goes to DoVerschilGevondenFunctie; when that returns false the comparison
      // stops with false, otherwise it goes on and collects further differences.
      if( this.mCode != ModelDefinitie.mCode )
      {
        if( ! DhGeObject.DoVerschilGevondenFunctie( new DhResultaat("Code", this), Verschillen ))
        {
          return false;
        }
      }
      // If either layer is null they differ unless both are null; only two present layers are
      // compared in depth.
      if(( mPlaatsLaag == null ) || ( ModelDefinitie.mPlaatsLaag == null ))
      {
        if( this.mPlaatsLaag != ModelDefinitie.mPlaatsLaag )
        {
          if( ! DhGeObject.DoVerschilGevondenFunctie( new DhResultaat("Laag", this), Verschillen ))
          {
            return false;
          }
        }
      }
      else if( ! this.mPlaatsLaag.GeometrieEquals( ModelDefinitie.mPlaatsLaag, Verschillen ))
      {
        if( ! DhGeObject.DoVerschilGevondenFunctie( new DhResultaat("Laag", this), Verschillen ))
        {
          return false;
        }
      }
      if( ! this.mPlaatsAfbeeldInfo.GeometrieEquals( ModelDefinitie.mPlaatsAfbeeldInfo, Verschillen ) )
      {
        if( ! DhGeObject.DoVerschilGevondenFunctie( new DhResultaat("Afbeeld info", this), Verschillen ))
        {
          return false;
        }
      }
      // The base comparison runs last, after this class's own fields.
      if( ! base.GeometrieEquals( GeometrieObject, Verschillen ))
      {
        return false;
      }
      return true;
    }

    public bool GeometrieEquals(IDhGeModelDefinitie GeometrieObject, DhResultaten Verschillen)
    {
      if( GeometrieObject is DhGe2DModelDefinitie )
      {
        return GeometrieEquals( GeometrieObject as DhGe2DModelDefinitie, Verschillen );
      }
      // A definition of another type counts as a type difference, and whatever
      // DoVerschilGevondenFunctie returns is passed back unchanged.
      return  DhGeObject.DoVerschilGevondenFunctie( new DhResultaat("Modeldefinitietype", this), Verschillen );
    }

    public override void Write( System.IO.BinaryWriter Bestand )
    {
      // Layout: version 1, code, a flag telling whether a layer follows, the layer, the display
      // info, then the base data. Read expects exactly this order, and the bounding-box flag is
      // not stored.
      int VersieNr = 1;
      Bestand.Write( VersieNr );
      Bestand.Write( mCode );
      bool HeeftLaag = mPlaatsLaag != null;
      Bestand.Write( HeeftLaag );
      if( HeeftLaag )
      {
        mPlaatsLaag.Write( Bestand );
      }
      mPlaatsAfbeeldInfo.Write( Bestand );
      base.Write( Bestand );
    }

    public override void Read( System.IO.BinaryReader Bestand )
    {
      int VersieNr = Bestand.ReadInt32();
      // Only version 1 is accepted; any other number throws before anything else is read.
      if(VersieNr < 1 || VersieNr > 1)
      {
        throw new DhException("Versienummer bij lezen van DhGe2DModelDefinitie onjuist");
      }
      else if( VersieNr >= 1 )
      {
        mCode = Bestand.ReadString();
        if( Bestand.ReadBoolean() )
        {
          mPlaatsLaag = new DhGeLaag();
          mPlaatsLaag.Read( Bestand );
        }
        else
        {
          mPlaatsLaag = null;
        }
        // Reads into the display info object already held instead of creating a new one.
        mPlaatsAfbeeldInfo.Read( Bestand );
        base.Read( Bestand );
      }
    }

    public override void Dump()
    {
      Console.Write( "Object: ");
      Console.WriteLine( "DhGe2DModelDefinitie");

      Console.Write( "Code: ");
      Console.WriteLine( mCode );

      Console.Write( "Plaats laag: ");
      if( mPlaatsLaag == null )
      {
        Console.WriteLine( "Geen" );
      }
      else
      {
        mPlaatsLaag.Dump();
      }

      Console.Write( "Plaats afbeeld informatie: ");
      mPlaatsAfbeeldInfo.Dump();

      Console.Write( "HeeftBBPlaatsingen: ");
      Console.WriteLine( mHeeftBBPlaatsingen );

      base.Dump();
    }

    public override void ClearCurrency()
    {
      // The flag is cleared before the other models are told, so the propagation runs once per
      // setting of the flag; later calls only clear the base.
      if( this.mHeeftBBPlaatsingen )
      {
        this.mHeeftBBPlaatsingen = false;
        DhGeGeometrie Container = NaarContainer();

      
        // Without a geometry container there are no 3D, 2.5D or cross-section models to notify.
        if( Container != null )
        {
          Container.Model3D.ClearDefinitieCurrency( mCode );
          Container.Model2D5.ClearDefinitieCurrency( mCode );
          for( int i = 0; i < Container.Snedes.Count; i++)
          {
            Container.Snedes[i].ClearDefinitieCurrency( mCode );
          }
        }
      }
      base.ClearCurrency();
    }

    #region DhGeBoomViewer
    public override string BoomViewerNaam 
    {
      get
      {
        // With an empty code the base name is used, with the type name appended when they differ,
        // e.g. "X:2D Model definitie"; code "A1" gives "A1: 2D Model definitie".
        if( mCode == "" )
        {
          string Naam = base.BoomViewerNaam;
          if( Naam != TypeNaam )
          {
            Naam = Naam + ":" + TypeNaam;
          }
          return Naam;
        }
        else
        {
          return mCode + ": " + TypeNaam; 
        }
      }
    }
    public override string BoomViewerInfo
    {
      get
      {
        StringBuilder Info = new StringBuilder();
        Info.Append( "Plaats laag: ");
        if( mPlaatsLaag == null )
        {
          Info.Append( " geen" );
        }
        else
        {
          Info.Append( mPlaatsLaag.BoomViewerInfo );
        }
        Info.AppendLine();
        Info.Append( "Plaats Afbeeldinfo: ");
        Info.Append( mPlaatsAfbeeldInfo.BoomViewerInfo );
        Info.AppendLine();
        Info.Append( "Heeft Bounding box plaatsingen: ");
        Info.Append( mHeeftBBPlaatsingen );
        Info.AppendLine();
        Info.Append( base.BoomViewerInfo );
        return Info.ToString();
      }
    }
    #endregion

    #region Methodes van gemaakte plaatsing
    public virtual bool IsCompatibelMet(DhGeModelPlaatsing Plaatsing)
    {
      // The base definition accepts no placement, so PlaatsAfhankelijkeElementen throws for every
      // placement unless a subclass overrides this.
      return false;
    }
    public void PlaatsAfhankelijkeElementen(DhGeModelPlaatsing Plaatsing, DhGeElementen Model, DhGeObjectId DefObjectId, bool Eenmalig)
    {
      // Starts without a last non-symbol placement.
      PlaatsAfhankelijkeElementen(Plaatsing, Model, DefObjectId, Eenmalig, null);
    }

    /// <summary>Het eerste referentiepunt van de definitie, of null.</summary>
    public DhGeReferentiePunt ReferentiePunt
    {
      get
      {
        // Scans the elements in index order and returns the first reference point found.
        for (int i = 0; i < Count; i++)
          if (this[i] is DhGeReferentiePunt) return (DhGeReferentiePunt)this[i];
        return null;
      }
    }

    public void PlaatsAfhankelijkeElementen( DhGeModelPlaatsing Plaatsing, DhGeElementen Model, DhGeObjectId DefObjectId, bool Eenmalig, DhGeModelPlaatsing LaatsteNietSymboolPlaatsing)
    {
      if( ! this.IsCompatibelMet(Plaatsing))
      {
        throw new DhException("Kan " + Plaatsing.GetType().FullName + " " + Plaatsing.Code + " niet plaatsen met " + this.GetType().FullName);
      }

      // The element transformation combines the placement's location, an optional height shift and
      // the placement's transformation to global coordinates, multiplied in that order.
      DhGeTransformatie PlaatsingTrans = Plaatsing.GeefLokatieTransformatie();
      DhGeTransformatie ElementModelTrans = new DhGeTransformatie();
      // The shift applies only with height info and a nonzero reference height; a reference height
      // of 2.5 gives a translation by (0, 0, 2.5).
      if( Plaatsing.HoogteInfo != null )
      if( Plaatsing.HoogteInfo.ReferentieHoogte != 0 )
      {
        ElementModelTrans.Verplaats( new DhGePunt( 0, 0, Plaatsing.HoogteInfo.ReferentieHoogte) );
      }

      DhGeTransformatie Transformatie = (PlaatsingTrans * ElementModelTrans) * Plaatsing.NaarGlobaal;
      
      // Nu Z Overtarand, dit heeft invloed op verschalen en spiegelen einde als oblero overtarand
      // dit wordt aan het einde per element behandeld.
      DhGeObleroKlapStatus ObleroKlapStatus = DhGeModelPlaatsing.BepaalKlapTrans(Transformatie);
      DhGeRichting ZRichting = DhGeRichting.ZAs();
      Transformatie.Transformeer( ZRichting );

      List<DhGeElementRelatie> ElementRelatieLst = this.BepaalElementRelaties( );
      VerwerkElementRelaties( ElementRelatieLst );

      for( int i = 0; i < Count; i++ )
      {
        // Works on a copy so the definition's own elements stay unchanged; the copy takes the
        // original's parent, the placing object id and the placement's overrides.
        DhGeElement Element = this[i].Copy() as DhGeElement;
        Element.Parent = this[i].Parent;
        Element.ModelPlaatsingId = DefObjectId;
        Element.OverschrijfPlaatsing( Plaatsing, this, LaatsteNietSymboolPlaatsing );

        if( Element.IsZichtbaar( Model, Eenmalig ))
        {
          // BewerkVorm may turn one element into several, and each result is handled by its own
          // kind and the kind of target model.
          DhGeElementen Elementen = this.BewerkVorm( Plaatsing, Element, Model is DhGe2DModel );
          for( int j = 0; j < Elementen.Count; j++)
          {
            DhGeElement Element1 = Elementen[j];
            Element1.Parent = this[i].Parent;

            // Nested placements are handled for any model type; other elements are added only when
            // the model is 2D or 3D.
            if( Element1 is DhGeModelPlaatsing )
            {
              Element1.Transformeer( Transformatie );
              // With Eenmalig the nested placement goes into the model as one transformed element
              // instead of being expanded.
              if( Eenmalig )
              {
                Model.Add( Element1 );
              }
              else
              {
                DhGeModelPlaatsing NestedModelPlaatsing = Element1 as DhGeModelPlaatsing;
                // This compares the nested placement's code with this definition's own code only.
                if( NestedModelPlaatsing.Code == mCode )
                {
                  throw new DhException("Recursieve plaatsing aangetroffen met code " + mCode);
                }
                DhGeModelPlaatsing BasisNietSymboolPlaatsing;
                // A nested symbol placement inherits the nearest non-symbol placement: the outer
                // one, or the one passed down when the outer is itself a symbol; a nested
                // non-symbol placement becomes its own base.
                if( NestedModelPlaatsing is DhGe2DSymboolPlaatsing )
                {
                  if( Plaatsing is DhGe2DSymboolPlaatsing )
                  {
                    BasisNietSymboolPlaatsing = LaatsteNietSymboolPlaatsing;
                  }
                  else
                  {
                    BasisNietSymboolPlaatsing = Plaatsing;
                  }
                }
                else
                {
                  BasisNietSymboolPlaatsing = NestedModelPlaatsing;
                }
                int Aantal = Model.Count;

                NestedModelPlaatsing.PlaatsAfhankelijkeElementen( Model, DefObjectId, BasisNietSymboolPlaatsing );

                // Walks back over only the elements the expansion added so removals don't shift
                // unvisited indices; e.g. with Aantal 5 and Count 8, k is 7, 6, 5.
                for( int k = Model.Count - 1; k >= Aantal; k--)
                {
                  if( ! Model[k].PlaatsenBijModelPlaatsing )
                  {
                    Model.RemoveAt( k );
                  }
                }
              }
            }
            else if( Model is DhGe2DModel )
            {
              Element1.Transformeer( Transformatie );
              // Only the element returned here is added to the model; when it is null nothing is
              // added for this element.
              DhGeElement OvertarandOblero1 = Element1.DeelObleroKlapUit( ObleroKlapStatus, ZRichting );
              if( OvertarandOblero1 != null )
              {
                Model.Add( OvertarandOblero1 );
              }
            }
            else if( Model is DhGe3DModel )
            {
              // Height processing can yield several elements, which are transformed together and
              // then added one by one.
              DhGeElementen ElementenMetHoogte = DhGeModelPlaatsing.VerwerkHoogte( Element1.HoogteInfo, Element1, true );
              ElementenMetHoogte.Transformeer( Transformatie );
              for( int k = 0; k < ElementenMetHoogte.Count; k++)
              {
                Model.Add( ElementenMetHoogte[k]);
              }
            }
          }
        }
      }
    }

    public virtual DhGeElementen BewerkVorm( DhGeModelPlaatsing Model, DhGeElement Element, bool Voor2D )
    {
      // In Basisapp kan dit overschreven worden voor voorkeuren zoals
      // Geen enkelvoudige plaatsingen (alleen maar symbool plaatsingen)
      // Afwezige tekstverschalingen.
      return new DhGeElementen() {Element};
    }
    #endregion
    
    /// <summary>
    /// Each marker is wrapped with a new DhGeSchaalSet(true) and added as an ordinary element,
    /// which is how ReferentiePunt, InvoegPunten and AanklikPunten find it.
    /// </summary>
    public void VoegReferentiePuntToe( DhGePunt Punt )
    {
      DhGeReferentiePunt ReferentiePunt = new DhGeReferentiePunt( Punt, new DhGeSchaalSet(true));
      this.Add( ReferentiePunt );
    }
    public void VoegAanklikPuntToe( DhGePunt Punt )
    {
      DhGeAanklikPunt AanklikPunt = new DhGeAanklikPunt( Punt, new DhGeSchaalSet( true ));
      this.Add( AanklikPunt );
    }
    public void VoegInvoegPuntToe( DhGePunt Punt )
    {
      DhGeInvoegPunt InvoegPunt = new DhGeInvoegPunt( Punt, new DhGeSchaalSet(true));
      this.Add( InvoegPunt );
    }
    public virtual DhGeModelPlaatsing MaakPlaatsing(double XRekking, double YRekking, double ZRekking)
    {
      // Both MaakPlaatsing overloads always throw here; a subclass has to override them to produce
      // a placement.
      throw new DhException("Maak plaatsing is niet overridden in een DhGe2DModelDefinitie");
    }
    public virtual DhGeModelPlaatsing MaakPlaatsing()
    {
      throw new DhException("Maak plaatsing is niet overridden in een DhGe2DModelDefinitie");
    }

    public override DhGeRichtingen GeefVrijheidsRichtingen()
    {
      DhGeRichtingen VrijheidsRichtingen = new DhGeRichtingen();
      DhGeElementen ElementenMetVariabeleHoogte = this.GeefElementenMetVariabeleHoogte();
      // The cross-section plane normal is the only free direction, present when at least one
      // element has variable height; otherwise the list is empty.
      if( ElementenMetVariabeleHoogte.Count > 0 )
      {
        VrijheidsRichtingen.Add( SnedeVlak.Normaal );
      }
      return VrijheidsRichtingen;
    }
  }
}
