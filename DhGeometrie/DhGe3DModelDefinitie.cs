using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using LorsaLin;
using IDhGeometrie;

namespace DhGeometrie
{
	// \brief Model definitie in het 2D5-model (DhGe3DModel) 
	//
	// Modeldefinities zijn opgeslagen in de eigenschap Definities 
	// van het 2D- en van het 3D-model (zie DhGeGeometrie).
	// Ze worden gebruikt om aan te geven wat er in een plaatsing 
	// geplaatst moet worden (zie DhGeModelPlaatsing, DhGePlaatsing 
	// en DhGe2DSymboolPlaatsing).
	//
	[Guid("CC61EDED-2B5F-4A3B-BFE7-89FCDB8AF95C")]
	[ClassInterface(ClassInterfaceType.None)]
	[DebuggerDisplay( "3D Modeldefinitie: {Code}" )]
	public class DhGe3DModelDefinitie : DhGe3DModel, IDhGeModelDefinitie, IDhGeBoomViewer
	{

		#region Interface

		// \brief Nieuwe algemene 3D Modeldefinitie
		//
		// Met de code "".
		//
		public DhGe3DModelDefinitie()
		{
			// A new definition always starts with one reference point at the origin as its first
			// element, with a default scale set.
			mCode = "";
			mPlaatsLaag = null;
			mPlaatsAfbeeldInfo = new DhGeAfbeeldInfo( true );
			VoegReferentiePuntToe( new DhGePunt() ); // Standaard referentiepunt
			mHeeftBBPlaatsingen = false;

			ModelType = DhGe3DModelType.ModelTypeOnbekend;
		}


		// \brief 3D Modeldefinitie met dezelfde eigenschappen
		//
		// In objecten waar referenties in zitten worden die gewoon overgenomen.
		//
		public DhGe3DModelDefinitie( DhGe3DModelDefinitie Object )
			: base( Object )
		{
			// The layer is copied into a new object when present, so the copy and the source never
			// share the same layer.
			mCode = Object.mCode;
			if ( Object.mPlaatsLaag == null ) mPlaatsLaag = null;
			else mPlaatsLaag = new DhGeLaag( Object.mPlaatsLaag );
			mPlaatsAfbeeldInfo = new DhGeAfbeeldInfo( Object.mPlaatsAfbeeldInfo );

			// The copy always reports no bounding-box placements, whatever the source had, so the
			// next ClearCurrency on the copy skips the definition-wide clearing.
			mHeeftBBPlaatsingen = false; 
		}


		// \brief Nieuwe algemene 3D Modeldefinitie met gegeven code
		//
		public DhGe3DModelDefinitie( string Code )
		{
			mCode = Code;
			mPlaatsLaag = null;
			mPlaatsAfbeeldInfo = new DhGeAfbeeldInfo( true );
			VoegReferentiePuntToe( new DhGePunt() ); // Standaard referentiepunt
			mHeeftBBPlaatsingen = false;
			ModelType = DhGe3DModelType.ModelTypeOnbekend;
		}


		// \brief Nieuwe 3D modeldefinitie met gegeven ( limited )Informatie, Code, Laag en afbeeldinfo
		//
		public DhGe3DModelDefinitie( DhStringMappings Information, string Code, DhGeLaag Laag, DhGeAfbeeldInfo AfbeeldInfo )
			: base( Information )
		{
			// Layer and display info are kept as references, not copied. Read later reads into
			// this display info, so it must not be null.
			mCode = Code;
			mPlaatsLaag = Laag;
			mPlaatsAfbeeldInfo = AfbeeldInfo;
			VoegReferentiePuntToe( new DhGePunt() ); // Standaard referentiepunt
			mHeeftBBPlaatsingen = false;

			ModelType = DhGe3DModelType.ModelTypeOnbekend;
		}


