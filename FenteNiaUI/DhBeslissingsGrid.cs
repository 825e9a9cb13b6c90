/*
 * Shows a decision table as a grid. Column 0 holds a rule's condition, and each later column holds
 * the value expression for one variable to set, in list order. Each row carries its
 * DhReBeslissingsRegel as its tag, so rows are found through the rule object and not by position.
 * Edits in the grid reach the rule only when LeesBeslissingsRegel copies them back.
 */
using System.Collections.Generic;
using FenteNia;

namespace FenteNiaUI
{
	/// <summary>
	/// Grid met een beslissingstabel: per rij een beslissingsregel, de eerste kolom de conditie en dan
	/// per te zetten variabele de waarde-expressie.
	/// </summary>
	public class DhBeslissingsGrid : DhReGrid
	{
		private DhReOperatieBeslissingsTabel mBeslissingsTabelOperatie;

		public DhReOperatieBeslissingsTabel BeslissingsTabelOperatie
		{
			get { return mBeslissingsTabelOperatie; }
			set { mBeslissingsTabelOperatie = value; }
		}

		public void Toon()
		{
			List<string> Titels = new List<string> { "Conditie" };
			// Without an operation, the grid gets only the Conditie column and no rows.
			if (mBeslissingsTabelOperatie != null) Titels.AddRange(mBeslissingsTabelOperatie.TeZettenVariabelen);
			ZetVelden(0, Titels.ToArray());
			if (mBeslissingsTabelOperatie != null)
				for (int i = 0; i < mBeslissingsTabelOperatie.BeslissingsRegels.Count; i++) VoegRijToe(mBeslissingsTabelOperatie.BeslissingsRegels[i]);
		}

		public void VoegRijToe(DhReBeslissingsRegel Regel)
		{
			VoegRijToe(AantalRecords, Regel);
		}

		public void VoegRijToe(int Index, DhReBeslissingsRegel Regel)
		{
			List<object> Waarden = new List<object> { Regel.ConditieExpressie };
			Waarden.AddRange(Regel.WaardeExpressies);
			// A negative Index appends the row at the end. The rule is stored as the row's tag,
			// which is what ZoekRecordTag matches against.
			VoegRecordIn(Index < 0 ? AantalRecords : Index, Regel, Waarden.ToArray());
		}

		public DhReBeslissingsRegel GeefBeslissingsRegel(int RecordIndex)
		{
			return GeefObject<DhReBeslissingsRegel>(RecordIndex);
		}

		public int ZoekBeslissingsRegel(DhReBeslissingsRegel Regel)
		{
			return ZoekRecordTag(Regel, false);
		}

		public void VerwijderBeslissingsRegel(DhReBeslissingsRegel Regel)
		{
			int Index = ZoekRecordTag(Regel, false);
			if (Index >= 0) RemoveRecord(Index);
		}

		public void VoegKolomToe(string VariabeleNaam)
		{
			// Value column Veld maps to WaardeExpressies[Veld - 1] because column 0 is the
			// condition. For example, a third variable column gets index 3 and shows
			// WaardeExpressies[2], or "" when the rule has fewer expressions.
			int Veld = AddVeld(VariabeleNaam, DhGrid.CelSoorten.Tekst, true, null);
			for (int i = 0; i < AantalRecords; i++)
			{
				List<string> Waarden = GeefBeslissingsRegel(i).WaardeExpressies;
				HaalData(i, Veld).Waarde = Veld - 1 < Waarden.Count ? Waarden[Veld - 1] : "";
			}
		}

		public void VerwijderBeslissingsKolom(string VariabeleNaam)
		{
			// Starts at 1 so the condition column is never removed. Only the first column with a
			// matching title is removed.
			for (int i = 1; i < AantalVelden; i++)
				if (HaalTitelData(i).Waarde == VariabeleNaam)
				{
					RemoveVeld(i);
					return;
				}
		}

		/// <summary>Neemt de conditie en waarden van de rij van Regel over; false als de rij er niet is.</summary>
		public bool LeesBeslissingsRegel(DhReBeslissingsRegel Regel)
		{
			int Index = ZoekRecordTag(Regel, false);
			if (Index < 0) return false;
			// An empty cell (null) is stored as "".
			Regel.ConditieExpressie = (HaalData(Index, 0).Waarde as string) ?? "";
			for (int i = 1; i < AantalVelden; i++)
			{
				string Waarde = (HaalData(Index, i).Waarde as string) ?? "";
				// Grows the rule's list when the grid has more columns than the rule has
				// expressions; the list is never shortened.
				if (i - 1 < Regel.WaardeExpressies.Count) Regel.WaardeExpressies[i - 1] = Waarde;
				else Regel.WaardeExpressies.Add(Waarde);
			}
			return true;
		}
	}
}
