/*
 * Describes one property value for Revit: a name, a raw value, a unit and a value type, which it
 * turns into Revit parameter names, parameter types and internal values. The unit drives most of
 * this. It decides whether the unit is appended to the parameter name (EenheidInVeldnaam), which
 * value type applies (ConvertWaardeType), and how RevitWaarde scales the value before the
 * ZenneZo.Utils conversions. The lookup and Add methods use the derived ParameterNaam, ParamType,
 * ParameterGroep and IsInstance against a FamilyManager or a project Document's parameter
 * bindings. Because WaardeType, ParamType and ParameterGroep write back into their fields when
 * read, the order of reads can change later results.
 */
namespace AlroVik {
	public class EigenschapDh {
		/// <summary>
		/// Original parameter name that gets special treatment: with an m²/m unit it is typed as
		/// area, and it is exempt from the '/' rule in EenheidInVeldnaam.
		/// </summary>
		public const string OppervlakPerStrekkendeMeter = "oppervlakte per m";
		/// <summary>
		/// Lower-case texts that WaardeIsLogisch and GeefLogischeWaarde compare against after
		/// trimming and lower-casing the input.
		/// </summary>
		public const string TrueValue = "true";
		public const string FalseValue = "false";

		private string m_Naam = string.Empty;
		private object m_Waarde;
		/// <summary>
		/// INVALID makes ParameterBestaat and GetParameter look up by name only; any other value is
		/// tried first.
		/// </summary>
		private Autodesk.Revit.DB.BuiltInParameter m_BuiltInParameter = Autodesk.Revit.DB.BuiltInParameter.INVALID;
		private string m_OrgParameterNaam = string.Empty;
		private string m_ParameterNaam = string.Empty;
		private bool m_Koppel;
		private string m_KoppelParameterNaam = string.Empty;
		/// <summary>
		/// Shared definition for this property; if it is set before the first read of
		/// ParameterGroep, its owner group decides the group.
		/// </summary>
		private Autodesk.Revit.DB.ExternalDefinition m_SharedParameter;
		private string m_ParameterOmschrijving = string.Empty;
		private string m_Eenheid = string.Empty;
		private string m_WaardeType = string.Empty;
		/// <summary>
		/// Unit preference flags; in this file they are only stored and copied.
		/// </summary>
		private bool m_LengteEenheidmm = true;
		private bool m_OppervlakEenheidm = true;
		private bool m_InhoudEenheidm = true;
		/// <summary>
		/// True until ParameterGroep is first read; the copy constructor clears it so that a copy
		/// keeps the source's group.
		/// </summary>
		private bool readparametergroup = true;
		private Autodesk.Revit.DB.BuiltInParameterGroup m_ParameterGroep = Autodesk.Revit.DB.BuiltInParameterGroup.INVALID;
		private bool m_IsInstance;
		/// <summary>
		/// Defaults to true; setting IsFormula to true forces it back to true.
		/// </summary>
		private bool m_ReadOnly = true;
		private bool m_ForceerZetWaarde;
		private bool m_ForceerZetReadonly;
		private bool m_IsFormula;
		/// <summary>
		/// Cached result of ParamType; Text remains when the value type has no mapping.
		/// </summary>
		private Autodesk.Revit.DB.ParameterType m_ParamType = Autodesk.Revit.DB.ParameterType.Text;
		/// <summary>
		/// Gate for every Add method: while it is false, none of them creates a parameter,
		/// definition or binding.
		/// </summary>
		private bool m_AanmakenMag = true;

		/// <summary>
		/// The given name seeds the display name, the original name and the parameter name alike,
		/// so the unit suffix rules in Naam and ParameterNaam all work from the same text.
		/// </summary>
		public EigenschapDh(string naam, string waardetype, object waarde, string geldigvoor, bool isinstantie, ParameterSoort parametersoort, bool altijdtonen, string eenheid, bool koppel=false) {
			m_Waarde = waarde;
			m_Naam = naam;
			m_OrgParameterNaam = naam;
			m_ParameterNaam = naam;
			m_Eenheid = eenheid;
			m_WaardeType = waardetype;
			GeldigVoor = geldigvoor;
			m_IsInstance = isinstantie;
			ParameterSoort = parametersoort;
			AltijdTonen = altijdtonen;
			Koppel = koppel;
		}

		/// <summary>
		/// Minimal form: value type "Onbekend", type-level, no ParameterSoort; WaardeType still
		/// re-derives the type from the unit when one is given.
		/// </summary>
		public EigenschapDh(string naam, object waarde, string eenheid = "") {
			m_Waarde = waarde;
			m_Naam = naam;
			m_OrgParameterNaam = naam;
			m_ParameterNaam = naam;
			m_WaardeType = "Onbekend";
			m_Eenheid = eenheid;
			GeldigVoor = string.Empty;
			m_IsInstance = false;
			ParameterSoort = ParameterSoort.Onbepaald;
			AltijdTonen = false;
			Koppel = false;
		}

