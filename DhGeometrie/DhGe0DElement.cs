using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using LorsaLin;
using IDhGeometrie;

namespace DhGeometrie
{
	/// <summary>
	///
	///		Element in het drie dimensionale model, namelijk een punt.
	///
	/// </summary>
	[Guid("2CCB423C-CED7-46C2-8066-58247A3014DD")]
	[ClassInterface(ClassInterfaceType.None)]
	public class DhGe0DElement : DhGeElement, IDhGe0DElement
	{
		#region Interface

		// \brief Nieuw puntvormig element
		//
		// 0,0,0 als positie
		//
		public DhGe0DElement()
		{
			mPunt = new DhGePunt();
			// New points are red unless a colour is set.
			mKleur = Color.Red;
		}


		// \brief Nieuw puntvormig element met dezelfde eigenschappen
		//
		// In objecten waar referenties in zitten worden die gewoon overgenomen.
		//
		public DhGe0DElement( DhGe0DElement Object )
			: base( Object )
		{
			// The point is copied so moving the copy never moves the original.
			mPunt = (DhGePunt)Object.mPunt.Copy();
			mKleur = Object.mKleur;
		}


		// \brief Nieuw puntvormig element met op gegeven positie
		//
		// Voorheen DhPunt3DElement( IDhGeometrie.IDhGePunt )
		//
		public DhGe0DElement( DhGePunt Punt )
		{
			mPunt = new DhGePunt( Punt );
			mKleur = Color.Red;
		}


		// \brief Nieuw puntvormig element met de gegeven schaalset
		//
		// 0,0,0 als positie
		//
		public DhGe0DElement( DhGeSchaalSet ISchaalSet )
			: base( ISchaalSet )
		{
			mPunt = new DhGePunt();
			mKleur = Color.Red;
		}


		// \brief Nieuw puntvormig element met de gegeven schaalset
		//
		// Voorheen DhPunt3DElement( IDhGeometrie.IDhGePunt, IDhGeometrie.IDhGeSchaalset )
		//
		public DhGe0DElement( DhGePunt Punt, DhGeSchaalSet ISchaalSet )
			: base( ISchaalSet )
		{
			mPunt = new DhGePunt( Punt );
			mKleur = Color.Red;
		}


		// \brief Nieuw element met afb informatie gebaseerd op bestaande en informatie
		//
		public DhGe0DElement( DhGeElement Element, DhGeAfbeeldInfo AfbInfo )
			: base( Element, AfbInfo )
		{
			mPunt = new DhGePunt();
			mKleur = Color.Red;
		}


		// \brief Naam van het type object
		//
		public override string TypeNaam
		{
			get { return( "Puntvormig element" ); }
		}


		// \brief Geeft of stelt de positie van het punt in
		//
		// Voorheen IDhPunt3DElement.Punt
		//
		public virtual DhGePunt Punt
		{
			get { return( mPunt ); }
			set
			{
				// The given point is stored as is, not copied. Clearing currency makes BoundingBox
				// rebuild from the new point.
				mPunt = value;
				ClearCurrency();
			}
		}


		// \brief Geeft of stelt de kleur van het punt in , voor de tekenbaarheid
		//
		// Deze eigenschap heeft (nog) geen gevolgen voor de boundingbox, display enzo.
		//
		public virtual Color Kleur
		{
			get { return( mKleur ); }
			// Setting the colour does not clear currency.
			set { mKleur = value; }
		} // Kleur


		// \brief Bounding box
		//
		// Deze bounding box wordt niet verder uitgebreid met extra informatie.
		//
		public override DhGeBoundingBox BoundingBox
		{
			get
			{
				// The box is built lazily from the point and cached until ClearCurrency drops it.
				if ( base.BoundingBox == null )
				{
					base.BoundingBox = new DhGeBoundingBox( mPunt );
				}
				return( base.BoundingBox );
			}

		}


		// Kopieer
		public override object Copy()
		{
			return new DhGe0DElement( this );
		}


