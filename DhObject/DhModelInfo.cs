using System;
using System.Collections;
using System.IO;
using System.Xml;

using LorsaLin;
using DhDbData;
using DhDbData.Kluis2;

namespace DhObject
{
	/// <summary>
	/// Eenheden omtrent cnc.
	/// </summary>
	///
	[System.Runtime.InteropServices.ClassInterface( System.Runtime.InteropServices.ClassInterfaceType.None )]
	public class DhModelInfo : DhDbObject
	{
		/// <summary>
		/// Holds the descriptive data of one model (model version, data version info, configurator
		/// info, model type) and one item container per class slot. It also keeps lookup tables
		/// from item id to stored item and to container slot.
		/// </summary>
		private const string mKlasseNaam = "DhObject.DhModelInfo";
		private const string mModelInfoNaam = "_ModelInfo";
		private static readonly Guid mKlasseId = new Guid( "180B5642-A406-4AB6-9C6C-586007F033A4" );

		private int mModelVersie;
		private string mConfiguratorInfo;
		private InstantiesModelType mModelType;
		private string mBCBDataVersieInfo;
		/// <summary>
		/// Has exactly MaxKlasseIndex + 1 slots, indexed by VanKlasseEnumNaarInt of the container's
		/// class. A slot is null while no container of that class is known.
		/// </summary>
		private DhDbObjectenLijst mItemContainers;        // elke positie wordt ingenomen door bijbehorende itemContainer 

		//Opslag van Item-tabel tbv event-dispatching en EvalKwerrie- optimalisatie.
		//Opgebouwd en opgehaald tijdens het laden van een $_Modelinfo; valide tijdens de hele modelcontext
		private System.Collections.Hashtable mItemTabel;

		/// <summary>
		/// Maps an item ObjectId to its slot in mItemContainers. VulUitModel fills it, and
		/// GeefItemContainer adds entries on demand.
		/// </summary>
		private System.Collections.Hashtable mKlasseIndexPerItem;

		#region "Constructors/Desctructors"

		public DhModelInfo()
		{
			mModelVersie = 0;
			mBCBDataVersieInfo = "";
			mConfiguratorInfo = "";
			MaakItemContainerLijst();
			this.Naam = mModelInfoNaam;
			this.Klasse = DorviNo.DhDbKlasseEnum.MOD;
			mItemTabel = new Hashtable();
			mKlasseIndexPerItem = new Hashtable();
		}
		/// <summary>
		/// The copy shares mItemTabel and mKlasseIndexPerItem with the source, because the
		/// references are assigned. It starts with an empty container list, so containers must be
		/// placed again.
		/// </summary>
		public DhModelInfo( DhModelInfo Object ) : base( Object )
		{
			mModelVersie = Object.mModelVersie;
			mBCBDataVersieInfo = Object.mBCBDataVersieInfo;
			mConfiguratorInfo = Object.mConfiguratorInfo;
			MaakItemContainerLijst();
			this.Naam  = Object.Naam;
			this.Klasse = DorviNo.DhDbKlasseEnum.MOD;				
			mItemTabel = Object.mItemTabel;
			mKlasseIndexPerItem = Object.mKlasseIndexPerItem;
		}

		public DhModelInfo( System.Guid id ):base(id)
		{
			mModelVersie = 0;
			mBCBDataVersieInfo = "";
			mConfiguratorInfo = "";
			MaakItemContainerLijst();
			this.Naam = mModelInfoNaam;
			this.Klasse = DorviNo.DhDbKlasseEnum.MOD;
			mItemTabel = new Hashtable();
			mKlasseIndexPerItem = new Hashtable();
		}

		#endregion "Constructors/Desctructors"
//---------------------------------------------------------------------------