		public EigenschapDh(string naam, string waardetype, object waarde, string eenheid = "") {
			m_Waarde = waarde;
			m_Naam = naam;
			m_OrgParameterNaam = naam;
			m_ParameterNaam = naam;
			m_WaardeType = waardetype;
			m_Eenheid = eenheid;
			GeldigVoor = string.Empty;
			m_IsInstance = false;
			ParameterSoort = ParameterSoort.Onbepaald;
			AltijdTonen = false;
			Koppel = false;
		}

		/// <summary>
		/// Same defaults as the three-argument form, but with an explicit ParameterSoort.
		/// </summary>
		public EigenschapDh(string naam, string waardetype, object waarde, ParameterSoort parametersoort, string eenheid = "") {
			m_Waarde = waarde;
			m_Naam = naam;
			m_OrgParameterNaam = naam;
			m_ParameterNaam = naam;
			m_WaardeType = waardetype;
			m_Eenheid = eenheid;
			GeldigVoor = string.Empty;
			m_IsInstance = false;
			ParameterSoort = parametersoort;
			AltijdTonen = false;
			Koppel = false;
		}

		/// <summary>
		/// Copies through the source's properties, so derived forms are taken: NaamEx gives the
		/// display name without its unit suffix, WaardeType gives the unit-derived type and
		/// ParameterNaam gives the normalised name. BuiltInParameter, the ForceerZet flags and
		/// IsFormula are not copied and keep their defaults. readparametergroup is cleared so that
		/// a later read cannot replace the copied group with one from the shared parameter.
		/// </summary>
		public EigenschapDh(EigenschapDh bron) {
			m_Waarde = bron.Waarde;
			m_Naam = bron.NaamEx;
			WaardeType = bron.WaardeType;
			GeldigVoor = bron.GeldigVoor;
			ParameterSoort = bron.ParameterSoort;
			AltijdTonen = bron.AltijdTonen;
			m_Eenheid = bron.Eenheid;
			m_ParameterNaam = bron.ParameterNaam;
			m_OrgParameterNaam = bron.m_OrgParameterNaam;
			m_KoppelParameterNaam = bron.KoppelParameterNaam;
			m_Koppel = bron.Koppel;
			m_ParameterOmschrijving = bron.ParameterOmschrijving;
			m_LengteEenheidmm = bron.LengteEenheidmm;
			m_OppervlakEenheidm = bron.OppervlakEenheidm;
			m_InhoudEenheidm = bron.InhoudEenheidm;
			m_ParameterGroep = bron.ParameterGroep;
			m_IsInstance = bron.IsInstance;
			m_ReadOnly = bron.ReadOnly;
			m_AanmakenMag = bron.AanmakenMag;
			m_ParamType = bron.ParamType;
			m_SharedParameter = bron.SharedParameter;
			readparametergroup = false;
		}

		/// <summary>
		/// True when the name starts with the NLRS prefix; AddParameter(Document, …) uses this to
		/// choose the NLRS shared parameter file.
		/// </summary>
		public static bool IsNLRS(string naam) {
			return naam.StartsWith("NLRS");
		}
		
		/// <summary>
		/// Same test on the derived ParameterNaam; a unit suffix at the end does not affect the
		/// prefix check.
		/// </summary>
		public bool IsNLRS() {
			return ParameterNaam.StartsWith("NLRS");
		}

		/// <summary>
		/// Derived from m_WaardeType on each read: "Lengte", "Getal", "Oppervlakte", "Inhoud",
		/// "Hoek", "ElementId" and "Logisch" map to Length, Number, Area, Volume, Angle, Integer
		/// and YesNo. Any other text, such as "Aantal" or "Onbekend", leaves the last cached type,
		/// which is Text by default. It reads the field and not the WaardeType property, so a
		/// unit-derived type appears only after WaardeType has been read.
		/// </summary>
		public Autodesk.Revit.DB.ParameterType ParamType {
			get {
				if(m_WaardeType == "Lengte") {
					m_ParamType = Autodesk.Revit.DB.ParameterType.Length;
				}
				else if(m_WaardeType == "Getal") {
					m_ParamType = Autodesk.Revit.DB.ParameterType.Number;
				}
				else if(m_WaardeType == "Oppervlakte") {
					m_ParamType = Autodesk.Revit.DB.ParameterType.Area;
				}
				else if(m_WaardeType == "Inhoud") {
					m_ParamType = Autodesk.Revit.DB.ParameterType.Volume;
				}
				else if(m_WaardeType == "Hoek") {
					m_ParamType = Autodesk.Revit.DB.ParameterType.Angle;
				}
				else if(m_WaardeType == "ElementId") {
					m_ParamType = Autodesk.Revit.DB.ParameterType.Integer;
				}
				else if(m_WaardeType == "Logisch") {
					m_ParamType = Autodesk.Revit.DB.ParameterType.YesNo;
				}
				return m_ParamType;
			}
			// Mirrors the getter: mapped Revit types also set the value type text. Other types are
			// stored but leave m_WaardeType as it was, so the next read can return a different
			// type than the one set.
			set {
				m_ParamType = value;
				if(m_ParamType == Autodesk.Revit.DB.ParameterType.Length) {
					m_WaardeType = "Lengte";
				}
				else if(m_ParamType == Autodesk.Revit.DB.ParameterType.Number) {
					m_WaardeType = "Getal";
				}
				else if(m_ParamType == Autodesk.Revit.DB.ParameterType.Area) {
					m_WaardeType = "Oppervlakte";
				}
				else if(m_ParamType == Autodesk.Revit.DB.ParameterType.Volume) {
					m_WaardeType = "Inhoud";
				}
				else if(m_ParamType == Autodesk.Revit.DB.ParameterType.Angle) {
					m_WaardeType = "Hoek";
				}
				else if(m_ParamType == Autodesk.Revit.DB.ParameterType.Integer) {
					m_WaardeType = "ElementId";
				}
				else if(m_ParamType == Autodesk.Revit.DB.ParameterType.YesNo) {
					m_WaardeType = "Logisch";
				}
			}
		}

