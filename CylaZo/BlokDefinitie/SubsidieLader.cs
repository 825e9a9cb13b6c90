using System.Collections.Generic;
using System.IO;
using FlexCel.XlsAdapter;

namespace CylaZo.BlokDefinitie
{
	/// <summary>
	/// Leest de subsidieregelingen en subsidies in vanuit een excelblad
	/// </summary>
	public class SubsidieLader
	{
		private readonly Dictionary<Regeling, List<string>> mBeschikbareSubsidieMaatregels = new Dictionary<Regeling, List<string>>();

		/// <summary>
		/// Deze klasse is een simpele container voor een key die bestaat uit de naam, de verstrekker en de doelgroep
		/// </summary>
		public class Regeling
		{
			/// <summary>
			/// Initialiseert een nieuw exemplaar van <see cref="Regeling"/>
			/// </summary>
			/// <param name="naam">Naam van de regeling</param>
			/// <param name="verstrekker">Grant provider</param>
			/// <param name="doelgroep">Target group</param>
			public Regeling(string naam, string verstrekker, string doelgroep)
			{
				Naam = naam;
				Verstrekker = verstrekker;
				Doelgroep = doelgroep;
			}

			/// <summary>
			/// Name van de regeling
			/// </summary>
			public string Naam { get; }

			/// <summary>
			/// Verstrekker van de regeling
			/// </summary>
			public string Verstrekker { get; }
			
			/// <summary>
			/// Target group for the grant (e.g. household)
			/// </summary>
			public string Doelgroep { get; }

			/// <summary>
			/// Only the name counts to determine equal
			/// </summary>
			public override bool Equals(object obj)
			{
				// Only the name is compared, so two rows with the same scheme name but a different
				// provider or target group count as one key, and the first one read is kept.
				return (obj as Regeling)?.Naam == Naam;
			}

			public override int GetHashCode()
			{
				return Naam.GetHashCode();
			}
		}

		/// <summary>
		/// Deze methode leest de subsidieregelingen en subsidies in vanuit een excelblad 
		/// </summary>
		/// <param name="subsidieBestandPad">Complete pad van de subsidielijst excelblad</param>
		public Dictionary<Regeling, List<string>> LaadSubsidies(string subsidieBestandPad)
		{
			if (!File.Exists(subsidieBestandPad))
			{
				// A missing file gives a new empty dictionary and leaves the previous result
				// untouched.
				return new Dictionary<Regeling, List<string>>();
			}
			XlsFile xlsFile = new XlsFile(subsidieBestandPad)
			{
				ActiveSheet = 1
			};
			// The shared dictionary is cleared on every load, so the returned dictionary is the
			// same instance each time and an earlier result is overwritten.
			mBeschikbareSubsidieMaatregels.Clear();

			Regeling actieveSubsidieRegeling = null;
			// Row 1 is a header. A scheme stays active over the following rows until column 2
			// holds a new non-empty name.
			for (int row = 2 ; row <= xlsFile.RowCount; row++)
			{
				actieveSubsidieRegeling = GeefActieveSubsidieRegeling(xlsFile, row, actieveSubsidieRegeling);

				VoegSubsidieMaatregelToe(xlsFile, row, actieveSubsidieRegeling);
			}

			return mBeschikbareSubsidieMaatregels;
		}

		/// <summary>
		/// Geeft de regeling van de gegeven rij terug, of de actieve regeling als de rij geen regeling bevat
		/// </summary>
		private Regeling GeefActieveSubsidieRegeling(XlsFile xlsFile, int row, Regeling actieveSubsidieRegeling)
		{
			// Only a non-empty text in column 2 starts a new scheme. Numbers or empty cells keep
			// the current scheme, so measure rows can follow beneath it.
			if (xlsFile.GetCellValue(row, 2) is string subsidieRegeling)
			{
				if (!string.IsNullOrEmpty(subsidieRegeling))
				{
					string verstrekker = xlsFile.GetCellValue(row, 6) as string;
					string beschikbaarVoor = xlsFile.GetCellValue(row, 7) as string;
					actieveSubsidieRegeling = new Regeling(subsidieRegeling, verstrekker, beschikbaarVoor);
					// When a scheme name repeats further down, its measures are added to the
					// existing list rather than a new one.
					if (!mBeschikbareSubsidieMaatregels.ContainsKey(actieveSubsidieRegeling))
					{
						mBeschikbareSubsidieMaatregels.Add(actieveSubsidieRegeling, new List<string>());
					}
				}
			}

			return actieveSubsidieRegeling;
		}

		/// <summary>
		/// Voegt de subsidiemaatregel van de gegeven rij toe aan de actieve regeling
		/// </summary>
		private void VoegSubsidieMaatregelToe(XlsFile xlsFile, int row, Regeling actieveSubsidieRegeling)
		{
			// Measures that appear before the first scheme row have no scheme to belong to and are
			// skipped.
			if (string.IsNullOrEmpty(actieveSubsidieRegeling?.Naam))
			{
				return;
			}

			if (xlsFile.GetCellValue(row, 3) is string subsidie)
			{
				if (!string.IsNullOrEmpty(subsidie))
				{
					// Duplicate measure names within one scheme are stored only once, in the order
					// they are first read.
					if (!mBeschikbareSubsidieMaatregels[actieveSubsidieRegeling].Contains(subsidie))
					{
						mBeschikbareSubsidieMaatregels[actieveSubsidieRegeling].Add(subsidie);
					}
				}
			}
		}
	}
}
