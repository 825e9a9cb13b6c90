using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using LorsaLin;
using DhObject;
using CYMELIA.Gebouw;
using System.Diagnostics;
using DhBerichtenService;
using System.IO;

namespace CYMELIA
{
	/// <summary>
	/// Set of wizard loaders found by reflection, plus the hooks run around each wizard start.
	/// </summary>
	public class DhWzBundel
	{
		public delegate bool PreExecuteDelegate(string WizardNaam, DhInstantie Target, out object PostExecuteArg);
		public delegate void PostExecuteDelegate(string WizardNaam, DhWzResultaat WizardResultaat, object PostExecuteArg);

		private static DhWzBundel mDefaultWzBundel = null;

		/// <summary>
		/// Lijst met beschikbare wizards
		/// </summary>
		private List<DhWzLader> mWzLaders;
		/// <summary>
		/// Object waarmee wizards met de rest van het programma kunnen communiceren
		/// </summary>
		private DhWzCommunicatie mWzCommunicatie;

		/// <summary>
		/// Wordt uitgevoerd net voordat een wizard wordt gestart
		/// </summary>
		private PreExecuteDelegate mPreExecute;
		/// <summary>
		/// Wordt uitgevoerd net nadat een wizard afgesloten is
		/// </summary>
		private PostExecuteDelegate mPostExecute;

		private DhGebouwController mGebouwCntrllr;


		/// <summary>
		/// Geeft de standaard bundel
		/// </summary>
		public static DhWzBundel Default
		{ get { return DhWzBundel.mDefaultWzBundel; } set { DhWzBundel.mDefaultWzBundel = value; } }

		/// <summary>
		/// Het aantal wizards in de bundel 
		/// </summary>
		public int Count { get { return this.mWzLaders.Count; } }

		/// <summary>
		/// Geeft de lijst met namen van de specifieke wizards in de bundel terug
		/// </summary>
		public System.Collections.ObjectModel.ReadOnlyCollection<string> Namen
		{
			get
			{
				return this.mWzLaders.ConvertAll<string>((WzLader) => { return WzLader.Naam; }).AsReadOnly();
			}
		}

		/// <summary>
		/// Geeft de lijst met specifieke wizards in de bundel terug
		/// </summary>
		public System.Collections.ObjectModel.ReadOnlyCollection<IDhWzLader> WizardLaders
		{
			get
			{
				return this.mWzLaders.ConvertAll<IDhWzLader>((WzLader) => { return WzLader; }).AsReadOnly();
			}
		}

		/// <summary>
		/// Object waarmee de lopende wizard met de rest van het programma communiceert
		/// </summary>
		public DhWzCommunicatie WizardCommunicatie
		{ get { return this.mWzCommunicatie; } }

		/// <summary>
		/// Wordt uitgevoerd net voordat een wizard wordt gestart
		/// </summary>
		public PreExecuteDelegate PreExecute
		{ get { return this.mPreExecute; } set { this.mPreExecute = value; } }

		/// <summary>
		/// Wordt uitgevoerd net nadat een wizard afgesloten is
		/// </summary>
		public PostExecuteDelegate PostExecute
		{ get { return this.mPostExecute; } set { this.mPostExecute = value; } }

		/// <summary>
		/// Obect dat worden gebruikt in core
		/// </summary>
		public DhGebouwController GebouwController
		{ get { return this.mGebouwCntrllr; } set { this.mGebouwCntrllr = value; } }



		private DhWzBundel()
		{
		}

		/// <summary>
		/// Laadt de bundel met beschikbare wizards
		/// </summary>
		public static DhWzBundel Create()
		{
			// Looks for wizards next to the entry assembly and, when it differs, also in the
			// general program folder.
			string ThisDllPath = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
			string[] WzHostDllNamen = Directory.GetFiles(ThisDllPath, "DhWz*.dll", SearchOption.TopDirectoryOnly);

			// Voeg alle DhWZ*.dll's toe uit DhConfiguratie.GeefAlgemeenProgrammaPad 
			// zodat gezocht wordt in alle dll's die in het projectmap staan
			if (!String.Equals(ThisDllPath, DhConfiguratie.GeefAlgemeenProgrammaPad(), StringComparison.OrdinalIgnoreCase))
			{
				string[] ProjectDllNamen = Directory.GetFiles(DhConfiguratie.GeefAlgemeenProgrammaPad(), "DhWz*.dll", SearchOption.TopDirectoryOnly);
				// Files are matched by file name only, so a dll with the same name in both folders
				// is loaded once, from the entry assembly folder.
				WzHostDllNamen = WzHostDllNamen.Union(ProjectDllNamen, new DhWzAssemblyEqualityComparer()).ToArray();
			}
			return DhWzBundel.Create(WzHostDllNamen);
		}