		public bool IsInstance {
			get {
				return m_IsInstance;
			}
			set {
				m_IsInstance = value;
			}
		}

		public bool AanmakenMag {
			get {
				return m_AanmakenMag;
			}
			set {
				m_AanmakenMag = value;
			}
		}

		public bool ReadOnly {
			get {
				return m_ReadOnly;
			}
			set {
				m_ReadOnly = value;
			}
		}

		public bool ForceerZetWaarde {
			get {
				return m_ForceerZetWaarde;
			}
			set {
				m_ForceerZetWaarde = value;
			}
		}
		
		public bool ForceerZetReadOnly {
			get {
				return m_ForceerZetReadonly;
			}
			set {
				m_ForceerZetReadonly = value;
			}
		}

		/// <summary>
		/// True when the family has the parameter. The built-in parameter is tried first when set,
		/// then a lookup by ParameterNaam, which includes the unit suffix for units kept in the
		/// name. A null manager gives false.
		/// </summary>
		public bool ParameterBestaat(Autodesk.Revit.DB.FamilyManager famMgr) {
			Autodesk.Revit.DB.FamilyParameter foundParam = null;
			if(famMgr != null) {
				if(m_BuiltInParameter != Autodesk.Revit.DB.BuiltInParameter.INVALID) {
					foundParam = famMgr.get_Parameter(m_BuiltInParameter);
				}
				if(foundParam == null) {
					foundParam = famMgr.get_Parameter(ParameterNaam);
				}
			}
			return foundParam != null;
		}

		/// <summary>
		/// Same lookup as ParameterBestaat, but returns the parameter itself or null.
		/// </summary>
		public Autodesk.Revit.DB.FamilyParameter GetParameter(Autodesk.Revit.DB.FamilyManager famMgr) {
			Autodesk.Revit.DB.FamilyParameter foundParam = null;
			if(famMgr != null) {
				if(m_BuiltInParameter != Autodesk.Revit.DB.BuiltInParameter.INVALID) {
					foundParam = famMgr.get_Parameter(m_BuiltInParameter);
				}
				if(foundParam == null) {
					foundParam = famMgr.get_Parameter(ParameterNaam);
				}
			}
			return foundParam;
		}

		/// <summary>
		/// Looks up by KoppelParameterNaam only; the built-in parameter is not used. A null manager
		/// gives null.
		/// </summary>
		public Autodesk.Revit.DB.FamilyParameter GetKoppelParameter(Autodesk.Revit.DB.FamilyManager famMgr) {
			Autodesk.Revit.DB.FamilyParameter foundParam = null;
			if(famMgr != null) {
				foundParam = famMgr.get_Parameter(KoppelParameterNaam);
			}
			return foundParam;
		}

		/// <summary>
		/// Adds the shared definition to the family unless a parameter with its name exists
		/// already; if one does, that parameter is returned instead. Group and binding come from
		/// ParameterGroep and IsInstance, and ParameterGroep reads this object's own
		/// SharedParameter, not the argument.
		/// </summary>
		public Autodesk.Revit.DB.FamilyParameter AddParameter(Autodesk.Revit.DB.FamilyManager famMgr, Autodesk.Revit.DB.ExternalDefinition SharedParameter) {
			Autodesk.Revit.DB.FamilyParameter newFamParam = null;
			if(famMgr != null) {
				Autodesk.Revit.DB.FamilyParameter alreadyExist = famMgr.get_Parameter(SharedParameter.Name);
				if(alreadyExist != null) {
					// de standaard add gaat wel goed als het deze naam niet bevat.
					// En als de exetrnl param is hernoemd en er ook al mee is toegevoegd, geeft hij dan ook gewoon terug.
					// Dus een standaard AddParameter werkt zo goed.
					return alreadyExist;
				}
				else {
					// Revit bevat 2 varianten van het wegschrijven van enheden. In het veld SHARED_PARAM_3_7 komt de waarde op basis van imperial eenheden en het veld SHARED_PARAM_3_8 bevat de waarde op basis van de gebruikerseenheden.
					// Dit willen we niet. We willen alleen de waarde op basis van de gebruikerseenheden vandaar deze code om het af te vangen.
					if(NaamEx.Contains("SHARED_PARAM_3") && !NaamEx.EndsWith("8")) {
						// An existing SHARED_PARAM_3_7 parameter is returned in place of
						// SHARED_PARAM_3_8 only when this property's own name is one of the other
						// SHARED_PARAM_3 variants; the loop stops at the first match.
						if(SharedParameter.Name == "SHARED_PARAM_3_8") {
							foreach(Autodesk.Revit.DB.FamilyParameter existfamParam in famMgr.Parameters) {
								if(existfamParam.Definition.Name.Equals("SHARED_PARAM_3_7")) {
									newFamParam = existfamParam;
									break;
								}
							}
						}
					}
				}
				// Reached when nothing was found. A failing AddParameter call is caught and yields
				// null, so callers must check the result.
				if(newFamParam == null) {
					if(AanmakenMag) {
						try {
							newFamParam = famMgr.AddParameter(SharedParameter, ParameterGroep, IsInstance);
						}
						catch(System.Exception exc) {
							string msg = exc.Message;
							newFamParam = null;
						}
					}
				}
			}
			return newFamParam;
		}

