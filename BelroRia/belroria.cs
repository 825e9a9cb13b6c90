/*
 * Turns catalogue data from a web service and an XML title file into text rows and
 * open-specification XML. DhOSFTitels loads chapter, paragraph and article titles from a file on
 * first use and turns a dotted eight-character code into three title entries. DhOSFBestek takes
 * those three entries plus paired lists of property and value rows and writes them as an XML
 * document, to a file or to a string. The STB classes each answer a lookup key with an array of
 * fixed-layout text rows built from web-service results, and STBPath keeps static caches across
 * calls. DhDll registers the assembly once and closes the catalogue on shutdown.
 */
using LorsaLin;
using DhDocument;
using StabuWebserviceRef = global::WebserviceWrapperStabu2OSF.StabuWebserviceRef;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;

namespace BelroRia
{
	public class DhDll
	{
		/// <summary>
		/// Start flag: 0 before Opstarten, 1 after it, so repeated Opstarten or Afsluiten calls do
		/// nothing.
		/// </summary>
		private static int mInDeLucht;

		public DhDll()
		{

		}

		public static Assembly GeefAssembly()
		{
			return Assembly.GetExecutingAssembly();
		}

		public static void Opstarten()
		{
			if (mInDeLucht == 0)
			{
				DhRegistratie.RegistreerAssembly(Assembly.GetExecutingAssembly());
				mInDeLucht = 1;
			}
		}

		public static void Afsluiten()
		{
			if (mInDeLucht == 1)
			{
				mInDeLucht = 0;
				// The catalogue is closed only after a start, so a shutdown without a prior
				// Opstarten leaves it untouched.
				Catalogus.Sluiten();
			}
		}
	}

	/// <summary>
	/// Collects one item's data and serializes it. OSFInfo must hold at least three entries, in the
	/// order chapter, paragraph, article, as BepaalOSFInfo returns them. Without them the three
	/// title getters and every export fail on a null list or a bad index. WaardeRegels must have at
	/// least as many rows as EigenschapRegels, because row i of each list is paired by index.
	/// </summary>
	public class DhOSFBestek
	{
		private string mInstantieNaam;
		private List<DhOSFTitel> mOSFInfo;
		/// <summary>
		/// Goes into every SpecificatieGUID element and the URL; the constructor gives it no
		/// default value.
		/// </summary>
		private string mWuid;
		/// <summary>
		/// Property names, one per row; the count of this list sets how many concept and filling
		/// elements are written.
		/// </summary>
		private List<string> mEigenschapRegels;
		private List<string> mWaardeRegels;

		public DhOSFBestek()
		{
			mInstantieNaam = "";
			mOSFInfo = null;
			mEigenschapRegels = new List<string>();
			mWaardeRegels = new List<string>();
		}

		public string InstantieNaam
		{
			get
			{
				return mInstantieNaam;
			}
			set
			{
				mInstantieNaam = value;
			}
		}

		public List<DhOSFTitel> OSFInfo
		{
			set
			{
				mOSFInfo = value;
			}
		}

		public DhOSFTitel Hoofdstuk
		{
			get
			{
				return mOSFInfo[0];
			}
		}

		public DhOSFTitel Paragraaf
		{
			get
			{
				return mOSFInfo[1];
			}
		}

		public DhOSFTitel BestekPost
		{
			get
			{
				return mOSFInfo[2];
			}
		}

		public string Wuid
		{
			set
			{
				mWuid = value;
			}
		}

		public List<string> EigenschapRegels
		{
			get
			{
				return mEigenschapRegels;
			}
		}

		public List<string> WaardeRegels
		{
			get
			{
				return mWaardeRegels;
			}
		}

		public void Exporteer(string BestandsNaam)
		{
			System.Xml.XmlTextWriter xDoc = new System.Xml.XmlTextWriter(BestandsNaam, null);
			xDoc.Formatting = System.Xml.Formatting.Indented;

			xDoc.WriteStartDocument();
			XmlDocument td = new XmlDocument();

			// The shared builder fills an in-memory document first, which is then copied into the
			// file writer between the document start and end.
			Exporteer(td);

			td.WriteContentTo(xDoc);

			xDoc.WriteEndDocument();

			// Klaar
			xDoc.Flush();
			// Close releases the file; until then the output may not be complete on disk.
			xDoc.Close();
		}

		/// <summary>
		/// Builds the same document as the file overload but returns it as a string.
		/// </summary>
		public string Exporteer()
		{
			using (StringWriter stringWriter = new StringWriter())
			{
				using (XmlWriter xDoc = System.Xml.XmlWriter.Create(stringWriter))
				{
					XmlDocument td = new XmlDocument();

					Exporteer(td);

					td.WriteTo(xDoc);

					// Klaar
					xDoc.Flush();
					// The writer must be flushed before the StringWriter buffer is read, or
					// content still held by the XmlWriter would be missing from the result.
					return stringWriter.GetStringBuilder().ToString();
				}
			}
		}

		/// <summary>
		/// Inserts dots according to length: "0102" becomes "01.02", and "010203" becomes
		/// "01.02.03" with "-a" appended, giving "01.02.03-a". Any other length, such as a
		/// two-character chapter id or an empty string, is returned unchanged. A null argument
		/// throws on Length.
		/// </summary>
		public static string FormatteerId(string PostId)
		{
			string PostIdFormatted;

			if (PostId.Length == 4)
			{
				// 01.02
				PostIdFormatted = PostId.Insert(2, ".");
			}
			else if (PostId.Length == 6)
			{
				// 01.02.03-a
				PostIdFormatted = PostId.Insert(2, ".");
				// The second dot goes at index 5 because the first insert already shifted the
				// string by one character.
				PostIdFormatted = PostIdFormatted.Insert(5, ".");
				PostIdFormatted = PostIdFormatted + "-a";
			}
			else
			{
				PostIdFormatted = PostId;
			}

			return PostIdFormatted;
		}