		#region "Properties"
			/// <summary>
			/// Get/Set ModelVersie.
			/// </summary>
			/// <value>Versie van het model.</value>
			public int ModelVersie
			{ 
				get
				{
					// Every accessor calls MaakCompleet first, so the fields are loaded before
					// they are read or overwritten.
					if ( !this.IsCompleet ) this.MaakCompleet();
					return mModelVersie;
				}
				set
				{
					if ( !this.IsCompleet ) this.MaakCompleet();
					mModelVersie = value;
				}
			}


			/// <summary>
			/// Get/Set BCBDataVersieInfo.
			/// </summary>
			/// <value>Versie van het model.</value>
			public string BCBDataVersieInfo
			{ 
				get
				{
					if ( !this.IsCompleet ) this.MaakCompleet();
					return mBCBDataVersieInfo;
				}
				set
				{
					if ( !this.IsCompleet ) this.MaakCompleet();
					mBCBDataVersieInfo = value;
				}
			}


			/// <summary>
			/// Get/Set ConfiguratorInfo.
			/// </summary>
			/// <value>De configuratorbeschrijvingsstring.</value>
			public string ConfiguratorInfo
			{ 
				get
				{
					if ( !this.IsCompleet ) this.MaakCompleet();
					return mConfiguratorInfo;
				}
				set
				{
					if ( !this.IsCompleet ) this.MaakCompleet();
					mConfiguratorInfo = value;
				}
			}


			/// <summary>
			/// Get/Set ModelType.
			/// </summary>
			/// <value>De modeltype van het model.</value>
			public InstantiesModelType ModelType
			{ 
				get
				{
					if ( !this.IsCompleet ) this.MaakCompleet();
					return mModelType;
				}
				set
				{
					if ( !this.IsCompleet ) this.MaakCompleet();
					mModelType = value;
				}
			}


			/// <summary>
			/// Geeft de container met itemcontainers.
			/// </summary>
			public DhDbObjectenLijst ItemContainers
			{
				get
				{
					return mItemContainers;
				}
			}


			/// <summary>
			/// Get DbKlasseType van klasse.
			/// </summary>
			/// <remarks>
			/// Nooit vergeten de propery te overriden, anders komt DbObject in de war
			/// </remarks>
			public override DorviNo.DhDbKlasseType DbKlasseType
			{
				get
				{
					return DorviNo.DhDbKlasseType.DbKlasseTypeObject;
				}
			}


		/// <summary>
		/// Get/SetItemTabel
		/// </summary>
		/// <value>Tabel met de items van het model.</value>
			public Hashtable ItemTabel
			{
				get
				{
					return mItemTabel;
				}
				set
				{
					mItemTabel = value;
				}
			}



		#endregion "Properties"
//---------------------------------------------------------------------------


		public override bool Equals( IDhBasisObject PA )
		{
			// Only version, data version info and configurator info are compared here. The model
			// type and the containers are not compared. Both sides are completed first, so
			// unloaded fields are never compared.
			if ( PA is DhModelInfo )
			{
				DhModelInfo modInfo = PA as DhModelInfo;
				if ( !this.IsCompleet ) this.MaakCompleet();
				if ( !modInfo.IsCompleet ) modInfo.MaakCompleet();
				if ( this.mModelVersie != modInfo.mModelVersie ) return false;
				if ( this.mBCBDataVersieInfo != modInfo.mBCBDataVersieInfo ) return false;
				if ( this.mConfiguratorInfo != modInfo.mConfiguratorInfo ) return false;
			}
			return( base.Equals( PA ) );
		}



		public override IDhBasisObject Copy()
		{
			return new DhModelInfo( this );
		}



		public override void Write(System.IO.BinaryWriter Bestand )
		{
			// Binary layout, version 2: int version, int ModelVersie, two strings, then the base
			// data. ModelType is not part of this stream.
			int versie = 2;
			Bestand.Write(versie);
			Bestand.Write(mModelVersie);
			Bestand.Write(mBCBDataVersieInfo);
			Bestand.Write(mConfiguratorInfo);
			base.Write(Bestand);
		}



