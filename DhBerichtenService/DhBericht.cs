using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Security;
using LorsaLin;
using DorviNo;
using IDhBerichtenService;
using System.Collections.Generic;

namespace DhBerichtenService
{
	/// <summary>
	/// Base of every message; subclasses extend Write and Read and must call the base first so the
	/// header stays in front of their own fields.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	public abstract class DhBericht : IDhBericht
	{
		/// <summary>Standaard constructor.</summary>
		public DhBericht()
		{
			Afzender = ePostAdres.DhDBB;
			Ontvanger = ePostAdres.DhOnbekend;
			// Each new message gets a fresh session id; the copy constructor keeps the id of the
			// original so an answer can be matched to its request.
			SessieID = System.Guid.NewGuid();
		}
		/// <summary>Copy constructor</summary>
		public DhBericht(DhBericht Object)
		{
			Afzender = Object.Afzender;
			Ontvanger = Object.Ontvanger;
			SessieID = Object.SessieID;
		}
 
		/// <summary>Afzender van het bericht</summary>
		public ePostAdres Afzender { get; set; }
		
		/// <summary>Ontvanger van het bericht</summary>
		public ePostAdres Ontvanger { get; set; }
		
		/// <summary>Uniek ID van dit bericht DBB <=> BCB </summary>
		public System.Guid SessieID { get; set; }
		
		/// <summary>DhBericht serializiden <=> Stream </summary>
		public virtual void Write(System.IO.BinaryWriter Bestand)
		{
			// Only version 1 is written and accepted; raising it here means extending the check in
			// Read, or older readers throw.
			int DataVersion = 1;
			Bestand.Write(DataVersion);
			Bestand.Write((int)Ontvanger);
			Bestand.Write((int)Afzender);
			Bestand.Write(SessieID.ToString());
		}		
		/// <summary>DhBericht deserializiden <=> Stream </summary>
		public virtual void Read(System.IO.BinaryReader Bestand)
		{
			int DataVersion = Bestand.ReadInt32();
			// Any version other than 1 is logged and throws, so the reader never guesses a layout.
			if (DataVersion < 1 || DataVersion > 1)
			{
				LogError("DHBERICHTENSERVICE_DHBERICHT_READ", DhDbLogSeverity.High, "Versienummer bij lezen van DhBericht onjuist : " + DataVersion.ToString());
				throw new DhException("Versienummer bij lezen van DhBericht onjuist");
			}
			
			Ontvanger    = ((ePostAdres)Bestand.ReadInt32());
			Afzender     = ((ePostAdres)Bestand.ReadInt32());
			// The session id is written as a string, so its text form must parse back with the
			// Guid constructor.
			SessieID     = new System.Guid(Bestand.ReadString());
		}
		
		#region Zichtbare methoden
		#region Berichten verzenden 
		
		/// <summary>Verzend bericht</summary>
		/// <remarks>
		///		Een bericht dat geadresseerd is aan de DBB zal uitgesteld worden indien de DBB cq DBB 
		///		nog niet opgestart is tot dat de DBB wel opgestart wordt, zodat het bericht dan wel verzonden kan worden.
		/// </remarks>
		public bool Verstuur()
		{
			bool Gelukt = false;
			if (Ontvanger == ePostAdres.DhDBB)
			{
				// Messages for the DBB go out directly only when its window can be found;
				// otherwise they are queued until a later Verstuur finds it.
				if (HandleVanDBB() != System.IntPtr.Zero)
				{
					// Als er iets in de wachtrij staat loosen...
					if (mWachtRij.Count != 0)
					{
						// The queue is drained in insertion order before this message, so earlier
						// messages reach the DBB first.
						for (int Index = 0; Index < mWachtRij.Count; Index++)
						{
							mWachtRij[Index].VerstuurDirect();
						}
						// The queue is cleared only after every queued message was sent; an
						// exception during the loop leaves all of them queued, including those
						// already sent.
						mWachtRij.Clear();
					}

					// Bericht versturen
					Gelukt = VerstuurDirect();
				}
				else
				{
					// The queue is static and unbounded, so messages pile up for as long as the
					// DBB is not running.
					Gelukt = PlaatsInWachtRij();
				}
			}
			else
			{
				Gelukt = VerstuurDirect();
			}
			return Gelukt;
		}
		
		/// <summary>Verstuur het bericht en wacht op een antwoord (non blocking).</summary>
		/// <remarks>
		///			Deze methode verstuurt het bericht naar de berichten-queue (via DBB). Vervolgens gaat deze methode (non-blocking)
		///			wachten op antwoord door middel van de DhBerichtOnderschepper.
		/// <para />
		///			<see cref="DhBerichtOnderschepper"/>
		/// </remarks>
		/// <param name="handleVanDePostbus">
		///			Het (dh)window handle waarnaar het bericht teruggestuurd moet worden
		/// </param>
		/// <param name="wieVervangenWe">
		///			De afzender waarvan in het bericht de afzender vervangen moet worden. In 95% van de gevallen de dhOntvanger in het verzonden berichtContract.
		/// </param>
		/// <returns>Het antwoord van de bericht event handler. <para /> <see cref="DhBerichtOnderschepper"/></returns>
		public IDhBericht VerstuurEnWachtOpAntwoord(System.IntPtr handleVanDePostbus, ePostAdres wieVervangenWe)
		{
			// daadwerkelijk monitoren van window berichten die eigenlijk naar een ander venster gestuurd worden.
			DhBerichtOnderschepper onderschepper = new DhBerichtOnderschepper(wieVervangenWe, handleVanDePostbus, this);

			// voor de grap, plaats de onderschepper rechtsonder de DBB (VK-2818)
			IntPtr dbbHandle = HandleVanDBB();
			if (dbbHandle != System.IntPtr.Zero)
			{
				// Control.FromHandle only finds windows owned by this process, so the positioning
				// is skipped when the DBB runs in another process.
				Control dbbControl = Control.FromHandle(dbbHandle);
				if (dbbControl != null)
				{
					onderschepper.StartPosition = FormStartPosition.Manual;
					onderschepper.Location = new System.Drawing.Point(dbbControl.Left, dbbControl.Top + dbbControl.Height - onderschepper.Height);
				}
			}

			onderschepper.Show();

			// blokkeer totdat er een antwoord gegeven wordt
			while (onderschepper.WachtNogOpAntwoord)
			{
				// Pumps the message loop so the interceptor can receive the answer; this can
				// re-enter other event handlers of the caller.
				Application.DoEvents();
			}

			IDhBericht res = onderschepper.Antwoord;
			// The answer is taken before Dispose, so it stays usable after the interceptor is
			// gone.
			onderschepper.Dispose();
			onderschepper = null;

			return res;
		}
		#endregion
		#region Berichten ontvangen
		
		/// <summary>Start de DhBasis, DhDocument, DhObject, DhGeometrie en DhAfbeeldstijl dll's op en initialiseer de logging.</summary>
		public static void InitaliseerDhDll()
		{
			LorsaLin.DhDll.Opstarten();
			DhDocument.DhDll.Opstarten();
			DhObject.DhDll.Opstarten();
			DhGeometrie.DhDll.Opstarten();                  //VK-2121, 181954
			DhAfbeeldstijl.DhDll.Opstarten();
			// Initialiseer de logging
			InitialiseerDhDbDataManager();
		}

		/// <remarks>
		/// De aanroepende applicatie geeft het bericht in de vorm van een window message door.
		///	De COPYDATASTRUCT wordt uit de LParam gelezen.</remarks>
		///	<param name="msg">Window message met de COPYDATASTRUCT in de LParam.</param>
		///	<returns>Instantie van het verzonden DhBericht.</returns>
		public static DhBericht LeesDitBericht(System.Windows.Forms.Message msg)
		{
			LogTrace("DHBERICHTENSERVICE_DHBERICHT_LEESDITBERICHT_MSG1", DhDbLogSeverity.Debug, "functie binnenkomst");
			COPYDATASTRUCT cd = (COPYDATASTRUCT)msg.GetLParam(typeof(COPYDATASTRUCT));
			LogTrace("DHBERICHTENSERVICE_DHBERICHT_LEESDITBERICHT_MSG2", DhDbLogSeverity.Debug, "LEESDITBERICHT GetLParam Gedaan");
			return DhBericht.LeesDitBericht(cd);
		}

		/// <summary>
		/// De aanroepende applicatie geeft het bericht in de vorm van een pointer naar een COPYDATASTRUCT door.
		///	Op basis van deze structuur wordt het bericht gelezen.
		/// </summary>
		///	<param name="copyDataStruct">Pointer naar de COPYDATASTRUCT.</param>
		///	<returns>Instantie van het verzonden DhBericht.</returns>
		[HandleProcessCorruptedStateExceptions]
		[SecurityCritical]   // guarantee only works with CAS - 
		public static DhBericht LeesDitBericht(IntPtr copyDataStruct)
		{
			LogTrace("DHBERICHTENSERVICE_DHBERICHT_LEESDITBERICHT_INTPTR1", DhDbLogSeverity.Debug, "functie binnenkomst");

			COPYDATASTRUCT cd = new COPYDATASTRUCT();
			
			try
			{
				// A bad pointer is logged and swallowed; the empty default struct then makes the
				// next overload return null.
				cd = (COPYDATASTRUCT) Marshal.PtrToStructure(copyDataStruct, typeof(COPYDATASTRUCT));
			}
			catch(Exception exception) 
			{
				LogError("DHBERICHTENSERVICE_DHBERICHT_LEESDITBERICHT_INTPTR2", DhDbLogSeverity.High, "Exception: " + exception.Message.ToString());
			}
			LogTrace("DHBERICHTENSERVICE_DHBERICHT_LEESDITBERICHT_INTPTR3", DhDbLogSeverity.Debug, "LEESDITBERICHT PtrToStructure Gedaan");
			return DhBericht.LeesDitBericht(cd);
		}

 		#endregion	
 		#endregion
 		
  		#region Interne hulpmethoden
		private static DhBericht LeesDitBericht(COPYDATASTRUCT CD)
		{
			LogTrace("DHBERICHTENSERVICE_DHBERICHT_LEESDITBERICHT1", DhDbLogSeverity.Debug, "functie entry COPYDATASTRUCT");
			// Er kan alleen gelezen worden als er minimaal 16 bytes in CD.cbData zijn en de eerste 16 bytes de handtekening van DhBerichtenService zijn
			if (CD.cbData < 16 || CD.lpData == IntPtr.Zero)
			{
				LogError("DHBERICHTENSERVICE_DHBERICHT_LEESDITBERICHT2", DhDbLogSeverity.High, "CD.cbData is kleiner dan 16");
				return null;
			}
			byte[] arrByte = new byte[CD.cbData];
			Marshal.Copy(CD.lpData, arrByte, 0, CD.cbData);

			byte[] testArray1 = DhBerichtAPI.Handtekening.ToByteArray();
			for (int i = 0; i < 16; i++)
			{
				if (testArray1[i] != arrByte[i])
				{
					LogError("DHBERICHTENSERVICE_DHBERICHT_LEESDITBERICHT3", DhDbLogSeverity.High, "HandTekening is niet van BerichtAPI");
					return null;
				}
			}
    		
    		
    		// BinaryReader class reads the body
    		return LeesDitBerichtViaReader(new System.IO.BinaryReader(new MemoryStream(arrByte, 16, CD.cbData - 16, false)));
		}
		
		/// <summary>Leest een bericht uit de stream en geeft het terug.<para />
		/// Eerst wordt de naam van de berichtklasse gelezen, daarna wordt een instantie van die klasse
		/// aangemaakt die de rest van de stream inleest.<para />
		/// </summary> 
		/// <returns>
		/// Het gelezen bericht, of null als de berichtklasse niet gevonden is.
		/// </returns>
		public static DhBericht LeesDitBerichtViaReader(BinaryReader stream)
		{
			LogTrace("DHBERICHTENSERVICE_DHBERICHT_LEESDITBERICHTVIAREADER1", DhDbLogSeverity.Debug, "Entry BinairieReader");

			// Haal de naam van de berichtklasse op
			LogTrace("DHBERICHTENSERVICE_DHBERICHT_LEESDITBERICHTVIAREADER2", DhDbLogSeverity.Debug, "stream.ReadString");
			string berichtKlasse = stream.ReadString();
    		
			DhBericht nieuwBericht = null;

			// Zoek alle classes uit deze assembly.
			// Kies de class die gevraagd wordt gelezen te worden.
			LogTrace("DHBERICHTENSERVICE_DHBERICHT_LEESDITBERICHTVIAREADER3", DhDbLogSeverity.Debug, "Get Assembly.GetTypes");
			System.Type[] typeArray = System.Reflection.Assembly.GetExecutingAssembly().GetTypes();
			for (int i = 0; i < typeArray.Length; i++)
			{
				// Only concrete DhBericht subclasses in this assembly with a public parameterless
				// constructor can be created; the first match by short name wins, so two such
				// classes with the same Name are ambiguous.
				if (typeArray[i].Name == berichtKlasse
					&& typeof(DhBericht).IsAssignableFrom(typeArray[i])
					&& !typeArray[i].IsAbstract
					&& typeArray[i].GetConstructor(Type.EmptyTypes) != null)
				{
					LogTrace("DHBERICHTENSERVICE_DHBERICHT_LEESDITBERICHTVIAREADER4", DhDbLogSeverity.Debug, "CreateInstance : " + berichtKlasse);
					nieuwBericht = Activator.CreateInstance(typeArray[i]) as DhBericht;
					break;
				}
			}
			// An unknown class name yields null and the stream is left open.
			if (nieuwBericht==null)
				return null;
			LogTrace("DHBERICHTENSERVICE_DHBERICHT_LEESDITBERICHTVIAREADER5", DhDbLogSeverity.Debug, "Object read");
			nieuwBericht.Read(stream);
			LogTrace("DHBERICHTENSERVICE_DHBERICHT_LEESDITBERICHTVIAREADER6", DhDbLogSeverity.Debug, "Stream Close");
			stream.Close();
			return nieuwBericht;
		}

		/// <summary>
		/// Returns the writer positioned after the message; the caller owns it and its underlying
		/// MemoryStream.
		/// </summary>
		public static BinaryWriter SchrijfBericht(DhBericht Bericht)
		{
			LogTrace("DHBERICHTENSERVICE_DHBERICHT_SCHRIJFBERICHT1", DhDbLogSeverity.Debug, Bericht.Ontvanger.ToString());
			
			// Bepaal de typenaam van het bericht
			string type = Bericht.GetType().Name;

			// Schrijf de typenaam naar de stream
			MemoryStream memStream = new MemoryStream();
			BinaryWriter objBinaireStreamWriter = new System.IO.BinaryWriter(memStream);
			objBinaireStreamWriter.Write(type);

			Bericht.Write(objBinaireStreamWriter);
			return objBinaireStreamWriter;
		}
		#endregion
				#region DBB HandleSwitchBoard methoden
		
		/// <summary>Start de DBB applicatie, of brengt deze naar de voorgrond als deze al draait.</summary>
		public static bool StartDBB()
		{
			return StartDBB(null);
		}
		
		/// <summary>Start de DBB applicatie, of brengt deze naar de voorgrond als deze al draait.</summary>
		/// <param name="CommandLineArgs">Het commandline bestand waarmee DBB opgestart zal worden, meestal is dit het pad naar het commando bestand.</param>
		public static bool StartDBB(string CommandLineArgs)
		{
			LogTrace("DHBERICHTENSERVICE_DHBERICHT_STARTDBB1", DhDbLogSeverity.Debug, "Commandline: " + CommandLineArgs);
			// Controleer of de DBB al gestart is
			IntPtr handleVanDBB = HandleVanDBB();
			if (handleVanDBB != System.IntPtr.Zero)
			{
				DhBerichtAPI.SetForegroundWindow((int)handleVanDBB);
			}
			else
			{
				Process theProcess = new Process();
				theProcess.StartInfo.UseShellExecute = false;
				// Standard error is redirected but never read, so a DBB that writes a lot to it
				// can stall once the pipe buffer is full.
				theProcess.StartInfo.RedirectStandardError = true;
				// Haal het DBB pad op uit de configuratie
				string DBBPad = DhConfiguratie.GeefDBBPad(true);
				// Without a configured path that exists on disk nothing is started and false is
				// returned.
				if (String.IsNullOrEmpty(DBBPad) || !(File.Exists(DBBPad)))
				{
					return false;
				}
		
				theProcess.StartInfo.FileName = DBBPad;
				if (!String.IsNullOrEmpty(CommandLineArgs))
				{
					theProcess.StartInfo.Arguments = CommandLineArgs;
				}
				if (!theProcess.Start())
				{
					return false;
				}
				// wacht totdat wordt gestart
				theProcess.WaitForInputIdle();  
			}
			return true;
		}

		public static bool MeldJeAanBijDBB(IntPtr windowHandle, int wieBenIk)
		{
			LogTrace("DHBERICHTENSERVICE_DHBERICHT_MELDJEAANBIJDBB1", DhDbLogSeverity.Debug, "functie entry");

			// Registration is sent only when the DBB is running; unlike other messages it is never
			// queued.
			if (HandleVanDBB() == System.IntPtr.Zero)
			{
				LogError("DHBERICHTENSERVICE_DHBERICHT_MELDJEAANBIJDBB2", DhDbLogSeverity.High, "Geen DBB handle gevonden");
				return false;
			}

			DhBerichtRegistreerBijDBB reg = new DhBerichtRegistreerBijDBB();
			reg.IsDitAanmelden = true;
			reg.Afzender = (ePostAdres)wieBenIk;			
			reg.Registrant = windowHandle;
			reg.Verstuur();	

			return true;
		}

		public static bool MeldJeAanBijDBBEnProject(IntPtr windowHandle, int wieBenIk, string Project)
		{
			LogTrace("DHBERICHTENSERVICE_DHBERICHT_MELDJEAANBIJDBBENPROJECT1", DhDbLogSeverity.Debug, Project == null ? "Leeg project" : Project);

			if (HandleVanDBB() == System.IntPtr.Zero)
			{
				LogError("DHBERICHTENSERVICE_DHBERICHT_MELDJEAANBIJDBBENPROJECT2", DhDbLogSeverity.High, "Geen DBB handle gevonden");
				return false;
			}

			// Set before sending, so GeefActiefCADProject can look up this handle once the project
			// is registered.
			mActiefProject = windowHandle;

			DhBerichtRegistreerBijDBB reg = new DhBerichtRegistreerBijDBB();
			reg.IsDitAanmelden = true;
			reg.Afzender = (ePostAdres)wieBenIk;			
			reg.Registrant = windowHandle;
			reg.Project = Project;
			reg.Verstuur();	

			return true;
		}
		public static bool MeldJeAanBijDBBEnProjectEnVersieCad(IntPtr windowHandle, int wieBenIk, string Project, string VersieCadPakket)
		{
			LogTrace("DHBERICHTENSERVICE_DHBERICHT_MELDJEAANBIJDBBENPROJECT1", DhDbLogSeverity.Debug, Project == null ? "Leeg project" : Project);

			if (HandleVanDBB() == System.IntPtr.Zero)
			{
				LogError("DHBERICHTENSERVICE_DHBERICHT_MELDJEAANBIJDBBENPROJECT2", DhDbLogSeverity.High, "Geen DBB handle gevonden");
				return false;
			}

			mActiefProject = windowHandle;

			DhBerichtRegistreerBijDBB reg = new DhBerichtRegistreerBijDBB();
			reg.IsDitAanmelden = true;
			reg.Afzender = (ePostAdres)wieBenIk;
			reg.Registrant = windowHandle;
			reg.Project = Project;
			reg.VersieCadPakket = VersieCadPakket;
			reg.Verstuur();

			return true;
		}
		
		public static bool MeldJeAfBijDBB(IntPtr windowHandle)
		{
			LogTrace("DHBERICHTENSERVICE_DHBERICHT_MELDJEAFBIJDBB1", DhDbLogSeverity.Debug, "functie entry");

			if (HandleVanDBB() == System.IntPtr.Zero)
			{
				LogError("DHBERICHTENSERVICE_DHBERICHT_MELDJEAFBIJDBB2", DhDbLogSeverity.High, "Geen DBB handle gevonden");
				return false;
			}

			DhBerichtRegistreerBijDBB reg = new DhBerichtRegistreerBijDBB();
			reg.IsDitAanmelden = false;
			reg.Registrant = windowHandle;
			// A new session id marks the caller signing itself off; MeldAnderAfBijDBB sends
			// Guid.Empty instead to sign off another application.
			reg.SessieID = Guid.NewGuid();
			reg.Verstuur();			
			return true;
		}
		public static string GeefActiefCADProject()
		{
			if (mProjectBijWindowHandle.Count == 0)
				return null;

			string project;
			// Returns null when the active handle has no registered project.
			if (!mProjectBijWindowHandle.TryGetValue(mActiefProject, out project))
				return null;
			return project;
		}

		/// <summary>Verzend bericht dat een andere BrokedApp afgesloten wordt.</summary>
		/// <remarks>
		/// </remarks>
		public static bool MeldAnderAfBijDBB(IntPtr windowHandle)
		{
			LogTrace("DHBERICHTENSERVICE_DHBERICHT_MELDANDERAFBIJDBB1", DhDbLogSeverity.Debug, "functie entry");

			if (HandleVanDBB() == System.IntPtr.Zero)
			{
				LogError("DHBERICHTENSERVICE_DHBERICHT_MELDANDERAFBIJDBB2", DhDbLogSeverity.High, "Geen DBB handle gevonden");
				return false;
			}

			DhBerichtRegistreerBijDBB reg = new DhBerichtRegistreerBijDBB();
			reg.IsDitAanmelden = false;			
			reg.Registrant = windowHandle;
			// Guid.Empty distinguishes signing off another application from signing off oneself.
			reg.SessieID = Guid.Empty;
			reg.Verstuur();
			return true;
		}
		
		// Controleer of het gevonden DBB venster bij een BCB webplaatser proces hoort
		public static bool IsBCBWebplaatser()
		{
			try
			{
				Process process = FindProcess(HandleVanDBB());
				if (process == null) return false;
				// Any failure while looking up the process is treated as not being a BCB
				// webplaatser.
				if (process.ProcessName.ToLower().Contains("bcwebplaatser"))
				{
					return true;
				}
			}
			catch (Exception)
			{
			}
			return false;
		}
		#endregion
		#region Window handle van het dbb zoeken
		public static IntPtr HandleVanDBB()
		{
			// Controleer of het handle al gevonden is, zo niet zoek het.
			ZoekDeHandleVanDBB();
			return mWindowHandleVanDBB;
		}

		private static bool ZoekDeHandleVanDBB()
		{
			bool gevonden = true;
			// Controleer of het handle al gevonden is.
			if (mWindowHandleVanDBB != System.IntPtr.Zero)
			{
				// Zit het window handle nog achter een geldig en levend window ?
				if (!DhBerichtAPI.IsWindow((int)mWindowHandleVanDBB))
				{
					// Maak de window handle van DBB leeg en ga verder met zoeken
					mWindowHandleVanDBB = System.IntPtr.Zero;
				}
				else
				{
					return gevonden;
				}
			}

			// Zoek het window handle van het dbb, indien gewenst ook de titel van dt window checken
			mWindowHandleVanDBB = FindProcessByName("DBB");
			if (mWindowHandleVanDBB == System.IntPtr.Zero)
				mWindowHandleVanDBB = FindProcessByName("DBB.VSHOST");

			if (mWindowHandleVanDBB == System.IntPtr.Zero)
				mWindowHandleVanDBB = FindProcessByNameAndWindowTitle("BCWEBPLAATSER", "MainForm");

			if (mWindowHandleVanDBB == System.IntPtr.Zero)
				mWindowHandleVanDBB = FindProcessByNameAndWindowTitle("BCWEBPLAATSER.VSHOST", "MainForm");
			
			if (mWindowHandleVanDBB == System.IntPtr.Zero)
				mWindowHandleVanDBB = FindProcessByNameAndTitle("DHBERICHTSIMULATOR", "DhBerichtSimulator - BCB");

			if (mWindowHandleVanDBB == System.IntPtr.Zero)
				mWindowHandleVanDBB = FindProcessByNameAndTitle("DHBERICHTSIMULATOR.VSHOST", "DhBerichtSimulator - BCB");

			if (mWindowHandleVanDBB == System.IntPtr.Zero)
				gevonden = false;

			return gevonden;
		}
		#endregion

		public static List<string> GeefRegistrantProjecten()
		{
			List<string> res = new List<string>();
			foreach (string project in mProjectBijWindowHandle.Values)
			{
				res.Add(project);
			}
			return res;
		}
		#region Logging
		/// <summary>Loggen van trace meldingen.</summary>
		/// <remarks>
		/// Procedure die alklasses gebruiken om te loggen. <para />
		/// Leest eigen LogLevel om bericht te loggen
		/// </remarks>
		protected static void LogTrace(string Tag, DhDbLogSeverity TraceLevel, string Msg)
		{
			InitialiseerDhDbDataManager();
			DorviNo.DhDbLog.LogTrace(Tag, TraceLevel, Msg);
		}
		/// <summary>Loggen van fout meldingen meldingen.</summary>
		/// <remarks>
		/// Procedure die alklasses gebruiken om te loggen. <para />
		/// Leest eigen LogLevel om bericht te loggen
		/// </remarks>
		protected static void LogError(string Tag, DhDbLogSeverity ErrorLevel, string Msg)
		{
			InitialiseerDhDbDataManager();
			DorviNo.DhDbLog.LogError(Tag, ErrorLevel, Msg);
		}

		/// <summary>Initaliseerd het logbestand.<para />
		/// </summary>	
		private static void InitialiseerDhDbDataManager()
		{
			if (!ms_LogGeinitialiseerd)
			{
				DhDbLog.InitLogFile("BRS");
				ms_LogGeinitialiseerd = true;
			}
		}

		#endregion

		#region Direct versturen van het bericht
		private bool VerstuurDirect()
		{
			LogTrace("DHBERICHTENSERVICE_DHBERICHT_VERSTUURDIRECT1", DhDbLogSeverity.Debug,
				"functie binnenkomst :" + Ontvanger.ToString());

			var type = GetType().Name;
			MemoryStream dataStream = new MemoryStream();
			BinaryWriter berichtStream = new BinaryWriter(dataStream);
			berichtStream.Write(type);
			Write(berichtStream);


			// 1. Een bericht voor de DBB gaat direct naar het window handle van de DBB.
			if (Ontvanger == ePostAdres.DhDBB)
			{
				// GetBuffer returns the whole internal buffer, so unused capacity beyond the
				// written length is sent as well; the reader ignores it because it reads only the
				// fields it knows.
				DhBerichtAPI.SendMessage((int)mWindowHandleVanDBB, 0, (int)Ontvanger, dataStream.GetBuffer());
			}
			else
			{
				// 2. Check aan welke geregistreerde vensters het te versturen bericht gestuurd moet worden,
				// aan de hand van de ontvanger.
				if (mWindowHandlesVanApps != null)
				{
					// Works on a copy so registration changes during sending do not alter the list
					// being iterated.
					var AppsList = new List<IntPtr>(mWindowHandlesVanApps);
					if (Ontvanger != ePostAdres.DhOnbekend)
					{
						// DhOnbekend sends to every registered app; any other recipient keeps only
						// handles registered with that address.
						AppsList.RemoveAll(
							WindowHandle => !((ePostAdres)mAppPostAdresBijWindowHandle[WindowHandle] == Ontvanger)
							);
					}

					for (int i = 0; i < AppsList.Count; i++)
						DhBerichtAPI.SendMessage((int)AppsList[i], 0, (int)Ontvanger, dataStream.GetBuffer());
				}
			}

			berichtStream.Close();

			LogTrace("DHBERICHTENSERVICE_DHBERICHT_VERSTUURDIRECT2", DhDbLogSeverity.Debug, "functie exit");
			return true;
		}
		#endregion
 		#region pending same messages
 		#region plaats data op de wachtrij
 		private bool PlaatsInWachtRij()
 		{
 			LogTrace("DHBERICHTENSERVICE_DHBERICHT_PLAATSINWACHTRIJ1", DhDbLogSeverity.Debug,
 				"PlaatsInWachtRij: " + Ontvanger.ToString());
 
 			// opslaan bericht, zodat we het straks kunnen versturen naar de DBB
 			mWachtRij.Add(this);
 
            return true;
 		}
 		#endregion
 		#endregion

 		#region App registreren bij DBB : Logisch BCB apps 
		/// <summary>Registreer de app bij de DBB, zodat de DBB weet welke windows handle vast is aan een pb9-adres.</summary>
		/// <remarks>
		/// </remarks>
		internal static void RegistreerAppWindowHandle(IntPtr Registrant, ePostAdres Adres, bool IsDitAanmelden, string Project)
		{
			if (IsDitAanmelden)
			{
				if (!IsGeregistreerd(Registrant))
				{
					// The handle list and the address table are updated together; IsGeregistreerd
					// checks only the list, so they must stay in step.
					mWindowHandlesVanApps.Add(Registrant);
					mAppPostAdresBijWindowHandle.Add(Registrant, Adres);
					LogTrace("DHBERICHTENSERVICE_DHBERICHT_REGISTREERAPPWINDOWHANDLE1", DhDbLogSeverity.Debug, "Aanmelden (Nog niet geregistreerd, Project=" + (Project == null ? null : Project) + ")");
				}
				else
				{
					LogTrace("DHBERICHTENSERVICE_DHBERICHT_REGISTREERAPPWINDOWHANDLE2", DhDbLogSeverity.Debug, "Aanmelden (Al geregistreerd, Project=" + (Project == null ? null : Project) + ")");
				}
				// The project is replaced on every sign-on, even for a handle already registered,
				// and that handle becomes the active one.
				mProjectBijWindowHandle[Registrant] = Project;
				mActiefProject = Registrant;
			}
			else
			{
				if (IsGeregistreerd(Registrant))
				{
					mWindowHandlesVanApps.Remove(Registrant);
					mAppPostAdresBijWindowHandle.Remove(Registrant);
					mProjectBijWindowHandle.Remove(Registrant);
					LogTrace("DHBERICHTENSERVICE_DHBERICHT_REGISTREERAPPWINDOWHANDLE3", DhDbLogSeverity.Debug, "Afmelden (Is geregistreerd)");
				}
				else
				{
					LogTrace("DHBERICHTENSERVICE_DHBERICHT_REGISTREERAPPWINDOWHANDLE4", DhDbLogSeverity.Debug, "Afmelden (Niet geregistreerd)");
				}
			}
		}

		internal static bool IsGeregistreerd(IntPtr Registrant)
		{
			return mWindowHandlesVanApps.Contains(Registrant);
		}

		/// <summary>Geef een snapshow van de geregistreerde applicaties (BCB) & hoe deze bij dit platform passen.
		/// Dit kan gebruikt worden door applicaties die weten:
		///				1. De juiste DhBericht.Ontvanger.
		///				2. Dat er andere DhBerichten dan die in het DH platform gedefinieerd zijn.
		///			Hierna moeten deze applicaties zelf met de window handles vanaf dit snapshot aan de slag.
		/// </summary>
		public static List<IntPtr> GeefRegistranten(ePostAdres Adres)
		{
			List<IntPtr> resultaat = new List<IntPtr>();

			foreach (DictionaryEntry entry in mAppPostAdresBijWindowHandle)
			{
				// Equals on the boxed value matches only entries stored as ePostAdres with the
				// same value.
				if (entry.Value.Equals(Adres) == true)
				{
					resultaat.Add((System.IntPtr)entry.Key);
				}
			}

			return resultaat;
		}
		/// <summary>Initialisation van het clipboard formaat.</summary>
		/// <remarks>Registreren van het DHBerichtenService clipboard formaat.
		/// Voorbereiding voor werken met het DHBerichtenService clipboard formaat.
		/// </remarks>
		protected static void InitialiseerClipBoard()
		{
			if (mHDHBerichtenServiceClipFormaat == null)
			{
				mHDHBerichtenServiceClipFormaat = DataFormats.GetFormat(mBerichtenServiceClipFormaat);
			}
		}
		#endregion
		#region Windows procedures voor zoeken window handles
		// Mono leest de naam van een proces alleen zolang het loopt (Windows houdt hem uit de momentopname): sla de beeindigde over
		private static IEnumerable<Process> Processen()
		{
			foreach (Process p in Process.GetProcesses()) { try { if (p.ProcessName == null) continue; } catch (InvalidOperationException) { continue; } yield return p; }
		}
		/// <summary>
		/// <para>Zoekt het eerste process met de opgegeven naam.</para>
		/// <para>Hierbij bepaalt namen niet gebruikmaakt van wildchars.</para>
		/// </summary>
		protected static IntPtr FindProcessByName(string strProcessName)
		{
			IntPtr foundWindow = System.IntPtr.Zero;
			// Loop through the local machine's process collection.
			foreach (Process theProcess in Processen())
			{
				// If the specified process is running...
				if (theProcess.ProcessName.ToUpper() == strProcessName)
				{
					// Get the main window's handle.
					foundWindow = theProcess.MainWindowHandle;
					// We're not looking for other instances, leave now.
					break;
				}
			}
			return foundWindow;
		}
		/// <summary>
		/// <para>Zoekt het eerste process met de opgegeven naam.</para>
		/// <para>Hierbij bepaalt namen niet gebruikmaakt van wildchars.</para>
		/// <para>Zoekt naar het opgegeven window.<para/>
		/// </summary>
		protected static IntPtr FindProcessByNameAndWindowTitle(string strProcessName, string windowTitel)
		{
			IntPtr foundWindow = System.IntPtr.Zero;
			// Loop through the local machine's process collection.
			foreach (Process theProcess in Processen())
			{
				// If the specified process is running...
				if (theProcess.ProcessName.ToUpper() == strProcessName)
				{
					ZoekWindow zoekWindow = new ZoekWindow();
					zoekWindow.WindowTitel = windowTitel;
					foreach (ProcessThread theThread in theProcess.Threads)
					{
						// Loop through the window collection in each thread
						DhBerichtAPI.EnumThreadWindows((uint)theThread.Id, zoekWindow.EnumThreadCallback, System.IntPtr.Zero);
						// Later threads overwrite earlier matches, so the last thread that
						// contains the title decides the result.
						if(zoekWindow.GevondenWindow != System.IntPtr.Zero)
						{
							foundWindow = zoekWindow.GevondenWindow;
						}
					}
					// We're not looking for other instances, leave now.
					break;
				}
			}
			return foundWindow;
		}

		/// <summary>
		/// <para>Zoekt het eerste process met de opgegeven naam.</para>
		/// <para>Hierbij bepaalt namen niet gebruikmaakt van wildchars.</para>
		/// <para>Zoekt naar de opgegeven titel (ook hier geen wildchars).</para>
		/// </summary>
		protected static IntPtr FindProcessByNameAndTitle(string strProcessName, string strProcessTitle)
		{
			IntPtr foundWindow = System.IntPtr.Zero;

			// Loop through the local machine's process collection.
			foreach (Process theProcess in Processen())
			{
				// If the specified process is running...
				if (theProcess.ProcessName.ToUpper() == strProcessName && theProcess.MainWindowTitle == strProcessTitle)
				{
					// Get the main window's handle.
					foundWindow = theProcess.MainWindowHandle;
					// We're not looking for other instances, leave now.
					break;
				}
			}
			return foundWindow;
		}
		/// <summary>Zoek het curente proces.</summary>
		/// <param name="yourHandle">Het literal handle van het proces dat wordt gezocht.</param>
		/// <returns>Gevonden proces anders null</returns>
		protected static Process FindProcess(System.IntPtr yourHandle)
		{
			foreach (Process proc in Process.GetProcesses())
			{
				try
				{
					if (proc.MainWindowHandle == yourHandle)
					{
						return proc;
					}	
				}
				catch (Exception)
				{ 
				}
			}
			return null;
		}

		#endregion
		#region zonder verhaal
		private static bool ms_LogGeinitialiseerd = false;

		private static string mBerichtenServiceClipFormaat = "HDH BerichtenService ClipFormaat";
		private static DataFormats.Format mHDHBerichtenServiceClipFormaat = null;
		
		private static IntPtr mWindowHandleVanDBB = System.IntPtr.Zero;
		private static List<IntPtr> mWindowHandlesVanApps = new List<IntPtr>();
		private static Hashtable mAppPostAdresBijWindowHandle = new System.Collections.Hashtable();
		private static Dictionary<IntPtr, string> mProjectBijWindowHandle = new Dictionary<IntPtr, string>();
		/// <summary>
		/// All registration state is static, so it is shared by every message in the process and is
		/// not synchronized between threads.
		/// </summary>
		private static List<DhBericht> mWachtRij = new List<DhBericht>();
		private static IntPtr mActiefProject = System.IntPtr.Zero;
		#endregion

	}


}