		/// <summary>
		/// Order matters: the header creates the root element, and both sections are appended under
		/// it, Werksoorten before Specificaties.
		/// </summary>
		private void Exporteer(XmlDocument xDoc)
		{
			XmlNode xOpenSpec = ExporteerHeader(xDoc);
			ExporteerWerksoorten(xOpenSpec);
			ExporteerSpecificaties(xOpenSpec);
		}

		private XmlNode ExporteerHeader(XmlDocument xDoc)
		{
			// XmlDocument accepts only one root element, so the same XmlDocument can't be used for
			// a second export.
			XmlElement xnOpenSpec = xDoc.CreateElement("OPENSPECIFICATIES-XML");
			xDoc.AppendChild(xnOpenSpec);
			XmlElement xnVersieXML = xDoc.CreateElement("VersieXML");
			xnVersieXML.InnerText = "1.0";
			xnOpenSpec.AppendChild(xnVersieXML);
			XmlElement xnDocumentType = xDoc.CreateElement("DocumentType");
			xnDocumentType.InnerText = "DT_PROJECT";
			xnOpenSpec.AppendChild(xnDocumentType);
			return xnOpenSpec;
		}

		private void ExporteerWerksoorten(XmlNode xNode)
		{
			XmlDocument xDoc = xNode.OwnerDocument;
			XmlElement xnWerksoorten = xDoc.CreateElement("Werksoorten");
			xNode.AppendChild(xnWerksoorten);
			XmlElement xnClassificatie = xDoc.CreateElement("Classificatie");
			xnClassificatie.InnerText = "STABU2";
			xnWerksoorten.AppendChild(xnClassificatie);
			// Chapter, paragraph and article nest inside each other. Hoofdstuk contains Paragraaf,
			// which contains BestekPost, and each starts with its own ItemHeader taken from
			// mOSFInfo index 0, 1 and 2.
			ExporteerHoofdstuk(xnWerksoorten);
		}

		private void ExporteerHoofdstuk(XmlNode xNode)
		{
			XmlElement xnHoofdstuk = xNode.OwnerDocument.CreateElement("Hoofdstuk");
			xNode.AppendChild(xnHoofdstuk);
			ExporteerItemHeader(xnHoofdstuk, mOSFInfo[0]);
			ExporteerParagraaf(xnHoofdstuk);
		}

		private void ExporteerItemHeader(XmlNode xNode, DhOSFTitel Info)
		{
			XmlDocument xDoc = xNode.OwnerDocument;
			XmlElement xnItemHdr = xDoc.CreateElement("ItemHeader");
			XmlElement xnTitel = xDoc.CreateElement("Titel");
			xnItemHdr.AppendChild(xnTitel);
			xnTitel.InnerText = Info.Titel;
			XmlElement xnId = xDoc.CreateElement("Id");
			xnItemHdr.AppendChild(xnId);
			// The Id goes through FormatteerId, so a four-character paragraph id "2103" is written
			// as "21.03", while a two-character chapter id stays as it is.
			string PostId = FormatteerId(Info.Id);
			xnId.InnerText = PostId;
			XmlElement xnVersie = xDoc.CreateElement("Versie");
			xnItemHdr.AppendChild(xnVersie);
			xnVersie.InnerText = Info.Versie;
			xNode.AppendChild(xnItemHdr);
		}

		private void ExporteerParagraaf(XmlNode xNode)
		{
			XmlElement xnParagraaf = xNode.OwnerDocument.CreateElement("Paragraaf");
			xNode.AppendChild(xnParagraaf);
			ExporteerItemHeader(xnParagraaf, mOSFInfo[1]);
			ExporteerBestekPost(xnParagraaf);
		}

		private void ExporteerBestekPost(XmlNode xNode)
		{
			XmlElement xnBestekPost = xNode.OwnerDocument.CreateElement("BestekPost");
			xNode.AppendChild(xnBestekPost);
			ExporteerItemHeader(xnBestekPost, mOSFInfo[2]);
			ExporteerItemProperties(xnBestekPost);
			ExporteerRubriekBepaling(xnBestekPost);
		}

		private void ExporteerItemProperties(XmlNode xNode)
		{
			XmlDocument xDoc = xNode.OwnerDocument;
			XmlElement xnItemProp = xDoc.CreateElement("ItemProperties");
			xNode.AppendChild(xnItemProp);
			XmlElement xnSelectieCode = xDoc.CreateElement("SelectieCode");
			xnItemProp.AppendChild(xnSelectieCode);
			XmlElement xnCreationAuthor = xDoc.CreateElement("CreationAuthor");
			xnItemProp.AppendChild(xnCreationAuthor);
			// The author text is fixed and not taken from any field.
			xnCreationAuthor.InnerText = "BouwConnect";
			XmlElement xnCreationDateTime = xDoc.CreateElement("CreationDateTime");
			xnItemProp.AppendChild(xnCreationDateTime);
			// Uses local time at the moment of export. This method runs for both BestekPost and
			// RubriekBepaling, so the two timestamps can differ if the seconds tick over in
			// between.
			DateTime CreationDateTime = DateTime.Now;
			xnCreationDateTime.InnerText = CreationDateTime.ToString("dd-MM-yyyy HH:mm:ss");
			XmlElement xnSpecificatieStatus = xDoc.CreateElement("SpecificatieStatus");
			xnItemProp.AppendChild(xnSpecificatieStatus);
			xnSpecificatieStatus.InnerText = "SK_NORMAL";
		}