		public override void Read(System.IO.BinaryReader Bestand )
		{
			int versie = Bestand.ReadInt32();
			// Only versions 1 and 2 are accepted. Version 1 has no strings, so both strings become
			// "". The base data follows in both versions.
			if ( versie < 1 || versie > 2 ) throw new DhException("Illegaal versienummer bij lezen van DhModelInfo");
			if ( versie >= 1 )
				mModelVersie = Bestand.ReadInt32();
			if ( versie >= 2 )
			{
				mBCBDataVersieInfo = Bestand.ReadString();
				mConfiguratorInfo = Bestand.ReadString();
			}
			else
			{
				mBCBDataVersieInfo = "";
				mConfiguratorInfo = "";
			}
			if ( versie >= 1 )
				base.Read(Bestand);
		}



		public override void XmlWrite(System.Xml.XmlNode ParentNode )
		{
			XmlElement cNode = DhXml.XmlCreateElement( ParentNode, mKlasseNaam );
			DhXml.XmlWriteVersion( cNode, 2 );
			DhXml.XmlWriteAttribute( cNode, "ModelVersie", mModelVersie );
			DhXml.XmlWriteAttribute( cNode, "BCBDataVersieInfo", mBCBDataVersieInfo );
			DhXml.XmlWriteAttribute( cNode, "ConfiguratorInfo", mConfiguratorInfo );
			base.XmlWrite( cNode );
		}



		public override void XmlRead(System.Xml.XmlNode Node )
		{
			XmlElement thisNode = DhXml.XmlGetElement( Node );
			int versie = DhXml.XmlReadVersion ( thisNode, 2, mKlasseNaam );
			if ( versie >= 1 )
				mModelVersie = DhXml.XmlReadInt( thisNode, "ModelVersie", mKlasseNaam );
			if ( versie >= 2 )
			{
				mBCBDataVersieInfo = DhXml.XmlReadString( thisNode, "BCBDataVersieInfo", mKlasseNaam );
				mConfiguratorInfo = DhXml.XmlReadString( thisNode, "ConfiguratorInfo", mKlasseNaam );
			}
			else
			{
				mBCBDataVersieInfo = "";
				mConfiguratorInfo = "";
			}
			if ( versie >= 1 )
				base.XmlRead( thisNode.ChildNodes[0] );
		}