		/// <summary>
		/// Creates a plain, non-shared family parameter named after ParameterNaam, with the listed
		/// characters replaced. No existence check is made first.
		/// </summary>
		public Autodesk.Revit.DB.FamilyParameter AddParameter(Autodesk.Revit.DB.FamilyManager famMgr) {
			Autodesk.Revit.DB.FamilyParameter newFamParam = null;
			if(famMgr != null) {
				if(AanmakenMag) {
					string newParamName = ParameterNaam;
					// Each of these characters in the name becomes an underscore, e.g. "Maat [a]"
					// becomes "Maat _a_".
					string oldshar = "\\:{}[]|;<>'~";
					for(int i = 0; i < oldshar.Length; i++) {
						char c = oldshar[i];
						newParamName = newParamName.Replace(c, '_');
					}
					// The type comes from ParamType, which reads m_WaardeType. There is no
					// try/catch here, so an exception from the add reaches the caller.
					newFamParam = famMgr.AddParameter(newParamName, ParameterGroep, ParamType, IsInstance);
				}
			}
			return newFamParam;
		}

		/// <summary>
		/// Met deze code worden geen sharedparameters aangemaakt, wel worden gegevens gekoppeld op basis van externe parameters (dit kan ook de naam zonderMain of Type zijn dat is al gekopeld).
		/// </summary>
		public bool AddParameter(Autodesk.Revit.DB.Document ProjDocument, Autodesk.Revit.DB.Binding binding, Autodesk.Revit.DB.DefinitionGroup myGroup = null) {
			bool retval = false;
			// Needs a valid document and AanmakenMag. The definition is searched in three steps:
			// the given group by ParameterNaam, then the shared parameter file chosen by the name
			// prefix, then a new Text definition created in the group.
			if(ProjDocument != null && ProjDocument.IsValidObject && AanmakenMag) {
				Autodesk.Revit.DB.Definition myDefinition = null;
				if(myGroup != null) {
					myDefinition = myGroup.Definitions[ParameterNaam];
				}
				if(myDefinition == null) {
					SharedParameters.SharedParametersBeheer.SharedParamFileType paramFileType = SharedParameters.SharedParametersBeheer.SharedParamFileType.DH_2MM;
					if(IsNLRS(ParameterNaam)) {
						paramFileType = SharedParameters.SharedParametersBeheer.SharedParamFileType.NLRS2014_2MM;
					}
					myDefinition = SharedParameters.SharedParametersBeheer.GetSharedParam(ProjDocument, paramFileType, ParameterNaam);
				}
				if(myDefinition == null && myGroup != null) {
					// The new definition is named after Naam, which can carry a " (unit)" suffix,
					// while the lookups above used ParameterNaam.
					Autodesk.Revit.DB.ExternalDefinitionCreationOptions options = new Autodesk.Revit.DB.ExternalDefinitionCreationOptions(Naam, Autodesk.Revit.DB.ParameterType.Text);
					options.Description = Naam;
					options.UserModifiable = true;
					myDefinition = myGroup.Definitions.Create(options);
				}
				// When Insert reports false, the Contains check below still reports success if the
				// definition is already bound.
				if(myDefinition != null && ProjDocument.ParameterBindings.Insert(myDefinition, binding)) {
					retval = true;
				}

				if(!retval && myDefinition != null) {
					if(ProjDocument.ParameterBindings.Contains(myDefinition)) {
						retval = true;
					}
				}
			}
			return retval;
		}

		/// <summary>
		/// Creates the coupling parameter with the same group, type and instance setting as the
		/// main parameter, after the same character replacement.
		/// </summary>
		public Autodesk.Revit.DB.FamilyParameter AddKoppelParameter(Autodesk.Revit.DB.FamilyManager famMgr) {
			Autodesk.Revit.DB.FamilyParameter newFamParam = null;
			if(famMgr != null) {
				if(AanmakenMag) {
					string newParamName = KoppelParameterNaam;
					if(string.IsNullOrEmpty(newParamName)) {
						return newFamParam;
					}
					string oldshar = "\\:{}[]|;<>'~";
					for(int i = 0; i < oldshar.Length; i++) {
						char c = oldshar[i];
						newParamName = newParamName.Replace(c, '_');
					}
					newFamParam = famMgr.AddParameter(newParamName, ParameterGroep, ParamType, IsInstance);
				}
			}
			return newFamParam;
		}