		private void ExporteerRubriekBepaling(XmlNode xNode)
		{
			XmlDocument xDoc = xNode.OwnerDocument;
			XmlElement xnRubriekBep = xDoc.CreateElement("RubriekBepaling");
			xNode.AppendChild(xnRubriekBep);

			// RubriekBepaling repeats the ItemProperties block, then a fixed Volgnummer of 0, then
			// the specification nodes and one filling element per property row.
			ExporteerItemProperties(xnRubriekBep);

			XmlElement xnVolgnummer = xDoc.CreateElement("Volgnummer");
			xnRubriekBep.AppendChild(xnVolgnummer);
			xnVolgnummer.InnerText = "0";

			ExporteerSpecificatieNodes(xnRubriekBep);
			ExporteerSpecificatieConceptInvullingen(xnRubriekBep);
		}

		/// <summary>
		/// Adds an empty SpecificatieGroep element and, as its siblings under the given node, the
		/// title from InstantieNaam, the Wuid and today's date as "dd-MM-yyyy". It runs under both
		/// RubriekBepaling and SpecificatieHeader, so both carry the same values.
		/// </summary>
		private void ExporteerSpecificatieNodes(XmlNode xNode)
		{
			XmlDocument xDoc = xNode.OwnerDocument;
			XmlElement xnSpecGroep = xDoc.CreateElement("SpecificatieGroep");
			xNode.AppendChild(xnSpecGroep);
			XmlElement xnTitel = xDoc.CreateElement("Titel");
			xNode.AppendChild(xnTitel);
			xnTitel.InnerText = mInstantieNaam;
			XmlElement xnGUID = xDoc.CreateElement("SpecificatieGUID");
			xnGUID.InnerText = mWuid;
			xNode.AppendChild(xnGUID);
			XmlElement xnDatum = xDoc.CreateElement("Datum");
			xNode.AppendChild(xnDatum);
			DateTime Datum = DateTime.Now;
			xnDatum.InnerText = Datum.ToString("dd-MM-yyyy");
		}

		private void ExporteerSpecificaties(XmlNode xNode)
		{
			XmlDocument xDoc = xNode.OwnerDocument;
			XmlElement xnSpecs = xDoc.CreateElement("Specificaties");
			xNode.AppendChild(xnSpecs);
			XmlElement xnSpecGroep = xDoc.CreateElement("Specificatie");
			xnSpecs.AppendChild(xnSpecGroep);

			ExporteerSpecificatieHeader(xnSpecGroep);
			ExporteerSpecificatieConcepten(xnSpecGroep);
		}

		private void ExporteerSpecificatieHeader(XmlNode xNode)
		{
			XmlDocument xDoc = xNode.OwnerDocument;
			XmlElement xnSpecHdr = xDoc.CreateElement("SpecificatieHeader");
			xNode.AppendChild(xnSpecHdr);
			XmlElement xnSpecType = xDoc.CreateElement("SpecificatieType");
			xnSpecType.InnerText = "ST_OPEN-SPEC";
			xnSpecHdr.AppendChild(xnSpecType);
			ExporteerSpecificatieNodes(xnSpecHdr);
			XmlElement xnURL = xDoc.CreateElement("URL");
			xnSpecHdr.AppendChild(xnURL);
			// The URL is a fixed address with the Wuid appended as its query value.
			xnURL.InnerText = "https://bcb-online.nl/?WUID=" + mWuid;
		}

		private void ExporteerSpecificatieConcepten(XmlNode xNode)
		{
			// Writes one SpecificatieConcept per property row; an empty list gives a Specificatie
			// that holds only its header.
			for (int RegelNr = 0; RegelNr < mEigenschapRegels.Count; RegelNr++)
			{
				ExporteerSpecificatieConcept(xNode, RegelNr);
			}
		}

		private void ExporteerSpecificatieConcept(XmlNode xNode, int RegelNr)
		{
			XmlDocument xDoc = xNode.OwnerDocument;
			XmlElement xnSpecConcept = xDoc.CreateElement("SpecificatieConcept");
			xNode.AppendChild(xnSpecConcept);
			XmlElement xnVastetekst = xDoc.CreateElement("Vastetekst");
			xnSpecConcept.AppendChild(xnVastetekst);
			XmlElement xnSchrapteksten = xDoc.CreateElement("Schrapteksten");
			xnSpecConcept.AppendChild(xnSchrapteksten);

			XmlElement xnSC = xDoc.CreateElement("SC");
			// The strike text is a backslash, the property name and five dots, so "Colour" becomes
			// "\Colour.....".
			xnSC.InnerText = "\\" + mEigenschapRegels[RegelNr] + ".....";
			xnSchrapteksten.AppendChild(xnSC);
		}

		private void ExporteerSpecificatieConceptInvullingen(XmlNode xNode)
		{
			for (int RegelNr = 0; RegelNr < mEigenschapRegels.Count; RegelNr++)
			{
				ExporteerSpecificatieConceptInvulling(xNode, RegelNr);
			}
		}

