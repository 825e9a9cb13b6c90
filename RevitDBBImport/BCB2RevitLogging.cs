/*
 * Appends one semicolon-separated row per call to a daily CSV log, but only when the log folder
 * already exists. The constructor does all the work: it checks the folder, creates the day's file
 * with a header row built from the static title list when the file is missing, then appends the
 * element's data. Any exception inside is swallowed.
 */
using System.Collections.Generic;

using System;
using System.IO;

using DhBerichtenService;

namespace RevitDBBImport
{
	public class BCB2RevitLogging
	{

		public BCB2RevitLogging(string naamElement, string conversieTrap, converteer cvs)
		{
			try
			{
				if (!BestaatLogFolder())
				{
					return;
				}

				// The argument is already a full path, and Path.Combine inside returns a rooted
				// second argument unchanged.
				if (!BestaatLogBestand(Path.Combine(Foldernaam, Bestandnaam)))
				{
					using (StreamWriter sw = File.CreateText(Path.Combine(Foldernaam, Bestandnaam)))
					{
						SchrijfEersteRegel(sw);
					}
				}

				using (StreamWriter sw = File.AppendText(Path.Combine(Foldernaam, Bestandnaam)))
				{
					string revitSchil = cvs.geefEigenschapUitBCB("revit_schil");
					string revitMaterialClas = cvs.geefEigenschapUitBCB("revit material class");

					// Ten fields in the same order as the header titles; with no Bericht the three
					// text fields are empty and the placement action falls back to the enum's
					// default.
					string stringData = string.Format("{0};{1};{2};{3};{4};{5};{6};{7};{8};{9}",
													  naamElement,
													  cvs.Bericht != null ? cvs.Bericht.IFCKlasse : "",
													  cvs.Bericht != null ? cvs.Bericht.PlaatsingsLaag : "",
													  cvs.Bericht != null ? cvs.Bericht.RevitCategory : "",
													  revitSchil,
													  revitMaterialClas,
													  conversieTrap,
													  cvs.FamilySjabloonNaam,
													  cvs.BcbRevitTemplateOverride,
													  cvs.Bericht != null ? cvs.Bericht.PlaatsingsActie : default(DhBerichtenService.DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie));
					sw.WriteLine(stringData);
				}
			}
			catch (Exception)
			{
				// nothing
			}
		}


		#region Properties
		private string Foldernaam
		{
			get
			{
				return @"c:\temp\BcbNaarRevitLogging";
			}
		}


		private string Bestandnaam
		{
			get
			{
				DateTime nu = DateTime.Today;

				// Day 5 of month 3 gives "5_3_<year>.csv", with no zero padding, so each day gets
				// its own file.
				return $"{nu.Day}_{nu.Month}_{nu.Year}.csv";
			}
		}
		#endregion


		#region Private methods
		private bool BestaatLogFolder()
		{
			if (!Directory.Exists(Foldernaam))
			{
				return false;
			}

			return true;
		}


		private bool BestaatLogBestand(string bestandNaam)
		{
			if (!BestaatLogFolder())
			{
				return false;
			}

			return File.Exists(Path.Combine(Foldernaam, bestandNaam));
		}


		private void SchrijfEersteRegel(StreamWriter sw)
		{
			if (sw == null)
			{
				return;
			}

			string stringData = string.Empty;
			foreach(string titel in titels)
			{
				stringData += titel;
				stringData += ";";
			}
			// Removes the separator added after the last title.
			stringData = stringData.TrimEnd(';');

			sw.WriteLine(stringData);
		}
		#endregion


		#region Private data
		/// <summary>
		/// Order must match the fields written by the constructor's format string.
		/// </summary>
		static List<string> titels = new List<string>()
		{
			"Naam",
			"IfcClass",
			"NlSfb",
			"revit_category",
			"revit_schil",
			"revit material class",
			"conversie",
			"template naam",
			"data template naam",
			"plaatsing"
		};
		#endregion
	}
}