		// \brief Nieuwe 3D modeldefinitie met gegeven eigenschappen tbv Model3D 
		//
		public DhGe3DModelDefinitie( DhGe3DModel Model3D )
			: base( Model3D ) 
		{
			// Code starts empty and the model type is taken from the source model. The default
			// reference point is added on top of the elements the base copies.
			mCode = "";
			mPlaatsLaag = null;
			mPlaatsAfbeeldInfo = new DhGeAfbeeldInfo( true );
			VoegReferentiePuntToe( new DhGePunt() ); // Standaard referentiepunt
			mHeeftBBPlaatsingen = false;

			ModelType = Model3D.ModelType;
		}


		// \brief Nieuwe 3Ddefinitie geconstrueerd t.b.v. 2D5 Definitie
		//
		public DhGe3DModelDefinitie( DhGe2DModelDefinitie Object )
			: base( Object )
		{
			// A definition built from a 2D definition takes its code, a copy of its layer and a
			// copy of its display info, and is always marked as a 2D5 model.
			mCode = Object.Code;
			if ( Object.PlaatsLaag == null ) mPlaatsLaag = null;
			else mPlaatsLaag = new DhGeLaag( Object.PlaatsLaag );
			mPlaatsAfbeeldInfo = new DhGeAfbeeldInfo( Object.PlaatsAfbeeldInfo );

			mHeeftBBPlaatsingen = false;

			ModelType = DhGe3DModelType.ModelType2D5;
			
		}


		// \brief Naam van het type object
		//
		public override string TypeNaam
		{
			get { return( "3D Model definitie" ); }
		}

		
		// \brief Code van de ModelDefintie
		//
		public string Code
		{
			get { return mCode; }
			set 
			{
				// Changing the code is refused while the definition sits in a DhGeModelDefinities
				// collection. Take it out of the collection first, change the code, then add it
				// again.
				if ( ( Parent is DhGeModelDefinities ) )
				{
					throw new DhException( "Code van modeldefinitie mag niet gewijzigd worden terwijl het in een verzameling zit" );
				}
				mCode = value;
			}
		}


		// \brief De herkomst (v. h. referentiepunt) van de plaatsingen van de ModelDefinitie. 
		//
		public DhGeLaag PlaatsLaag
		{
			get { return mPlaatsLaag; }
			set { mPlaatsLaag = value; }
		}


		// \brief eigenschappen voor afbeelden van de plaatsing van de ModelDefinitie.
		//
		public DhGeAfbeeldInfo PlaatsAfbeeldInfo
		{
			get { return mPlaatsAfbeeldInfo; }
			set { mPlaatsAfbeeldInfo = value; }
		}


		// \brief De elementen van de modeldefinitie
		//
		// Alle elementen die bij plaatsing gebruikt worden
		//
		public DhGeElementen Elementen
		{
			// The definition is itself the element list, so changes made through this property
			// change the definition.
			get { return( this ); }
		}


		// \brief Heeft de ModelDefinitie BB plaatsingen
		//
		public bool HeeftBBPlaatsingen
		{
			// Only a setter exists. The flag is read in ClearCurrency, Dump and the tree-viewer
			// text.
			set { mHeeftBBPlaatsingen = value; }
		}


		// \brief Kopieer
		public override object Copy()
		{
			return new DhGe3DModelDefinitie( this );
		}


		// \brief Kopieer bestaande eigenschappen in nieuw object
		public override object CopyElementloos()
		{
			return new DhGe3DModelDefinitie( Info, Code, PlaatsLaag, PlaatsAfbeeldInfo );
		}