		/// <summary>
		/// Setting this to true also forces ReadOnly to true; setting it to false leaves ReadOnly
		/// as it was.
		/// </summary>
		public bool IsFormula {
			get {
				return m_IsFormula;
			}
			set {
				m_IsFormula = value;
				if(m_IsFormula) {
					m_ReadOnly = true;
				}
			}
		}

		public bool LengteEenheidmm {
			get {
				return m_LengteEenheidmm;
			}
			set {
				m_LengteEenheidmm = value;
			}
		}

		public bool OppervlakEenheidm {
			get {
				return m_OppervlakEenheidm;
			}
			set {
				m_OppervlakEenheidm = value;
			}
		}

		public bool InhoudEenheidm {
			get {
				return m_InhoudEenheidm;
			}
			set {
				m_InhoudEenheidm = value;
			}
		}

		public object Waarde {
			get {
				return m_Waarde;
			}
			set {
				m_Waarde = value;
			}
		}

		/// <summary>
		/// Shows the unit after the name for units not kept in the field name. E.g. with name
		/// "Breedte" and unit "mm" this gives "Breedte (mm)"; with unit "kN/m" it returns the
		/// stored name, and ParameterNaam carries the unit instead.
		/// </summary>
		public string Naam {
			get {
				if(m_Naam.Contains(m_ParameterNaam)) {
					if(!string.IsNullOrEmpty(m_Eenheid) && !string.IsNullOrEmpty(m_ParameterNaam)) {
						if(!EenheidInVeldnaam) {
							return m_ParameterNaam + " (" + m_Eenheid + ")";
						}
					}
				}
				return m_Naam;
			}
			set {
				m_Naam = value;
			}
		}

		/// <summary>
		/// Display name with " (unit)" or its variant spelling cut off, e.g. "Oppervlak (m²)" or
		/// "Oppervlak (m2)" with unit "m²" both give "Oppervlak".
		/// </summary>
		public string NaamEx {
			get {
				string np = m_Naam;
				int i = np.IndexOf(" (" + m_Eenheid + ")");
				if(i < 0) {
					i = np.IndexOf(" (" + VariantEenheidNaam() + ")");
				}
				// The i > 0 test leaves intact a name that starts with the suffix.
				if(i > 0) {
					np = np.Remove(i);
				}
				return np;
			}
			// The setter writes the parameter name, not m_Naam, so the getter does not return what
			// was set.
			set {
				m_ParameterNaam = value;
			}
		}

		public Autodesk.Revit.DB.BuiltInParameter BuiltInParameter {
			get {
				return m_BuiltInParameter;
			}
			set {
				m_BuiltInParameter = value;
			}
		}

		/// <summary>
		/// Strips only the " (unit)" suffix, not the variant spelling that NaamEx also accepts;
		/// HasOppervlakPerMeter compares its result.
		/// </summary>
		public string OrgParameterNaamEx {
			get {
				string np = m_OrgParameterNaam;
				int i = np.IndexOf(" (" + m_Eenheid + ")");
				if(i > 0) {
					np = np.Remove(i);
				}
				return np;
			}
			private set {
				m_OrgParameterNaam = value;
			}
		}

		/// <summary>
		/// Original name passed through GetParameterNaam, so it gains or loses the unit suffix by
		/// the same rule as ParameterNaam.
		/// </summary>
		public string OrgParameterNaam {
			get {
				return GetParameterNaam(m_OrgParameterNaam);
			}
			private set {
				m_OrgParameterNaam = value;
			}
		}
		/// <summary>
		/// Stored name normalised by GetParameterNaam; the setter also seeds the original name
		/// while that is still empty.
		/// </summary>
		public string ParameterNaam {
			get {
				string np = m_ParameterNaam;
				return GetParameterNaam(m_ParameterNaam);
			}
			set {
				m_ParameterNaam = value;
				if(string.IsNullOrEmpty(OrgParameterNaam)) {
					OrgParameterNaam = m_ParameterNaam;
				}
			}
		}

		/// <summary>
		/// Normalised in the same way, using this property's unit.
		/// </summary>
		public string KoppelParameterNaam {
			get {
				string np = m_KoppelParameterNaam;
				return GetParameterNaam(m_KoppelParameterNaam);
			}
			set {
				m_KoppelParameterNaam = value;
			}
		}

		/// <summary>
		/// Normalises a name against this property's unit: any existing suffix in either spelling
		/// is removed first, then " (unit)" is re-added only when EenheidInVeldnaam holds. E.g.
		/// with unit "mm", "Breedte (mm)" becomes "Breedte"; with unit "kN/m", "Belasting" becomes
		/// "Belasting (kN/m)", and a name that already has the suffix keeps it exactly once.
		/// </summary>
		private string GetParameterNaam(string ParmNaam) {
			string np = ParmNaam;
			bool heefteenheid = !string.IsNullOrEmpty(m_Eenheid);
			string naamdefaultvisenhet = " (" + m_Eenheid + ")";
			if(heefteenheid) {
				{
					string variantnaam = " (" + VariantEenheidNaam() + ")";
					if(ParmNaam.Contains(naamdefaultvisenhet) || ParmNaam.Contains(variantnaam)) {
						int i = ParmNaam.IndexOf(naamdefaultvisenhet);
						if(i < 0) {
							i = ParmNaam.IndexOf(variantnaam);
						}
						if(i > 0) {
							ParmNaam = ParmNaam.Remove(i);
						}
					}
				}
			}
			// An empty name stays empty rather than becoming the bare suffix.
			if(heefteenheid && EenheidInVeldnaam) {
				np = string.Empty;
				if(!string.IsNullOrEmpty(ParmNaam)) {
					np = ParmNaam + naamdefaultvisenhet;
				}
			}
			else {
				np = ParmNaam;
			}
			return np;
		}

