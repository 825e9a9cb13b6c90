using System;
using System.Collections.Generic;

using System.Xml;

using LorsaLin;
using DhDbData;

namespace DhObject
{
	/// <summary>
	/// Klasse waarin een verwijzingsstructuur voor items wordt bijgehouden.
	/// </summary>
	[System.Runtime.InteropServices.ClassInterface( System.Runtime.InteropServices.ClassInterfaceType.None )]
	public class DhReferentie : DhBasisObject
	{
		#region "Attributen"
		/// <summary>
		/// Base reference to an object in a model. An empty ObjectId means an empty reference. The
		/// virtual lookup methods return empty defaults and are meant to be overridden.
		/// </summary>
		private const string mKlasseNaam = "DhObject.DhReferentie";
		#endregion	// Attributen


		#region "Constructors/Destructors"
			/// <summary>
			/// Default constructor
			/// </summary>
			public DhReferentie()
			{
				this.ObjectId = System.Guid.Empty;
			}



			/// <summary>
			/// Kopie constructor
			/// </summary>
			public DhReferentie( DhReferentie Object ) : base( Object )
			{
				this.ObjectId = Object.ObjectId;
			}



		#endregion	// Constructors/Destructors


		#region "Properties"

			public override System.Guid ObjectId
			{
				get
				{
					return base.ObjectId;
				}
				set
				{
					// When the id actually changes, the parent is detached, the id is changed, and
					// the same parent is attached again. An equal value does nothing.
					if ( this.ObjectId != value )
					{
						// Haal eventuele Id-ouder weg
						DhBasisObject idOuder = this.Ouder;
						this.Ouder = null;
						base.ObjectId = value;
						this.Ouder = idOuder;
					}
				}
			}


			/// <summary>
			/// A plain reference has no item. Only Guid.Empty may be assigned; any other value
			/// throws.
			/// </summary>
			public virtual System.Guid ItemId
			{
				get
				{
					return System.Guid.Empty;
				}
				set
				{
					if ( value != System.Guid.Empty ) throw new DhException( "Referentie heeft illegale itemid" );
				}
			}


			/// <summary>
			/// Get IsLeeg.
			/// </summary>
			/// <value>true of referentie leeg is.</value>
			public virtual bool IsLeeg
			{
				get
				{
					return ( this.ObjectId == System.Guid.Empty );
				}
			}



			/// <summary>
			/// Get ItemMapping.
			/// </summary>
			public DhItemMapping ItemMapping
			{
				get
				{
					return this.Ouder as DhItemMapping;
				}
			}



			/// <summary>
			/// Get Model.
			/// </summary>
			public DhModel Model
			{
				get
				{
					if ( this.ItemMapping == null ) return null;
					return this.ItemMapping.Model;
				}
			}


			public static string SpecialeHuidigeNaam
			{
				get
				{
					// Gebruikt voor relatieve referenties met een lege ObjectNaam plus een one-step relative-object-Guid (waarbij de one-step gelijk is aan System.Guid.Empty)
					return "<huidig object>";
				}
			}


		#endregion	// Properties


		#region "InterfaceMethods"

			public override bool Equals( IDhBasisObject obj )
			{
				return base.Equals( obj );
			}



			public override IDhBasisObject Copy()
			{
				return new DhReferentie( this );
			}



			public override void Write( System.IO.BinaryWriter Bestand )
			{
				int versie = 1;
				Bestand.Write( versie );
				base.Write( Bestand );
			}



			public override void Read( System.IO.BinaryReader Bestand )
			{
				int versie = Bestand.ReadInt32();
				if ( versie < 1 || versie > 1 ) throw new DhException( "Illegaal versienummer bij lezen van DhReferentie" );
				if ( versie >= 1 ) 
					base.Read( Bestand );
			}



			public override void Dump()
			{
				Console.Write( "Object: " );
				Console.WriteLine( mKlasseNaam );
				base.Dump();
			}



			public override void XmlWrite( System.Xml.XmlNode ParentNode )
			{
				XmlElement cNode = DhXml.XmlCreateElement( ParentNode, mKlasseNaam );
				DhXml.XmlWriteVersion( cNode, 1 );
				base.XmlWrite ( cNode );
			}



			public override void XmlRead( System.Xml.XmlNode Node )
			{
				XmlElement thisNode = DhXml.XmlGetElement( Node );
				int versie = DhXml.XmlReadVersion ( thisNode, 1, mKlasseNaam );
				if ( versie >= 1 )
					base.XmlRead ( thisNode.ChildNodes[ 0 ] );
			}
		#endregion	// InterfaceMethods


		#region "OverridableMethods"

			/// <summary>
			/// Geef een itemlijst bestaande uit alle Bot-objecten in de Referentie
			/// </summary>
			/// <param name="Model"> Het model waarin de referentie gedefineerd is</param>
			/// <param name="DbObject"> Het object waarvan de btot-item-lijst opgehaald wordt</param>
			internal virtual List<int> GeefBOTIndexen( DhModel Model, DhDbObject DbObject )
			{
				// The base reference yields no indexes.
				return new List<int>();
			}
			