		// \brief Vergelijk twee objecten op geometiegerelateerde waardes
		//
		// \return 
		//		true als de waarden overeenkomen
		//		
		// \param 
		//		GeometrieObject het objec waarmee vergeleken wordt
		// \param 
		//		Verschillen voor de ongelijkheden
		public virtual bool GeometrieEquals( DhGe3DModelDefinitie GeometrieObject, DhResultaten Verschillen )
		{
			DhGe3DModelDefinitie DhGe3DEenheden = GeometrieObject;

			// If DoVerschilGevondenFunctie returns false, comparing stops at the first difference.
			// If it returns true, the difference is recorded and the remaining fields are still
			// compared.
			if ( mCode != DhGe3DEenheden.mCode )
			{
				if ( !DoVerschilGevondenFunctie( new DhResultaat( "Code", this ), Verschillen ) )
				{
					return false;
				} // if
			}

			// When either layer is null, the layers are compared by reference. Both null counts as
			// equal; only one null counts as a difference.
			if ( mPlaatsLaag == null || DhGe3DEenheden.mPlaatsLaag == null )
			{
				if ( mPlaatsLaag != DhGe3DEenheden.mPlaatsLaag ) // Hier met references!
				{
					if ( !DoVerschilGevondenFunctie( new DhResultaat( "Laag", this ), Verschillen ) )
					{
						return false;
					} // if
				}
			}
			else if ( !mPlaatsLaag.GeometrieEquals( DhGe3DEenheden.mPlaatsLaag, Verschillen ) )
			{
				if ( !DoVerschilGevondenFunctie( new DhResultaat( "Laag", this ), Verschillen ) )
				{
					return false;
				} // if
			} // else ifelse

			if ( !mPlaatsAfbeeldInfo.GeometrieEquals( DhGe3DEenheden.mPlaatsAfbeeldInfo, Verschillen ) )
			{
				if ( !DoVerschilGevondenFunctie( new DhResultaat( "Afbeeld info", this ), Verschillen ) )
				{
					return false;
				} // if
			} // if

			// Elements and other base fields are compared last, after the definition's own fields.
			return( base.GeometrieEquals( GeometrieObject, Verschillen ) );
		}

		// \brief Vergelijk twee objecten op geometrie
		//
		// \return true als beide objecten geometrisch gelijk zijn, anders false
		public bool GeometrieEquals( IDhGeModelDefinitie GeometrieObject, DhResultaten Verschillen )
		{
			// A definition of any other type is never equal. The result depends only on whether
			// differences are being collected.
			if( GeometrieObject is DhGe3DModelDefinitie ) return GeometrieEquals( GeometrieObject as DhGe3DModelDefinitie, Verschillen );
			else return( DoVerschilGevondenFunctie( new DhResultaat( "Modeldefinitietype", this ), Verschillen ) );
		} // GeometrieEquals


		// Schrijft het object naar een binair bestand die later weer ingelezen kan worden.
		//
		// \param Bestand Het bestand waarnaar geschreven moet worden
		public override void Write( BinaryWriter Bestand )
		{
			// Field order is version, code, layer flag, layer, display info, then base data. Read
			// must follow exactly this order.
			const int Versie = 1;
			Bestand.Write( (Int32)Versie );
			Bestand.Write( (string)mCode );
			bool HeeftLaag = (mPlaatsLaag != null);
			Bestand.Write( (Boolean)HeeftLaag ); // Heeft Laag
			if ( HeeftLaag ) mPlaatsLaag.Write( Bestand );
			mPlaatsAfbeeldInfo.Write(Bestand );
			base.Write( Bestand );
		}


		// Leest het object in uit een binair bestand
		//
		// \param Bestand Het bestand waaruit gelezen moet worden
		public override void Read( BinaryReader Bestand )
		{
			Int32 Versie = Bestand.ReadInt32();
			// Only version 1 is accepted. Any other version number throws before anything else is
			// read.
			if ( ( Versie < 1)  || ( Versie > 1 ) )
			{
				throw new DhException( "Versienummer bij lezen van DhGe3DModelDefinitie onjuist" );
			}
			if ( 1 <= Versie )
			{
				mCode = Bestand.ReadString();

				// The flag written before the layer says whether a layer follows. Without a layer,
				// nothing more is read for it.
				if ( Bestand.ReadBoolean() )
				{
					mPlaatsLaag = new DhGeLaag();
					mPlaatsLaag.Read( Bestand );
				}
				else mPlaatsLaag = null;

				// This reads into the existing display info object, so it must already be set.
				mPlaatsAfbeeldInfo.Read( Bestand );
				base.Read( Bestand );
			}
		} // Read