		// Vergelijk twee objecten op geometrie
		//
		// \param GeometrieObject Het object dat de vergelijk opdracht krijgt
		//
		// \return true als beide objecten geometrisch gelijk zijn, anders false
		public override bool GeometrieEquals( DhGeObject GeometrieObject, DhResultaten Verschillen )
		{
			if ( !( GeometrieObject is DhGe0DElement ) )
			{
				return DoVerschilGevondenFunctie( new DhResultaat( "Elementtype", this ), Verschillen );
			}

			DhGe0DElement Meteen0DElement = GeometrieObject as DhGe0DElement;
			if ( !mPunt.GeometrieEquals( Meteen0DElement.mPunt, Verschillen ) )
			{
				if ( !DoVerschilGevondenFunctie( new DhResultaat( "Punt", this ), Verschillen ) )
				{
					return false;
				} // if
			}

			// Colours are compared by ARGB value, so a named colour and an unnamed colour with the
			// same value count as equal.
			if ( mKleur.ToArgb() != Meteen0DElement.mKleur.ToArgb() )
			{
				if ( !DoVerschilGevondenFunctie( new DhResultaat( "Kleur", this ), Verschillen ) )
				{
					return false;
				} // if
			} // if

			return( base.GeometrieEquals( GeometrieObject, Verschillen ) );
		}


		// Schrijft het object naar een binair bestand die later weer ingelezen kan worden.
		//
		// \param Bestand Het bestand waarnaar geschreven moet worden
		public override void Write( BinaryWriter Bestand )
		{
			// Writes version 5: point, colour as ARGB, then base data. Read handles versions 1 to
			// 5.
			int Versie = 5;
			Bestand.Write( Versie );
			mPunt.Write( Bestand );
			Bestand.Write( mKleur.ToArgb() );
			base.Write( Bestand );
		} // Write


		// Leest het object in uit een binair bestand
		//
		// \param Bestand Het bestand waaruit gelezen moet worden 
		public override void Read( BinaryReader Bestand )
		{
			int Versie = Bestand.ReadInt32();
			if ( ( Versie < 1 ) || ( Versie > 5 ) )
			{
				throw new DhException( "Versienummer bij lezen van DhGe0DElement onjuist" );
			}
			if ( 1 <= Versie )
			{
				mPunt.Read( Bestand );
			}
			// Versions 2 to 4 stored display info here, before the colour.
			if ( ( 2 <= Versie ) && ( Versie <= 4 ) )
			{
				AfbeeldInfo.Read( Bestand );
			}
			if ( 1 <= Versie )
			{
				int KleurInt = Bestand.ReadInt32();
				mKleur = Color.FromArgb( KleurInt );
			}
			// Versions 1 to 3 have an extra integer after the colour that is read and dropped. For
			// example, a version 2 file has point, display info, colour, integer and no base data.
			if ( ( 1 <= Versie ) && ( Versie <= 3 ) )
			{
				Bestand.ReadInt32(); // Nummer ( nu overbodig )
			}
			// Base data exists only from version 3 onwards.
			if ( 3 <= Versie )
			{
				base.Read( Bestand );
			}
		} // Read


		// Schrijft gegevens naar standaard uitvoer t.b.v. debuggen en ander testen.
		public override void Dump()
		{
			Console.Write( "Object: " );
			Console.WriteLine( "DhGe0DElement" );
			Console.Write( "Punt: " );
			mPunt.Dump();
			Console.Write( "Kleur: " );
			Console.WriteLine( mKleur );
			base.Dump();
		} // Dump

		#endregion

		#region IDhGeBoomViewer Members
		
		public override string BoomViewerInfo
		{
			get
			{
				StringBuilder Info = new StringBuilder();
				Info.Append( "Punt: " );
				Info.Append( mPunt.BoomViewerInfo );
				Info.AppendLine();
				Info.Append( "Kleur (R,G,B,A): (" );
				Info.Append( mKleur.R );
				Info.Append( "," );
				Info.Append( mKleur.G );
				Info.Append( "," );
				Info.Append( mKleur.B );
				Info.Append( "," );
				Info.Append( mKleur.A );
				Info.Append( ")" );
				Info.AppendLine();
				Info.Append( base.BoomViewerInfo );
				return Info.ToString();
			}
		}
		
		#endregion

		#region Overridables

