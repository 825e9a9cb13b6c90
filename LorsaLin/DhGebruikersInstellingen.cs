/*
 * Keeps one process-wide set of per-user settings in static fields: the most recently used items,
 * colour filters and a few folders. The settings are saved as attributes of a single element
 * tagged with format version 10. LeesInstellingen reads the Instellingen.xml files of the
 * DigiHuis, Buro and Project levels in that order, so a later level overrides an earlier one.
 * SchrijfInstellingen writes the current values back only to the project file. The file locations
 * come from DhConfiguratie.GeefPadHuidigeGebruiker, so the buro path and the current project must
 * be set before any read or write.
 */
using System;
using System.IO;
using System.Xml;

namespace LorsaLin
{
	/// <summary>
	/// Uitbreiding op de DhConfiguratie.cs met gebruikersinstellingen en een versie control,
	/// welke het updaten makkelijker maakt. Zo zijn oudere versies
	/// compatibel gemaakt met de nieuwere versies.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class DhGebruikersInstellingen
	{
		#region Member variabelen

		/// <summary>
		/// Read once from the environment when the type initialises; XmlRead passes it as the third
		/// argument of every DhXml.XmlReadString call.
		/// </summary>
		private static String mGebruikersnaam = System.Environment.UserName;
		/// <summary>
		/// An empty string means not yet determined, which makes the OpstellingenMap getter build
		/// and create the default folder.
		/// </summary>
		private static String mOpstellingenMap = "";
		private static String mLaatsteOpstelling = "";
		private static String mLaatsteModel = "";
		private static String mLaatsteRecept = "";
		private static String mLaatsteGeometrie = "";
		private static String mLaatsteCUF = "";
		private static String mLaatsteBestek = "";
		private static String mLaatsteAfbeeldstijl = "";
		private static String mLaatsteVoorportaal = "";
		private static String mLaatsteBestanden = "";
		private static String mLaatsteKleurNaamFilter = "";
		private static String mLaatsteKleurAliasFilter = "";
		private static String mLaatsteKleurGammaFilter = "";
		private static String mLaatsteInstantiePad = "";
		private static String mLaatsteGebouwModelProject = "";
		private static String mStabuPad = "";
		#endregion

		#region Publieke Properties
		public static String Gebruikersnaam
		{
			get { return mGebruikersnaam; }
		}

		/// <summary>
		/// Geeft het Opstelling mappad van gebruiker aan dan wel 
		/// verkrijgt het Opstelling mappad van gebruiker
		/// </summary>
		public static String OpstellingenMap
		{
			get
			{
				// The default is "<buro users path>\<user>\Opstellingen"; assigning "" through the
				// setter makes the next get rebuild it.
				if (mOpstellingenMap == "")
				{
					mOpstellingenMap = Path.Combine(DhConfiguratie.GeefPadHuidigeGebruiker(DhConfiguratie.NivoType.Buro), "Opstellingen");
					if (!Directory.Exists(mOpstellingenMap))
					{
						// Creating the folder here means callers can use the returned path at
						// once; this needs write access to the buro share.
						Directory.CreateDirectory(mOpstellingenMap);
					}
				}
				return mOpstellingenMap;
			}
			set { mOpstellingenMap = value; }
		}

		public static String LaatsteOpstelling
		{
			get { return mLaatsteOpstelling; }
			set { mLaatsteOpstelling = value; }
		}

		public static String LaatsteModel
		{
			get { return mLaatsteModel; }
			set { mLaatsteModel = value; }
		}

		public static String LaatsteRecept
		{
			get { return mLaatsteRecept; }
			set { mLaatsteRecept = value; }
		}

		public static String LaatsteGeometrie
		{
			get { return mLaatsteGeometrie; }
			set { mLaatsteGeometrie = value; }
		}

		public static String LaatsteBestek
		{
			get { return mLaatsteBestek; }
			set { mLaatsteBestek = value; }
		}

		public static String LaatsteCUF
		{
			get { return mLaatsteCUF; }
			set { mLaatsteCUF = value; }
		}

		public static String LaatsteAfbeeldstijl
		{
			get { return mLaatsteAfbeeldstijl; }
			set { mLaatsteAfbeeldstijl = value; }
		}

		public static String LaatsteVoorportaal
		{
			get { return mLaatsteVoorportaal; }
			set { mLaatsteVoorportaal = value; }
		}

		public static String LaatsteBestanden
		{
			get { return mLaatsteBestanden; }
			set { mLaatsteBestanden = value; }
		}

		public static String LaatsteKleurNaamFilter
		{
			get { return mLaatsteKleurNaamFilter; }
			set { mLaatsteKleurNaamFilter = value; }
		}

		public static String LaatsteKleurAliasFilter
		{
			get { return mLaatsteKleurAliasFilter; }
			set { mLaatsteKleurAliasFilter = value; }
		}

		public static String LaatsteKleurGammaFilter
		{
			get { return mLaatsteKleurGammaFilter; }
			set { mLaatsteKleurGammaFilter = value; }
		}

		public static String LaatsteInstantiePad
		{
			get { return mLaatsteInstantiePad; }
			set { mLaatsteInstantiePad = value; }
		}
		public static String LaatsteGebouwModelProject
		{
			get { return mLaatsteGebouwModelProject; }
			set { mLaatsteGebouwModelProject = value; }
		}

		public static String StabuPad
		{
			get { return mStabuPad; }
			set { mStabuPad = value; }
		}
		#endregion

		#region Lees/schrijf XML

		/// <summary>
		/// Functie voor het updaten van XML-bestanden en te vertonen
		/// </summary>
		/// <param name="ParentNode">.</param>
		public static void XmlWrite(XmlNode ParentNode)
		{
			// Nieuwste dataset om te exporteren
			XmlElement lElement = DhXml.XmlCreateElement(ParentNode, "DhGebruikersInstellingen");
			// The version written here must match the highest version XmlRead understands; raise
			// both together when an attribute is added.
			DhXml.XmlWriteVersion(lElement, 10);

			// Writes the field rather than the property, so a map that was never read or set is
			// saved as an empty string.
			DhXml.XmlWriteAttribute(lElement, "OpstellingenMap", mOpstellingenMap);
			DhXml.XmlWriteAttribute(lElement, "LaatsteOpstelling", mLaatsteOpstelling);
			DhXml.XmlWriteAttribute(lElement, "LaatsteModel", mLaatsteModel);
			DhXml.XmlWriteAttribute(lElement, "LaatsteRecept", mLaatsteRecept);
			DhXml.XmlWriteAttribute(lElement, "LaatsteGeometrie", mLaatsteGeometrie);
			DhXml.XmlWriteAttribute(lElement, "LaatsteCUF", mLaatsteCUF);
			DhXml.XmlWriteAttribute(lElement, "LaatsteBestek", mLaatsteBestek);
			DhXml.XmlWriteAttribute(lElement, "LaatsteAfbeeldstijl", mLaatsteAfbeeldstijl);
			DhXml.XmlWriteAttribute(lElement, "LaatsteVoorportaal", mLaatsteVoorportaal);
			DhXml.XmlWriteAttribute(lElement, "LaatsteBestanden", mLaatsteBestanden);
			DhXml.XmlWriteAttribute(lElement, "LaatsteKleurNaamFilter", mLaatsteKleurNaamFilter);
			DhXml.XmlWriteAttribute(lElement, "LaatsteKleurAliasFilter", mLaatsteKleurAliasFilter);
			DhXml.XmlWriteAttribute(lElement, "LaatsteKleurGammaFilter", mLaatsteKleurGammaFilter);
			DhXml.XmlWriteAttribute(lElement, "LaatsteInstantiePad", mLaatsteInstantiePad);
			DhXml.XmlWriteAttribute(lElement, "LaatsteGebouwModelProject", mLaatsteGebouwModelProject);
			DhXml.XmlWriteAttribute(lElement, "StabuPad", mStabuPad);

		} // Function

		/// <summary>
		/// Functie voor het updaten van XML-bestanden en te vertonen
		/// </summary>
		public static void XmlWrite(String BestandsNaam)
		{
			// Check of het pad al bestaat
			FileInfo lInformatie = new FileInfo(BestandsNaam);
			// The settings file may be the first file in a new user folder, so the folder is
			// created before the writer opens the file.
			if (!Directory.Exists(lInformatie.DirectoryName))
			{
				Directory.CreateDirectory(lInformatie.DirectoryName);
			}

			// Passing null as the encoding leaves XmlTextWriter on its UTF-8 default; an existing
			// file is overwritten.
			XmlTextWriter lXmlTextWriter = new XmlTextWriter(BestandsNaam, null);
			lXmlTextWriter.WriteStartDocument();

			XmlDocument lXmlDocument = new XmlDocument();
			// Fills the empty document through the node overload, so the file layout is defined in
			// only one place.
			XmlWrite(lXmlDocument);

			lXmlDocument.WriteContentTo(lXmlTextWriter);

			lXmlTextWriter.WriteEndDocument();
			lXmlTextWriter.Flush();
			lXmlTextWriter.Close();
		} // Function

		/// <summary>
		/// Wordt uitgevoerd bij het opstarten van een nieuw document of na het updaten van XML-bestanden en te vertonen
		/// </summary>
		/// <param name="Node">.</param>
		public static void XmlRead(XmlNode Node)
		{
			// Hierdoor wordt slechts 1x op een versiecontrole gecontroleerd
			XmlElement lElement = DhXml.XmlGetElement(Node);
			// Each higher version only adds attributes, so the blocks below are cumulative: a
			// version 3 file runs the checks for versions 1, 2 and 3.
			Int32 lVersie = DhXml.XmlReadVersion(lElement, 10, "DhGebruikersInstellingen");

			if (lVersie >= 1)
			{
				String lString = "";
				lString = DhXml.XmlReadString(lElement, "OpstellingenMap", mGebruikersnaam);
				// An empty value keeps what an earlier level or an earlier read put in the field;
				// this lets a buro file fill gaps left by the DigiHuis file.
				if (lString != "")
				{
					mOpstellingenMap = lString;
				}

				lString = DhXml.XmlReadString(lElement, "LaatsteOpstelling", mGebruikersnaam);
				if (lString != "")
				{
					mLaatsteOpstelling = lString;
				}

				lString = DhXml.XmlReadString(lElement, "LaatsteModel", mGebruikersnaam);
				if (lString != "")
				{
					mLaatsteModel = lString;
				}

				lString = DhXml.XmlReadString(lElement, "LaatsteRecept", mGebruikersnaam);
				if (lString != "")
				{
					mLaatsteRecept = lString;
				}

				lString = DhXml.XmlReadString(lElement, "LaatsteGeometrie", mGebruikersnaam);
				if (lString != "")
				{
					mLaatsteGeometrie = lString;
				}

				lString = DhXml.XmlReadString(lElement, "LaatsteBestek", mGebruikersnaam);
				if (lString != "")
				{
					mLaatsteBestek = lString;
				}
			}
			if (lVersie >= 2)
			{
				String lAfbeeldstijl = DhXml.XmlReadString(lElement, "LaatsteAfbeeldstijl", mGebruikersnaam);
				if (lAfbeeldstijl != "")
				{
					mLaatsteAfbeeldstijl = lAfbeeldstijl;
				}
			}

			if (lVersie >= 3)
			{
				String lVoorportaal = DhXml.XmlReadString(lElement, "LaatsteVoorportaal", mGebruikersnaam);
				if (lVoorportaal != "")
				{
					mLaatsteVoorportaal = lVoorportaal;
				}
			}

			if (lVersie >= 4)
			{
				String lBestanden = DhXml.XmlReadString(lElement, "LaatsteBestanden", mGebruikersnaam);
				if (lBestanden != "")
				{
					mLaatsteBestanden = lBestanden;
				}
			}

			if (lVersie >= 5)
			{
				// Unlike the earlier blocks, these values are assigned even when empty, so a later
				// level that stores an empty filter clears a filter set by an earlier level.
				mLaatsteKleurNaamFilter = DhXml.XmlReadString(lElement, "LaatsteKleurNaamFilter", mGebruikersnaam);
				mLaatsteKleurAliasFilter = DhXml.XmlReadString(lElement, "LaatsteKleurAliasFilter", mGebruikersnaam);
				mLaatsteKleurGammaFilter = DhXml.XmlReadString(lElement, "LaatsteKleurGammaFilter", mGebruikersnaam);
			}

			if (lVersie >= 6)
			{
				mLaatsteInstantiePad = DhXml.XmlReadString(lElement, "LaatsteInstantiePad", mGebruikersnaam);
			}

			if (lVersie >= 7)
			{
				String lCUF = DhXml.XmlReadString(lElement, "LaatsteCUF", mGebruikersnaam);
				if (lCUF != "")
				{
					mLaatsteCUF = lCUF;
				}
			}

			if (lVersie >= 8)
			{
				mLaatsteGebouwModelProject = DhXml.XmlReadString(lElement, "LaatsteGebouwModelProject", mGebruikersnaam);
			}

			// Vooralsnog gebruiken we het modelpad niet meer, maar werken we met een zoekpad
			if (lVersie <= 8 && !String.IsNullOrEmpty(mLaatsteModel))
			{
				// Files up to version 8 held a model file name, while only its folder is used now;
				// for example "C:\p\Data\Modellen\m.sdf" becomes "C:\p\Data\Modellen". This works
				// on the field as it stands, including a value kept from an earlier read.
				mLaatsteModel = Path.GetDirectoryName(mLaatsteModel);
			}

			// Resets the path to a fixed default on every read, so a file older than version 10
			// replaces any Stabu path taken from an earlier level.
			mStabuPad = @"N:\\BELTEDOR\Data-goed\De-enige-echte\Data\Bestekken\Stabu";
			if (lVersie >= 10)
			{
				mStabuPad = DhXml.XmlReadString(lElement, "StabuPad", mGebruikersnaam);
			}
		}

		/// <summary>
		/// Wordt uitgevoerd bij het opstarten van een nieuw document of na het updaten van XML-bestanden en te vertonen
		/// </summary>
		public static void XmlRead(String BestandsNaam)
		{
			// A missing file is skipped without an error, so a level with no settings file leaves
			// all values as they are.
			if (File.Exists(BestandsNaam))
			{
				XmlTextReader lReader = new XmlTextReader(BestandsNaam);
				// Turning the resolver off keeps the reader from fetching external DTDs or
				// entities named in the file.
				lReader.XmlResolver = null;
				// Moves past the XML declaration and whitespace to the root element before the
				// document is loaded.
				lReader.MoveToContent();

				XmlDocument lXmlDocument = new XmlDocument();
				lXmlDocument.Load(lReader);
				lReader.Close();
				XmlRead(lXmlDocument);
			}
		}

		/// <summary>
		/// Leest de gebruikersinstellingen van alle niveaus in.
		/// </summary>
		public static void LeesInstellingen()
		{
			// Haalt een aantal gebruiker-specifieke instellingen op
			XmlRead(GeefInstellingenBestand(DhConfiguratie.NivoType.DigiHuis));
			// The order matters: DigiHuis, then Buro, then Project, so the most specific level is
			// applied last and wins where it has a value.
			XmlRead(GeefInstellingenBestand(DhConfiguratie.NivoType.Buro));
			XmlRead(GeefInstellingenBestand(DhConfiguratie.NivoType.Project));
		}

		/// <summary>
		/// Schrijft de gebruikersinstellingen naar het instellingenbestand van het project.
		/// </summary>
		public static void SchrijfInstellingen()
		{
			// Only the project level is written; the DigiHuis and Buro files are only ever read by
			// this class.
			XmlWrite(GeefInstellingenBestand(DhConfiguratie.NivoType.Project));
		}

		/// <summary>
		/// Functie die het bestand pad geeft van een instellingen bestand.
		/// </summary>
		/// <param name="Nivo">NivoType</param>
		/// <returns>bestandspad met name.</returns>
		public static String GeefInstellingenBestand(DhConfiguratie.NivoType Nivo)
		{
			// At DigiHuis level no user name is added, so all users share one file there; at Buro
			// and Project level each user gets a subfolder named after Environment.UserName.
			String lMapPad = DhConfiguratie.GeefPadHuidigeGebruiker(Nivo);
			String lBestand = "Instellingen.xml";
			return Path.Combine(lMapPad, lBestand);
		}
		#endregion

		public static void WijzigProject()
		{
			// Rereads the three levels without clearing the fields first, so values the new
			// project's files leave empty stay as they were, except for the fields that are always
			// assigned.
			LeesInstellingen();
		}

	}  // Class
}