		// Schrijft gegevens naar standaard uitvoer t.b.v. debuggen en ander testen.
		public override void Dump()
		{
			System.Console.Write( "Object: " );
			System.Console.WriteLine( "DhGe3DModelDefinitie" );
			System.Console.Write( "Code: " );
			System.Console.WriteLine( mCode );
			System.Console.Write( "Plaats laag: " );
			if ( mPlaatsLaag == null ) 
			{
				System.Console.WriteLine( "Geen" );
			}
			else
			{
				mPlaatsLaag.Dump();
			}
			System.Console.Write( "Plaats afbeeld informatie: " );
			mPlaatsAfbeeldInfo.Dump();
			System.Console.Write( "HeeftBBPlaatsingen: " );
			System.Console.WriteLine( mHeeftBBPlaatsingen );
			base.Dump();
		} // Dump

		#endregion

		#region Overridables

		// Wist de eigen currency voor bijv. optimalisaties
		public override void ClearCurrency()
		{
			// The containing geometry is only cleared when bounding-box placements were flagged.
			// The flag is reset before propagating, so a second call does only the base clearing.
			if ( mHeeftBBPlaatsingen )
			{
				mHeeftBBPlaatsingen = false;
				DhGeGeometrie Container = NaarContainer();
				if ( Container != null )
				{
					// Placements of this definition are found by code in the 3D model, the 2D5
					// model and every section.
					Container.Model3D.ClearDefinitieCurrency( mCode );
					Container.Model2D5.ClearDefinitieCurrency( mCode );
					for ( int I = 0; I < Container.Snedes.Count; I += 1 )
					{
						Container.Snedes[ I ].ClearDefinitieCurrency( mCode );
					}
				}
			}
			base.ClearCurrency();
		} // ClearCurrency

		#endregion

		#region IDhGeBoomViewer Members

		public override string BoomViewerNaam
		{
			get
			{
				return mCode + ": " + TypeNaam;
			}
		}

		public override string BoomViewerInfo
		{
			get
			{
				StringBuilder Info = new StringBuilder();
				Info.Append( "Plaats laag: " );
				if ( mPlaatsLaag == null ) Info.Append( " geen" );
				else Info.Append( mPlaatsLaag.BoomViewerInfo );
				Info.AppendLine();
				Info.Append( "Plaats Afbeeldinfo: " );
				Info.Append( mPlaatsAfbeeldInfo.BoomViewerInfo );
				Info.AppendLine();
				Info.Append( "Heeft Bounding box plaatsingen: " );
				Info.Append( mHeeftBBPlaatsingen );
				Info.AppendLine();
				Info.Append( base.BoomViewerInfo );
				return Info.ToString();
			}
		}
		
		#endregion

		#region IDhGeModelDefinitie Members

		public virtual bool IsCompatibelMet(DhGeModelPlaatsing Plaatsing)
		{
			// The base definition is compatible with no placement. PlaatsAfhankelijkeElementen
			// throws unless a subclass overrides this.
			return false;
		}

		#endregion

		#region Private