		// Vertaalt het element over de gegeven afstanden
		public override void Transformeer( DhGeTransformatie Trans)
		{
			// The point is changed in place, and currency is cleared so the cached box does not go
			// stale.
			Trans.Transformeer( mPunt );
			ClearCurrency();
		} // Transformeer

		
		// Kap af
		public override DhGeElementen KapAf( DhGeBasisVlakPlat Vlak )
		{
			DhGeElementen Elementen = new DhGeElementen();

			DhGePunt PuntInVlak = Vlak.TransformeerNaarLokaal( mPunt );
			// The point is kept when its local z lies below the tolerance, so points on the plane
			// are kept too. Otherwise the result is empty.
			if ( PuntInVlak.z < DhGePunt.PuntTolerantie )
			{
				DhGe0DElement Punt = new DhGe0DElement( this );
				Elementen.Add( Punt );
			} // if
			
			return Elementen;
		} // KapAf


		// Projecteer
		public override DhGeElementen Projecteer( DhGeBasisVlakPlat Vlak )
		{
			DhGe0DElement Projectie = new DhGe0DElement( this );
			DhGePunt GeProjecteerdePunt = Vlak.Projecteer( mPunt );
			// Set through Punt so the projection's cached box is cleared.
			Projectie.Punt = GeProjecteerdePunt;
			return new DhGeElementen() {Projectie};
		} // Projecteer


		// \brief
		//		Snij het element met het element gegeven bij parameter Anderelement en splits eventueel het element gegeven bij parameter Anderelement,
		//		door het element gegeven bij parameter Anderelement te knippen met de vorm van het element gegeven bij parameter Anderelement
		//		wordt precies de voor het function aanroepende element liggende gedeelten van de vormen binnen het element gegeven bij parameter Anderelement
		//		verkregen.
		//	/param :	AnderElement
		//		Het element gegeven bij parameter Anderelement waarmee het function aanroepende element gesneden en mogelijk gesplits wordt.
		//
		public override void SnijEnSplits( DhGe0DElement AnderElement )
		{
			// DhGe0DElement heeft geen afmeting; dit object wordt in geval van snijden en splitsen met
			// een 0D-element niet aangepast. Anderelement wordt geheel verwijderd.
		}


		// \brief
		//		Snij het element met het element gegeven bij parameter Anderelement en splits eventueel het element gegeven bij parameter Anderelement,
		//		door het element gegeven bij parameter Anderelement te knippen met de vorm van het element gegeven bij parameter Anderelement
		//		wordt precies de voor het function aanroepende element liggende gedeelten van de vormen binnen het element gegeven bij parameter Anderelement
		//		verkregen.
		//	/param :	AnderElement	
		//		Het element gegeven bij parameter Anderelement waarmee het function aanroepende element gesneden en mogelijk gesplits wordt.
		//
		public override void SnijEnSplits( DhGe1DElement AnderElement )
		{
			// DhGe1DElement heeft mindere dimensies dan dit object; het andere object wordt in geval
			// van snijden en splitsen met een 1D-element niet aangepast. Dit object wordt aangepast
			// op basis van het vlak gegeven bij parameter AnderElement
			AnderElement.SnijEnSplits( this ); // Flip use
		}


		// \brief
		//		Snij het element met het element gegeven bij parameter Anderelement en splits eventueel het element gegeven bij parameter Anderelement,
		//		door het element gegeven bij parameter Anderelement te knippen met de vorm van het element gegeven bij parameter Anderelement
		//		wordt precies de voor het function aanroepende element liggende gedeelten van de vormen binnen het element gegeven bij parameter Anderelement
		//		verkregen.
		//	/param :	AnderElement	
		//		Het element gegeven bij parameter Anderelement waarmee het function aanroepende element gesneden en mogelijk gesplits wordt.
		//
		public override void SnijEnSplits( DhGe2DElement AnderElement )
		{
			// DhGe2DElement heeft mindere dimensies dan dit object; het andere object wordt in geval
			// van snijden en splitsen met een 2D-element niet aangepast. Eerst het andere element
			// snijden met dit object en dan dit object waarschijnlijk verwijderen ( Normaal
			// bij containers.....)
			// Dit object wordt aangepast method details zitten in AnderElement
			AnderElement.SnijEnSplits( this ); // Flip use
		}


		// \brief
		//		Snij het element met het element gegeven bij parameter Anderelement en splits eventueel het element gegeven bij parameter Anderelement,
		//		door het element gegeven bij parameter Anderelement te knippen met de vorm van het element gegeven bij parameter Anderelement
		//		wordt precies de voor het function aanroepende element liggende gedeelten van de vormen binnen het element gegeven bij parameter Anderelement
		//		verkregen.
		//	/param :	AnderElement	
		//		Het element gegeven bij parameter Anderelement waarmee het function aanroepende element gesneden en mogelijk gesplits wordt.
		//
		public override void SnijEnSplits( DhGe3DElement AnderElement )
		{
			throw new DhException( "Nog niet geïmplementeerd" );
		}