		/// <summary>
		/// Laadt de bundel met beschikbare wizards uit de meegegeven assemblies
		/// </summary>
		public static DhWzBundel Create(params Assembly[] WzHostAssemblies)
		{
			List<Type> WzTypes = new List<Type>();
			for (int i = 0; i < WzHostAssemblies.Length; i++)
			{
				Type[] HostTypes = WzHostAssemblies[i].GetExportedTypes(); 

				foreach (Type TestType in HostTypes)
				{
					if (IsWizardType(TestType))
						WzTypes.Add(TestType);
				}
			}

			// Create returns null instead of an empty bundle, so callers must check for null.
			if (WzTypes.Count == 0)
				return null;

			return mCreate(WzTypes);
		}


		/// <summary>
		/// Laadt de bundel met beschikbare wizards uit de meegegeven assemblies
		/// </summary>
		public static DhWzBundel Create(params AssemblyName[] WzHostAssemblyNames)
		{
			List<Assembly> WzAssemblies = new List<Assembly>();
			for (int i = 0; i < WzHostAssemblyNames.Length; i++)
			{
				Assembly WzAssembly = Assembly.Load(WzHostAssemblyNames[i]);
				WzAssemblies.Add(WzAssembly);
			}
			return DhWzBundel.Create(WzAssemblies.ToArray());
		}

		/// <summary>
		/// Laadt de bundel met beschikbare wizards uit de meegegeven assemblies
		/// </summary>
		public static DhWzBundel Create(params string[] WzHostDllNamen)
		{
			List<AssemblyName> WzAssemblyNames = new List<AssemblyName>();
			for (int i = 0; i < WzHostDllNamen.Length; i++)
			{
				AssemblyName WzAssemblyName = AssemblyName.GetAssemblyName(WzHostDllNamen[i]);
				WzAssemblyNames.Add(WzAssemblyName);
			}
			return DhWzBundel.Create(WzAssemblyNames.ToArray());
		}


		/// <summary>
		/// Laadt de bundel met de meegegeven lijst aan types
		/// </summary>
		public static DhWzBundel Create(params Type[] WzTypes)
		{
			return mCreate(WzTypes);
		}

		private static DhWzBundel mCreate(IEnumerable<Type> WzTypes)
		{
			if ((WzTypes == null) || (WzTypes.Count() == 0))
				return null;

			// Removes duplicates so that a type passed twice gives only one loader.
			WzTypes = WzTypes.Distinct().ToList();
			
			DhWzBundel WzBndl = new DhWzBundel();

			List<DhWzLader> WzHosts = new List<DhWzLader>();
			foreach (Type TestType in WzTypes)
			{
				if (!IsWizardType(TestType))
					continue;
				// A wizard can hide itself through a public static bool IsWizardInzetbaar; without
				// that property it is always included.
				PropertyInfo WzInzetPi = TestType.GetProperty("IsWizardInzetbaar", BindingFlags.Public | BindingFlags.Static, null, typeof(bool), new Type[0], null);
				if (WzInzetPi != null && !(bool)WzInzetPi.GetValue(null))
					continue;

				string WzNaam = TestType.Name;

				// The name is taken from static WizardNaam first, then from instance Naam, which
				// needs a throwaway instance, and last from the type name.
				PropertyInfo WzNaamPi = TestType.GetProperty("WizardNaam", BindingFlags.Public | BindingFlags.Static, null, typeof(string), new Type[0], null);
				if (WzNaamPi != null)
				{
					WzNaam = WzNaamPi.GetValue(null) as String;
				}
				else
				{
					WzNaamPi = TestType.GetProperty("Naam", BindingFlags.Public | BindingFlags.Instance, null, typeof(string), new Type[0], null);
					if (WzNaamPi != null)
					{
						object o = Activator.CreateInstance(TestType, true);
						WzNaam = WzNaamPi.GetValue(o) as String;
					}
				}

				DhWzLader WzLader = new DhWzLader(WzBndl, TestType, WzNaam);
				WzHosts.Add(WzLader);
			}
			
			if (WzHosts.Count == 0)
				return null;
			else
			{
				WzBndl.mWzLaders = WzHosts;
				return WzBndl;
			}
		}