		// De uiteindelijke elementen plaatsen wordt op model level geimplementeerd 
		// die het op zijn beurt weer kan plaatsen bij een specifieke plaatsing
		// Dit is de generieke getrapte aanpak.....
		public void PlaatsAfhankelijkeElementen(DhGeModelPlaatsing Plaatsing, DhGeElementen Model, 
			DhGeObjectId DefObjectId, bool Eenmalig, DhGeModelPlaatsing LaatsteNietSymboolPlaatsing )
		{
			if ( !IsCompatibelMet( Plaatsing ) )
			{
				throw new DhException( "Kan " + Plaatsing.GetType().FullName + " " + Plaatsing.Code + " niet plaatsen met " + this.GetType().FullName );
			}

			DhGeTransformatie TransLoc = Plaatsing.GeefLokatieTransformatie();
			DhGeTransformatie TransAdd = new DhGeTransformatie();
			// A reference height of 0 means the location has not been given yet, so no height
			// shift is added. For a reference height of 300, every placed element is shifted by
			// 300 along z.
			if ( Plaatsing.HoogteInfo != null && 0 != Plaatsing.HoogteInfo.ReferentieHoogte )
			{ 
				// if referentiehoogte is 0 is de loc nog niet toegekend en dus nog geen transformatie
				TransAdd.Verplaats( new DhGePunt( 0, 0, Plaatsing.HoogteInfo.ReferentieHoogte ) );
			}
			// Order matters: location transform, then the height shift, then the placement's
			// transform to global coordinates.
			DhGeTransformatie Trans = TransLoc * TransAdd * Plaatsing.NaarGlobaal;

			// Speciale elementrelaties
			List<DhGeElementRelatie> ElementRelaties = BepaalElementRelaties();
			VerwerkElementRelaties( ElementRelaties );

			for ( int j = 0; j < this.Count; j++ )
			{
				// Work on a copy so the definition's own elements are never changed by placing.
				// The parent is set back to the definition's parent so the copy still points into
				// the definition.
				DhGeElement OrigElement = ( this[j].Copy() )as DhGeElement;
				OrigElement.Parent = this[j].Parent; // : Bug' 7494. OrigElement laten verwijzen naar definitie
				OrigElement.ModelPlaatsingId = DefObjectId;
				OrigElement.OverschrijfPlaatsing(Plaatsing, this, LaatsteNietSymboolPlaatsing);
				if (OrigElement.IsZichtbaar(Model, Eenmalig))
				{
					// BewerkVorm may turn one element into several, and every result is placed
					// separately.
					DhGeElementen OrigElementen = BewerkVorm(Plaatsing, OrigElement, Model is DhGe2DModel);
					for ( int i = 0; i < OrigElementen.Count; i += 1 )
					{
						DhGeElement OrigSubelement = OrigElementen[i];
						OrigSubelement.Parent = this[j].Parent; // : Bug' 7494. OrigElement laten verwijzen naar definitie
						if ( OrigSubelement is DhGeModelPlaatsing )
						{ // recursief element: geen discriminatie op symbool plaatsing nodig
							DhGeModelPlaatsing OrigModelPlaatsing = OrigSubelement as DhGeModelPlaatsing;
							OrigSubelement.Transformeer( Trans );

							// When placing once, a nested placement is added as a placement and
							// not expanded.
							if ( Eenmalig )
							{
								Model.Add( OrigModelPlaatsing );
							}
							else
							{
								// Check Recursie, maar dat gebeurt allang in 
								// BepaaldModelDefintie() 
								if ( OrigModelPlaatsing.Code == mCode )
								{
									throw new DhException( "Recursieve plaatsing aangetroffen met code " + mCode );
								}

								// Alleen bij ongewijzigde niet symbooldefinitie
								// plaatsingen mag de discriminatie op basis van laatste
								// niet Symboolplaatsing terin gevonden in de parameter
								// LaatsteNietSymboolPlaatsing worden meegegeven voor
								// eventuele sub-sub plaatsingen.
								// In de orignal plaatsing die in een symbool definitieis
								// opgenomen willen wij echter niet mee discrimeren aangezien
								// immers dat patroon er zelf onderligt
								DhGeModelPlaatsing laatsteNietSymboolPlaatsing;
								// A nested symbol placement keeps the last non-symbol placement
								// passed in when the current placement is a symbol too. Otherwise
								// it uses the current placement. A nested non-symbol placement
								// becomes the new last non-symbol placement itself.
								if ( OrigModelPlaatsing is DhGe2DSymboolPlaatsing )
								{
									if ( Plaatsing is DhGe2DSymboolPlaatsing ) 
									{
										laatsteNietSymboolPlaatsing = LaatsteNietSymboolPlaatsing;
									}
									else
									{
										// vorige plaatsing geen symbool ( dus 2d-patroon ).....
										laatsteNietSymboolPlaatsing = Plaatsing;
									}
								}
								else
								{
									laatsteNietSymboolPlaatsing = OrigModelPlaatsing;
								}
						
								// The element count is taken before the nested placement, so the
								// cleanup below only looks at elements this nested placement
								// added.
								int aantalElementenInModel = Model.Count;
								OrigModelPlaatsing.PlaatsAfhankelijkeElementen(Model, DefObjectId, laatsteNietSymboolPlaatsing);

								// Clean up: verwijder alle plaatsingen van patronen
								// Omdat het laden van patronen afhankelijk is van de plaatsende
								// laag is het plaatsen in de G-laag lastig te doen. Een omweg
								// is om al plaatsend de patroonplaatsingen te verwijderen,
								// de recursieve patroonelementen zijn dan wel geplaatst
								// telkens als een plaatsing niet mag worden geplaatst 
								// wordt deze niet toegevoegd aan dhmodel.
								for ( int k = Model.Count - 1; k >= aantalElementenInModel; k -= 1 )
								{
									if ( !Model[ k ].PlaatsenBijModelPlaatsing )
									{
										Model.RemoveAt( k );
									}
								}
							}
						}
						else
						{ 
							// elementhoogte 0 en referentiehoogte .....
							DhGeElementen HoogteElementen = DhGeModelPlaatsing.VerwerkHoogte( OrigSubelement.HoogteInfo, OrigSubelement, true );
							HoogteElementen.Transformeer( Trans );
							for ( int p = 0; p < HoogteElementen.Count; p += 1 )
							{
								Model.Add( HoogteElementen[ p ] );
							}
						} // if
					} // for
				} // if
			} // for
		} // PlaatsAfhankelijkeElementen



