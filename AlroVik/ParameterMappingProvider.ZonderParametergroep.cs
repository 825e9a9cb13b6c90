/*
 * Reads two semicolon-separated tables, each from a text file beside the add-in assembly or else
 * from an embedded resource, into three static dictionaries that every instance shares, and
 * answers name, kind, description and group lookups from them. LeesTabel reads the group table
 * first and then passes each mapping line to AddParameterMapping, which fills all three
 * dictionaries. Some lookups load the tables when ParameterMappings is empty.
 * GeefParameterGroepNaam and GeefNLRSParameterOmschrijving never load them, so they return empty
 * strings until another call has. GeefParameterGroupTypeId turns a stored group name into a Revit
 * GroupTypeId.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace AlroVik
{
	/// <summary>
	/// Onbepaald is returned for an unmapped name, and is stored when a non-NLRS line's third field
	/// is neither "shared" nor "family".
	/// </summary>
	public enum ParameterSoort { Shared, NLRSShared, Family, Onbepaald}
	public class ParameterMappingProvider
	{
		private const string mappinglijstfilename = "mappinglijst_shared_parameters.txt";
        private const string mappinglijstgroepenfilename = "mappinglijst_shared_parameters_groepen.txt";
        private const string recourcename = "AlroVik.Resources.";

        /// <summary>
        /// Keyed by the first field of a mapping line. The value pairs the Revit name from the
        /// second field with its kind. The first line for a key wins and later duplicates are
        /// ignored.
        /// </summary>
        public static Dictionary<string, KeyValuePair<string, ParameterSoort>> ParameterMappings = new Dictionary<string, KeyValuePair<string, ParameterSoort>>();
        /// <summary>
        /// Keyed by Revit name, for NLRS parameters only. It holds the third field of their mapping
        /// line.
        /// </summary>
        public static Dictionary<string, string> NLRSParameterOmschrijving = new Dictionary<string, string>();
        /// <summary>
        /// Maps a Revit parameter name to a group label. The groups file fills it first, and
        /// mapping lines then add to it or, for NLRS parameters, replace entries.
        /// </summary>
        public static Dictionary<string, string> ParameterGroep = new Dictionary<string, string>();
 
		public static void ControleerParameterMappings()
		{
			if(ParameterMappings.Count == 0)
			{
				LeesTabel();
			}
		}

		/// <summary>
		/// Returns an empty string rather than null when the property name has no mapping.
		/// </summary>
		public string GeefParameterNaam(string EigenschapNaam)
		{
			ControleerParameterMappings();
			string naam = string.Empty;
			if (ParameterMappings.ContainsKey(EigenschapNaam))
			{
				naam = ParameterMappings[EigenschapNaam].Key;
			}
			return naam;
		}

        /// <summary>
        /// Does not trigger loading, so this returns an empty string until the tables have been
        /// read by another call.
        /// </summary>
        public string GeefParameterGroepNaam(string ParameterNaam)
        {
			if (string.IsNullOrEmpty(ParameterNaam))
			{
				return string.Empty;
			}
			if (ParameterGroep != null && ParameterGroep.Count > 0 && ParameterGroep.ContainsKey(ParameterNaam))
			{
				return ParameterGroep[ParameterNaam];
			}
			return string.Empty;
        }

		public ParameterSoort GeefParameterSoort(string EigenschapNaam)
		{
			if(ParameterMappings.Count==0)
			{
				LeesTabel();
			}
			if (!string.IsNullOrEmpty(EigenschapNaam) && ParameterMappings.ContainsKey(EigenschapNaam))
			{
				return ParameterMappings[EigenschapNaam].Value;
			}
			return ParameterSoort.Onbepaald;
		}

		/// <summary>
		/// Returns a default ForgeTypeId when the tables are empty, the name is null or empty, the
		/// name has no group, or the group label is not listed below.
		/// </summary>
		public ForgeTypeId GeefParameterGroupTypeId(string ParameterNaam)
		{
			ForgeTypeId ftiFamilyGroup = new ForgeTypeId();
			if(ParameterMappings.Count == 0)
			{
				LeesTabel();
			}
			if (ParameterGroep.Count == 0 || string.IsNullOrEmpty(ParameterNaam))
			{
				return ftiFamilyGroup;
			}
			if (ParameterGroep.ContainsKey(ParameterNaam))
			{
				string groepnaam = ParameterGroep[ParameterNaam];
				// Labels must match exactly and case-sensitively. "Mechanical – Flow" and
				// "Electrical – Lighting" contain an en dash, so a plain hyphen in the file falls
				// through to the default id.
				switch (groepnaam)
				{
					// Gives the same empty id as the default.
					case "Other":
						ftiFamilyGroup = new ForgeTypeId();
						break;
					case "Construction":
						ftiFamilyGroup = Autodesk.Revit.DB.GroupTypeId.Structural; 
						break;
					case "Dimensions":
						ftiFamilyGroup = Autodesk.Revit.DB.GroupTypeId.Geometry; 
						break;
					case "Text":
						ftiFamilyGroup = Autodesk.Revit.DB.GroupTypeId.Text; 
						break;
					case "Materials and Finishes":
						ftiFamilyGroup = Autodesk.Revit.DB.GroupTypeId.Materials; 
						break;
					case "IFC Parameters":
						ftiFamilyGroup = Autodesk.Revit.DB.GroupTypeId.Ifc; 
						break;
					case "Mechanical":
						ftiFamilyGroup = Autodesk.Revit.DB.GroupTypeId.Mechanical; 
						break;
					case "Energy Analysis":
						ftiFamilyGroup = Autodesk.Revit.DB.GroupTypeId.EnergyAnalysis; 
						break;
					case "Constraints":
						ftiFamilyGroup = Autodesk.Revit.DB.GroupTypeId.Constraints; 
						break;
					case "Electrical":
						ftiFamilyGroup = Autodesk.Revit.DB.GroupTypeId.Electrical; 
						break;
					case "Fire Protection":
						ftiFamilyGroup = Autodesk.Revit.DB.GroupTypeId.FireProtection; 
						break;
					case "Data":
						ftiFamilyGroup = Autodesk.Revit.DB.GroupTypeId.Data; 
						break;
					case "Identity Data":
						ftiFamilyGroup = Autodesk.Revit.DB.GroupTypeId.IdentityData; 
						break;
					case "Structural Analysis":
						ftiFamilyGroup = Autodesk.Revit.DB.GroupTypeId.StructuralAnalysis; 
						break;
					case "General":
						ftiFamilyGroup = Autodesk.Revit.DB.GroupTypeId.General; 
						break;
					case "Analysis Results":
						ftiFamilyGroup = Autodesk.Revit.DB.GroupTypeId.AnalysisResults; 
						break;
					case "Analytical Properties":
						ftiFamilyGroup = Autodesk.Revit.DB.GroupTypeId.AnalyticalProperties; 
						break;
					case "Model Properties":
						ftiFamilyGroup = Autodesk.Revit.DB.GroupTypeId.AdskModelProperties; 
						break;
					case "Mechanical – Flow":
						ftiFamilyGroup = Autodesk.Revit.DB.GroupTypeId.MechanicalAirflow; 
						break;
					case "Electrical – Lighting":
						ftiFamilyGroup = Autodesk.Revit.DB.GroupTypeId.ElectricalLighting; 
						break;
					case "Plumbing":
						ftiFamilyGroup = Autodesk.Revit.DB.GroupTypeId.Plumbing; 
						break;
				}
			}
			return ftiFamilyGroup;
		}

		/// <summary>
		/// Like GeefParameterGroepNaam, this relies on the tables having been loaded elsewhere.
		/// </summary>
		public string GeefNLRSParameterOmschrijving(string EigenschapNaam)
		{
			string omschrijving = string.Empty;
			if(NLRSParameterOmschrijving.Count == 0 || string.IsNullOrEmpty(EigenschapNaam))
			{
				return omschrijving;
			}
			if (NLRSParameterOmschrijving.ContainsKey(EigenschapNaam))
			{
				omschrijving = NLRSParameterOmschrijving[EigenschapNaam];
			}
			return omschrijving;
		}

        /// <summary>
        /// Any failure is swallowed and gives null, which makes both readers skip the table without
        /// raising an error.
        /// </summary>
        private static StreamReader GetStreamReaderMappinglijst(string txtfilename)
        {
			StreamReader sreader = null;
			
			string originalWorkingFolder = Environment.CurrentDirectory;
			string AssemblyFolderPath = System.IO.Path.GetDirectoryName( System.Reflection.Assembly.GetExecutingAssembly().Location);
			// FileInfo resolves the bare file name against the current directory, so the working
			// folder is pointed at the assembly folder first.
			Environment.CurrentDirectory = AssemblyFolderPath;
			DirectoryInfo dir_asseblyfolder = new DirectoryInfo(AssemblyFolderPath);
			FileInfo fileInfo = new FileInfo(txtfilename);
			string foldernaam = dir_asseblyfolder.FullName;
			string filenaam = fileInfo.FullName;
			try
			{
				if (fileInfo.Exists)
				{
					sreader = new StreamReader(filenaam);
				} 
				// With no file beside the assembly the embedded resource is used, named by the
				// namespace prefix plus the file name, e.g.
				// "AlroVik.Resources.mappinglijst_shared_parameters.txt".
				if (sreader == null)
				{
					filenaam = recourcename + txtfilename;
					sreader = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream(filenaam));
				}
				Environment.CurrentDirectory = originalWorkingFolder;
			}
			catch (Exception ex)
			{
				string testje = ex.Message;
			}
            return sreader;
        }

        /// <summary>
        /// Each line is "name;group". Fields after the second are ignored, and lines with fewer
        /// than two fields are skipped. For a name seen twice, the first line is kept.
        /// </summary>
        private static void LeesTabelGroepen()
        {
            try
            {
				StreamReader sreader = GetStreamReaderMappinglijst(mappinglijstgroepenfilename);
				if (sreader != null)
				{
					while (!sreader.EndOfStream)
					{
						string[] regel = sreader.ReadLine().Split(';');
						if (regel.Length >= 2)
						{
							string naampar = regel[0];
							string groepPar = regel[1];
							// An NLRS-prefixed name filed under "Other" is stored as "Data", the
							// same rule AddParameterMapping applies.
							if (naampar.StartsWith("NLRS"))
							{
								if (groepPar.Equals("Other"))
								{
									groepPar = "Data";
								}
							}
							if (!ParameterGroep.ContainsKey(naampar))
							{
								ParameterGroep.Add(naampar, groepPar);
							}
						}
					}
				}
			}
			catch
            {
				// Any failure is rethrown as a plain Exception carrying only this message, so the
				// original cause is lost.
				throw (new Exception("Fout bij het inlezen van de parametermapping 'mappinglijst_shared_parameters_groepen.txt"));
			}
        }

        /// <summary>
        /// The group table has to be read first, because AddParameterMapping only adds groups for
        /// names that are absent and only replaces NLRS groups that already exist.
        /// </summary>
        public static void LeesTabel()
        {
            try
			{
                // eerst de groepentabel lezen
                LeesTabelGroepen();
				StreamReader sreader = GetStreamReaderMappinglijst(mappinglijstfilename);
				if (sreader != null)
				{
					while (!sreader.EndOfStream)
					{
						string regel = sreader.ReadLine();
						// Skips empty lines and lines starting with "//", so the file can hold
						// comments.
						if (!string.IsNullOrEmpty(regel) && !regel.StartsWith("//"))
						{
							AddParameterMapping(regel);
                        }
					}
				}
			}
			catch
            {
				throw(new Exception("Fout bij het inlezen van de parametermapping 'mappinglijst_shared_parameters.txt"));
			}
        }

        /// <summary>
        /// Also returns false while the table has not been loaded yet.
        /// </summary>
        public static bool ParameterMappingContains(string parameter)
		{
			if(ParameterMappings==null || ParameterMappings.Count == 0)
			{
				return false;
			}
			return ParameterMappings.ContainsKey(parameter);
		}

        /// <summary>
        /// Example: "X;NLRS_X;Some text;Dimensions" marks the entry as NLRS with the description
        /// "Some text". The kind token stays "shared", so the kind is NLRSShared. It maps X to
        /// (NLRS_X, NLRSShared), stores the description under NLRS_X, and sets NLRS_X's group to
        /// "Dimensions", replacing a different label that came from the groups file.
        /// </summary>
        public static void AddParameterMapping(string regel)
        {
            if (string.IsNullOrEmpty(regel))
            {
                return;
            }
            // Formaat:
            // bmiParameter;Revit naam;soort;groep
            //          soort is shared voor 'shared parameters' / family voor 'family specific parameters' (mag ontbreken, dan shared)
            //          bij een NLRS-parameter is het derde veld de omschrijving
            //  gegevens in regel filteren
            string[] waarden = regel.Split(';');
            bool vervangenGroep = false;
			if (waarden.Length >= 2)
			{
				bool issprmNLRS = false;
                // The NLRS test looks at the Revit name in the second field, not at the first
                // field.
                if (waarden[1].StartsWith("NLRS"))
                {
                    issprmNLRS = true;
                }
				string parmgroep = "Other";
				// A group is taken only when the line has exactly four fields. Three or five
				// fields keep the default "Other", and vervangenGroep then stays false.
				if (waarden.Length == 4)
				{
					parmgroep = waarden[3].Trim();
                    vervangenGroep = true;
                }

				ParameterSoort soortPar = ParameterSoort.Onbepaald;
				string parmomschriving = string.Empty;
				string soortParmTk = "shared";
				// For NLRS lines the third field is the description, so the kind token stays
				// "shared".
				if (waarden.Length > 2)
				{
					if(!issprmNLRS)
					{
						soortParmTk = waarden[2].Trim();
					}
					else
					{
						parmomschriving = waarden[2].Trim();
                    }
				}
				// A non-NLRS line such as "A;B;type" leaves the kind as Onbepaald, so it is mapped
				// but gets no group.
				if(soortParmTk=="shared")
				{
					if(issprmNLRS)
					{
						soortPar = ParameterSoort.NLRSShared;
					}
					else
					{
						soortPar = ParameterSoort.Shared;
					}
				}
				else if(soortParmTk=="family")
				{
					soortPar = ParameterSoort.Family;
				}
				try
				{
					string nameBmi = waarden[0].Trim();
					string nameRevit = waarden[1].Trim();
					if (issprmNLRS)
					{
                        // NLRS parameters default to "Data" instead of "Other", matching
                        // LeesTabelGroepen.
                        if (string.IsNullOrEmpty(parmgroep) || parmgroep.Equals("Other"))
                        {
                            parmgroep = "Data";
                        }
                    }
                    if (!ParameterMappingContains(nameBmi))
					{
						ParameterMappings.Add(nameBmi, new KeyValuePair<string, ParameterSoort>(nameRevit, soortPar));
					}
					if(issprmNLRS && !string.IsNullOrEmpty(parmomschriving))
					{
                        if (!NLRSParameterOmschrijving.ContainsKey(nameRevit))
                        {
                            NLRSParameterOmschrijving.Add(nameRevit, parmomschriving);
                        }
					}
					// parameterGroep ontbreekt altijd voor shared parameter, tenzij ze in mappingslijstgroepen ontbreken > 'other' 
					if (!issprmNLRS && soortPar == ParameterSoort.Family && !string.IsNullOrEmpty(parmgroep))
					{
						if(!ParameterGroep.ContainsKey(nameRevit))
                        { 
							ParameterGroep.Add(nameRevit, parmgroep); 
						}
					}
					else if(issprmNLRS && soortPar == ParameterSoort.NLRSShared && !string.IsNullOrEmpty(parmgroep))
                    {
						if(!ParameterGroep.ContainsKey(nameRevit))
						{
							ParameterGroep.Add(nameRevit, parmgroep);
						}
						else
						{
							string groepinlijstmemory;
                            // An existing group is replaced only when this line gave one
                            // explicitly, it differs from the stored label, and it is neither
                            // "Data" nor "Other". A defaulted group therefore never overrides the
                            // groups file.
                            if (vervangenGroep && ParameterGroep.TryGetValue(nameRevit, out groepinlijstmemory) && groepinlijstmemory != parmgroep && !parmgroep.Equals("Data") && !parmgroep.Equals("Other"))
                            {
								// verwijder en vervang
                                if (ParameterGroep.Remove(nameRevit))
								{
									ParameterGroep.Add(nameRevit, parmgroep);
								}
							}
						}
                    }
				}
				catch (Exception)
				{
				}
			}
        }
    }
}