		private void ExporteerSpecificatieConceptInvulling(XmlNode xNode, int RegelNr)
		{
			XmlDocument xDoc = xNode.OwnerDocument;
			XmlElement xnSpecCInv = xDoc.CreateElement("SpecificatieConceptInvulling");
			xNode.AppendChild(xnSpecCInv);
			XmlElement xnConceptnummer = xDoc.CreateElement("Conceptnummer");
			xnSpecCInv.AppendChild(xnConceptnummer);
			// The concept number is the zero-based row index, while the fill-in place number is
			// one-based. Row 0 gives Conceptnummer 0 and Invulplaatsnummer 1, matching the order
			// in which ExporteerSpecificatieConcepten wrote the concepts.
			xnConceptnummer.InnerText = RegelNr.ToString();
			XmlElement xnInvulplaatsnummer = xDoc.CreateElement("Invulplaatsnummer");
			xnSpecCInv.AppendChild(xnInvulplaatsnummer);
			xnInvulplaatsnummer.InnerText = (RegelNr + 1).ToString();
			XmlElement xnSchraptekstnr = xDoc.CreateElement("Schraptekstnummer");
			xnSpecCInv.AppendChild(xnSchraptekstnr);
			xnSchraptekstnr.InnerText = "1";
			XmlElement xnInvultekst = xDoc.CreateElement("Invultekst");
			xnSpecCInv.AppendChild(xnInvultekst);
			// Value rows are read by the same index, so a shorter WaardeRegels list makes this
			// line throw ArgumentOutOfRangeException.
			xnInvultekst.InnerText = mWaardeRegels[RegelNr];
		}
	}

	/// <summary>
	/// Static title lookup keyed by compact numbers: two digits for a chapter, four for a
	/// paragraph, six for an article. The dictionary is filled on first use and shared by all
	/// callers for the life of the process.
	/// </summary>
	public class DhOSFTitels
	{
		private static Dictionary<string, DhOSFTitel> mPosten;

		public DhOSFTitels()
		{
		}

		/// <summary>
		/// Turns a code such as "21.03.05" into three entries: chapter "21", paragraph "2103" and
		/// article "210305". The chapter must exist, or a DhException is thrown. A missing
		/// paragraph or article is replaced by a copy of its parent with only the Id changed, so it
		/// keeps the parent's title and version. For example, if "2103" is known but "210305"
		/// isn't, the third entry has Id "210305" and the paragraph's title.
		/// </summary>
		public static List<DhOSFTitel> BepaalOSFInfo(string StabuCode)
		{
			List<DhOSFTitel> Info = new List<DhOSFTitel>();

			// The file is loaded before the code is checked, so even an invalid code triggers the
			// first read.
			if (mPosten == null)
			{
				LeesPosten();
			}

			// The length and dot checks keep the three Substring calls below within bounds.
			if (StabuCode.Length != 8)
			{
				throw new DhException("StabuCode is niet 8 lang in DhOSFTitels.BepaalOSFInfo");
			}

			if (StabuCode[2] != '.' || StabuCode[5] != '.')
			{
				throw new DhException("StabuCode heeft geen punt op plaats 2 en 5 in DhOSFTitels.BepaalOSFInfo");
			}

			// Hoofdstuk
			string PostNr = StabuCode.Substring(0, 2);
			if (!mPosten.ContainsKey(PostNr))
			{
				throw new DhException("Post " + PostNr + " bestaat niet in DhOSFTitels.BepaalOSFInfo");
			}

			Info.Add(mPosten[PostNr]);

			// Paragraaf
			string SubNr = StabuCode.Substring(3, 2);
			string Tot = PostNr + SubNr;

			if (mPosten.ContainsKey(Tot))
			{
				Info.Add(mPosten[Tot]);
			}
			else
			{
				DhOSFTitel PosInfo = new DhOSFTitel(Info[0]);

				PosInfo.Id = Tot;
				Info.Add(PosInfo);
			}

			// Artikel
			SubNr = StabuCode.Substring(6, 2);
			Tot = Tot + SubNr;

			if (mPosten.ContainsKey(Tot))
			{
				Info.Add(mPosten[Tot]);
			}
			else
			{
				DhOSFTitel PosInfo = new DhOSFTitel(Info[1]);

				PosInfo.Id = Tot;
				Info.Add(PosInfo);
			}

			return Info;
		}

		/// <summary>
		/// Reads the XML title file, which must exist in the database folder or a DhException is
		/// thrown. A Versie element applies only to Posten elements that come after it in document
		/// order. A Posten element before any Versie is read with the version-0 layout, Versie "1"
		/// selects the version-1 layout, and any other value throws.
		/// </summary>
		private static void LeesPosten()
		{
			mPosten = new Dictionary<string, DhOSFTitel>();

			// Werk in de database-folder
			string BestandsNaam = Path.Combine(DhConfiguratie.GeefDatabasePad(DhConfiguratie.NivoType.DigiHuis), "OSFTitels.xml");
			if (!DhBestandsSysteem.BestandBestaat(BestandsNaam))
			{
				throw new DhException("Kan bestand " + BestandsNaam + " niet vinden");
			}

			XmlDocument xDoc = DhBestandsSysteem.LeesXmlBestand(BestandsNaam, true);
			string Versie = "";

			foreach (XmlNode TopNode in xDoc.ChildNodes)
			{
				if (TopNode.Name == "dataroot")
				{
					foreach (XmlNode Child in TopNode.ChildNodes)
					{
						if (Child.Name == "Posten")
						{
							if (Versie == "")
							{
								// Versies 0
								LeesPostenVersie0(Child);
							}
							else if (Versie == "1")
							{
								LeesPostenVersie1(Child);
							}
							else
							{
								throw new DhException("Onbekende versie in OSFTitel bestand");
							}

						}
						else if (Child.Name == "Versie")
						{
							Versie = Child.InnerText;
						}
					}
				}
			}
		}

