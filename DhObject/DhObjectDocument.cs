/*
 * Wraps a DhModel as the document's content (Inhoud) and moves it between storage and memory.
 * Opslaan saves the model inside a partition mutation series that is opened before the save and
 * always closed afterwards. Lezen loads the model from the binary database, so DatabaseId has to
 * be set before it is called. Exporteren and Importeren go through the file system: an .xml path
 * is handed to the base document, and any other path is written or read as binary. Binary and XML
 * serialization write this class's own version number and then delegate to the base class.
 */
using System;
using System.IO;
using System.Xml;

using LorsaLin;
using DhDbData;
using DhDocument;

using DhDbData.Kluis2;

namespace DhObject
{
	/// <summary>
	/// Browser voor Cnc. De overeenkomstige view om te tonen in het inspectorvenster.
	/// </summary>
	public class DhObjectDocument : DhBasisDocument
	{
		private const string mKlasseNaam = "DhObject.DhObjectDocument";
		/// <summary>
		/// Stays Guid.Empty until it is set; Lezen refuses to load while it is empty, and neither
		/// constructor copies it.
		/// </summary>
		private Guid mDatabaseId;

		#region "Constructors/Desctructors"

		public DhObjectDocument()
		{
			mDatabaseId = Guid.Empty;
		}

		/// <summary>
		/// The copy keeps the base document state but starts with an empty DatabaseId, so it must
		/// be set again before Lezen.
		/// </summary>
		public DhObjectDocument( DhObjectDocument Doc ) : base( Doc )
		{
			mDatabaseId = Guid.Empty;
		}

		/// <summary>
		/// Used only by ContextCopy: it wraps a base-class document by taking over its ObjectId and
		/// its context.
		/// </summary>
		private DhObjectDocument( DhDocument.DhBasisDocument Doc )
		{
			this.ObjectId = Doc.ObjectId;
			this.ContextReplace( Doc );
			mDatabaseId = Guid.Empty;
		}

		#endregion "Constructors/Desctructors"
//---------------------------------------------------------------------------

		#region "Properties"
		/// <summary>
		/// Get/Set DatabaseId.
		/// </summary>
		public Guid DatabaseId
		{
			set
			{
				mDatabaseId = value;
			}
			get
			{
				return mDatabaseId;
			}
		}
		#endregion "Properties"


		//*******  INTERFACE METHODS  *******
		#region "InterfaceMethods"

			public override IDhBasisObject Copy()
			{
				return new DhObjectDocument( this );
			}



			public override IDhBasisObject ContextCopy()
			{
				// The base context copy is only a DhBasisDocument, so it is wrapped again to keep
				// the copy of this type.
				return new DhObjectDocument( base.ContextCopy() as DhBasisDocument ) ;
			}



			public override void Write(System.IO.BinaryWriter Bestand )
			{
				// Version 1 is the only value Read accepts; raising it here needs a matching
				// branch in Read.
				int versie = 1;
				Bestand.Write( versie );
				base.Write(Bestand);
			}



			public override void Read(System.IO.BinaryReader Bestand )
			{
				int versie = Bestand.ReadInt32();
				if ( versie < 1 || versie > 1 ) throw new DhException("Illegaal versienummer bij lezen van DhObjectDocument");
				if ( versie >= 1 )
					base.Read(Bestand);
			}



			public override void XmlWrite(System.Xml.XmlNode ParentNode )
			{
				XmlElement cNode = DhXml.XmlCreateElement( ParentNode, mKlasseNaam );
				DhXml.XmlWriteVersion( cNode, 1 );
				base.XmlWrite(cNode);
			}



			public override void XmlRead(System.Xml.XmlNode Node )
			{
				XmlElement thisNode = DhXml.XmlGetElement( Node );
				int versie = DhXml.XmlReadVersion ( thisNode, 1, mKlasseNaam );
				// XmlWrite nests the base data under this class's element, so the base reads from
				// the first child node.
				if ( versie >= 1 )
					base.XmlRead( thisNode.ChildNodes[0] );
			}



		/// <summary>
		/// Opslaan document
		/// </summary>
		/// <returns>Resultaat</returns>
			public override DhResultaat Opslaan()
			{
				
				DhResultaat res = new DhResultaat();
				DhModel Model = this.Inhoud as DhModel;
				// If the content is not a DhModel, nothing is saved and the default result is
				// returned, but WijzigStatus is still reset.
				if( Model != null )
				{
					try
					{
					//SLUIT EVENTUELE OPEN PARTITIE MUTATIEREEKS
					DhDbKluis2Manager.OpenPartitieMutatieReeks( 
						Model.DatabaseId, 
						DhDbDBPartitieWriterInfo.eDhDbDBPartitieWriterGroep.VulProgramma, 
						System.Guid.Empty );
						res = Model.Opslaan();
					}
					finally
					{
						// Runs even when Model.Opslaan throws, so the mutation series opened above
						// is never left open.
						DhDbKluis2Manager.ClosePartitieMutatieReeks( 
							Model.DatabaseId, 
							DhDbDBPartitieWriterInfo.eDhDbDBPartitieWriterGroep.VulProgramma, 
							System.Guid.Empty );
					}
				}
				this.WijzigStatus = eWijzigStatus.DhOnbepaald;
				return res;
			} // Opslaan



