/*
 * Translates between Revit category names and NLRS abbreviations, using a table read from an
 * embedded semicolon-separated resource the first time any lookup finds the mapping empty. Names
 * are stored uppercased and the loaded dictionary compares keys case-sensitively, so every public
 * method uppercases its input before looking it up. Forward lookups read the dictionary directly.
 * The reverse lookup scans every entry for a matching value.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Resources;
using LorsaLin;

namespace ZenneZo
{
	public static class CategorieMappingProvider
	{
		/// <summary>
		/// Koppeling van Revit categorienaam naar NLRS afkorting.
		/// </summary>
		static Dictionary<string, string> m_CategorieMappings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		/// <summary>
		/// Geeft NLRS Tag Hosting code terug
		/// </summary>
		public static string GeefTagHostingNLRS(string FamilyCategoryName)
		{
			//Indien nog niet geladen, alsnog lezen
			if (m_CategorieMappings == null || m_CategorieMappings.Count == 0) { LeesTabel(); }

			FamilyCategoryName = FamilyCategoryName.ToUpper();

			string retValue = string.Empty;
			try
			{
				// The indexer throws for an unknown category, and the catch turns that into an
				// empty string.
				retValue = m_CategorieMappings[FamilyCategoryName];
				// The table stores "TAG-" as "TAG_", so the stored prefix is removed here.
				if (retValue.StartsWith("TAG_")) { retValue = retValue.Remove(0, 4); }
			}
			catch (Exception)
			{
				retValue = string.Empty;
			}
			return retValue;
		}

		/// <summary>
		/// Bepaal categorie NLRS afkorting
		/// </summary>
		public static string GeefCategorieNLRSAfkorting(string Category)
		{
			if (string.IsNullOrEmpty(Category)) { return string.Empty; }
			// The fallback checks further down use case-insensitive comparisons, so they still
			// match after uppercasing.
			Category = Category.ToUpper();

			//Indien nog niet geladen, alsnog lezen
			if (m_CategorieMappings == null || m_CategorieMappings.Count == 0) { LeesTabel(); }
			string retValue = string.Empty;
			try
			{
				// Any name starting with "GENERIC MODAL" or equal to "GENERIC MODEL" is redirected
				// to the "GENERIC MODELS" table key.
				if (Category.StartsWith("GENERIC MODAL", StringComparison.CurrentCultureIgnoreCase))
					Category = "GENERIC MODELS";
				if (Category == "GENERIC MODEL")
					Category = "GENERIC MODELS";

				retValue = m_CategorieMappings[Category];
			}
			catch
			{
				// "FOUT" is a marker for "not in the table". If no fallback rule below matches
				// either, it is also what the caller gets back.
				retValue = "FOUT";
			}
			// Order matters in this chain: "Wall Reveals" is tested before the broader "Reveal".
			// Because the EndsWith "Soffit" test comes first, "Roof Soffit" is already caught by
			// it.
			if (retValue == "FOUT")
			{
				//Revit categoriën die niet in de NLRS tabel voorkomen
				if (Category.StartsWith("Wall Sweeps", StringComparison.CurrentCultureIgnoreCase)) { retValue = "WAS"; }
				else if (Category.StartsWith("Wall Reveals", StringComparison.CurrentCultureIgnoreCase)) { retValue = "WAR"; }
				else if (Category.StartsWith("Reveal", StringComparison.CurrentCultureIgnoreCase)) { retValue = "WAR"; }
				else if (Category.StartsWith("Gutter", StringComparison.CurrentCultureIgnoreCase)) { retValue = "ROG"; }
				else if (Category.StartsWith("Fascia", StringComparison.CurrentCultureIgnoreCase)) { retValue = "ROF"; }
				else if (Category.EndsWith("Soffit", StringComparison.CurrentCultureIgnoreCase)) { retValue = "ROS"; }
				else if (Category.StartsWith("Roof Soffit", StringComparison.CurrentCultureIgnoreCase)) { retValue = "ROS"; }
				else if (Category.StartsWith("Railing", StringComparison.CurrentCultureIgnoreCase)) { retValue = "RAI"; }
				else if (Category.StartsWith("Support", StringComparison.CurrentCultureIgnoreCase)) { retValue = "RAS"; }
				else if (Category.StartsWith("Baluster", StringComparison.CurrentCultureIgnoreCase)) { retValue = "RAB"; }
				else if (Category.StartsWith("Landings", StringComparison.CurrentCultureIgnoreCase)) { retValue = "STRL"; }
				else if (Category.StartsWith("Runs", StringComparison.CurrentCultureIgnoreCase)) { retValue = "STRR"; }
				else if (Category.StartsWith("Profiles", StringComparison.CurrentCultureIgnoreCase)) { retValue = "PR"; }
				else if (Category.StartsWith("Level", StringComparison.CurrentCultureIgnoreCase)) { retValue = "LVL"; }
				else if (Category.StartsWith("Grid", StringComparison.CurrentCultureIgnoreCase)) { retValue = "GRD"; }
				else if (Category.Equals("Division Profiles", StringComparison.CurrentCultureIgnoreCase)) { retValue = "DP"; }
				else if (Category.Equals("Terminations", StringComparison.CurrentCultureIgnoreCase)) { retValue = "RAT"; }
			}
			return retValue;
		}

		/// <summary>
		/// Bepaalt op basis van NLRS-Afkorting, welke categorie Revit daarbij hoort.
		/// </summary>
		/// <param name="NLRSAfkorting"></param>
		/// <returns></returns>
		public static string GeefCategorieVanuitAfkorting(string NLRSAfkorting)
		{
			if (string.IsNullOrEmpty(NLRSAfkorting)) { return string.Empty; }
			NLRSAfkorting = NLRSAfkorting.ToUpper();
			// One leading underscore is dropped, so "_ABC" is looked up as "ABC".
			if (NLRSAfkorting.StartsWith("_"))
			{
				NLRSAfkorting = NLRSAfkorting.Remove(0, 1);
			}

			//Indien nog niet geladen, alsnog lezen
			if (m_CategorieMappings == null || m_CategorieMappings.Count == 0) { LeesTabel(); }
			string retValue = string.Empty;

			// The search stops at the first key in dictionary enumeration order whose value equals
			// the abbreviation exactly. TAG entries are stored with an underscore, so "TAG-…"
			// input finds nothing and gives an empty string.
			foreach (var kvp in m_CategorieMappings.Keys)
			{
				string Waarde;
				if (m_CategorieMappings.TryGetValue(kvp, out Waarde) && Waarde.Equals(NLRSAfkorting))
				{
					retValue = kvp;
					break;
				}
			}
			return retValue;
		}

		/// <summary>
		/// Lees NLRS CategorieNamen
		/// </summary>
		private static void LeesTabel()
		{
			try
			{
				// The new dictionary uses the default ordinal comparer, not the case-insensitive
				// one from the field initializer.
				m_CategorieMappings = new Dictionary<string, string>();
				StreamReader sr =
					new System.IO.StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream(
					"DhRevitCommon.Resources.NLRS_CategorieNamen.txt")
					);
				while (!sr.EndOfStream)
				{
					// Column 0 holds the NLRS code and column 1 the Revit name. A line without a
					// ';' makes regel[1] throw, which ends up in the outer catch.
					string[] regel = sr.ReadLine().Split(new char[] { ';' });
					// Lines with an empty Revit name are skipped.
					if (!string.IsNullOrEmpty(regel[1]))
					{
						//let op! tweede kolom is revit, eerste is NLRS
						try
						{
							string revit = regel[1].Trim().ToUpper();
							string nlrs = regel[0].Trim().ToUpper();
							if (nlrs.StartsWith("TAG-"))
							{
								// Every '-' in the code is replaced, not just the first. For
								// example, "TAG-A-B" becomes "TAG_A_B".
								nlrs = nlrs.Replace("-", "_");
							}
							// For a duplicate Revit name, Add throws ArgumentException and the
							// inner catch ignores it, so the first occurrence is kept.
							m_CategorieMappings.Add(revit, nlrs);
						}
						catch (ArgumentException)
						{
							//Revit voegd revitcategorienamen toe, die al voorkomen.
						}
					}
				}
			}
			catch (Exception ex)
			{
				ex.ToString();
				// Any other failure, such as a missing resource stream, is reported as a
				// DhException to the lookup that triggered loading.
				throw new DhException("Fout bij het inlezen van de NLRS_CategorieNamen en afkortingen.");
			}
		}

	}
}