		/// <summary>
		/// In the version-1 layout each Post child is one entry, built from its Nummer, Tekst and
		/// Versie children; other children are ignored. An entry with an empty number or text
		/// throws, and a number that is already present makes Dictionary.Add throw
		/// ArgumentException.
		/// </summary>
		private static void LeesPostenVersie1(XmlNode xPosten)
		{
			foreach (XmlNode xPost in xPosten.ChildNodes)
			{
				if (xPost.Name == "Post")
				{
					DhOSFTitel Post = new DhOSFTitel();
					foreach (XmlNode xVeld in xPost.ChildNodes)
					{
						if (xVeld.Name == "Nummer")
						{
							Post.Id = xVeld.InnerText;
						}
						else if (xVeld.Name == "Tekst")
						{
							Post.Titel = xVeld.InnerText;
						}
						else if (xVeld.Name == "Versie")
						{
							Post.Versie = xVeld.InnerText;
						}
					}

					if (!Post.IsValide)
					{
						throw new DhException("OSF titel bestand bevat leeg nummer of tekst");
					}

					mPosten.Add(Post.Id, Post);
				}
			}
		}

		/// <summary>
		/// In the version-0 layout the whole Posten element is one entry. Its Post child gives the
		/// id and its Tekst child the title, and a later child of the same name overwrites an
		/// earlier one. Versie stays empty in this layout.
		/// </summary>
		private static void LeesPostenVersie0(XmlNode xPosten)
		{
			DhOSFTitel Post = new DhOSFTitel();

			foreach (XmlNode xPost in xPosten.ChildNodes)
			{
				if (xPost.Name == "Post")
				{
					Post.Id = xPost.InnerText;
				}
				else if (xPost.Name == "Tekst")
				{
					Post.Titel = xPost.InnerText;
				}
			}

			if (!Post.IsValide)
			{
				throw new DhException("OSF titel bestand bevat leeg nummer of tekst");
			}

			mPosten.Add(Post.Id, Post);
		}
	}

	/// <summary>
	/// One title entry; all three fields start as empty strings rather than null.
	/// </summary>
	public class DhOSFTitel
	{
		private string mId;
		private string mTitel;
		private string mVersie;

		public DhOSFTitel()
		{
			mId = "";
			mTitel = "";
			mVersie = "";
		}

		/// <summary>
		/// Copy constructor; BepaalOSFInfo uses it to derive a missing paragraph or article from
		/// its parent before overwriting the Id.
		/// </summary>
		public DhOSFTitel(DhOSFTitel Bron)
		{
			mId = Bron.mId;
			mTitel = Bron.mTitel;
			mVersie = Bron.mVersie;
		}

		public string Id
		{
			set
			{
				mId = value;
			}
			get
			{
				return mId;
			}
		}

		public string Titel
		{
			set
			{
				mTitel = value;
			}
			get
			{
				return mTitel;
			}
		}

		public string Versie
		{
			set
			{
				mVersie = value;
			}
			get
			{
				return mVersie;
			}
		}

		/// <summary>
		/// An entry is valid when both Id and Titel are non-empty; Versie is not checked.
		/// </summary>
		public bool IsValide
		{
			get
			{
				return mId != "" && mTitel != "";
			}
		}
	}

	/// <summary>
	/// Lists articles as text rows made of the key, the paragraph number, the article number, a
	/// three-digit version, six zeros, a space and the title. A four-character key takes the
	/// chapter from characters 2-3 and walks every paragraph in it, with one web-service call per
	/// paragraph. Any other key needs at least six characters and builds a "chapter.paragraph" code
	/// from characters 2-5.
	/// </summary>
	public static class STBAT
	{
		public static string[] Uitvoeren(string Key)
		{
			List<string> LijstKeys = new List<string>(0);

			if (Key.Length == 4)
			{
				// Geef Paragrafen uit hoofdstuk
				StabuWebserviceRef.GetParagrafenResult maParagrafen = Catalogus.WebserviceStabu2OSF.Get_Paragrafen(Key.Substring(2, 2));
				if (maParagrafen != null && maParagrafen.Paragrafen != null)
				{
					foreach (StabuWebserviceRef.Paragraaf item in maParagrafen.Paragrafen)
					{
						string Postcode = Key.Substring(2, 2) + "." + item.ItemHeader.Volgnummer;

						// Geef Artikelen uit hoofdstuk
						StabuWebserviceRef.GetBestekPostenResult maArtikelen = Catalogus.WebserviceStabu2OSF.Get_Artikelen(Postcode);

						if (maArtikelen != null && maArtikelen.BestekPosten != null)
						{
							foreach (StabuWebserviceRef.BestekPost artikel in maArtikelen.BestekPosten)
							{
								// The version is zero-padded to three digits: 2 becomes "002".
								string Versie = artikel.ItemHeader.Versie.ToString().PadLeft(3, '0');
								string Subartikel = "000000";

								// With key "ab21", paragraph "03", article "05", version 2 and
								// title "T", the row is "ab210305002000000 T".
								LijstKeys.Add(Key + item.ItemHeader.Volgnummer + artikel.ItemHeader.Volgnummer + Versie + Subartikel + " " + artikel.ItemHeader.Titel);
							}
						}
					}
				}
			}
			else
			{
				// Zoek de artikels
				string Postcode = Key.Substring(2, 2) + "." + Key.Substring(4, 2);

				// Geef Artikelen uit de paragraaf
				StabuWebserviceRef.GetBestekPostenResult maArtikelen = Catalogus.WebserviceStabu2OSF.Get_Artikelen(Postcode);

				if (maArtikelen != null && maArtikelen.BestekPosten != null)
				{
					foreach (StabuWebserviceRef.BestekPost artikel in maArtikelen.BestekPosten)
					{
						// An eight-character key names one article in characters 6-7, so only the
						// matching article is returned, and the key already holds both numbers.
						// Keys of other lengths list every article of the paragraph with its
						// number appended.
						if (Key.Length == 8)
						{
							if (artikel.ItemHeader.Volgnummer == Key.Substring(6, 2))
							{
								string Versie = artikel.ItemHeader.Versie.ToString().PadLeft(3, '0');
								string Subartikel = "000000";

								LijstKeys.Add(Key + Versie + Subartikel + " " + artikel.ItemHeader.Titel);
							}
						}
						else
						{
							string Versie = artikel.ItemHeader.Versie.ToString().PadLeft(3, '0');
							string Subartikel = "000000";

							LijstKeys.Add(Key + artikel.ItemHeader.Volgnummer + Versie + Subartikel + " " + artikel.ItemHeader.Titel);
						}
					}
				}
			}

			return LijstKeys.ToArray();
		}
	}