		private static bool IsWizardType(System.Type TestWzType)
		{
			System.Type WzInterface = typeof(IDhWzEntree);
			// Only concrete types that implement IDhWzEntree count; interfaces and abstract classes do not.
			if (WzInterface.IsAssignableFrom(TestWzType) && (WzInterface != TestWzType) && !TestWzType.IsAbstract)
				return true;
			else
				return false;
		}

		/// <summary>
		/// Geeft aan of een wizard in de lijst is geregistreerd.
		/// </summary>
		public bool Exists(string Naam)
		{
			return mWzLaders.Exists((WzLader) => string.Equals(WzLader.Naam, Naam, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// Zoek een specifieke wizard in de lijst met beschikbare wizards
		/// </summary>
		public IDhWzLader Find(string Naam)
		{
			return mWzLaders.Find((WzLader) => string.Equals(WzLader.Naam, Naam, StringComparison.OrdinalIgnoreCase));
		}




		[DebuggerDisplay("Wizard-lader voor wizard {Naam}")]
		private class DhWzLader : IDhWzLader
		{
#region Velden

			private readonly DhWzBundel mBundel;
			private readonly System.Type mEntreeType;
			private readonly string mNaam;

#endregion Velden



#region Eigenschappen

			public string Naam
			{ get { return this.mNaam; } }



#endregion Eigenschappen



#region Methoden

			public DhWzLader(DhWzBundel Bundel, Type EntreeType, string Naam)
			{
				this.mBundel = Bundel;
				this.mEntreeType = EntreeType;
				this.mNaam = Naam;
			}

			public bool Execute() { return this.Execute(null, null); }
			public bool Execute(Dictionary<string, object> Args) { return this.Execute(null, Args); }
			public bool Execute(DhInstantie Target) { return this.Execute(Target, null); }
			/// <summary>
			/// Returns false only when PreExecute refuses; otherwise true, whatever the wizard's
			/// outcome. The caller reads the outcome in PostExecute.
			/// </summary>
			public bool Execute(DhInstantie Target, Dictionary<string, object> Args)
			{
				object UiOnderdeelCache = null;
				if (this.mBundel.PreExecute != null && !this.mBundel.PreExecute(Naam, Target, out UiOnderdeelCache))
					return false;

				DhWzCommunicatie Com = new DhWzCommunicatie(Naam, Args, this.mBundel.GebouwController);
				// The communication object is reachable through the bundel only while this wizard
				// runs, and is cleared in finally.
				this.mBundel.mWzCommunicatie = Com;

				object[] MethodeArgs = new object[] { Target, Com };

				DhWzResultaat Res = null;
				try
				{
					// Static StartWizard is preferred; instance Start is the fallback. If neither
					// exists, Res stays null and PostExecute gets null.
					MethodInfo StartWzMi = mEntreeType.GetMethod("StartWizard", BindingFlags.Static | BindingFlags.Public);
					if (StartWzMi != null)
					{
						Res = StartWzMi.Invoke(null, MethodeArgs) as DhWzResultaat;
					}
					else
					{
						StartWzMi = mEntreeType.GetMethod("Start", BindingFlags.Instance | BindingFlags.Public);
						if (StartWzMi != null)
						{
							object o = Activator.CreateInstance(mEntreeType, true);
							Res = StartWzMi.Invoke(o, MethodeArgs) as DhWzResultaat;
						}
					}
				}
				catch
				{
					Res = DhWzResultaat.MaakGefaaldResultaat();
				}
				finally
				{
					this.mBundel.mWzCommunicatie = null;
					// PostExecute runs after every run that got past PreExecute, and gets back the
					// object PreExecute gave out.
					if (this.mBundel.PostExecute != null)
						this.mBundel.PostExecute(Naam, Res, UiOnderdeelCache);
				}

				return true;
			}

			public override string ToString()
			{
				return Naam;
			}

#endregion Methoden
		}

		private class DhWzAssemblyEqualityComparer : IEqualityComparer<string>
		{
			public bool Equals(string x, string y)
			{
				return String.Equals(Path.GetFileName(x), Path.GetFileName(y), StringComparison.OrdinalIgnoreCase);
			}

			public int GetHashCode(string obj)
			{
				// The hash uses the plain file name while Equals ignores case, so "a.dll" and
				// "A.dll" may still be treated as different.
				return Path.GetFileName(obj).GetHashCode();
			}
		}
	}
}