		/// <summary>
		/// Gives the unit with superscripts written as plain digits: "m²" becomes "m2", "kg/m³"
		/// becomes "kg/m3", "x10³" becomes "x103", and "·" becomes a space. Names written in either
		/// spelling are then recognised. Empty units and "jaar" are returned unchanged.
		/// </summary>
		private string VariantEenheidNaam() {
			string returnstr = Eenheid;
			if(string.IsNullOrEmpty(returnstr)) {
				return returnstr;
			}
			if(returnstr == "jaar") {
				return returnstr;
			}
			try {
				if(returnstr.IndexOf("m²") >= 0) {
					returnstr = returnstr.Replace("m²", "m2");
				}
				if(returnstr.IndexOf("m³") >= 0) {
					returnstr = returnstr.Replace("m³", "m3");
				}
				if(returnstr.IndexOf("10³") >= 0) {
					returnstr = returnstr.Replace("10³", "103");
				}
				if(returnstr.IndexOf("·") >= 0) {
					returnstr = returnstr.Replace("·", " ");
				}
			}
			catch(System.Exception exc) {
				string msg = exc.Message;
			}
			return returnstr;
		}

		public string ParameterOmschrijving {
			get {
				return m_ParameterOmschrijving;
			}
			set {
				m_ParameterOmschrijving = value;
			}
		}

		/// <summary>
		/// On the first read only, the group is taken from the shared parameter's owner group name
		/// via SharedParametersBeheer.GetParameterGroup; after that the stored value is returned.
		/// </summary>
		public Autodesk.Revit.DB.BuiltInParameterGroup ParameterGroep {
			get {
				if(readparametergroup) {
					if(m_SharedParameter != null) {
						m_ParameterGroep = SharedParameters.SharedParametersBeheer.GetParameterGroup(m_SharedParameter.OwnerGroup.Name);
					}
				}
				// The flag is cleared on the first read even without a shared parameter, so a
				// SharedParameter assigned later no longer changes the group.
				readparametergroup = false;
				return m_ParameterGroep;
			}
			// A value set before the first read is overwritten by that read when a shared
			// parameter is present.
			set {
				m_ParameterGroep = value;
			}
		}

		public Autodesk.Revit.DB.ExternalDefinition SharedParameter {
			get {
				return m_SharedParameter;
			}
			set {
				m_SharedParameter = value;
			}
		}

		/// <summary>
		/// True when the unit belongs in the parameter name itself: it contains "x10³", "x 10³",
		/// "^" or "/". Because &amp;&amp; binds tighter than ||, the OppervlakPerStrekkendeMeter
		/// check only limits the "/" case. E.g. "m²/m" on that original name gives false, but
		/// "x10³" on it still gives true.
		/// </summary>
		public bool EenheidInVeldnaam {
			get {
				return m_Eenheid.Contains("x10³") || m_Eenheid.Contains("x 10³") || m_Eenheid.Contains("^") || m_Eenheid.Contains("/") && m_OrgParameterNaam != EigenschapDh.OppervlakPerStrekkendeMeter;
			}
		}

		public string WaardeType {
			get {
				// Eenheid gaat voor waardetype.
				if(!string.IsNullOrEmpty(m_Eenheid)) {
					// With a unit, each read recomputes the type via ConvertWaardeType from the
					// stored type, the unit and the value's text.
					string waardestr = string.Empty;
					if(m_Waarde != null) {
						waardestr = m_Waarde.ToString();
					}
					// The derived type is written back, so ParamType, which reads the field, sees
					// it afterwards.
					m_WaardeType = ConvertWaardeType(m_WaardeType, m_Eenheid, waardestr);
					return m_WaardeType;
				}
				return m_WaardeType;
			}
			set {
				m_WaardeType = value;
			}
		}

		public string GeldigVoor { get; set; }
		public bool AltijdTonen { get; set; }
		public bool Koppel {
			get {
				return m_Koppel;
			}
			set {
				m_Koppel = value;
			}
		}
		public ParameterSoort ParameterSoort { get; set; }

		public string Eenheid {
			get {
				return m_Eenheid;
			}
			set {
				m_Eenheid = value;
			}
		}

		/// <summary>
		/// Type by unit alone: it starts from WaardeType and converts again with an empty value
		/// only when that type is "Getal" or empty and the unit is not shown in the field name. An
		/// empty value means this step cannot produce "Logisch". Without a unit the result is just
		/// WaardeType.
		/// </summary>
		public string WaardeTypeVlgsEenheid() {
			string returnstr = WaardeType;
			if(!string.IsNullOrEmpty(m_Eenheid)) {
				if(returnstr == "Getal" || string.IsNullOrEmpty(returnstr)) {
					if(!EenheidInVeldnaam) {
						returnstr = ConvertWaardeType(returnstr, m_Eenheid, "");
					}
				}
			}
			return returnstr;
		}

