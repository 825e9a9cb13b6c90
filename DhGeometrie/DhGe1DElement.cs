/*
 * Wraps one polyline as a line-shaped drawing element and passes clipping, projection,
 * intersection, subtraction, parametrisation, extrusion, folding and repetition to that polyline.
 * Each resulting polyline or surface is wrapped in a new element built from this one and its
 * AfbeeldInfo. mPolylijn has its Parent reset to this element whenever it is replaced or read.
 * Setting Polylijn or transforming calls ClearCurrency, and BoundingBox is cached on the base and
 * refilled from the polyline only while the base value is null. Write stores the polyline before
 * the base element data, and Read must consume the same order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Runtime.InteropServices;

using IDhGeometrie;
using LorsaLin;

namespace DhGeometrie
{
	/// <summary>
	/// Declaratie van DhGe1DElement klasse.
	/// </summary>
	/// 
	[GuidAttribute("FB38E29E-21AB-43E6-A616-86526508E901")]
	[ClassInterface(ClassInterfaceType.None)]
	public class DhGe1DElement : DhGeElement, IDhGe1DElement
	{
		/// <summary>
		/// The element's geometry; every constructor, the Polylijn setter and Read set its Parent
		/// to this element.
		/// </summary>
		DhGePolylijn mPolylijn = null;

		public DhGe1DElement()
		{
			mPolylijn = new DhGePolylijn();
			mPolylijn.Parent = this;
		}
	
		/// <summary>
		/// Deep-copies the polyline through Copy so the new element shares no geometry with Object,
		/// then makes the copy its own child.
		/// </summary>
		public DhGe1DElement( DhGe1DElement Object )
			: base( Object )
		{
			mPolylijn = Object.mPolylijn.Copy() as DhGePolylijn;
			mPolylijn.Parent = this;
		}
	
		/// <summary>
		/// Goes through ZetPolylijn, so a polygon argument becomes a new plain polyline while any
		/// other polyline is stored by reference and shared with the caller.
		/// </summary>
		public DhGe1DElement( DhGePolylijn Polylijn )
		{
			ZetPolylijn( Polylijn );
			mPolylijn.Parent = this;
		}
	
		public DhGe1DElement( DhGeSchaalSet ISchaalSet )
			: base( ISchaalSet )
		{
			mPolylijn = new DhGePolylijn();
			mPolylijn.Parent = this;
		}
	
		public DhGe1DElement( DhGePolylijn Polylijn, DhGeSchaalSet ISchaalSet )
			: base( ISchaalSet )
		{
			ZetPolylijn( Polylijn );
			mPolylijn.Parent = this;
		}
	
		/// <summary>
		/// Takes base data from Element and AfbInfo but starts with an empty polyline; the
		/// operations below create elements this way and then assign Polylijn.
		/// </summary>
		public DhGe1DElement( DhGeElement Element, DhGeAfbeeldInfo AfbInfo )
			: base( Element, AfbInfo )
		{
			mPolylijn = new DhGePolylijn();
			mPolylijn.Parent = this;
		}
	
		public override string TypeNaam { get { return "Lijnvormig element"; } }

		//
		//	Eigenschappen
		//
		
		public DhGePolylijn Polylijn { get { return mPolylijn; } set { ZetPolylijn( value ); mPolylijn.Parent = this; ClearCurrency(); } }
		/// <summary>
		/// The base value is filled from the polyline only when it is null, so the cached box stays
		/// in use until the base value is reset.
		/// </summary>
		public override DhGeBoundingBox BoundingBox { get { if( base.BoundingBox == null ) { base.BoundingBox = mPolylijn.BoundingBox; } return base.BoundingBox; } }
		
		public override bool KanAfbeeldstijlDefinitieGebruiken { get { return true; } }
		
		/// <summary>
		/// Maakt een object aan dat hetzelfde is als het huidige object.
		/// </summary>
		/// <returns>Het gekopieerde object.</returns>
		public override object Copy()
		{
			return new DhGe1DElement( this );
		}

		/// <summary>
		/// Controleert of de twee objecten gelijk zijn in vorm, positie en
		/// grootte.
		/// </summary>
		/// <param name="GeometrieObject">Het te vergelijken object.</param>
		/// <param name="Verschillen">Resultaat met daarin de eventuele verschillen.</param>
		/// <returns>Waar als ze gelijk zijn.</returns>
		public override bool GeometrieEquals( DhGeObject GeometrieObject, DhResultaten Verschillen )
		{
			// A different element type counts as a difference; DoVerschilGevondenFunctie's result
			// is returned as the comparison outcome.
			if( !( GeometrieObject is DhGe1DElement ) )
			{
				return DoVerschilGevondenFunctie( new DhResultaat( "Elementtype", this ), Verschillen );
			}

			DhGe1DElement el = GeometrieObject as DhGe1DElement;

			// When the polylines differ, the method stops with false only if
			// DoVerschilGevondenFunctie returns false; otherwise it goes on to the base comparison
			// so more differences can be collected.
			if( !mPolylijn.GeometrieEquals( el.mPolylijn, Verschillen ) && !DoVerschilGevondenFunctie( new DhResultaat( "Polylijn", this ), Verschillen ) )
			{
				return false;
			}

			return base.GeometrieEquals( GeometrieObject, Verschillen );
		}

		/// <summary>
		/// Schrijft het object weg in een streaming bestand.
		/// </summary>
		/// <param name="Bestand">BinaryWriter object.</param>
		/// <exception cref="DhException">Als er ergens een fout optreedt.</exception>
		public override void Write( BinaryWriter Bestand )
		{
			// Version 3 layout is version int, polyline, base element data; Read accepts versions
			// 1 to 3 and must follow this order.
			int VersieNummer = 3;
			Bestand.Write( VersieNummer );
			mPolylijn.Write( Bestand );
			base.Write( Bestand );
		}

		/// <summary>
		/// Laadt het object.
		/// </summary>
		/// <param name="Bestand">BinaryReader object.</param>
		/// <exception cref="DhException">Als er ergens een fout optreedt.</exception>
		public override void Read( BinaryReader Bestand )
		{
			int VersieNummer = Bestand.ReadInt32();

			// Versions outside 1 to 3 are rejected before any further bytes are read.
			if( VersieNummer < 1 || VersieNummer > 3 )
			{
				throw new DhException( "Versienummer bij lezen van DhGe1DElement onjuist" );
			}
			if( VersieNummer >= 1 )
			{
				mPolylijn.Read( Bestand );
				mPolylijn.Parent = this;
			}
			// In versions 1 and 2 the style data sits before the base record. Version 2 stored
			// AfbeeldInfo and a 16-byte style Guid here, between polyline and base data; version 1
			// took the style id from DhGeReadHelp.
			if( VersieNummer < 3 )
			{
				if( VersieNummer >= 2 )
				{
					AfbeeldInfo.Read( Bestand );
					StijlObjectId = new Guid( Bestand.ReadBytes( 16 ) );
				}
				else
				{
					StijlObjectId = DhGeReadHelp.LaatsteObjectId;
				}
			}
			base.Read( Bestand );
			// For version 1 the display info is set from DhGeReadHelp after base.Read, so this
			// value replaces whatever base.Read assigned.
			if( VersieNummer == 1 )
			{
				AfbeeldInfo = DhGeReadHelp.LaatsteAfbeeldInfo;
			}
		}

		/// <summary>
		/// Schrijft het object weg in een streaming bestand in een compacte vorm.
		/// </summary>
		/// <param name="Bestand">BinaryWriter object.</param>
		/// <exception cref="DhException">Als er ergens een fout optreedt.</exception>
		public override void WriteCompact( BinaryWriter Bestand )
		{
			// The compact form holds only a version byte and the polyline, without base element
			// data.
			byte VersieNummer = 1;
			Bestand.Write( VersieNummer );
			mPolylijn.WriteCompact( Bestand );
		}

		/// <summary>
		/// Laadt het object vanuit een streaming bestand in een compacte vorm.
		/// </summary>
		/// <param name="Bestand">BinaryReader object.</param>
		/// <exception cref="DhException">Als er ergens een fout optreedt.</exception>
		public override void ReadCompact( BinaryReader Bestand )
		{
			byte VersieNummer = Bestand.ReadByte();

			// Only compact version 1 is accepted.
			if( VersieNummer < 1 || VersieNummer > 1 )
			{
				throw new DhException( "Versienummer bij compact lezen van DhGe1DElement onjuist" );
			}
			mPolylijn.ReadCompact( Bestand );
		}
		
		/// <summary>
		/// Geeft het object inclusief alle objecten eronder
		/// weer op de standaarduitvoer.
		/// </summary>
		public override void Dump()
		{
			Console.Write( "Object: " );
			Console.WriteLine( "DhGe1DElement" );
			Console.Write( "Polylijn: " );
			mPolylijn.Dump();
			Console.Write( "Element: " );
			base.Dump();
		}

		/// <summary>
		/// Geeft een string met samenvattende info over het object voor gebruik
		/// in de BoomViewer.
		/// </summary>
		public override string BoomViewerInfo
		{
			get
			{
				StringBuilder InfoStr = new StringBuilder();
				InfoStr.Append( "Polylijn: " );
				InfoStr.Append( mPolylijn.BoomViewerInfo );
				InfoStr.AppendLine();
				InfoStr.Append( base.BoomViewerInfo );
				return InfoStr.ToString();
			}
		}

		/// <summary>
		/// Transformeert de polylijn.
		/// </summary>
		/// <param name="Trans">De te gebruiken transformatie.</param>
		public override void Transformeer( DhGeTransformatie Trans )
		{
			mPolylijn.Transformeer( Trans );
			ClearCurrency();
		}

		/// <summary>
		/// Each piece the polyline yields becomes its own element with this element's base data and
		/// AfbeeldInfo; no pieces gives an empty collection.
		/// </summary>
		public override DhGeElementen KapAf( DhGeBasisVlakPlat Vlak )
		{
			DhGePolylijnen AfgekapteDelen = mPolylijn.KapAf( Vlak );
			DhGeElementen Elementen = new DhGeElementen( AfgekapteDelen.Count );
			for( int i = 0; i < AfgekapteDelen.Count; i++ )
			{
				DhGe1DElement e = new DhGe1DElement( this, AfbeeldInfo );
				e.Polylijn = AfgekapteDelen[i];
				Elementen.Add( e );
			}
			return Elementen;
		}

		public override DhGeElementen Projecteer( DhGeBasisVlakPlat Vlak )
		{
			DhGeElementen Elementen = new DhGeElementen();
			DhGePolylijn ProjectielijnII = mPolylijn.Projecteer( Vlak );
			// An empty projection produces no element, so the result holds zero or one element.
			if( ProjectielijnII.Count > 0 )
			{
				DhGe1DElement ProjectieII = new DhGe1DElement( this, AfbeeldInfo );
				ProjectieII.Polylijn = ProjectielijnII;
				Elementen.Add( ProjectieII );
			}
			return Elementen;
		}

		public override void SnijEnSplits( DhGe0DElement AnderElement )
		{
			//Geen doorsnedes met 0D elementen
		}
		
		public override void SnijEnSplits( DhGe1DElement AnderElement )
		{
			// Passes the other element's polyline to this polyline's SnijEnSplits.
			Polylijn.SnijEnSplits( AnderElement.Polylijn );
		}
		
		public override void SnijEnSplits( DhGe2DElement AnderElement )
		{
			// Reverses the dispatch so the surface element handles the line–surface case.
			AnderElement.SnijEnSplits( this );
		}

		public override void SnijEnSplits( DhGe3DElement AnderElement )
		{
			throw new DhException( "Nog niet geïmplementeerd" );
		}
		
		public override void SnijEnSplits( DhGeMaatElement AnderElement )
		{
			//Geen doorsnedes met maatlijnen
		}
		
		public override void SnijEnSplits( DhGeTekstElement AnderElement )
		{
			//Geen doorsnedes met teksten
		}
	
		public override DhGeElementen GeefVerschil( DhGe0DElement AfTeTrekken )
		{
			//Geen aftrek met 0D elementen
			return new DhGeElementen( this );
		}
		
		public override DhGeElementen GeefVerschil( DhGe1DElement AfTeTrekken )
		{
			//Geen aftrek met andere 1D elementen
			return new DhGeElementen( this );
		}
		
		public override DhGeElementen GeefVerschil( DhGe2DElement AfTeTrekken )
		{
			// Surfaces are the only element type subtracted from a line; each remaining polyline
			// piece becomes a new element, and the other overloads return this element unchanged.
			DhGePolylijnen Restpolylijnen = mPolylijn.GeefVerschil( AfTeTrekken.Oppervlak );
			DhGeElementen Verschillen = new DhGeElementen();
			for( int i = 0; i < Restpolylijnen.Count; i++ )
			{
				DhGe1DElement Verschil = new DhGe1DElement( this, AfbeeldInfo );
				Verschil.Polylijn = Restpolylijnen[i];
				Verschillen.Add( Verschil );
			}
			return Verschillen;
		}

		public override DhGeElementen GeefVerschil( DhGe3DElement AfTeTrekken )
		{
			throw new DhException( "Nog niet geïmplementeerd" );
		}
		
		public override DhGeElementen GeefVerschil( DhGeMaatElement AfTeTrekken )
		{
			//Geen aftrek met maatlijnen
			return new DhGeElementen( this );
		}
		
		public override DhGeElementen GeefVerschil( DhGeTekstElement AfTeTrekken )
		{
			//Geen aftrek met teksten
			return new DhGeElementen( this );
		}
		
		/// <summary>
		/// Cheap bounding-box rejection first, then the exact polyline test.
		/// </summary>
		public override bool OverlaptBox( DhGeBoundingBox Box )
		{
			if( !BoundingBox.Overlapt( Box ) )
			{
				return false;
			}
	
			return mPolylijn.OverlaptBox( Box );
		}
		
		/// <summary>
		/// Height info is parametrised from the original polyline's start point along the Z axis.
		/// When Opschonen fails on the new polyline the result is null, so callers must handle a
		/// missing element.
		/// </summary>
		public override DhGeElement Parametriseer( DhGeParameterMotor Motor )
		{
			DhGe1DElement GeparamElement = new DhGe1DElement( this, AfbeeldInfo );
			GeparamElement.Polylijn = mPolylijn.Parametriseer( Motor );
			if( GeparamElement.HoogteInfo != null )
			{
				GeparamElement.HoogteInfo.Parametriseer( mPolylijn.GeefStartPunt(), DhGeRichting.ZAs(), Motor );
			}
			if( !GeparamElement.Polylijn.Opschonen() ) return null;
			return GeparamElement;
		}

		/// <summary>
		/// Same as the other overload, but height info is left untouched.
		/// </summary>
		public override DhGeElement Parametriseer( DhGeObleroParameterMotor Motor )
		{
			DhGe1DElement GeparamElement = new DhGe1DElement( this, AfbeeldInfo );
			GeparamElement.Polylijn = mPolylijn.Parametriseer( Motor );
			if( !GeparamElement.Polylijn.Opschonen() ) return null;
			return GeparamElement;
		}

		public override void Opschonen()
		{
			// Unlike Parametriseer, which returns null, a polyline that fails Opschonen raises
			// DhException here.
			if( !mPolylijn.Opschonen() )
			{
				throw new DhException( "Polylijn is niet correct" );
			}
		}

		/// <summary>
		/// The height line starts at the polyline's start point with z replaced by RefHoogte and
		/// rises by Hoogte. For example, start (2,3,7), RefHoogte 1 and Hoogte 4 give a line from
		/// (2,3,1) to (2,3,5). Each extruded surface becomes a 2D element with HoogteInfo cleared.
		/// </summary>
		public override DhGeElementen MaakExtrusie( double RefHoogte, double Hoogte )
		{
			DhGePunt RefPunt = new DhGePunt( mPolylijn.GeefStartPunt() );
			RefPunt.z = RefHoogte;
			DhGePunt HoogtePunt = new DhGePunt( RefPunt );
			HoogtePunt.z += Hoogte;
			DhGeLijnSegment Hoogtelijn = new DhGeLijnSegment( RefPunt, HoogtePunt );
			DhGeOppervlakken Oppervlakken = mPolylijn.MaakExtrusie( Hoogtelijn );
			DhGeElementen Elementen = new DhGeElementen();
			for( int i = 0; i < Oppervlakken.Count; i++ )
			{
				DhGe2DElement Element = new DhGe2DElement( this, AfbeeldInfo );
				Element.HoogteInfo = null;
				Element.Oppervlak = Oppervlakken[i];
				Elementen.Add( Element );
			}
			return Elementen;
		}
		
		/// <summary>
		/// Deelt een polylijnelement op met de Oblero klapfunctionaliteit.
		/// Elementen waarbij het klapvlak of klaphoogte ontbreekt worden ongehanteerd 
		/// gelaten.
		/// </summary>
		/// <param name="KlapStatus">De klapstatus van het te verwerken element.</param>
		/// <param name="HoogteRichting">De richting in de ruimte waarop de hoogte is georienteerd.</param>
		/// <returns>Het aangepaste element.</returns>
		public override DhGeElement DeelObleroKlapUit( DhGeObleroKlapStatus KlapStatus, DhGeRichting HoogteRichting )
		{
			// Unfolded and negative-Z states go to the overload that takes AfbeeldInfo.
			if( KlapStatus == DhGeObleroKlapStatus.Ongeklapt || KlapStatus == DhGeObleroKlapStatus.NegatieveKlapZ )
			{
				return DeelObleroKlapUit( KlapStatus, AfbeeldInfo );
			}
			bool LaagNiveauBekend = false;
			Double VloerNiveau = 0;
			Double NokNiveau = 0;
			if( HoogteInfo != null )
			{
				LaagNiveauBekend = HoogteInfo.GeefAfbeeldHoogte( out VloerNiveau, out NokNiveau );
			}
			// Without HoogteInfo, or when it reports no display height, the result is null.
			if( !LaagNiveauBekend )
			{
				return null;
			}
			// Flattens the line onto a default flat plane; a null or empty projection gives null.
			DhGePolylijn Grondvlak = mPolylijn.Projecteer( new DhGeBasisVlakPlat() );
			if( Grondvlak == null || Grondvlak.Count == 0 )
			{
				return null;
			}
			//Filteren van hoogte naar puur horizontaal
			DhGeRichting HorRichting = new DhGeRichting( HoogteRichting );
			// Zeroing z keeps only the horizontal part of the height direction. A copy of the flat
			// line is shifted by VloerNiveau along it, and the line itself by VloerNiveau plus
			// NokNiveau. For example, direction (0,1,1), floor 2 and nok 3 give shifts (0,2,0) and
			// (0,5,0).
			HorRichting.z = 0;
			DhGeTransformatie HoogteVerplInferieur = new DhGeTransformatie( HorRichting * VloerNiveau );
			DhGePolylijn HoogteVloerLijn = Grondvlak.Copy() as DhGePolylijn;
			HoogteVloerLijn.Transformeer( HoogteVerplInferieur );
			
			DhGeTransformatie HoogteVerplSuperieur = new DhGeTransformatie( HorRichting * ( VloerNiveau + NokNiveau ) );
			Grondvlak.Transformeer( HoogteVerplSuperieur );
			//Vorm Opbouwen met verticale zijden
			DhGeLijnSegment BovenLijn = new DhGeLijnSegment( HoogteVloerLijn.GeefStartPunt(), HoogteVloerLijn.GeefEindPunt() );
			// If either end of the further-shifted line lies on the segment between the floor
			// copy's ends, the method returns null instead of building an outline.
			if( BovenLijn.Projecteer( Grondvlak.GeefStartPunt() ).Equals( Grondvlak.GeefStartPunt()) )
			{
				return null;
			}
			if( BovenLijn.Projecteer( Grondvlak.GeefEindPunt() ).Equals( Grondvlak.GeefEindPunt()) )
			{
				return null;
			}
	
			// Outline order: floor copy forward, an edge to the upper line's end point, the upper
			// line reversed through DraaiOm, then an edge back to the floor start.
			DhGePolygoon Buitenrand = new DhGePolygoon( HoogteVloerLijn );
			Buitenrand.AddLijn( Grondvlak.GeefEindPunt() );
			Grondvlak.DraaiOm();
			Buitenrand.Add( Grondvlak );
			Buitenrand.AddLijn( HoogteVloerLijn.GeefStartPunt() );
			DhGe2DElement GeklapOppElem = new DhGe2DElement( this, AfbeeldInfo );
			GeklapOppElem.Oppervlak.Buitenkant = Buitenrand;
			GeklapOppElem.HoogteInfo = null;
			return GeklapOppElem;
		}
		
		public override DhGeElement PlaatsAlsOppervlak( DhGeOppervlak Oppervlak )
		{
			// Converts the surface outline to global coordinates and uses it as the polyline of a
			// copy of this element.
			DhGe1DElement El = new DhGe1DElement( this );
			DhGePolygoon ElemPolyII = Oppervlak.BasisVlak.TransformeerNaarGlobaal( Oppervlak.Buitenkant );
			El.Polylijn = new DhGePolylijn( ElemPolyII );
			return El;
		}
		
		public override DhGeElement PlaatsAlsLijn( DhGePolylijn Polylijn )
		{
			// The setter runs ZetPolylijn, so a polygon is converted and a plain polyline is
			// shared with the caller.
			return new DhGe1DElement( this ) { Polylijn = Polylijn };
		}
		
		public override DhGeObject AfmetingVoorRepetitie( IDhGeModelDefinitie ModelDef)
		{
			// Returns the polyline itself; BewerkVormVoorRepetitie copies it before moving it.
			return mPolylijn;
		}
												
		/// <summary>
		/// Copies and moves the measured polyline, splits it at the outline and holes, then keeps
		/// the pieces inside the area whose outer edge is BuitenkantPlusGaten[0] and whose holes
		/// are the remaining entries. BuitenkantPlusGaten must hold at least the outer outline.
		/// </summary>
		public override DhGeElementen BewerkVormVoorRepetitie( DhGeObject AfmetingObject, DhGeTransformatie Verplaatsing, bool CorrigerenTegenRand, 
																DhGeOppervlak Oppervlak, DhGePolygonen BuitenkantPlusGaten )
		{
			DhGePolylijn VerplaatstePolyLijn = AfmetingObject.Copy() as DhGePolylijn;
			VerplaatstePolyLijn.Transformeer( Verplaatsing );
			
			VerplaatstePolyLijn.SnijEnSplits( BuitenkantPlusGaten );
			
			//CorrigerenTegenRand
			DhGePolygonen Gaten = new DhGePolygonen( BuitenkantPlusGaten.Count - 1 );
			Gaten.AddRange( BuitenkantPlusGaten, 1, BuitenkantPlusGaten.Count - 1);
			DhGeOppervlak Basis = new DhGeOppervlak( new DhGeBasisVlakPlat(), BuitenkantPlusGaten[0]);
			Basis.Gaten = Gaten;
			DhGePolylijnen DeelPolylijnen = VerplaatstePolyLijn.GeefDoorsnede( Basis );

			// Without edge correction, the whole moved polyline is kept whenever at least one
			// piece lies inside; with no piece inside, nothing is returned.
			if( !CorrigerenTegenRand )
			{
				if( DeelPolylijnen.Count > 0 )
				{
					DeelPolylijnen = new DhGePolylijnen();
					DeelPolylijnen.Add( VerplaatstePolyLijn );
				}
			}

			DhGeElementen Elementen = new DhGeElementen( DeelPolylijnen.Count );
			for( int i = 0; i < DeelPolylijnen.Count; i++ )
			{
				DhGe1DElement RepetitieDeel1D = new DhGe1DElement( this, AfbeeldInfo );
				RepetitieDeel1D.Polylijn = DeelPolylijnen[i];
				Elementen.Add( RepetitieDeel1D );
			}
			return Elementen;
		}
		
		public override DhGePunt GeefOorsprong()
		{
			// The origin of a line element is its polyline's start point.
			return mPolylijn.GeefStartPunt();
		}
	
		/// <summary>
		/// A polygon is turned into a new plain polyline through the copy constructor, while any
		/// other polyline is stored by reference; callers set Parent afterwards.
		/// </summary>
		private void ZetPolylijn( DhGePolylijn Polylijn )
		{
			if( Polylijn is DhGePolygoon )
			{
				mPolylijn = new DhGePolylijn( Polylijn );
				return;
			}
			mPolylijn = Polylijn as DhGePolylijn;
			return;
		}
	}
}
