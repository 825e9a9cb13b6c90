using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Principal;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace LorsaLin
{
	/// <summary>
	/// De <c>DhConfiguratie</c> klasse bevat statische functies voor alle programma's.
	/// Basisfuncties zoals het opvragen van een mapnaam komen uit deze klasse.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public static class DhConfiguratie
	{
		public static String HuidigProject
		{
			get { return DhThreads.GeefHuidigeThread().HuidigProject; }
			set { DhThreads.GeefHuidigeThread().HuidigProject = value; }
		}

		public static String[] PadTypeNamen
		{
			// A copy is returned so that callers cannot change the internal table.
			get { return (String[])mPadTypeWaarden.Clone(); }
		}

		public static String ModelDatabaseNaam
		{
			get { return mModelDatabaseNaam; }
		}

		#region Enumeraties

		/// <summary>
		/// Het nivotype is een enumeratie met de niveau's waarop bestanden worden bijgehouden in 
		/// de geconfigureerde mappenstructuur.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible(false)]
		public enum NivoType { Onbepaald = -1, DigiHuis = 0, Buro, Project }

		/// <summary>
		/// Het pad type is een enumeratie met mappen die binnen iedere map(structuur) 
		/// worden gedefinieerd.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible(false)]
		public enum PadType
		{
			Basis = 0, Modellen = 1, Opstellingen, Recepten, CAD, 
			Database, Texturen, Bestekken, Gebruikers, Help, Data, Afbeeldstijlen, [Obsolete("Het resources-pad wordt niet meer gebruikt.")] Resources,
			Regelgeving, Teksten, CUF, Wizards, ProductPagina, RFA, Zoekboom, ProductIcon, Zoeksnoek, Brochures, Verschilgegevens
		};

		#endregion

		#region DLL imports

		[DllImport("kernel32.dll", SetLastError = true)]
		static extern bool SetDllDirectory(string lpPathName);
		// kernel32 is er alleen onder Windows; elders telt het als mislukt en gaat de map in PATH
		static bool ZetDllDirectory(string Pad) { try { return SetDllDirectory(Pad); } catch (EntryPointNotFoundException) { return false; } catch (DllNotFoundException) { return false; } }

		#endregion

		#region Private member variabelen

		// De volgende twee attributen maken het mogelijk om padverwijzingen n.a.v. van
		// commandline opties te overschrijven. Hierdoor is het bijvoorbeeld mogelijk
		// om een andere configuratie te gebruiken dan die in het register staat.

		private static String mOverrideDigiHuisPad = null;
		private static String mOverrideAlgemeenProgrammaPad = null;

		/// <summary>
		/// In het register vindt je onder deze sleutel alle benodigde basis-informatie om de
		/// programma's te installeren.
		/// </summary>
		private const String mBasisKeyBELTEDOR = @"Software\TaltaVio";
		private static readonly String[] mNivoTypeNamen = { "DigiHuis", "Buro", "Project" };
		/// <summary>
		/// One entry per PadType value, in enum order; Basis maps to the empty string so the level
		/// path comes back unchanged.
		/// </summary>
		private static readonly string[] mPadTypeWaarden = { String.Empty, @"Data\Modellen", @"Data\Opstellingen", @"Data\Recepten", @"Data\CAD",
			@"Data\Database", @"Data\Texturen", @"Data\Bestekken", @"Data\Gebruikers", @"Help", @"Data", @"Data\Afbeeldstijlen", @"Data\Resources",
			@"Data\Regelgeving", @"Data\Teksten", @"Data\CUF", @"Data\Wizards", @"Data\ProductPagina", @"Data\RFA", @"Data\Zoekboom", @"Data\ProductIcon",
			@"Data\Zoeksnoek", @"Data\Brochures", @"Data\Verschilgegevens" };
		private static readonly String mModelDatabaseNaam = "Opslag.sdf";
		private static String mActieveVersie = null;
		private static String mDigiHuisPad = null;
		private static String mLocalBCBPad = null;
		private static String mAlgemeenProgrammaPad = null;
		private static String mBuroPad = null;

		#endregion

		/// <summary>
		/// Dit ophalen van het actieve versiepad is expliciet op de bovenste laag in te ivullen
		/// omdat deze data in de oude versies vermengd wordt met de data van de vorige
		/// versies op de desbetreffende mappenstructuur.
		/// </summary>
		/// <returns>De actieve versie.</returns>
		public static string GeefActieveVersie()
		{
			// The value is read from the registry once and then cached; when the key or value is
			// missing the cache holds an empty string, so later calls never read the registry
			// again.
			if (mActieveVersie == null)
			{
				// Opent een sleutel "Software"
				mActieveVersie = String.Empty;
				RegistryKey lKey = Registry.LocalMachine.OpenSubKey(mBasisKeyBELTEDOR);
				if (null != lKey) // Register is compleet.
				{
					Object lObject = lKey.GetValue("ActieveVersie");
					if (null != lObject)
					{
						mActieveVersie = lObject.ToString(); // Bepaalt het pad voor de actieve versie
					}
				}
			}

			return mActieveVersie;
		}

		/// <summary>
		/// Het pad van alle programma's vind je in het register 
		/// onder deze naam.
		/// </summary>
		public static String GeefAlgemeenProgrammaPad()
		{
			// A path set with ZetAlgemeenProgrammaPad takes priority over the registry and over
			// the cached registry value.
			if (mOverrideAlgemeenProgrammaPad != null)
			{
				return mOverrideAlgemeenProgrammaPad;
			}
			// The registry value is cached, including an empty one, so a later registry change is
			// not seen while the process runs.
			if (null == mAlgemeenProgrammaPad)
			{
				mAlgemeenProgrammaPad = GeefBELTEDORRegisterWaarde("AlgemeenProgrammaPad");
			}
			return mAlgemeenProgrammaPad;
		}

		/// <summary>
		/// De volgende twee attributen maken het mogelijk om padverwijzingen n.a.v. van
		/// commandline opties te overschrijven. Hierdoor is het bijvoorbeeld mogelijk
		/// om een andere configuratie te gebruiken dan die in het register staat.
		/// </summary>
		/// <param name="Pad"></param>
		public static void ZetDigiHuisPad(String Pad)
		{
			mOverrideDigiHuisPad = Pad;
		}

		/// <summary>
		/// De volgende twee attributen maken het mogelijk om padverwijzingen n.a.v. van
		/// commandline opties te overschrijven. Hierdoor is het bijvoorbeeld mogelijk
		/// om een andere configuratie te gebruiken dan die in het register staat.
		/// </summary>
		/// <param name="Pad"></param>
		public static void ZetAlgemeenProgrammaPad(String Pad)
		{
			mOverrideAlgemeenProgrammaPad = Pad;
		}

		/// <summary>
		/// Geeft het pad naar DigiHuis.
		/// </summary>
		public static String GeefDigiHuisPad()
		{
			// A path set with ZetDigiHuisPad takes priority over the registry.
			if (mOverrideDigiHuisPad != null)
			{
				return mOverrideDigiHuisPad;
			}
			if (null == mDigiHuisPad)
			{
				mDigiHuisPad = GeefBELTEDORRegisterWaarde("DigiHuisPad");
			}
			return mDigiHuisPad;
		}

		/// <summary>
		/// Geeft het lokale BCB-pad.
		/// </summary>
		public static String GeefLocalBCBPad()
		{
			// Unlike the other paths, an empty result is not cached, so while the value is missing
			// the registry is read again on every call.
			if (string.IsNullOrEmpty(mLocalBCBPad))
			{
				mLocalBCBPad = GeefBELTEDORRegisterWaarde("LocalBCBPad");
			}
			return mLocalBCBPad;
		}

		/// <summary>
		/// Stelt het pad naar buro in.
		/// </summary>
		public static void ZetBuroPad(String Pad, Boolean InRegister = false)
		{
			DhThreads.GeefHuidigeThread().ZetBuroOverridePad(Pad);
			// The override applies to the current thread only. The registry is written only when
			// asked and the value differs, and only if BuroPad already exists.
			if (InRegister && (GeefBELTEDORRegisterWaarde("BuroPad") != Pad))
			{
				ZetBELTEDORRegisterWaarde("BuroPad", Pad);
			}
		}

		/// <summary>
		/// Geeft het pad naar de actieve bouwbureau.
		/// </summary>
		public static String GeefBuroPad()
		{
			// A thread-level override comes first; otherwise there is one registry value, cached
			// for all threads.
			String lBuroOverridePad = DhThreads.GeefHuidigeThread().GeefBuroOverridePad();
			if (lBuroOverridePad != null)
			{
				return lBuroOverridePad;
			}
			if (null == mBuroPad)
			{
				mBuroPad = GeefBELTEDORRegisterWaarde("BuroPad");
			}
			return mBuroPad;
		}

		public static String GeefProjectPad()
		{
			return HuidigProject;
		}

		/// <summary>
		/// Geeft het pad voor het opgegeven NIVO type.
		/// Vraagt het desbetreffende pad uit NIVOTYPE op.
		/// </summary>
		/// <param name="Nivo">Het type pad dat je wilt</param>
		/// <returns>Het gevraagde pad</returns>
		public static String GeefPad(NivoType Nivo)
		{
			string lPad = String.Empty;

			switch (Nivo)
			{
				case NivoType.DigiHuis: lPad = GeefDigiHuisPad(); break;
				case NivoType.Buro: lPad = GeefBuroPad(); break;
				case NivoType.Project: lPad = GeefProjectPad(); break;
				// Onbepaald and values outside the enum throw a DhException, which is also logged.
				default: throw new DhException("Illegaal nivotype in GeefPad");
			}

			return lPad;
		}

		/// <summary>
		/// Functie die het pad voor het opgegeven NIVOTYPE en PADTYPE teruggeeft
		/// Kijkt allereerst in welk NIVO tab sheet me zit.
		/// Vraagt het desbetreffende pad uit NIVOTYPE op.
		/// Kijkt met welk pad ik te maken hebt (CAD,modellen etc)
		/// Voegt de twee namen van de twee paden samen en geeft het complete pad terug
		/// </summary>
		/// <param name="Nivo">.</param>
		/// <param name="Pad">.</param>
		/// <returns>Het gevraagde pad</returns>
		public static String GeefPad(NivoType Nivo, PadType Pad)
		{
			String lNivoPad = GeefPad(Nivo);
			// Pad indexes this table directly, so the PadType values and the entries of
			// mPadTypeWaarden must stay in the same order; a value past the end throws
			// IndexOutOfRangeException.
			String lPadType = mPadTypeWaarden[(int)Pad];
			// With no level path set the bare relative folder comes back, for example
			// Data\Modellen; with a level path of C:\Buro the result is C:\Buro\Data\Modellen, and
			// Basis adds nothing.
			if (string.IsNullOrEmpty(lNivoPad))
			{
				lNivoPad = lPadType;
			}
			else
				if (!string.IsNullOrEmpty(lPadType))
			{
				lNivoPad = Path.Combine(lNivoPad, lPadType);
			}
			return lNivoPad;

		}

		/// <summary>
		/// Functie die het pad voor het opgegeven NIVOTYPE en PADTYPE relatief
		/// tov het basispad van het Nivovlak teruggeeft
		/// </summary>
		/// <param name="Pad">.</param>
		/// <returns>Het gevraagde pad</returns>
		public static String GeefRelatiefPad(PadType Pad)
		{
			return mPadTypeWaarden[(int)Pad];
		}

		#region Aparte paden 

		public static String GeefBasisPad(NivoType Nivo)
		{
			return GeefPad(Nivo, PadType.Basis);
		}

		public static String GeefModellenPad(NivoType Nivo)
		{
			return GeefPad(Nivo, PadType.Modellen);
		}

		public static String GeefOpstellingenPad(NivoType Nivo)
		{
			return GeefPad(Nivo, PadType.Opstellingen);
		}

		public static String GeefReceptenPad(NivoType Nivo)
		{
			return GeefPad(Nivo, PadType.Recepten);
		}

		public static String GeefCADPad(NivoType Nivo)
		{
			return GeefPad(Nivo, PadType.CAD);
		}

		public static String GeefRFAPad(NivoType Nivo = NivoType.DigiHuis)
		{
			return GeefPad(Nivo, PadType.RFA);
		}

		public static String GeefProductIconPad(NivoType Nivo)
		{
			return GeefPad(Nivo, PadType.ProductIcon);
		}

		public static String GeefZoekboomPad(NivoType Nivo)
		{
			return GeefPad(Nivo, PadType.Zoekboom);
		}

		public static String GeefCUFPad(NivoType Nivo)
		{
			return GeefPad(Nivo, PadType.CUF);
		}

		public static String GeefDatabasePad(NivoType Nivo)
		{
			return GeefPad(Nivo, PadType.Database);
		}

		public static String GeefTexturesPad(NivoType Nivo)
		{
			return GeefPad(Nivo, PadType.Texturen);
		}

		public static String GeefBestekPad(NivoType Nivo)
		{
			return GeefPad(Nivo, PadType.Bestekken);
		}

		public static String GeefAfbeeldstijlenPad(NivoType Nivo)
		{
			return GeefPad(Nivo, PadType.Afbeeldstijlen);
		}

		public static String GeefProductPaginaPad(NivoType Nivo)
		{
			return GeefPad(Nivo, PadType.ProductPagina);
		}

		//Niet appart

		public static String GeefRegelgevingPad(NivoType Nivo)
		{
			return GeefPad(Nivo, PadType.Regelgeving);
		}

		public static String GeefTekstenPad(NivoType Nivo)
		{
			return GeefPad(Nivo, PadType.Teksten);
		}

		public static String GeefWizardsPad(NivoType Nivo)
		{
			return GeefPad(Nivo, PadType.Wizards);
		}

		//Derden

		public static String GeefRealDwgPad()
		{
			return Path.Combine(GeefAlgemeenProgrammaPad(), @"RealDWG 2015 x64");
		}

		//gebruikerspaden

		public static String GeefGebruikersPad(NivoType Nivo)
		{
			return GeefPad(Nivo, PadType.Gebruikers);
		}

		public static String GeefHelpPad(NivoType Nivo)
		{
			return GeefPad(Nivo, PadType.Help);
		}

		public static String GeefDataPad(NivoType Nivo = NivoType.DigiHuis)
		{
			return GeefPad(Nivo, PadType.Data);
		}

		/// <summary>
		/// Het pad naar de huidige gebruiker.
		/// </summary>
		/// <param name="Nivo"></param>
		/// <returns>Het gevraagde pad</returns>
		public static String GeefPadHuidigeGebruiker(NivoType Nivo)
		{
			String lGebruikersPad = GeefGebruikersPad(Nivo);
			// Below the DigiHuis level each Windows user has a subfolder; at the DigiHuis level
			// the shared user folder is returned.
			if (Nivo != NivoType.DigiHuis)
			{
				lGebruikersPad = Path.Combine(lGebruikersPad, Environment.UserName);
			}
			return lGebruikersPad;
		}
		#endregion

		#region Andere algemene paden

		public static String GeefDBBPad()
		{
			String lDBBPad = null;
			RegistryKey lKey = GeefDBBRegKey();

			if (null != lKey) // Register is compleet.
			{
				Object lObject = lKey.GetValue("ProgrammaPad");
				if ((null != lObject) && (lObject is String))
				{
					lDBBPad = lObject as String;
				}
			}
			// An empty registry value is returned as null.
			return string.IsNullOrEmpty(lDBBPad) ? null : lDBBPad;
		}

		public static String GeefDBBPad(Boolean InclusiefProgrammaNaam)
		{
			String lDBBPad = GeefDBBPad();
			if (string.IsNullOrEmpty(lDBBPad))
			{
				return null;
			}

			if (!InclusiefProgrammaNaam)
			{
				return lDBBPad;
			}
			String lDBBProgramma = null;
			RegistryKey lKey = GeefDBBRegKey();
			if (null != lKey) // Register is compleet.
			{
				Object lObject = lKey.GetValue("ProgrammaNaam");
				if ((null != lObject) && (lObject is String))
				{
					lDBBProgramma = lObject as String;
				}
			}

			// If the program name is missing the result is null, even though the folder is known.
			return string.IsNullOrEmpty(lDBBProgramma) ? null : Path.Combine(lDBBPad, lDBBProgramma);
		}

		public static String GeefRegelgevingPad()
		{
			String lPlugInPad = null;
			RegistryKey lKey = GeefRegelgevingRegKey();

			if (null != lKey) // Register is compleet.
			{
				Object lObject = lKey.GetValue("ProgrammaPad");
				if ((null != lObject) && (lObject is String))
				{
					lPlugInPad = lObject as String;
				}
			}
			return string.IsNullOrEmpty(lPlugInPad) ? null : lPlugInPad;
		}

		public static String GeefRegelgevingPad(Boolean InclusiefProgrammaNaam)
		{
			String lPlugInPad = GeefRegelgevingPad();
			if (string.IsNullOrEmpty(lPlugInPad))
			{
				return null;
			}

			if (!InclusiefProgrammaNaam)
			{
				return lPlugInPad;
			}
			String lPlugInProgramma = null;
			RegistryKey lKey = GeefRegelgevingRegKey();

			if (null != lKey) // Register is compleet.
			{
				Object lObject = lKey.GetValue("ProgrammaNaam");
				if ((null != lObject) && (lObject is String))
				{
					lPlugInProgramma = lObject as String;
				}
			}
			// If the program name is missing the result is null, even though the folder is known.
			return string.IsNullOrEmpty(lPlugInProgramma) ? null : Path.Combine(lPlugInPad, lPlugInProgramma);
		}


		 #endregion


		/// <summary>
		/// De functie VanModelNaarProject haalt het pad weg uit het gegeven bestand
		/// Dit wordt gedaan tot aan het pad waar de { ModelDatabase } staat
		/// Je hebt hier in totaal dus twee paden (c:\ en Data)
		/// Daarna wordt het enkel het pad teruggegeven voor dat project
		/// </summary>
		/// <param name="ModelBestandsNaam">.</param>
		/// <returns>Het gevraagde Project pad</returns>
		public static String VanModelNaarProject(String ModelBestandsNaam)
		{
			String lProjectPad = Path.GetDirectoryName(ModelBestandsNaam);

			String lThePath = lProjectPad.ToLower() + Path.DirectorySeparatorChar;

			// The search is case-insensitive, so for c:\proj\data\modellen\x\opslag.sdf it finds
			// \data\modellen\ and the project path becomes c:\proj. A path that starts with the
			// folder gives 0 and is returned unchanged.
			Int32 lRest = lThePath.IndexOf(Path.DirectorySeparatorChar + mPadTypeWaarden[(int)DhConfiguratie.PadType.Modellen].ToLower() + Path.DirectorySeparatorChar);

			if (lRest > 0)
			{
				lProjectPad = lProjectPad.Substring(0, lRest); // zonder laatste slash -> Data
				// Cutting a drive-root project such as C:\Data\Modellen gives "C:", which is a
				// drive-relative path, so the separator is put back to get C:\.
				if (lProjectPad.EndsWith(":"))
				{
					lProjectPad += Path.DirectorySeparatorChar; // Aanpassing voor Windows 2008 Server.
				}
			}

			return lProjectPad; // Project pad
		}

		/// <summary>
		/// De functie IsProjectNaamValide controleert of de meegegeven naam geen naam is van het grond project naam.
		/// </summary>
		/// <param name="ProjectNaam"></param>
		/// <param name="Nivo"></param>
		/// <returns>true is de naam geldig, false als dit niet geldig is</returns>
		public static Boolean IsProjectNaamValide(String ProjectNaam, NivoType Nivo)
		{
			String lGrondProjectPad = GeefPad(Nivo, PadType.Modellen);
			// A dummy database file name under the level's Modellen folder is passed through
			// VanModelNaarProject, which gives the level's own base path; a project name equal to
			// it, ignoring case, is refused.
			lGrondProjectPad = VanModelNaarProject(lGrondProjectPad + Path.DirectorySeparatorChar + mModelDatabaseNaam);
			return (String.Compare(ProjectNaam, lGrondProjectPad, true) != 0);
		}

		/// <summary>
		/// De functie VanBestandNaarProject haalt het pad weg uit het gegeven bestand.
		/// Dit wordt gedaan tot aan het pad waarvan het meegegeven bestandstype is.
		/// Je hebt hier in totaal dus twee paden (c:\ en Data)
		/// Daarna wordt het overige pad (in kleine letters) teruggegeven voor dat project
		/// Zit het bestand niet in een PadType dan wordt er een lege string teruggegeven, 
		/// maar onder normale omstandigheden zal dit dus nooit gebeuren.
		/// </summary>
		/// <param name="BestandsNaam">.</param>
		/// <param name="BestandsType">.</param>
		/// <returns>Het gevraagde Project pad</returns>
		public static String VanBestandNaarProject(String BestandsNaam, PadType BestandsType)
		{
			// The trailing separator lets a file that lies directly in the type folder still match
			// the \folder\ pattern. The result comes back in lower case.
			String lProjectPad = Path.GetDirectoryName(BestandsNaam).ToLower() + Path.DirectorySeparatorChar; // met eindbackslash

			String lThePath = lProjectPad.ToLower();

			// Basis maps to an empty folder, so the pattern becomes a double separator, which a
			// normal path does not contain.
			Int32 lRest = lThePath.IndexOf(Path.DirectorySeparatorChar + mPadTypeWaarden[(int)BestandsType].ToLower() + Path.DirectorySeparatorChar);

			if (lRest > 0)
			{
				lProjectPad = lProjectPad.Substring(0, lRest); // zonder laatste slash -> Data
				if (lProjectPad.EndsWith(":"))
				{
					lProjectPad += Path.DirectorySeparatorChar; // Aanpassing voor Windows 2008 Server.
				}
				return lProjectPad; // Project pad
			}
			else
			{
				// An empty string, not null, means the file is not under a folder of the given
				// type.
				return "";  // De < 0 waarde wijst erop dat het programma niet wordt gestart vanaf een project!
			}
		}

		/// <summary>
		/// Geeft een array met de nivotype-namen
		/// </summary>
		/// <returns>Array met NivoTypeNamen</returns>
		public static String[] GeefNivoTypeNamen()
		{
			// A copy is returned so that callers cannot change the internal table.
			return (String[])mNivoTypeNamen.Clone();
		}

		/// <summary>
		/// Stelt op basis van het algemene programmapad de locatie van
		/// externe dlls in.
		/// </summary>
		public static void InitieerUnmanagedDlls()
		{
			string lAlgemeenProgrammaPad = GeefAlgemeenProgrammaPad();
			// If SetDllDirectory fails, the folder is added to the PATH of this process only, and
			// only when it is not already there, so repeated calls do not keep lengthening PATH.
			if (!ZetDllDirectory(lAlgemeenProgrammaPad))
			{
				string lPathEVstring = Environment.GetEnvironmentVariable("PATH", EnvironmentVariableTarget.Process);
				// The Contains check is an exact, case-sensitive match, so the same folder written
				// in a different case is added again.
				List<string> lPathEvCollectie = new List<string>(lPathEVstring.Split(new Char[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
				if (!lPathEvCollectie.Contains(lAlgemeenProgrammaPad))
				{
					lPathEVstring += ";" + lAlgemeenProgrammaPad;
					Environment.SetEnvironmentVariable("PATH", lPathEVstring, EnvironmentVariableTarget.Process);
				}
			}
		}


		#region De functies voor het benaderen van het register

		private static String GeefBELTEDORRegisterWaarde(String Naam)
		{
			string lBELTEDORRegisterWaarde = string.Empty;
			// Settings are read from a subkey named after the active version. With an empty
			// version the key name ends in a backslash.
			string lKeyString = mBasisKeyBELTEDOR + @"\" + GeefActieveVersie();
			RegistryKey lKey = Registry.LocalMachine.OpenSubKey(lKeyString);

			// Register is compleet.
			if ((null != lKey) && (lKey.GetValue(Naam) != null))
			{
				lBELTEDORRegisterWaarde = lKey.GetValue(Naam).ToString();
			}

			return lBELTEDORRegisterWaarde;
		}

		private static Boolean ZetBELTEDORRegisterWaarde(String Naam, String Waarde)
		{
			Boolean lResultaat = false;
			string lKeyString = mBasisKeyBELTEDOR + @"\" + GeefActieveVersie();
			RegistryKey lKey = Registry.LocalMachine.OpenSubKey(lKeyString);
			// Only a value that already exists is overwritten; the method never creates a value.
			// The result is true only when reading it back gives the same text.
			if ((null != lKey) && (null != lKey.GetValue(Naam)))
			{
				// Registry.SetValue takes the full key name, including the HKEY_LOCAL_MACHINE
				// root, so it writes to the same key that was opened read-only.
				Registry.SetValue(lKey.Name, Naam, Waarde);

				lResultaat = (lKey.GetValue(Naam).ToString() == Waarde);
			}
			return lResultaat;
		}

		private static RegistryKey GeefDBBRegKey()
		{
			String lKeyString = mBasisKeyBELTEDOR + @"\" + "DBB";
			RegistryKey lKey = Registry.LocalMachine.OpenSubKey(lKeyString);
			if (null != lKey) // Register is compleet.
			{
				Object lObject = lKey.GetValue("ActieveVersie");
				if ((null != lObject) && (lObject is String))
				{
					lKey = lKey.OpenSubKey(lObject as String); // Actieve verion
				}
			}
			return lKey;
		}

		private static RegistryKey GeefRegelgevingRegKey()
		{
			String lKeyString = mBasisKeyBELTEDOR;
			RegistryKey lKey = null;

			// A 64-bit process reads the 32-bit registry view explicitly through Wow6432Node.
			if (Environment.Is64BitProcess)
			{
				lKeyString = @"Software\Wow6432Node\TaltaVio";
				lKey = Registry.LocalMachine.OpenSubKey(lKeyString);
			}
			else
			{
				lKey = Registry.LocalMachine.OpenSubKey(lKeyString);
			}

			if (null != lKey) // Register is compleet.
			{
				Object lObject = lKey.GetValue("ActieveRegelgevingVersie");
				if ((null != lObject) && (lObject is String))
				{
					// This goes two levels down, first ActieveRegelgevingVersie and then
					// ActieveVersie; if the first subkey is missing the result is null.
					lKey = lKey.OpenSubKey(lObject as String); // Actieve verion
					if (null != lKey)
					{
						Object lObjectindikker = lKey.GetValue("ActieveVersie");
						if ((null != lObjectindikker) && (lObjectindikker is String))
						{
							lKey = lKey.OpenSubKey(lObjectindikker as String); // Actieve verion
						}
					}
				}
			}
			return lKey;
		}

		#endregion

	} // Class
} // NameSpace
