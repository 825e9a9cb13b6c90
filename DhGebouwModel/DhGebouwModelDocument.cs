using System.IO;
using System.Xml;
using System.Runtime.InteropServices;
using LorsaLin;
using DhObject;
using DhGeometrie;
using DhDocument;

namespace DhGebouwModel
{
	#region DhGebouwModelDocument

	/// <summary>
	/// Document voor het gebouwmodel
	/// </summary>
	[ComVisibleAttribute(false)]
	public class DhGebouwModelDocument : DhBasisDocument
	{
		/// <summary>
		/// Type name written as the XML element name and checked again when reading, so renaming it
		/// makes saved XML unreadable.
		/// </summary>
		const string mKlasseNaam = "DhGebouwModel.DhGebouwModelDocument";
		/// <summary>
		/// Highest format version this class writes and accepts; raise it together with new
		/// branches in Read and XmlRead.
		/// </summary>
		const int mVersie = 1;
		DhModel mMagazijnModel;

		#region Constructoren

		/// <summary>
		/// Maak een gebouwmodel document
		/// </summary>
		public DhGebouwModelDocument()
		{
			// The warehouse model is never copied or persisted here and must be set through
			// MagazijnModel before Lezen is called.
			mMagazijnModel = null;
		}


		/// <summary>
		/// Maak een Gebouwmodel Document als kopie van een ander document
		/// </summary>
		/// <param name="Doc">Document dat gekopieerd dient te worden</param>
		public DhGebouwModelDocument(DhGebouwModelDocument Doc) : base(Doc)
		{
			// A copy starts without a warehouse model, even when the source document has one.
			mMagazijnModel = null;
		}

		/// <summary>
		/// Maak een Gebouwmodel Document als kopie van een ander document
		/// </summary>
		/// <param name="Doc">Document dat gekopieerd dient te worden</param>
		private DhGebouwModelDocument(DhBasisDocument Doc)
		{
			// Used only to wrap the result of the base ContextCopy, taking over its identity and
			// context so the copy is of this class.
			ObjectId = Doc.ObjectId;
			ContextReplace(Doc);
			// A context copy also starts without a warehouse model.
			mMagazijnModel = null;
        }

		/// <summary>
		/// Het onderliggende magazijnmodel
		/// </summary>
		public DhModel MagazijnModel
		{
			get
			{
				return mMagazijnModel;
			}
			set
			{
				mMagazijnModel = value;
			}
		}

		#endregion

		#region Properties

		#endregion
		
		#region Functies

		/// <summary>
		/// Maak een volledige kopie van een instantie van DhGebouwModelDocument
		/// </summary>
		/// <returns>kopie van het document</returns>
		public override IDhBasisObject Copy()
		{
			return new DhGebouwModelDocument(this);
		}


		/// <summary>
		/// Maak een ContextKopie van een instantie van DhGebouwModelDocument
		/// </summary>
		/// <returns>contextkopie van het document</returns>
		public override IDhBasisObject ContextCopy()
		{
			// The base copy is cast to DhBasisDocument; the private constructor then reads
			// ObjectId from it, so that cast must succeed.
			return new DhGebouwModelDocument(base.ContextCopy() as DhBasisDocument);
		}
		

		/// <summary>
		/// Schrijf dit object naar een bestand
		/// </summary>
		/// <param name="Bestand">Bestand waarnaar geschreven moet worden</param>
		public override void Write(BinaryWriter Bestand)
		{
			// The version goes in front of the base data so that Read can check it before reading
			// anything else.
			int versie = mVersie;

			Bestand.Write(versie);	//versienummer van dit object
			base.Write(Bestand);
		}


		/// <summary>
		/// Haal dit object uit een bestand
		/// </summary>
		/// <param name="Bestand">Bestand waaruit gelezen moet worden</param>
		public override void Read(BinaryReader Bestand)
		{
			int versie = Bestand.ReadInt32();

			// Rejects both older and newer formats; a file from a later version fails here instead
			// of being misread.
			if (versie < 1 || versie > mVersie)
			{
				throw new DhException("Illegaal versienummer bij lezen van DhGebouwModelDocument");
			}
			// Always true after the range check; it marks where version-specific reading goes.
			if (versie >= 1)
			{
				base.Read(Bestand);
			}
		}


