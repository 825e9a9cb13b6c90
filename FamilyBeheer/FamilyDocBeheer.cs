/*
 * Finds, loads and removes Revit families and their types. Lookups first scan the project's Family
 * or FamilySymbol elements, collected with a class filter; some overloads fill a caller's list
 * through a ref argument so later calls can reuse it. When a family is not in the project, a
 * matching .rfa file is searched for in the configured library folder and loaded. Around every
 * load from a path, the .txt beside the file is moved to .tmp, and a .tsp file, if present, is
 * moved into its place. A finally step moves the .tmp back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using DhRevitAlgemeen;

namespace FamilyBeheer
{
	// ---------------------------------------------------------------------------
	public class FamilyDocBeheer
	{
		// ---------------------------------------------------------------------------
		public static Family HaalFamilyUitProjectOfBibliotheek(Document doc, string familyName, bool forceer)
		{
			Family family = null;
			// With forceer set, the project is not searched and the family is loaded from the
			// library file even if a family of that name is already present.
			if (!forceer)
			{
				family = HaalFamilyUitProjectOpBasisVanFamilyNaam(doc, familyName);
				if (family != null) return family;
			}
			// haalt vanuit ingestelde bibliotheek alle families en zoekt op basis van bestandnaam de gewenste 
			var TitleBlockPath = Path.Combine(DhRevitAlgemeen.PluginBasisFolder.Pad, FamilyConfig.Default.Families); // "Families"
			// The match is on the file name with ".rfa" removed, compared case-insensitively, so
			// "Deur.rfa" matches "deur". The listing call also deletes files with extra dots in
			// their names.
			var FileName = GetFileLijstZonderRfaBackup(TitleBlockPath)
				.Where(c => c.GetFileName().Replace(".rfa", "").ToLower() == familyName.ToLower()).FirstOrDefault();
			// With no matching file, the method returns null.
			if (!string.IsNullOrEmpty(FileName))
				family = HaalFamilyOpBasisVanPadNaam(doc, FileName, false);
			return family;
		}


		// ---------------------------------------------------------------------------
		public static FamilySymbol HaalFamilySymbolUitProject(Document doc, string symbolname, string famname, ref List<FamilySymbol> symbolenLijst)
		{
			// Passing null builds the list here, and the ref hands it back to the caller so
			// repeated calls skip the collector.
			if (symbolenLijst == null)
				symbolenLijst = BepaalFamilySymbolenLijst(doc);
			// Both the type name and its family name must match exactly, case-sensitively, unlike
			// the family lookup below; the first match wins, or null is returned.
			return symbolenLijst.Where(c => c.Name == symbolname && c.Family.Name == famname).FirstOrDefault();
		}

		// ---------------------------------------------------------------------------
		public static List<FamilySymbol> BepaalFamilySymbolenLijst(Document doc)
		{
			var filter = new ElementClassFilter(typeof(FamilySymbol));
			var collector = new FilteredElementCollector(doc);
			collector.WherePasses(filter);
			return collector.OfType<FamilySymbol>().ToList();
		}

		// ---------------------------------------------------------------------------
		public static Family HaalFamilyUitProjectOpBasisVanFamilyNaam(Document doc, string famname, ref List<Family> familielijst)
		{
			if (familielijst == null)
				familielijst = BepaalFamilieDefinitieLijst(doc);
			// Comparison is case-insensitive, and the first family found wins.
			return familielijst.Where(c => c.Name.ToLower() == famname.ToLower()).FirstOrDefault();
		}

		// ---------------------------------------------------------------------------
		public static Family HaalFamilyUitProjectOpBasisVanFamilyNaam(Document doc, string famname)
		{
			// No list is kept, so each call collects every family in the document again.
			List<Family> familielijst = null;
			return HaalFamilyUitProjectOpBasisVanFamilyNaam(doc, famname, ref familielijst);
		}

		// ---------------------------------------------------------------------------
		public static List<Family> BepaalFamilieDefinitieLijst(Document doc)
		{
			var ClassFilter = new ElementClassFilter(typeof(Family));
			var fccollector = new FilteredElementCollector(doc);
			fccollector.WherePasses(ClassFilter);
			return fccollector.OfType<Family>().ToList();
		}

		// ---------------------------------------------------------------------------
		public static void VerwijderFamilyIndienAanwezig(Document doc, string Name)
		{
			var ClassFilter = new ElementClassFilter(typeof(Family));
			var fccollector = new FilteredElementCollector(doc);
			fccollector.WherePasses(ClassFilter);
			// The name must match exactly, including case, and only the first family found is
			// deleted.
			var x = fccollector.OfType<Family>().ToList().Where(c => c.Name == Name).FirstOrDefault();
			// Deleting changes the document, so Revit requires this call to run inside an open
			// transaction.
			if (x != null) doc.Delete(x.Id);
		}


		// ---------------------------------------------------------------------------
		public static Family HaalFamilyOpBasisVanPadNaam(Document Doc, string PadNaam)
		{
			return HaalFamilyOpBasisVanPadNaam(Doc, PadNaam, true);
		}
		// ---------------------------------------------------------------------------
		public static Family HaalFamilyOpBasisVanPadNaam(Document Doc, string PadNaam, bool ZoekOokInProject)
		{
			// Bepaal eerst family naam va uit bestandlocatie
			// en zoek naam dan op in eventueel geladen family's
			// Load Family files
			string padtxt, padtmp;
			// This swap must always be paired with TypeSelectorFileIn in the finally block, or the
			// .txt stays renamed to .tmp.
			TypeSelectorFileUit(PadNaam, out padtxt, out padtmp);
			// For example, "Deur.rfa" gives "Deur", the name used for the project lookups.
			var FamilyName = Path.GetFileName(PadNaam).Replace(".rfa", "");
			var Family = default(Family);
			try
			{
			if (ZoekOokInProject)
				Family = HaalFamilyUitProjectOpBasisVanFamilyNaam(Doc, FamilyName);
			if (Family == null)
			{
				// On false the family is looked up in the project; a message is shown only if it is not there.
				if (Doc.LoadFamily((PadNaam), out Family) == false)
				{
					Family = HaalFamilyUitProjectOpBasisVanFamilyNaam(Doc, FamilyName);
					if (Family == null)
						MessageBox.Show(PadNaam + " niet gevonden");
				}
			}
			else
			{
				// Here the family is already in the project, so only the types listed in the
				// swapped-in .txt are loaded. That file exists at this point only when both a .txt
				// and a .tsp were present before the swap.
				List<string> Types = new List<string>();
				if (File.Exists(padtxt))
				{
					LeesFamilyTypesUitBestand(padtxt, Types);
					foreach (string Type in Types)
						Doc.LoadFamilySymbol(PadNaam, Type);
				}
			}
			}
			finally
			{
				// Runs even when loading throws, so the original .txt is always put back.
				TypeSelectorFileIn(padtxt, padtmp);
			}
			return Family;
		}
		// ---------------------------------------------------------------------------
		private static void LeesFamilyTypesUitBestand(string padtxt, List<string> Types)
		{
			TextReader ttt = new StreamReader(padtxt);
			try
			{
			string sss = ttt.ReadLine();
			int Headerline = 0;
			char CharSep = ';';

			while (sss != null)
			{
				if (Headerline == 0)
				{
					// The first line is a header, and its first character sets the field
					// separator. An empty header line throws here.
					CharSep = sss[0];
				}
				else
				{
					// For example, with separator ';', the line "900x2100;0.9" adds the type
					// "900x2100".
					string[] arr = sss.Split(new char[] { CharSep });
					string TypeNaam = arr[0];
					Types.Add(TypeNaam);
				}
				sss = ttt.ReadLine();
				Headerline += 1;
			}

			}
			finally
			{
				// Closing in finally releases the file even if reading fails, so the .txt can be
				// moved back afterwards.
				ttt.Close();
			}
		}

		// ---------------------------------------------------------------------------
		private static void TypeSelectorFileIn(string padtxt, string padtmp)
		{
			// When padtmp equals padtxt, no swap took place, and nothing is restored. Otherwise
			// any .txt placed by the swap is deleted, and the saved .tmp becomes the .txt again.
			if (File.Exists(padtmp) && padtmp != padtxt)
			{
				if (File.Exists(padtxt)) File.Delete(padtxt);
				File.Move(padtmp, padtxt);
			}
		}

		// ---------------------------------------------------------------------------
		private static void TypeSelectorFileUit(string PadNaam, out string padtxt, out string padtmp)
		{
			// For "Deur.rfa", this gives padtxt "Deur.txt", padtsp "Deur.tsp" and, after the swap,
			// padtmp "Deur.tmp". Without an existing .txt, padtmp stays equal to padtxt.
			padtxt = PadNaam.Replace(".rfa", ".txt");
			padtmp = padtxt;
			var padtsp = padtmp.Replace(".txt", ".tsp");
			if (File.Exists(padtxt))
			{
				padtmp = padtxt.Replace(".txt", ".tmp");
				File.Move(padtxt, padtmp);
				if (File.Exists(padtsp))
					File.Move(padtsp, padtxt);
			}
		}

		/// ---------------------------------------------------------------------------
		private static List<string> GetFileLijstZonderRfaBackup(string SelectedFolder)
		{
			List<string> FileLijst = new List<string>();
			FileLijst = new List<string>();
			// Searches the folder and all its subfolders.
			var aaa = Directory.GetFiles(SelectedFolder, "*.rfa", SearchOption.AllDirectories);
			for (int I = 0; I < aaa.Length; I++)
			{
				// Any file whose name has three or more dot-separated parts, such as
				// "Deur.0001.rfa", is deleted from disk and left out of the list.
				if (Path.GetFileName(aaa[I]).Split('.').Length >= 3)
				{
					File.Delete(aaa[I]);
					continue;
				}
				FileLijst.Add(aaa[I]);
			}
			return FileLijst;
		}
	}
}