		// \brief
		//		Snij het element met het element gegeven bij parameter Anderelement en splits eventueel het element gegeven bij parameter Anderelement,
		//		door het element gegeven bij parameter Anderelement te knippen met de vorm van het element gegeven bij parameter Anderelement
		//		wordt precies de voor het function aanroepende element liggende gedeelten van de vormen binnen het element gegeven bij parameter Anderelement
		//		verkregen.
		//	/param :	AnderElement	
		//		Het element gegeven bij parameter Anderelement waarmee het function aanroepende element gesneden en mogelijk gesplits wordt.
		//
		public override void SnijEnSplits( DhGeMaatElement AnderElement )
		{
			// DhGe0DElement heeft geen afmeting; dit object wordt in geval van snijden en splitsen met
			// een ander element niet aangepast. andere element info zit in AnderElement
		}


		// \brief
		//		Snij het element met het element gegeven bij parameter Anderelement en splits eventueel het element gegeven bij parameter Anderelement,
		//		door het element gegeven bij parameter Anderelement te knippen met de vorm van het element gegeven bij parameter Anderelement
		//		wordt precies de voor het function aanroepende element liggende gedeelten van de vormen binnen het element gegeven bij parameter Anderelement
		//		verkregen.
		//	/param :	AnderElement	
		//		Het element gegeven bij parameter Anderelement waarmee het function aanroepende element gesneden en mogelijk gesplits wordt.
		//
		public override void SnijEnSplits( DhGeTekstElement AnderElement )
		{
			// DhGe0DElement heeft geen afmeting; dit object wordt in geval van snijden en splitsen met
			// een ander element niet aangepast. andere element info zit in AnderElement
		}


		// Het object wordt op basis van de gegeven parameter afgetrokken.
		// Hier wordt de basisimpolementatie in gebruik genomen
		public override DhGeElementen GeefVerschil( DhGe0DElement AfTeTrekken )
		{
			return new DhGeElementen( this );
		} // GeefVerschil


		// Hier wordt de basisimpolementatie in gebruik genomen
		public override DhGeElementen GeefVerschil( DhGe1DElement AfTeTrekken )
		{
			return new DhGeElementen( this );
		} // GeefVerschil


		// Het object wordt op basis van de gegeven parameter afgetrokken.
		//
		// Plaats 231 NuttigeFuncties.cpp
		public override DhGeElementen GeefVerschil( DhGe2DElement AfTeTrekken )
		{
			DhGeElementen Elementen = new DhGeElementen();
			// A point lying on the surface is removed completely. Otherwise the point itself, not
			// a copy, is returned.
			if ( AfTeTrekken.Oppervlak.PuntOp( mPunt ) )
			{
				// niets terug geven
				return Elementen;
			}
			else
			{
				Elementen.Add( this );
				return Elementen;
			}
		}


		// Geen verschil functie voor 3D
		public override DhGeElementen GeefVerschil( DhGe3DElement AfTeTrekken )
		{
			throw new DhException( "Nog niet geïmplementeerd" );
		}


		// \brief
		//		Trek het element gegeven bij parameter AfTeTrekken af van het function aanroepende element. Dit function geeft enkel dat deel van het
		//		oorspronkelijke element terug dat niet wordt afgetrokken.
		//
		// \param AfTeTrekken
		//		De element dat wordt gebruikt om af te trekken van het function aanroepende.
		//
		// Hier wordt de basisimpolementatie in gebruik genomen
		public override DhGeElementen GeefVerschil( DhGeMaatElement AfTeTrekken )
		{
			return( new DhGeElementen( this ) );
		}


		// \brief
		//		Trek het element gegeven bij parameter AfTeTrekken af van het function aanroepende element. Dit function geeft enkel dat deel van het
		//		oorspronkelijke element terug dat niet wordt afgetrokken.
		//
		// \param AfTeTrekken
		//		De element dat wordt gebruikt om af te trekken van het function aanroepende.
		//
		// Hier wordt de basisimpolementatie in gebruik genomen
		public override DhGeElementen GeefVerschil( DhGeTekstElement AfTeTrekken )
		{
			return( new DhGeElementen( this ) );
		}