		public override void LeesRestant( DhDbObject Object )
		{
			// Object must be a DhModelInfo; any other type makes mi null, and the next line
			// throws.
			DhModelInfo mi = Object as DhModelInfo;
			mModelVersie			= mi.mModelVersie;
			mBCBDataVersieInfo		= mi.mBCBDataVersieInfo;
			mConfiguratorInfo		= mi.mConfiguratorInfo;
			mModelType				= mi.mModelType;
			base.LeesRestant( Object );
		}


/// <summary>
/// De items uit een model worden in het modelinfo object geplaatst.
/// De container van het eerste gevonden item van een bepaalde klasse wordt wellicht in het modelinfo object geplaatst.
/// De items bekijken. Als ze niet in Modelinfo staan in Model, dan nogmaals dezelfde check uit met de items in model.
/// De items die overeenkomen met items in modelinfo moeten dan niet in het model blijven staan.
/// </summary>
		public void VulUitModel( DhModel Model )
		{
			// Rebuilds the containers from the model. The first container found per class takes
			// the slot. Each later container of the same class is merged into that first one: only
			// items it does not yet contain are added. The later container's id is recorded for
			// removal. Hashtable.Add throws if an item id is indexed twice.
			MaakItemContainerLijst(); //voor het geval er al 1 in zit
			mKlasseIndexPerItem = new Hashtable();
			DhBasisGuidLijst modelGuids = new DhBasisGuidLijst();
			DhBasisGuidLijst modInfoGuids = new DhBasisGuidLijst();
				
			foreach( DhDbObject dbObject in Model.Objecten )
			{
				if( Model.IsItemContainer( dbObject ) )
				{
			
					int index = DhDbObject.VanKlasseEnumNaarInt( dbObject.Klasse );
					DhDbObject iteContObject = mItemContainers[ index ];
					if( iteContObject == null )
					{
						mItemContainers[ index ] = dbObject;
						foreach( DhItem item in dbObject.ItemsIncompleet )
							mKlasseIndexPerItem.Add( item.ObjectId, index );
					}
					else
					{
						// modelGuids[i] and modInfoGuids[i] are added together, so index i pairs a
						// removed container with the container that replaces it.
						modelGuids.Add( dbObject.ObjectId ); //dbObjects evt. later uit het model halen
						modInfoGuids.Add( iteContObject.ObjectId ); //modelInfo item-containers referencen zolang hier mee
						foreach( DhItem item in dbObject.ItemsIncompleet )
							if( !iteContObject.ItemsIncompleet.Contains( item ) )
							{
								iteContObject.ItemsIncompleet.Add( item );
								mKlasseIndexPerItem.Add( item.ObjectId, index );
							}
					}
				}
			}

			// Any item whose BronItem lies in a merged-away container is re-pointed to the item
			// with the same id in the kept container. For example, if container B was merged into
			// A, an item sourced from B now points to A's item with that id. The removals come
			// last, after the loop over Model.Objecten has finished.
			if( modelGuids.Count > 0 )
			{
				foreach( DhDbObject modelob in Model.Objecten )
				{
					foreach( DhItem item in modelob.ItemsIncompleet )
					if( item.BronItem != null )
					{
						int i = modelGuids.IndexOf( item.BronItem.DbObject.ObjectId );
						if( i >= 0 )
							item.BronItem = Model[ modInfoGuids[ i ] ].ItemsIncompleet[ item.BronItem.ObjectId ];
					}
				}
				//Verwijder de dbObjects wier item-containers naar modelinfo kon wijzen.
				for( int i=0; i<modelGuids.Count; i++ )
					Model.Objecten.Remove( modelGuids[ i ] );
			}
		}
		

		/// <summary>
		/// Haal een ItemContainer op van de lijst van itemcontainers
		/// </summary>
		/// <param name="KlasseEnum"> Het object waarvan de ItemContainer gezocht wordt.</param>
		/// <returns>De itemcontainer.</returns>
		/// <remarks>
		/// Er wordt niet gecontroleerd of de gevraagde KlasseEnum niet >3000 is 
		/// </remarks> 
		public DhDbObject GeefItemContainer( DorviNo.DhDbKlasseEnum KlasseEnum )
		{
			// There is no range check. A class index above MaxKlasseIndex falls outside the list.
			int p = DhDbObject.VanKlasseEnumNaarInt( KlasseEnum );
			return mItemContainers[ p ];
		}



		/// <summary>
		/// Haal een ItemContainer op van de lijst van itemcontainers
		/// </summary>
		/// <param name="ItemId"> Het item van de gevraagde ItemContainer.</param>
		/// <returns>De itemcontainer.</returns>
		/// <remarks>
		/// Er wordt niet gecontroleerd of de gevraagde KlasseEnum niet >3000 is 
		/// </remarks> 
		public DhDbObject GeefItemContainer( System.Guid ItemId )
		{
			// A cached slot is returned directly. On a cache miss all slots are scanned, and a hit
			// is cached. An item found in no container returns null and is not cached, so each
			// call scans again.
			object objIndex = mKlasseIndexPerItem[ ItemId ];
			if( objIndex == null ) //als item in 1 van de items-containers staat is de index bekend
			{
				for( int i = 0; i < mItemContainers.Count; i++ )
				{
					DhDbObject iteCont = mItemContainers[ i ];
					if( iteCont != null && iteCont.Items.Contains( ItemId ) )
					{
						mKlasseIndexPerItem.Add( ItemId, i );
						return iteCont;
					}
				}
			}
			else
			{
				int index = ( int )objIndex;
				return mItemContainers[ index ];
			}
			return null;
		}