		/// <summary>
		/// Maps a unit to a value type, first match wins. An m²/m unit on the
		/// OppervlakPerStrekkendeMeter name gives "Oppervlakte", "grd" gives "Hoek" and "st" gives
		/// "Aantal". Simple units give length, area or volume, and units with '/' or kept in the
		/// name give "Onbekend" or "Logisch". Any other simple unit keeps the incoming type, e.g.
		/// "kg" with "Getal" stays "Getal".
		/// </summary>
		private string ConvertWaardeType(string waardetype, string eenheid, string waarde) {
			if(eenheid.Contains("m2/m") || eenheid.Contains("m²/m")) {
				if(!string.IsNullOrEmpty(m_OrgParameterNaam) && m_OrgParameterNaam == EigenschapDh.OppervlakPerStrekkendeMeter) {
					waardetype = "Oppervlakte";
					return waardetype;
				}
			}
			if(eenheid == "grd") {
				waardetype = "Hoek";
			}
			else if(eenheid == "st") {
				waardetype = "Aantal";
			}
			else if(!eenheid.Contains("/") && !EenheidInVeldnaam) {
				// Length units must match exactly, while area and volume units match by substring,
				// so "mm2" counts as area.
				if(eenheid == "mm" || eenheid == "cm" || eenheid == "dm" || eenheid == "m") {
					waardetype = "Lengte";
				}
				else if(eenheid.Contains("m2") || eenheid.Contains("m²")) {
					waardetype = "Oppervlakte";
				}
				else if(eenheid.Contains("m3") || eenheid.Contains("m³")) {
					waardetype = "Inhoud";
				}
			}
			else {
				// Units with '/' or kept in the name end here. E.g. "kN/m" with value "12" gives
				// "Onbekend", and with value "yes" gives "Logisch".
				waardetype = "Onbekend";
				if(WaardeIsLogisch(waarde)) {
					waardetype = "Logisch";
				}
			}
			return waardetype;
		}

		private static bool IsNullOrEmpty(string value) {
			return string.IsNullOrEmpty(value);
		}