	/// <summary>
	/// Works in two modes chosen by key length. A sixteen-character key returns the text of one
	/// specification variant as numbered rows. Any other key lists rubric entries for the
	/// "chapter.paragraph.article" code in characters 2-7.
	/// </summary>
	public static class STBCat
	{
		public static string[] Uitvoeren(string Key)
		{
			List<string> LijstKeys = new List<string>(0);

			if (Key.Length == 16)
			{
				// Nu geven we tekst
				string SpecificatieGroep = Key.Substring(0, 7);
				string SpecGroepInt = Key.Substring(7, 3) + "." + Key.Substring(10, 3);

				// Parsing drops leading zeros, so "007" becomes "7"; non-digit characters make
				// Convert.ToInt32 throw FormatException.
				int fVal = Convert.ToInt32(Key.Substring(13, 3));
				string VariantInt = fVal.ToString().Trim();
				StabuWebserviceRef.GetSpecificatiesResult maTeksten = Catalogus.WebserviceStabu2OSF.Get_SpecificatieVariant_Tekst(SpecificatieGroep, SpecGroepInt, VariantInt, StabuWebserviceRef.TEKST_FILTER.TEKST_BESTEDING);

				if (maTeksten != null)
				{
					// Each row starts with a two-character row number from RegelNr, then a
					// two-character field code, then the text. RegelNr counts every row, while
					// IndexInvVeld counts fill-in fields and is shared by a field row and its
					// strike-text row.
					int RegelNr = 0;
					int IndexInvVeld = 0;
					foreach (StabuWebserviceRef.Specificatie item in maTeksten.Specificaties)
					{
						if (item == null || item.SpecificatieConcept == null)
						{
							// A null item ends processing; together with the break after the inner
							// loop, only the first Specificatie is ever read.
							break;
						}

						foreach (StabuWebserviceRef.SpecificatieConcept Concept in item.SpecificatieConcept)
						{
							if (Concept.Vastetekst == null && Concept.Schrapteksten == null && Concept.Opmerking != null)
							{
								// A concept that carries only a remark produces no row.
								continue;
							}

							// An indication is a concept with no fixed text, exactly one
							// strike-text group and a remark. It gets field code "99" followed by
							// the words of that group joined by spaces.
							if (Concept.Vastetekst == null && Concept.Schrapteksten != null && Concept.Schrapteksten.Length == 1 && Concept.Opmerking != null)             // Indicatie
							{
								RegelNr++;
								LijstKeys.Add(createRegelnummer(RegelNr) + "99" + string.Join(" ", Concept.Schrapteksten[0].SC));
							}
							else
							{
								if (!string.IsNullOrEmpty(Concept.Vastetekst))
								{
									// Ontologische parameter
									if (Concept.Schrapteksten == null || Concept.Schrapteksten.Length == 0)
									{
										RegelNr++;
										// Fixed text without strike texts becomes a plain text row
										// with field code "00" and uses no fill-in field number.
										LijstKeys.Add(createRegelnummer(RegelNr) + 0.ToString().PadLeft(2, '0') + Concept.Vastetekst);
										continue;
									}
								}

								// A missing fixed text is written as "#", so the field row always
								// has some text.
								string VasteTekst = Concept.Vastetekst == null ? "#" : Concept.Vastetekst;

								RegelNr++;

								IndexInvVeld++;

								// The field counter jumps from 97 to 100, so "98" and "99" are
								// never produced as field numbers and can't clash with the "99"
								// rows. The value 100 is then written by createRegelnummer as
								// "A0".
								if (IndexInvVeld == 98)
								{
									IndexInvVeld = 100;
								}

								LijstKeys.Add(createRegelnummer(RegelNr) + createRegelnummer(IndexInvVeld) + VasteTekst);

								if (Concept.Schrapteksten != null && Concept.Schrapteksten.Length > 0)
								{
									string Schrapteksten = "";

									foreach (StabuWebserviceRef.Schraptekst Schraptekst in Concept.Schrapteksten)
									{
										foreach (string SC in Schraptekst.SC)
										{
											// Every strike option gets a leading backslash, with a
											// space between options: "a", "b" and "c" give "\a \b
											// \c".
											Schrapteksten = Schrapteksten + (Schrapteksten.Length > 0 ? " \\" : "\\") + SC;
										}
									}

									RegelNr++;
									LijstKeys.Add(createRegelnummer(RegelNr) + createRegelnummer(IndexInvVeld) + Schrapteksten);

									if (!string.IsNullOrEmpty(Concept.Opmerking))
									{
										RegelNr++;
										// The remark follows its strike-text row with field code
										// "99"; a remark on a concept without strike texts is not
										// written here.
										LijstKeys.Add(createRegelnummer(RegelNr) + "99" + Concept.Opmerking);
									}
								}
							}
						}
						break;
					}
				}
			}
			else
			{
				// Zoek de secundaire specialisaties
				string Postcode = Key.Substring(2, 2) + "." + Key.Substring(4, 2) + "." + Key.Substring(6, 2);

				// A "0" at character 4, the first digit of the paragraph number, selects primary
				// entries; any other character selects secondary ones.
				if (Key.Substring(4, 1) == "0")
				{
					// Primaire specialisaties
					StabuWebserviceRef.GetRubriekBepalingenResult maSpecificaties = Catalogus.WebserviceStabu2OSF.Get_Bepalingen(Postcode);

					if (maSpecificaties != null && maSpecificaties.RubriekBepalingen != null)
					{
						foreach (StabuWebserviceRef.RubriekBepaling Rubriek in maSpecificaties.RubriekBepalingen)
						{
							// Bepaal de versie
							StabuWebserviceRef.GetSpecificatiesResult maVarianten = Catalogus.WebserviceStabu2OSF.Get_SpecificatieVarianten(Rubriek.SpecificatieGroep, StabuWebserviceRef.VERSIE_FILTER.VERSIE_FILTER_BESTEDING);

							if (maVarianten != null && maVarianten.Specificaties != null)
							{
								foreach (StabuWebserviceRef.Specificatie item in maVarianten.Specificaties)
								{
									// Only the first variant whose header title equals the rubric
									// title is used, and a rubric without a matching variant
									// produces no row.
									if (item.SpecificatieHeader.Titel == Rubriek.Titel)
									{
										// This version is padded with spaces rather than zeros, so
										// 5 becomes "  5".
										string Versie = item.SpecificatieHeader.Versie.ToString().PadLeft(3, ' ');
										string SubVersie = "000000";

										// Row layout: two-digit sequence number, specification
										// group, variant with its dots removed, padded version,
										// six zeros, a space and the title.
										LijstKeys.Add(Rubriek.Volgnummer.PadLeft(2, '0') + Rubriek.SpecificatieGroep + item.SpecificatieHeader.SpecificatieVariant.Replace(".", "") + Versie + SubVersie + " " + Rubriek.Titel);
										break;
									}
								}
							}
						}
					}
				}
				else
				{
					// Secundaire specialisaties
					StabuWebserviceRef.GetRubriekBepalingenResult maRubrieken = Catalogus.WebserviceStabu2OSF.Get_Rubrieken(Postcode);

					if (maRubrieken != null && maRubrieken.RubriekBepalingen != null)
					{
						foreach (StabuWebserviceRef.RubriekBepaling Rubriek in maRubrieken.RubriekBepalingen)
						{
							// Secondary rows have no separator between the specification group and
							// the title.
							LijstKeys.Add(Rubriek.Volgnummer.PadLeft(2, '0') + Rubriek.SpecificatieGroep + Rubriek.Titel);
						}
					}
				}
			}

			return LijstKeys.ToArray();
		}