		/// <summary>
		/// Plaats een ItemContainer in de lijst van itemcontainers
		/// </summary>
		/// <param name="DbObject"> Het object dat als ItemContainer wordt toegewezen.</param>
		/// <remarks>
		/// Er wordt niet gecontroleerd of de gevraagde KlasseEnum niet >3000 is 
		/// </remarks> 
		public void VoegItemContainerToe( DhDbObject DbObject )
		{
			int p = DhDbObject.VanKlasseEnumNaarInt( DbObject.Klasse );
			mItemContainers[ p ] = DbObject;
		}



		/// <summary>
		/// Plaats de ItemContainers in de Dh-Kluis.
		/// </summary>
		/// <param name="DatabaseId"> De Database waarin de ItemContainer wordt geplaatst</param>
		public void DbSchrijfItemContainers(System.Guid DatabaseId )
		{
			// A new container is added first, so the objects of its class can be written. Its items are written when the
			// container is new or changed. Under a changed container every item is written. Under
			// a new container only new or changed items are written.
			for( int containerIndex = 0; containerIndex < mItemContainers.Count; containerIndex++ )
			{
				if( mItemContainers[ containerIndex ] != null )
				{
					if( mItemContainers[ containerIndex ].WijzigStatus == eWijzigStatus.DhNieuw )
						mItemContainers[ containerIndex ].DbSchrijfItemContainer( DatabaseId );
					//elk item wegschrijven als de container gewijzigd of nieuw is (default gewenste gedrag)
					if( ( mItemContainers[ containerIndex ].WijzigStatus == eWijzigStatus.DhGewijzigd ) ||
						( mItemContainers[ containerIndex ].WijzigStatus == eWijzigStatus.DhNieuw ) )
					{
						foreach( DhItem i in mItemContainers[ containerIndex ].Items )
							if( ( i.WijzigStatus == eWijzigStatus.DhGewijzigd ) ||
								( i.WijzigStatus == eWijzigStatus.DhNieuw ) ||
								( mItemContainers[ containerIndex ].WijzigStatus == eWijzigStatus.DhGewijzigd ) )//als de container gewijzigd is alle items wegschrijven
							{
								i.DbSchrijfItemRecord( DatabaseId );
							}
					}
				}
			}
		}



		/// <summary>
		/// Verwijder overbodige items uit database
		/// </summary>
		/// <param name="DatabaseId">De database van dit model</param>
		/// <remarks>
		/// Deze methode wordt momenteel enkel aangeroepen bij het opslaan van het model.
		/// </remarks>
		public void VerwijderOverbodigeDbItems(System.Guid DatabaseId )
		{
			// Starts from every stored item in mItemTabel and removes those still present in a
			// container. What remains is deleted from the database. Each value must be a DhDbItem
			// with a unique Id, or Add throws.
			Hashtable verwijderLijst = new Hashtable( mItemTabel.Count );

			//alle items erin represent overgebleven dbItems
			foreach( DictionaryEntry entry in mItemTabel )
			{
				DhDbItem dbItem = entry.Value as DhDbItem;
				verwijderLijst.Add( dbItem.Id, dbItem );
			}
			for( int containerIndex = 0; containerIndex < mItemContainers.Count; containerIndex++ )
			{
				if( mItemContainers[ containerIndex ] != null )
				{
					foreach( DhItem item in mItemContainers[ containerIndex ].Items )
					{
						//Verwijder alle actieve dhItems van de lijst
						verwijderLijst.Remove( item.ObjectId );
					}
				}
			}
			
			//alle ongebruikte dhDbitems verwijderen
			foreach( DictionaryEntry entry in verwijderLijst )
			{
				DhDbItem.Verwijder(( entry.Value as DhDbItem ).Id, DatabaseId, 0 );
			}
		} //end function


