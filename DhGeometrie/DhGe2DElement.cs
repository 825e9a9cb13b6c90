/*
 * Wraps one surface as an area element and passes clipping, projection, intersection, subtraction,
 * parametrisation, extrusion, folding and repetition to it. Each result is wrapped in a new
 * element built from this one. mOppervlak keeps this element as Parent, and replacing it or
 * transforming calls ClearCurrency. BoundingBox is cached on the base and refilled only while the
 * base value is null. Projection can produce line elements when the surface projects to a
 * polyline, and extruding a flat surface produces a DhGe3DExtrusie. Write stores the surface
 * before the base data, and Read must match that order.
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
	/// Declaratie van DhGe2DElement klasse.
	/// </summary>
	/// 
	[GuidAttribute("71DDB8AF-D1F2-4945-886D-E6983E1C11C8")]
	[ClassInterface(ClassInterfaceType.None)]
	public class DhGe2DElement : DhGeElement, IDhGe2DElement
	{
		/// <summary>
		/// The element's geometry; each constructor, the Oppervlak setter and Read set its Parent
		/// to this element.
		/// </summary>
		DhGeOppervlak mOppervlak = null;
		
		public DhGe2DElement()
			: base()
		{
			mOppervlak = new DhGeOppervlak();
			mOppervlak.Parent = this;
		}

		public DhGe2DElement( DhGe2DElement Object )
			: base( Object )
		{
			// Deep-copies the surface so the copy shares no geometry with Object.
			mOppervlak = Object.mOppervlak.Copy() as DhGeOppervlak;
			mOppervlak.Parent = this;
		}

		/// <summary>
		/// Stores the given surface itself, not a copy, and reparents it to this element, so the
		/// caller's object is changed.
		/// </summary>
		public DhGe2DElement( DhGeOppervlak Oppervlak )
			: base()
		{
			mOppervlak = Oppervlak;
			mOppervlak.Parent = this;
		}

		public DhGe2DElement( DhGeSchaalSet ISchaalSet )
			: base( ISchaalSet )
		{
			mOppervlak = new DhGeOppervlak();
			mOppervlak.Parent = this;
		}

		public DhGe2DElement( DhGeOppervlak Oppervlak, DhGeSchaalSet ISchaalSet )
			: base( ISchaalSet )
		{
			mOppervlak = Oppervlak;
			mOppervlak.Parent = this;
		}

		/// <summary>
		/// Takes base data from Element and AfbInfo with an empty surface; the operations below
		/// then assign Oppervlak.
		/// </summary>
		public DhGe2DElement( DhGeElement Element, DhGeAfbeeldInfo AfbInfo )
			: base( Element, AfbInfo )
		{
			mOppervlak = new DhGeOppervlak();
			mOppervlak.Parent = this;
		}

		public override string TypeNaam { get { return "Vlakvormig element"; } }

		//
		//	Eigenschappen
		//
		
		public DhGeOppervlak Oppervlak { get { return mOppervlak; } set { mOppervlak = value; mOppervlak.Parent = this; ClearCurrency(); } }
		/// <summary>
		/// The base value is filled from the surface only when it is null, so the cached box stays
		/// in use until the base value is reset.
		/// </summary>
		public override DhGeBoundingBox BoundingBox { get { if( base.BoundingBox == null ) { base.BoundingBox = mOppervlak.BoundingBox; } return base.BoundingBox; } }
		
		public override bool KanAfbeeldstijlDefinitieGebruiken { get { return true; } }
		
		/// <summary>
		/// Maakt een object aan dat hetzelfde is als het huidige object.
		/// </summary>
		/// <returns>Het gekopieerde object.</returns>
		public override object Copy()
		{
			return new DhGe2DElement( this );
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
			// becomes the outcome.
			if( !( GeometrieObject is DhGe2DElement ) )
			{
				return DoVerschilGevondenFunctie( new DhResultaat( "Elementtype", this ), Verschillen );
			}

			DhGe2DElement el = GeometrieObject as DhGe2DElement;

			// Differing surfaces stop the comparison with false only if DoVerschilGevondenFunctie
			// returns false; otherwise the base comparison still runs and can add differences.
			if( !mOppervlak.GeometrieEquals( el.mOppervlak, Verschillen ) && !DoVerschilGevondenFunctie( new DhResultaat( "Oppervlak", this ), Verschillen ) )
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
			// Version 3 layout is version int, surface, base element data.
			int VersieNummer = 3;
			Bestand.Write( VersieNummer );
			mOppervlak.Write( Bestand );
			base.Write( Bestand );
		}

		/// <summary>
		/// Laadt het object.
		/// </summary>
		/// <param name="Bestand">BinaryReader object.</param>
		/// <exception cref="DhException">Als er ergens een fout optreedt.</exception>
		public override void Read( BinaryReader Bestand )
		{
			// Unlike the line element, every accepted version reads the surface and then the base
			// data directly, with nothing stored between them.
			int VersieNummer = Bestand.ReadInt32();

			if( VersieNummer < 1 || VersieNummer > 3 )
			{
				throw new DhException( "Versienummer bij lezen van DhGe2DElement onjuist" );
			}
			if( VersieNummer >= 1 )
			{
				mOppervlak.Read( Bestand );
				mOppervlak.Parent = this;
				base.Read( Bestand );
			}
			// Versions 1 and 2 are treated alike: after base.Read, display info and style id are
			// replaced by the values held in DhGeReadHelp.
			if( VersieNummer == 1 )
			{
				AfbeeldInfo = DhGeReadHelp.LaatsteAfbeeldInfo;
				StijlObjectId = DhGeReadHelp.LaatsteObjectId;
			}
			if( VersieNummer == 2 )
			{
				AfbeeldInfo = DhGeReadHelp.LaatsteAfbeeldInfo;
				StijlObjectId = DhGeReadHelp.LaatsteObjectId;
			}
		}

		/// <summary>
		/// Schrijft het object weg in een streaming bestand in een compacte vorm.
		/// </summary>
		/// <param name="Bestand">BinaryWriter object.</param>
		/// <exception cref="DhException">Als er ergens een fout optreedt.</exception>
		public override void WriteCompact( BinaryWriter Bestand )
		{
			// The compact form holds only a version byte and the surface, without base element
			// data.
			byte VersieNummer = 1;
			Bestand.Write( VersieNummer );
			mOppervlak.WriteCompact( Bestand );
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
				throw new DhException( "Versienummer bij compact lezen van DhGe2DElement onjuist" );
			}
			mOppervlak.ReadCompact( Bestand );
		}
		
		/// <summary>
		/// Geeft het object inclusief alle objecten eronder
		/// weer op de standaarduitvoer.
		/// </summary>
		public override void Dump()
		{
			Console.Write( "Object: " );
			Console.WriteLine( "DhGe2DElement" );
			Console.Write( "Oppervlak: " );
			mOppervlak.Dump();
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
				InfoStr.Append( "Oppervlak: " );
				InfoStr.Append( mOppervlak.BoomViewerInfo );
				InfoStr.AppendLine();
				InfoStr.Append( base.BoomViewerInfo );
				return InfoStr.ToString();
			}
		}

		/// <summary>
		/// Transformeert het oppervlak.
		/// </summary>
		/// <param name="Trans">De te gebruiken transformatie.</param>
		public override void Transformeer( DhGeTransformatie Trans )
		{
			mOppervlak.Transformeer( Trans );
			ClearCurrency();
		}

		public override DhGeElementen KapAf( DhGeBasisVlakPlat Vlak )
		{
			// Each clipped piece becomes its own element with this element's base data and
			// AfbeeldInfo; no pieces gives an empty collection.
			DhGeOppervlakken AfgekapteStukken = mOppervlak.KapAf( Vlak );
			DhGeElementen Elementen = new DhGeElementen( AfgekapteStukken.Count );
			for( int i = 0; i < AfgekapteStukken.Count; i++ )
			{
				DhGe2DElement e = new DhGe2DElement( this, AfbeeldInfo );
				e.Oppervlak = AfgekapteStukken[i];
				Elementen.Add( e );
			}
			return Elementen;
		}

		public override DhGeElementen Projecteer( DhGeBasisVlakPlat Vlak )
		{
			DhGeElementen Elementen = new DhGeElementen();
			List<DhGeObject> Projectie = new List<DhGeObject>();
			// A flat surface projects as one object. A curved surface is first split against the
			// reverse of the target plane's normal, and each part is projected separately.
			if( mOppervlak.BasisVlak.IsPlat )
			{
				Projectie.Add( mOppervlak.Projecteer( Vlak ) );
			}
			else
			{
				//Gekromde overige vlakken doormidden snijden elk vlak
				DhGeOppervlakken GroepOpp = mOppervlak.SplitsInVlakken( -Vlak.Normaal );
				for( int i = 0; i < GroepOpp.Count; i++ )
				{
					Projectie.Add( GroepOpp[i].Projecteer( Vlak ) );
				}
			}
			for( int i = 0; i < Projectie.Count; i++ )
			{
				Object Verschil = Projectie[i];
				// A projection may come back as a surface or a polyline. Surfaces get a fresh
				// DhGeAfbeeldInfo while polylines keep this element's AfbeeldInfo, and any other
				// type raises DhException.
				if( Verschil is DhGeOppervlak )
				{
					DhGe2DElement Projectie_II = new DhGe2DElement( this, new DhGeAfbeeldInfo() );
					Projectie_II.Oppervlak = Verschil as DhGeOppervlak;
					Elementen.Add( Projectie_II );
				}
				else if( Verschil is DhGePolylijn )
				{
					DhGe1DElement Projectie_PL = new DhGe1DElement( this, AfbeeldInfo );
					Projectie_PL.Polylijn = Verschil as DhGePolylijn;
					Elementen.Add( Projectie_PL );
				}
				else
				{
					throw new DhException( "Onverwachte type van projectie element" );
				}
			}
			return Elementen;
		}

		public override void SnijEnSplits( DhGe0DElement AnderElement )
		{
			//Geen doorsnedes met 0D elementen
		}
		
		public override void SnijEnSplits( DhGe1DElement AnderElement )
		{
			// Passes the line element's polyline to this surface's SnijEnSplits; DhGe1DElement
			// sends its 2D case here.
			mOppervlak.SnijEnSplits( AnderElement.Polylijn );
		}
		
		public override void SnijEnSplits( DhGe2DElement AnderElement )
		{
			// Passes the other element's surface to this surface's SnijEnSplits.
			mOppervlak.SnijEnSplits( AnderElement.Oppervlak );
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
			//geen 0D elementen aftrekken
			return new DhGeElementen( this );		
		}
		
		public override DhGeElementen GeefVerschil( DhGe1DElement AfTeTrekken )
		{
			//geen 1D elementen van 2D afhalen
			return new DhGeElementen( this );
		}
		
		public override DhGeElementen GeefVerschil( DhGe2DElement AfTeTrekken )
		{
			// Other surfaces are the only element type subtracted here; each remaining surface
			// becomes a new element, and the other overloads return this element unchanged.
			DhGeOppervlakken Restoppervlakken = mOppervlak.GeefVerschil( AfTeTrekken.Oppervlak );
			DhGeElementen Verschillen = new DhGeElementen( Restoppervlakken.Count );
			for( int i = 0; i < Restoppervlakken.Count; i++ )
			{
				DhGe2DElement Verschil = new DhGe2DElement( this, AfbeeldInfo );
				Verschil.Oppervlak = Restoppervlakken[i];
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
		/// Bounding-box rejection first, then the exact surface test.
		/// </summary>
		public override bool OverlaptBox( DhGeBoundingBox Box )
		{
			if( !BoundingBox.Overlapt( Box ) )
			{
				return false;
			}
	
			return mOppervlak.OverlaptBox( Box );
		}
		
		/// <summary>
		/// Not an override; passes Max and Precisie straight to the surface's splitter.
		/// </summary>
		public DhGeOppervlakken SplitsInVlakken( int Max, double Precisie )
		{
			return mOppervlak.SplitsInVlakken( Max, Precisie );
		}
		
		/// <summary>
		/// Unlike the line element, Opschonen is checked before height info is touched. Height info
		/// is parametrised from the original outline's start point, taken to global coordinates,
		/// with the plane normal at that point as direction. A failed Opschonen gives null.
		/// </summary>
		public override DhGeElement Parametriseer( DhGeParameterMotor Motor )
		{
			DhGe2DElement GeparamElement = new DhGe2DElement( this, AfbeeldInfo );
			GeparamElement.Oppervlak = mOppervlak.Parametriseer( Motor );
			if( !GeparamElement.Oppervlak.Opschonen() ) return null;
			if( GeparamElement.HoogteInfo != null )
			{
				DhGePunt Laagste = mOppervlak.Buitenkant.GeefStartPunt();
				Laagste = mOppervlak.BasisVlak.TransformeerNaarGlobaal( Laagste );
				DhGeRichting NormaalRichting = mOppervlak.BasisVlak.GeefNormaal( Laagste );
				GeparamElement.HoogteInfo.Parametriseer( Laagste, NormaalRichting, Motor );
			}
			return GeparamElement;
		}

		/// <summary>
		/// Same as the other overload, but height info is left untouched.
		/// </summary>
		public override DhGeElement Parametriseer( DhGeObleroParameterMotor Motor )
		{
			DhGe2DElement GeparamElement = new DhGe2DElement( this, AfbeeldInfo );
			GeparamElement.Oppervlak = mOppervlak.Parametriseer( Motor );
			if( !GeparamElement.Oppervlak.Opschonen() ) return null;
			return GeparamElement;
		}

		public override void Opschonen()
		{
			// A surface that fails Opschonen raises DhException here, where Parametriseer returns
			// null.
			if( !mOppervlak.Opschonen() )
			{
				throw new DhException( "Oppervlak is niet correct" );
			}
		}
		
		/// <summary>
		/// Rounding is delegated to the surface.
		/// </summary>
		public override void VerwerkAfrondingen( DhGeParameterMotor Motor )
		{
			mOppervlak.VerwerkAfrondingen( Motor );
		}
		
		/// <summary>
		/// Creeert een Extrusie element op basis van dit element.
		/// </summary>
		/// <returns>Het nieuwe element.</returns>
		public override DhGeElementen MaakExtrusie( double RefHoogte, double Hoogte )
		{
			// Only flat base planes are extruded here; any other plane falls back to the base
			// implementation.
			if( !( mOppervlak.BasisVlak is DhGeBasisVlakPlat ) )
			{
				return base.MaakExtrusie( RefHoogte, Hoogte );
			}
			// The extrusion is built from the outline's local start point, with z set to RefHoogte
			// and raised by Hoogte, and then moved to global coordinates with NaarGlobaal.
			// RefHoogte and Hoogte therefore act along the plane's local z axis.
			DhGeTransformatie Basiscoördinaten = ( mOppervlak.BasisVlak as DhGeBasisVlakPlat).NaarGlobaal;
				
			DhGePolygoon OpvullingPL = mOppervlak.Buitenkant;
			DhGePunt StartPunt = OpvullingPL.GeefStartPunt();
			DhGePunt RefPunt = new DhGePunt( StartPunt );
			RefPunt.z = RefHoogte;
			DhGePunt HoogtePunt = new DhGePunt( RefPunt );
			HoogtePunt.z += Hoogte;
			DhGeLijnSegment Hoogtelijn = new DhGeLijnSegment( RefPunt, HoogtePunt );
			DhGe3DExtrusie Extr = new DhGe3DExtrusie( this, AfbeeldInfo );
			Extr.HoogteInfo = null;
			Extr.MaakExtrusie( mOppervlak, StartPunt, Hoogtelijn, DhGeRichting.XAs() );
			Extr.Transformeer( Basiscoördinaten );
			return new DhGeElementen() { Extr };
		}
		
		/// <summary>
		/// Deelt een vlakvormig element op met de Oblero klapfunctionaliteit.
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
			// The projection is cast to a polyline; if it yields a surface, the cast gives null
			// and the method returns null.
			DhGePolylijn Grondvlak = mOppervlak.Projecteer( new DhGeBasisVlakPlat() ) as DhGePolylijn;
			if( Grondvlak == null || Grondvlak.Count == 0 )
			{
				return null;
			}
			//Filteren van hoogte naar puur horizontaal
			DhGeRichting HorRichting = new DhGeRichting( HoogteRichting );
			// Zeroing z keeps only the horizontal part of the height direction. A copy is shifted
			// by VloerNiveau along it and the original by VloerNiveau plus NokNiveau, as in the
			// line element.
			HorRichting.z = 0;
			DhGeTransformatie HoogteVerplInferieur = new DhGeTransformatie( HorRichting * VloerNiveau );
			DhGePolylijn HoogteVloerLijn = Grondvlak.Copy() as DhGePolylijn;
			HoogteVloerLijn.Transformeer( HoogteVerplInferieur );
			
			DhGeTransformatie HoogteVerplSuperieur = new DhGeTransformatie( HorRichting * ( VloerNiveau + NokNiveau ) );
			Grondvlak.Transformeer( HoogteVerplSuperieur );
			//Vorm Opbouwen met verticale zijden
			DhGeLijnSegment BovenLijn = new DhGeLijnSegment( HoogteVloerLijn.GeefStartPunt(), HoogteVloerLijn.GeefEindPunt() );
			// If either end of the further-shifted line lies on the segment between the floor
			// copy's ends, the result is null.
			if( BovenLijn.Projecteer( Grondvlak.GeefStartPunt() ).Equals( Grondvlak.GeefStartPunt()) )
			{
				return null;
			}
			if( BovenLijn.Projecteer( Grondvlak.GeefEindPunt() ).Equals( Grondvlak.GeefEindPunt()) )
			{
				return null;
			}
	
			// Builds a closed outline: floor copy forward, an edge to the upper line's end, the
			// upper line reversed, then an edge back to the floor start.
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
			//Check op zelfde vlak:
			//Berekenen of het nieuwe oppervlak coplanair aan het oude oppervlak is.
			if( Oppervlak.BasisVlak.GeefNormaal( new DhGePunt() ).Equals( mOppervlak.BasisVlak.GeefNormaal( new DhGePunt() ) ) )
			{
				return new DhGe2DElement( this ) { Oppervlak = Oppervlak };
			}
			return null;
		}
		
		public override DhGeObject AfmetingVoorRepetitie( IDhGeModelDefinitie ModelDef)
		{
			// Returns the surface itself; BewerkVormVoorRepetitie reads it without changing it.
			return mOppervlak;
		}
												
		/// <summary>
		/// Takes the measured surface's outline and holes to global coordinates, moves and splits
		/// them, then intersects that surface with the area whose outer edge is
		/// BuitenkantPlusGaten[0] and whose holes are the remaining entries. BuitenkantPlusGaten
		/// must hold at least the outer outline.
		/// </summary>
		public override DhGeElementen BewerkVormVoorRepetitie( DhGeObject AfmetingObject, DhGeTransformatie Verplaatsing, bool CorrigerenTegenRand, 
																DhGeOppervlak Oppervlak, DhGePolygonen BuitenkantPlusGaten )
		{
			DhGeOppervlak VorigOppervlak = AfmetingObject as DhGeOppervlak;
			DhGePolygoon BuitenRand = VorigOppervlak.BasisVlak.TransformeerNaarGlobaal( VorigOppervlak.Buitenkant );
			DhGePolygonen Gaten = VorigOppervlak.BasisVlak.TransformeerNaarGlobaal( VorigOppervlak.Gaten );
			
			BuitenRand.Transformeer( Verplaatsing );
			Gaten.Transformeer( Verplaatsing );
			
			BuitenRand.SnijEnSplits( BuitenkantPlusGaten );
			Gaten.SnijEnSplits<DhGePolygoon>( BuitenkantPlusGaten );
			
			//CorrigerenTegenRand
			DhGeOppervlakken GesplitsteOppervlakken = new DhGeOppervlakken();
			
			DhGePolygonen Gaten2 = new DhGePolygonen( BuitenkantPlusGaten.Count - 1 );
			Gaten2.AddRange( BuitenkantPlusGaten, 1, BuitenkantPlusGaten.Count - 1);
			DhGeOppervlak Basis2 = new DhGeOppervlak( new DhGeBasisVlakPlat(), BuitenkantPlusGaten[0]);
			Basis2.Gaten = Gaten2;
			GesplitsteOppervlakken.Add( Basis2 );
			DhGeOppervlak Basis1 = new DhGeOppervlak( new DhGeBasisVlakPlat(), BuitenRand );
			Basis1.Gaten = Gaten;
			GesplitsteOppervlakken.Add( Basis1 );

			// BepaalDoorsnede receives the bounding area first and the moved surface second.
			DhGeOppervlakken Doorsnedes = DhGeOppervlak.BepaalDoorsnede( GesplitsteOppervlakken );
			// Without edge correction, the whole moved surface is kept whenever the intersection
			// is not empty; an empty intersection returns no elements.
			if( !CorrigerenTegenRand )
			{
				if( Doorsnedes.Count > 0 )
				{
					Doorsnedes = new DhGeOppervlakken();
					Doorsnedes.Add( Basis1 );
				}
			}
			DhGeElementen Elementen = new DhGeElementen( Doorsnedes.Count );
			for( int i = 0; i < Doorsnedes.Count; i++ )
			{
				DhGe2DElement RepetitieDeel1D = new DhGe2DElement( this, AfbeeldInfo );
				RepetitieDeel1D.Oppervlak = Doorsnedes[i];
				Elementen.Add( RepetitieDeel1D );
			}
			return Elementen;
		}
		
		public override DhGePunt GeefOorsprong()
		{
			// The origin is the origin of the flat base plane the surface lies in.
			return ( mOppervlak.BasisVlak as DhGeBasisVlakPlat ).Oorsprong;
		}
	}
}