		public override bool OverlaptBox(DhGeBoundingBox Box)
		{
			// Overlap for a point means only that the point lies inside the box.
			return Box.PuntIn(mPunt);
		}


		// Maakt een kopie en vervangt de punten
		public override DhGeElement Parametriseer(DhGeParameterMotor Motor)
		{
			DhGe0DElement Punt = new DhGe0DElement(this);
			// The stretched point replaces the copied point directly. The height info is
			// parametrised from the original point, along the Z axis.
			Punt.mPunt = Motor.RekPunt(mPunt);
			if (Punt.HoogteInfo !=  null)
			{

				Punt.HoogteInfo.Parametriseer(mPunt, DhGeRichting.ZAs(), Motor);
			}

			return( Punt );
		}


		// Maakt een kopie en vervangt de punten
		public override DhGeElement Parametriseer(DhGeObleroParameterMotor Motor)
		{
			// Height info is not parametrised in this overload.
			return new DhGe0DElement(this) {mPunt = Motor.RekPunt(mPunt)};
		}


		public override DhGeElementen MaakExtrusie(double RefHoogte, double Hoogte )
		{
			DhGeElementen Result = new DhGeElementen();

			// The extrusion is a vertical line from z plus RefHoogte to that value plus Hoogte.
			// For example, z 100, RefHoogte 50 and Hoogte 250 give a line from 150 to 400. Height
			// info is cleared because the height is now in the line itself.
			DhGe1DElement Lijn = new DhGe1DElement( this, AfbeeldInfo );
			Lijn.HoogteInfo = null;
			DhGePunt LijnStart = new DhGePunt( mPunt );
			LijnStart.z = LijnStart.z + RefHoogte;
			DhGePunt LijnEind = new DhGePunt( LijnStart );
			LijnEind.z = LijnEind.z + Hoogte;
			Lijn.Polylijn = new DhGePolylijn( LijnStart, LijnEind );
			Result.Add( Lijn );

			return Result;
		}


		public override DhGeElement DeelObleroKlapUit(DhGeObleroKlapStatus KlapStatus, DhGeRichting HoogteRichting)
		{
			// NuttigeFuncties.cpp
			if ( DhGeObleroKlapStatus.Ongeklapt == KlapStatus )
			{
				DhGe0DElement Element = ( Copy() ) as DhGe0DElement;
				// Collapsed: only z becomes 0. Height info is kept unchanged.
				Element.Punt.z = 0;
				return Element;
			}
			else if ( DhGeObleroKlapStatus.NegatieveKlapZ == KlapStatus )
			{
				DhGe0DElement Element = ( Copy() ) as DhGe0DElement;
				Element.Punt.z = 0;
				if ( Element.HoogteInfo != null )
				{
					// Negative collapse also flips the sign of both heights, so a reference height
					// of 300 becomes -300.
					Element.HoogteInfo.ReferentieHoogte = - Element.HoogteInfo.ReferentieHoogte;
					Element.HoogteInfo.ElementHoogte = - Element.HoogteInfo.ElementHoogte;
				}
				return Element;
			}

			double ReferentieHoogte = 0.0;
			if ( HoogteInfo != null )	{	ReferentieHoogte = HoogteInfo.ReferentieHoogte;	}
			// Otherwise the point is first moved by the reference height along HoogteRichting,
			// then z is set to 0. For example, with direction (0,1,0) and reference height 300, y
			// grows by 300.
			DhGeTransformatie Transformatie = new DhGeTransformatie( HoogteRichting * ReferentieHoogte ); 
			DhGe0DElement Element1 = ( Copy() ) as DhGe0DElement;
			Element1.Transformeer( Transformatie );
			Element1.Punt.z = 0;
			return( Element1 );
		} // DeelObleroKlapUit

		public override DhGePunt GeefOorsprong()
		{
			// Returns the element's own point, not a copy. Changing it moves the element without
			// clearing currency.
			return mPunt;
		}

		#endregion

		#region Private

		// Het puntvormige element heeft een punt als vorm
		//
		private DhGePunt mPunt;
		// De kleur van het element
		//
		private Color mKleur;
		#endregion
	} // class DhGe0DElement
} // namespace DhGeometrie