		/// <summary>
		/// True for "true", "false", "yes" or "no" in any case and with surrounding spaces; null or
		/// empty gives false.
		/// </summary>
		public static bool WaardeIsLogisch(string waarde) {
			if(!IsNullOrEmpty(waarde)) {
				waarde = waarde.Trim();
				string lowcase = waarde.ToLower();
				if(lowcase == TrueValue || lowcase == FalseValue || lowcase == "yes" || lowcase == "no") {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Reads "true" or "yes" (any case, trimmed) as true; every other text, including "1", null
		/// and empty, gives false.
		/// </summary>
		public static bool GeefLogischeWaarde(string waarde) {
			if(!IsNullOrEmpty(waarde)) {
				waarde = waarde.Trim();
				string lowcase = waarde.ToLower();
				if(lowcase == TrueValue || lowcase == "yes") {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Converts via ZenneZo.Utils.ConvertToDouble and reports success. Any exception is caught,
		/// leaving 0.0 and false, so RevitWaarde falls back to the raw value.
		/// </summary>
		public bool GeefDoubleWaarde(object waarde, out double doublewaarde) {
			bool gelukt = false;
			doublewaarde = 0.0;
			try {
				doublewaarde = ZenneZo.Utils.ConvertToDouble(waarde);
				gelukt = true;
			}
			catch(System.Exception exc) {
				string msg = exc.Message;
			}
			return gelukt;
		}

		/// <summary>
		/// True when the original name, without its " (unit)" suffix, equals
		/// OppervlakPerStrekkendeMeter.
		/// </summary>
		public bool HasOppervlakPerMeter {
			get {
				return OrgParameterNaamEx == EigenschapDh.OppervlakPerStrekkendeMeter;
			}
		}

		/// <summary>
		/// Value prepared for Revit according to WaardeType. Length, area and volume values in
		/// metre-based units are first scaled to their millimetre-based forms, then passed through
		/// the matching ZenneZo.Utils conversion.
		/// </summary>
		public object RevitWaarde {
			get {
				object Eigenschapwaarde = Waarde;
				if(WaardeType == "Lengte") {
					double doublewaarde = 0.0;
					if(GeefDoubleWaarde(Eigenschapwaarde, out doublewaarde)) {
						// revit interpreteert maten op basis van benodigde eenheid/omrekening. 
						// geen eenheid meer, met andere waarde zal er maar 1 zijn namelijk de waarde die de nieuwe parameter heeft.
						if(Eenheid != "mm") {
							// E.g. 2.5 with unit "m" becomes 2500, and 25 with "cm" becomes 250;
							// any unit other than cm, dm or m is passed on unscaled.
							if(Eenheid == "cm") { doublewaarde *= 10; }
							else if(Eenheid == "dm") { doublewaarde *= 100; }
							else if(Eenheid == "m") { doublewaarde *= 1000; }
						}
						Eigenschapwaarde = ZenneZo.Utils.MToF(doublewaarde);
					}
				}
				else if(WaardeType == "Oppervlakte") {
					double doublewaarde = 0.0;
					if(GeefDoubleWaarde(Eigenschapwaarde, out doublewaarde)) {
						// E.g. 1.5 m² becomes 1,500,000; the m²/m spellings are scaled the same
						// way, and other area units are not scaled.
						if(Eenheid == "m2" || Eenheid == "m²" || Eenheid == "m²/m" || Eenheid == "m2/m") { doublewaarde = doublewaarde * 1000 * 1000; }
						Eigenschapwaarde = ZenneZo.Utils.M2ToF2(doublewaarde);
					}
				}
				else if(WaardeType == "Inhoud") {
					double doublewaarde = 0.0;
					if(GeefDoubleWaarde(Eigenschapwaarde, out doublewaarde)) {
						// E.g. 1 m³ becomes 1,000,000,000 before M3ToF3.
						if(Eenheid == "m3" || Eenheid == "m³") { doublewaarde = doublewaarde * 1000 * 1000 * 1000; }
						Eigenschapwaarde = ZenneZo.Utils.M3ToF3(doublewaarde);
					}
				}
				else if(WaardeType == "Hoek") {
					double doublewaarde = 0.0;
					if(GeefDoubleWaarde(Eigenschapwaarde, out doublewaarde)) {
						// The value is passed to DToR without scaling.
						Eigenschapwaarde = ZenneZo.Utils.DToR(doublewaarde);
					}
				}
				// Returned unchanged when the type has no conversion or the value does not convert
				// to a number.
				return Eigenschapwaarde;
			}
		}

		/// <summary>
		/// Splits a trailing unit off a value text. When the unit is one of the listed metric
		/// units, it is returned and value is replaced by the number alone, with a dot as decimal
		/// sign. E.g. "12,5 mm", once IsNumeric rejects it, sets value to "12.5" and returns "mm";
		/// "3 kg" returns empty and leaves value as passed.
		/// </summary>
		public static string GetEenheidVanWaarde(ref string value) {
			// Haal eenheid uit waarde en geef deze apart terug als deze gevonden is.
			string returnvalue = value.Trim();
			string valueZonderEenheid = string.Empty;
			string eenheid = string.Empty;
			// Blank input gives an empty unit and leaves the ref value untouched.
			if(string.IsNullOrEmpty(returnvalue)) {
				return eenheid;
			}
			// Text that IsNumeric accepts has no unit; the ref value is then left as given,
			// untrimmed.
			if(!ZenneZo.Utils.IsNumeric(returnvalue)) {
				if(returnvalue.Contains(",")) {
					returnvalue = returnvalue.Replace(",", ".");// decimaal teken vervangen. Als gegevens vanuit excel worden aangeleverd.
				}
				// Accepted units, compared case-sensitively; "st", "grd" and any other unit are
				// never split off.
				string gebruikeenhedenMM = "mm;cm;dm;m;m2;m²;m²/m;m3;m³";
				string[] eenheden = gebruikeenhedenMM.Split(';');
				// Exactly one space is needed: "12.5 mm" splits into number and unit, while "12.5
				// mm x" yields no unit.
				if(returnvalue.Contains(" ")) {
					string[] ws = returnvalue.Split(' ');
					if(ws != null && ws.Length == 2) {
						valueZonderEenheid = ws[0];
						eenheid = ws[1];
						eenheid = eenheid.Trim();
					}
				}
				else {
					// Splits a value like "12.5m2" into a numeric part of digits and dots and a
					// unit of the non-digits after it. The regex never captures a unit with a
					// digit after its first letter, so for "m2" it gives "m"; the check below
					// then takes the rest of the value, "m2", as the unit.
					System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex("(?<NumericPart>[\\d.]+)(?<UnitPart>[^\\d]*)");
					System.Text.RegularExpressions.Match m = r.Match(returnvalue);
					if(m.Success) {
						valueZonderEenheid = m.Groups["NumericPart"].Value; // numeric
						eenheid = m.Groups["UnitPart"].Value;// unit
						if(!string.IsNullOrWhiteSpace(eenheid)) {
							eenheid = eenheid.Trim();
							int beginindex = returnvalue.IndexOf(eenheid);
							// mm wordt anders afgekapt, dat willen we niet.
							if((beginindex + eenheid.Length) < returnvalue.Length) {
								eenheid = returnvalue.Remove(0, beginindex);
							}
						}
					}
				}
				bool vinden = false;
				// The ref value is replaced only when both parts are present and the unit is in
				// the list; otherwise the unit is cleared and the value stays as passed in.
				if(!string.IsNullOrEmpty(valueZonderEenheid) && !string.IsNullOrEmpty(eenheid)) {
					foreach(string s in eenheden) {
						if(s.Equals(eenheid)) {
							vinden = true;
							break;
						}
					}
					if(vinden) {
						value = valueZonderEenheid;
					}
					else {
						eenheid = string.Empty;
					}
				}
			}
			return eenheid;
		}
	}
}