		#region "FlexMethodes"
			/// <summary>
			/// Zet DhModelInfo om naar 'Database-formaat'
			/// </summary>
			/// <returns>
			/// Database-object met data van DhModelInfo klasse.
			/// </returns>
			protected override DhDbAlgObject NaarDbFormaat( bool Uitgebreid )
			{
				DhDbAlgObject dbObj = base.NaarDbFormaat( Uitgebreid );
				dbObj.KlasseId = mKlasseId;
				dbObj.AlgObjectType = DhDbAlgObjectType.ModelInfo;
			 	dbObj.FlexData = NaarFlexData();
				return dbObj;
			}



			/// <summary>
			/// Zet DhModelInfo object om naar een flexdata string
			/// </summary>
			/// <returns>
			/// Xml string met data van DhModelInfo klasse.
			/// </returns>
			protected override string NaarFlexData()
			{
				XmlDocument doc = new XmlDocument();
				//Geef hier de naam bij van de root node, gewoonlijk de klassenaam
				XmlElement cNode = DhXml.XmlCreateElement( doc, mKlasseNaam );
				// Schrijf hier de members naar de xml document met de xmlwrite van de bijbehorende klassen
				DhXml.XmlWriteVersion( cNode, 3 );
				DhXml.XmlWriteAttribute( cNode, "ModelVersie", mModelVersie );
				DhXml.XmlWriteAttribute( cNode, "BCBDataVersieInfo", mBCBDataVersieInfo );
				DhXml.XmlWriteAttribute( cNode, "ConfiguratorInfo", mConfiguratorInfo );
				DhXml.XmlWriteAttribute( cNode, "ModelType", mModelType.ToString() );
				return doc.InnerXml;
			}



			/// <summary>
			/// Zet de DhModelInfo om vanuit Database-formaat.
			/// </summary>
			/// <param name="FlexData">
			/// Xml string met data van DhModelInfo klasse.
			/// </param>
			protected override void VanFlexData( string FlexData )
			{
				XmlDocument doc = new XmlDocument();
				doc.InnerXml = FlexData;
				XmlElement rootElement = DhXml.XmlGetElement( doc );
				int v = DhXml.XmlReadVersion( rootElement, 3, mKlasseNaam );
				if ( v >= 1 )
					mModelVersie = DhXml.XmlReadInt( rootElement, "ModelVersie", mKlasseNaam );
				if ( v >= 2 )
				{
					mBCBDataVersieInfo = DhXml.XmlReadString( rootElement, "BCBDataVersieInfo", mKlasseNaam );
					mConfiguratorInfo = DhXml.XmlReadString( rootElement, "ConfiguratorInfo", mKlasseNaam );
				}
				else
				{
					mBCBDataVersieInfo = "";
					mConfiguratorInfo = "";
				}

				if ( v >= 3 )
				{
					// Enum.Parse throws on a name that InstantiesModelType does not define. Data
					// older than version 3 gets Klassiek.
					mModelType = (InstantiesModelType)Enum.Parse( typeof(InstantiesModelType), DhXml.XmlReadString( rootElement, "ModelType", mKlasseNaam ) );
				}
				else
				{
					mModelType = InstantiesModelType.Klassiek;
				}
			}
		#endregion "FlexMethodes"

		private void MaakItemContainerLijst()
		{
			mItemContainers = new DhDbObjectenLijst();
			mItemContainers.Clear();
			// The bound is inclusive. For example, if MaxKlasseIndex were 5, the list would get
			// six null slots, 0 to 5.
			for( int i=0; i<=DhDbObject.MaxKlasseIndex; i++ )
				mItemContainers.Add( null );
		}

	} // DhModelInfo 

} // DhObject