		/// <summary>
		/// Lezen document
		/// </summary>
		/// <returns></returns>
			public override DhResultaat Lezen()
			{
				DhModel Model = null;
				// With no content registered for this file name, a new empty model is created and
				// attached; otherwise the existing content is reused.
				if ( DhDocumentBeheer.GeefInhoud( this.BestandsNaam ) == null )
				{
					Model = new DhModel();
					this.Inhoud = Model;
				}
				else 
					Model = this.Inhoud as DhModel;
				// Laad hier het model uit de binaire database
				if( this.mDatabaseId == System.Guid.Empty )
				{
					// By this point a newly created model may already be attached as content, even
					// though nothing is loaded.
					return new DhResultaat { Resultaat = false, Melding = "Database Id is leeg bij het openen van een model" };
				}
				// The model reads from its own DatabaseId, so the document's value has to be
				// copied over first.
				Model.DatabaseId = this.mDatabaseId;
				Model.Lezen();
				return new DhResultaat();
			} // Lezen



		/// <summary>
		/// Opslaan en lezen in xml
		/// </summary>
			public override void XmlOpslaan(System.Xml.XmlNode ParentNode)
			{
				XmlElement cNode = DhXml.XmlCreateElement( ParentNode, mKlasseNaam );
				DhXml.XmlWriteVersion( cNode, 1 );
				base.XmlOpslaan(cNode);
			}



			public override void XmlLezen(System.Xml.XmlNode Node)
			{
				XmlElement thisNode = DhXml.XmlGetElement( Node );
				int versie = DhXml.XmlReadVersion ( thisNode, 1, mKlasseNaam );
				if ( versie >= 1 )
					base.XmlLezen( thisNode.ChildNodes[0] );
			} // XmlLezen



		/// <summary>
		/// Exporteren van documenten.
		/// </summary>
			public override void Exporteren()
			{
				string VolledigePad = DhDocument.DhBestandsSysteem.GeefVolledigPad( this.BestandsNaam );

				//creeer afwezige mappen
				string MapNaam = System.IO.Path.GetDirectoryName( VolledigePad );
				if( !DhBestandsSysteem.DirectoryBestaat( MapNaam ) )
					DhBestandsSysteem.MaakDirectory(MapNaam);

				// The extension is lower-cased, so ".XML" also takes the XML route; that route
				// returns without resetting WijzigStatus here.
				string ext = System.IO.Path.GetExtension( VolledigePad ).ToLower();
				if ( ext == ".xml" )
				{
					base.Opslaan();
					return;
				}
				DhDocument.DhBestandsSysteem.SchrijfBinair( this.Inhoud as DhModel, VolledigePad );
				this.WijzigStatus = eWijzigStatus.DhOnbepaald;
			} // Exporteren



			/// <summary>
			/// Binair importeren document.
			/// </summary>
			/// <remarks>
			/// </remarks>
			public override DhResultaat Importeren()
			{
				DhResultaat res = new DhResultaat();
				// Only imports when no content is registered yet; otherwise the default result
				// comes back and nothing changes.
				if ( DhDocumentBeheer.GeefInhoud( this.BestandsNaam ) == null )
				{
					string pad = DhDocument.DhBestandsSysteem.GeefVolledigPad( this.BestandsNaam );
					if ( pad == "" || !DhDocument.DhBestandsSysteem.BestandBestaat( pad ) )
					{
						res.Resultaat = false;
						res.Melding = "Bestand " + this.BestandsNaam + " bestaat niet in de syvenex, buro of project map";
						return res;
					}
					// An XML file is read by the base document, which also produces the result.
					if ( Path.GetExtension( pad ).ToLower() == ".xml" ) return base.Lezen();
					DhModel Model = new DhModel();
					DhBestandsSysteem.LeesBinair( Model, pad );
					this.Inhoud = Model;
					this.WijzigStatus = eWijzigStatus.DhOnbepaald;
				} //DhDocument nog niet aanwezig
				return res;
			} // Importeren

		#endregion	// InterfaceMethods

	} // DhObjectDocument
} // DhObject