		// Overrides het originele element met een nieuwe vorm op basis van de
		// parameterinvulling die uit de plaatsing te halen valt.
		//
		// BewerkVorm wordt overridden door derived classes om afhankelijk van het
		// object (som van de eigenschappen uit modeldefinitie en plaatsing)
		// het originele element aan te passen.
		//
		// Ik heb gekozen voor vervangen i.p.v. transformaties om dat op deze manier
		// geheel generiek kan (en niet afh. is van de gebruikte classes).
		//
		// \param Plaatsing
		//		De plaatsing waar de parameterwaarden uit bepaald moeten worden
		// \param Element
		//		Het originele element. Kan worden gecast naar derived class van DhElement
		// 		Het object zelf mag niet direct aangepast worden
		//		het resultaat moet worden gegeven in return
		// 		default wordt het originele element teruggegeven
		//
		public virtual DhGeElementen BewerkVorm(DhGeModelPlaatsing Model, DhGeElement Element, bool Voor2D)
		{
			// By default the element is returned unchanged, as a list of one. Overrides must
			// return new elements and not change the one passed in.
			return new DhGeElementen(){ Element };
		}

		public virtual DhGeModelPlaatsing MaakPlaatsing(double XRekking, double YRekking, double ZRekking)
		{
			// Both MaakPlaatsing overloads only work in subclasses that override them.
			throw new DhException("Maak plaatsing is niet overridden in een DhGe3DModelDefinitie");
		}

		public virtual DhGeModelPlaatsing MaakPlaatsing()
		{
			throw new DhException("Maak plaatsing is niet overridden in een DhGe3DModelDefinitie");
		}

		private void VoegReferentiePuntToe( DhGePunt Punt )
		{
			DhGeReferentiePunt StandaardRefPunt = new DhGeReferentiePunt( Punt, new DhGeSchaalSet( true ) );
			this.Add(StandaardRefPunt);
		}



		private string mCode;
		private DhGeLaag mPlaatsLaag;
		private DhGeAfbeeldInfo mPlaatsAfbeeldInfo;

		private bool mHeeftBBPlaatsingen;	// true als er BoundingBox plaatsingen zijn

		#endregion
	} // class DhGe3DModelDefinitie
} // namespace DhGeometrie