			/// <summary>
			/// Haal de waarde op van een object
			/// </summary>
			/// <param name="Model"> Het model waarin de referentie gedefineerd is</param>
			/// <param name="DbObject"> Het object waarvan de waarde opgehaald wordt</param>
			/// <param name="DefaultMag"> Default-waarde van item opzoeken mag anders eerst naar eigen waarde kijken </param>
			/// <param name="ForfaitairMag"> Forfaitaire waarde van item opzoeken? </param>
			/// <param name="WaardeType"> Functie-uitgang, geeft aan wat voor waarde teruggegeven wordt </param>
			/// <param name="Item"> Functie-uitgang, Het item dat gebruikt is voor de waarde </param>
			public virtual object GeefWaarde( DhModel Model, DhDbObject DbObject, bool DefaultMag, bool ForfaitairMag, out eItemWaardeType WaardeType, out DhItem Item )
			{
				// The base reference finds nothing: an unknown value type, no item and a null
				// value.
				WaardeType = eItemWaardeType.DhOnbepaald;
				Item = null;
				return null;
			}



			/// <summary>
			/// Haal een waarde op met gebruik van de default-regels
			/// </summary>
			/// <param name="Model"> Het model waarin de referentie gedefineerd is</param>
			/// <param name="DbObject"> Het object waarvan de waarde opgehaald wordt</param>
			/// <param name="WaardeType"> Functie-uitgang, geeft aan wat voor waarde teruggegeven wordt </param>
			/// <param name="Item"> Functie-uitgang, Het item dat gebruikt is voor de waarde </param>
			public object GeefWaarde( DhModel Model, DhDbObject DbObject, out eItemWaardeType WaardeType, out DhItem Item )
			{
				// Uses the default rules: both the default and the forfaitaire value may be looked
				// up.
				return GeefWaarde( Model, DbObject, true, true, out WaardeType, out Item );
			}


		/// <summary>
		/// Haal het item op van een object
		/// </summary>
		/// <param name="Model"> Het model waarin de referentie gedefineerd is</param>
		/// <param name="DbObject"> Het object waarvan het item opgehaald wordt</param>
		public virtual DhItem GeefItem( DhModel Model, DhDbObject DbObject )
		{
			return null;
		}



			/// <summary>
			/// Geef een string met relevante naam informatie vanuit een referentie
			/// </summary>
			/// <param name="Model"> Het model waarin de referentie gedefineerd is</param>
			public virtual string GeefObjectNaam( DhModel Model )
			{
				return "";
			}



			/// <summary>
			/// Geef een string met relevante naam informatie vanuit een referentie
			/// </summary>
			/// <param name="Model"> Het model waarin de referentie gedefineerd is</param>
			public virtual string GeefItemNaam( DhModel Model )
			{
				return "";
			}



			/// <summary>
			/// Geef een string met naam informatie vanuit de uitbreidingen
			/// </summary>
			/// <remarks> Deze klasse geeft in basis geen uitbreidingsinformatie terug. Dat doet DhItemReferentie. De andere nog niet geconstateerd.</remarks>
			public virtual string GeefIndicatieNaam()
			{
				return "";
			}

			/// <summary>
			/// geef waacde referentie in deze klasse vorm t.b.v. scripting
			/// </summary>
			/// <param name="IndicatieString">formule naam die de uitbreidingen gebruik verwerkt het script</param>
			/// <returns>succes of niet</returns>
			public virtual bool ZetIndicatieNaam( string IndicatieString )
			{
				return false;
			}


		/// <summary>
		/// Geef een itemlijst bestaande uit alle items die met deze referentie alleen bereikbaar zijn
		/// </summary>
		/// <param name="Model"> Het model waarin de referentie gedefineerd is</param>
		/// <param name="DbObject"> Het object waarvan het item opgehaald wordt</param>
		public virtual DhItemLijst GeefItemKandidaten( DhModel Model, DhDbObject DbObject )
		{
			return new DhItemLijst();
		}


		/// <summary>
			/// Geef een DhReferentielijst bestaande uit alle mogelijke objecten waarnaar je deze referentie kan laten wijzen vanuit een gegeven positie in het model via deze referentie
			/// </summary>
			/// <param name="Model"> Het model waarin de referentie gedefineerd is</param>
			/// <param name="DbObject"> Het object waarvan de referentie 'uitgaat'</param>
		public virtual DhReferentieLijst GeefObjectKandidaten( DhModel Model, DhDbObject DbObject )
		{
			// The list always starts with this reference itself. A relative reference with a
			// non-empty ObjectPad also gets a new default DhRelatieveReferentie as a second
			// candidate.
			DhReferentieLijst rl = new DhReferentieLijst();
			rl.Add( this );
			if ( this is DhRelatieveReferentie )
			{
				DhRelatieveReferentie r = this as DhRelatieveReferentie;
				if ( r.ObjectPad != null && r.ObjectPad.Count > 0 )
					rl.Add( new DhRelatieveReferentie() );
			}
			return rl;
		}


		/// <summary>
		/// Geef een itemlijst bestaande uit het itempad waar zich de huidige referentie bevindt
		/// </summary>
		/// <param name="Model"> Het model waarin de referentie gedefineerd is</param>
		/// <param name="StartObject"> Het object vanwaar de indicatie gegeven wordt </param>
		public virtual DhItemLijst GeefItemPad( DhModel Model, DhDbObject StartObject )
		{
			return new DhItemLijst();
		}


		#endregion	// OverridableMethods

	} // DhReferentie

} // DhObject