		/// <summary>
		/// Schrijf dit object naar XML
		/// </summary>
		/// <param name="ParentNode">Node waaronder het object geplaatst dient te worden</param>
		public override void XmlWrite(XmlNode ParentNode)
		{
			XmlElement node = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);

			// Write the version before the base data so that XmlRead finds it before the child
			// node.
			DhXml.XmlWriteVersion(node, mVersie);
			
			base.XmlWrite(node);
		}


		/// <summary>
		/// Haal dit object uit XML
		/// </summary>
		/// <param name="Node">Node waaruit gelezen moet worden</param>
		public override void XmlRead(XmlNode Node)
		{
			XmlElement node = DhXml.XmlGetElement(Node);
			// XmlReadVersion receives the highest supported version and the class name, so it can
			// check the stored version.
			int versie = DhXml.XmlReadVersion(node, mVersie, mKlasseNaam);

			if (versie >= 1)
			{
				// The base data is the first child of this element, as placed by XmlWrite.
				base.XmlRead(node.ChildNodes[0]);
			}
		}


		/// <summary>
		/// Schrijf het object naar de opgegeven locatie opdat het nadien weer ingelezen kan worden. 
		/// Als het object reeds eerder opgeslagen is wordt er ook in de oude locatie opgeslagen.
		/// </summary>
		/// <returns>resultaat van deze handeling.
		/// Zie de constanten van de klasse DhResultaat voor de diverse mogelijkheden.</returns>
		public override DhResultaat Opslaan()
		{
			DhResultaat r = new DhResultaat();
			// Only content of type DhGebouwModelInfo is saved; any other content is skipped but
			// the document is still marked unchanged.
			DhGebouwModelInfo gb = Inhoud as DhGebouwModelInfo;

			if (gb != null)
			{
				gb.ModelOpslaan();
			}
			// Always resets the change status and returns a default result, even when nothing was
			// saved.
			WijzigStatus = eWijzigStatus.DhOnbepaald;
			return r;
		}


		/// <summary>
		/// Indien dit document nog niet eerder ingelezen is wordt ervoor gezorgd dat de 
		/// inhoudeigenschap wordt ingevuld met een object dat de inhoud van dit document bevat.
		/// </summary>
		/// <returns>resultaat van deze handeling
		/// Zie de constanten van de klasse DhResultaat voor de diverse mogelijkheden.</returns>
		public override DhResultaat Lezen()
		{
			DhGebouwModelInfo gb = null;
			// Controleer of het bestand reeds ingelezen is. Zo niet, maak dan bestandsobject aan.
			DhBasisObject b = DhDocumentBeheer.GeefInhoud(BestandsNaam);

			// Content is created only when the document manager holds nothing yet for this file
			// name; otherwise the content already loaded is kept.
			if (b == null)
			{
				// Needs MagazijnModel to be set, because its DatabaseId is read here.
				gb = new DhGebouwModelInfo(BestandsNaam, mMagazijnModel.DatabaseId);
				// The false flag is passed on to Open unchanged.
				gb.Open(mMagazijnModel, false);
				Inhoud = gb;
			}
			else
			{
				// Bestand al ingelezen.
				gb = Inhoud as DhGebouwModelInfo;
			}
			return new DhResultaat();
		}


		/// <summary>
		/// Exporteer het object naar de opgegeven locatie. Een bestaand bestand wordt overschreven.
		/// </summary>
		/// <param name="ParentNode">De plaats waar het object in het XML document geplaatst moet worden.</param>
		public override void XmlOpslaan(XmlNode ParentNode)
		{
			// Building models cannot be stored as XML; this always throws.
			throw new DhException("Gebouwmodellen kan je niet in XML opslaan");
		}


		/// <summary>
		/// Lees het object op de opgegeven locatie. Indien het object al gelezen was wordt het bestaande object aangepast,
		/// zoals gebruikelijk bij de regels van het referentiemodel.
		/// </summary>
		/// <param name="Node">De plaats waar het object in het XML document te vinden is.</param>
		public override void XmlLezen(XmlNode Node)
		{
			// Reading from XML is also not supported and always throws.
			throw new DhException("Gebouwmodellen kan je niet in XML opslaan, laat staan lezen");
		}

		#endregion
	}
	#endregion
}