		/// <summary>
		/// Makes a two-character number. Values up to 99 are zero-padded, so 7 becomes "07". Above
		/// 99, the first two digits plus 55 become a character code: 100 gives 'A' followed by "0",
		/// which is "A0", and 123 gives "C3". From 1000 upward the tail is longer, so 1000 gives
		/// "A00".
		/// </summary>
		private static string createRegelnummer(int regelnr)
		{
			string regelnummer;
			if (regelnr > 99)
			{
				regelnummer = Convert.ToChar(Convert.ToInt32(regelnr.ToString().Substring(0, 2)) + 55) + regelnr.ToString().Substring(2);
			}
			else
			{
				regelnummer = regelnr.ToString().PadLeft(2, '0');
			}
			return regelnummer;
		} // createRegelnummer
	}

	/// <summary>
	/// Ignores the key and returns two rows: the catalogue name and version separated by a space,
	/// and today's local date as "dd-MM-yyyy". Each call makes two web-service requests.
	/// </summary>
	public static class STBGetInfo
	{
		public static string[] Uitvoeren(string Key)
		{
			List<string> LijstKeys = new List<string>(0);

			// Eigen revisie
			string Catalogus2OSF = Catalogus.WebserviceStabu2OSF.Get_CatalogusNaam();
			string Versie = Catalogus.WebserviceStabu2OSF.Get_CatalogusVersie();

			LijstKeys.Add(Catalogus2OSF + " " + Versie);

			// Datum van vandaag
			DateTime today = DateTime.Now;
			LijstKeys.Add(today.ToString("dd-MM-yyyy"));
			return LijstKeys.ToArray();
		}
	}

	/// <summary>
	/// Uses the same row layout as STBAT's branch for keys other than four characters, but takes
	/// its data from the short-text results and puts 21 spaces between the six zeros and the title.
	/// The key needs at least six characters, and an eight-character key returns only the article
	/// numbered in characters 6-7.
	/// </summary>
	public static class STBKT
	{
		// KORTTEKST

		public static string[] Uitvoeren(string Key)
		{
			List<string> LijstKeys = new List<string>(0);

			string Postcode = Key.Substring(2, 2) + "." + Key.Substring(4, 2);

			// Geef Artikelen uit de paragraaf
			StabuWebserviceRef.GetBestekPostenResult maArtikelen = Catalogus.WebserviceStabu2OSF.Get_Kortteksten(Postcode);

			if (maArtikelen != null && maArtikelen.BestekPosten != null)
			{
				foreach (StabuWebserviceRef.BestekPost artikel in maArtikelen.BestekPosten)
				{
					if (Key.Length == 8)
					{
						if (artikel.ItemHeader.Volgnummer == Key.Substring(6, 2))
						{
							string Versie = artikel.ItemHeader.Versie.ToString().PadLeft(3, '0');
							string Subartikel = "000000";

							LijstKeys.Add(Key + Versie + Subartikel + repeat(" ", 21) + artikel.ItemHeader.Titel);
						}
					}
					else
					{
						string Versie = artikel.ItemHeader.Versie.ToString().PadLeft(3, '0');
						string Subartikel = "000000";

						LijstKeys.Add(Key + artikel.ItemHeader.Volgnummer.ToString() + Versie + Subartikel + repeat(" ", 21) + artikel.ItemHeader.Titel);
					}
				}
			}

			return LijstKeys.ToArray();
		}


		/// <summary>
		/// Repeats value count times by inserting it count times into a builder presized to the
		/// final length; repeat(" ", 21) gives 21 spaces.
		/// </summary>
		private static string repeat(string value, int count)
		{
			return new System.Text.StringBuilder(value.Length * count).Insert(0, value, count).ToString();

		}
	}

	/// <summary>
	/// Builds path rows for a key: an empty first row, then the chapter row and, for six-character
	/// keys, the paragraph row. The chapter list is fetched once and kept in a static field for the
	/// rest of the process, and paragraph results are cached per chapter code.
	/// </summary>
	public static class STBPath
	{
		/// <summary>
		/// Stays null if the fetch returns null, so the next call tries the fetch again.
		/// </summary>
		private static StabuWebserviceRef.GetHoofdstukkenResult stabuHoofdstukken = null;
		private static Dictionary<string, StabuWebserviceRef.GetParagrafenResult> stabuParagrafen = null;

		public static string[] Uitvoeren(string Key)
		{
			List<string> LijstKeys = new List<string>(0);

			// Index 0 is always an empty string. The placeholders added below are overwritten by
			// index when a match is found, and otherwise returned as they are.
			LijstKeys.Add("");

			string HoofdstukCode = Key.Substring(2, 2);

			// Cache het Hoofdstuk zodat we sneller zijn
			if (stabuHoofdstukken == null)
			{
				stabuHoofdstukken = Catalogus.WebserviceStabu2OSF.Get_Hoofdstukken("01");
			}

			// Initialiseer de paragrafendatabase
			if (stabuParagrafen == null)
			{
				stabuParagrafen = new Dictionary<string, StabuWebserviceRef.GetParagrafenResult>();
			}

			// Keys shorter than four characters throw on Substring above, and keys of any length
			// other than 4 or 6 return only the empty row.
			if (Key.Length == 4)
			{
				// Post 01.02.99: Opstartcode voor gebruiker

				LijstKeys.Add("--101000000-xx");

				if (stabuHoofdstukken != null && stabuHoofdstukken.Hoofdstukken != null)
				{
					foreach (StabuWebserviceRef.Hoofdstuk Hoofdstuk in stabuHoofdstukken.Hoofdstukken)
					{
						string Nummer = Hoofdstuk.ItemHeader.Volgnummer;

						// Picks the first chapter whose number sorts at or after the requested
						// one: with chapters "20" and "22" and code "21", chapter "22" is shown.
						// The string comparison orders digit strings of equal length numerically.
						if (Nummer.CompareTo(HoofdstukCode) >= 0)
						{
							string Versie = Hoofdstuk.ItemHeader.Versie.ToString().PadLeft(3, '0');
							string SubVersie = "000000";

							LijstKeys[1] = Nummer + Versie + SubVersie + "-" + Hoofdstuk.ItemHeader.Titel;
							break;
						}
					}
				}
			}
			else if (Key.Length == 6)
			{
				// Key lang genoeg om Paragrafen uit te voeren

				LijstKeys.Add("--101000000-xx");
				LijstKeys.Add("--101000000-xx");

				string ParagraafCode = Key.Substring(4, 2);

				if (stabuHoofdstukken != null && stabuHoofdstukken.Hoofdstukken != null)
				{
					foreach (StabuWebserviceRef.Hoofdstuk Hoofdstuk in stabuHoofdstukken.Hoofdstukken)
					{
						string Nummer = Hoofdstuk.ItemHeader.Volgnummer;
						// Here the chapter must match exactly; with no match, both placeholders
						// remain.
						if (Nummer.CompareTo(HoofdstukCode) == 0)
						{
							// Bepaal de paragrafen
							StabuWebserviceRef.GetParagrafenResult maParagrafen;

							string Versie = Hoofdstuk.ItemHeader.Versie.ToString().PadLeft(3, '0');
							string SubVersie = "000000";

							LijstKeys[1] = Nummer + Versie + SubVersie + "-" + Hoofdstuk.ItemHeader.Titel;

							if (stabuParagrafen.ContainsKey(HoofdstukCode))
							{
								maParagrafen = stabuParagrafen[HoofdstukCode];

								// A cached null or empty result triggers a new request, but that
								// result is used for this call only and is not stored in the
								// cache.
								if (maParagrafen == null || maParagrafen.Paragrafen == null)
								{
									maParagrafen = Catalogus.WebserviceStabu2OSF.Get_Paragrafen(HoofdstukCode);
								}
							}
							else
							{
								maParagrafen = Catalogus.WebserviceStabu2OSF.Get_Paragrafen(HoofdstukCode);
								stabuParagrafen.Add(HoofdstukCode, maParagrafen);
							}

							if (maParagrafen != null && maParagrafen.Paragrafen != null)
							{
								foreach (StabuWebserviceRef.Paragraaf Paragraaf in maParagrafen.Paragrafen)
								{
									string ParagrafenNr = Paragraaf.ItemHeader.Volgnummer.ToString().PadLeft(2, '0');

									// Applies the same at-or-after rule as for chapters, using the
									// paragraph number padded to two digits.
									if (ParagrafenNr.CompareTo(ParagraafCode) >= 0)
									{
										Versie = Paragraaf.ItemHeader.Versie.ToString().PadLeft(3, '0');
										SubVersie = "000000";

										LijstKeys[2] = ParagrafenNr + Versie + SubVersie + "-" + Paragraaf.ItemHeader.Titel;
										break;
									}
								}
							}
							break;
						}
					}
				}
			}
			return LijstKeys.ToArray();
		}
	}
}
