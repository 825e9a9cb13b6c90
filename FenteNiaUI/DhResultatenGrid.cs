using LorsaLin;

namespace FenteNiaUI
{
	/// <summary>
	/// Grid met de meldingen van een controle of zoekopdracht, één resultaat per rij.
	/// </summary>
	public class DhResultatenGrid : DhReGrid
	{
		private DhResultaten mResultaten;

		public DhResultatenGrid()
		{
			AddVeld("Melding", DhGrid.CelSoorten.Tekst, false, null);
		}

		/// <summary>De titel boven de meldingen.</summary>
		public string Kop
		{
			get { return HaalTitelData(0).Waarde; }
			set { HaalTitelData(0).Waarde = value; }
		}

		public DhResultaten Resultaten
		{
			get { return mResultaten; }
			set { mResultaten = value; }
		}

		public void Toon()
		{
			Clear();
			if (mResultaten != null)
				for (int i = 0; i < mResultaten.Count; i++) VoegRijToe(mResultaten[i]);
		}

		public void VoegRijToe(DhResultaat Resultaat)
		{
			VoegRecordIn(AantalRecords, Resultaat, Resultaat.Melding);
		}

		public DhResultaat GeefResultaat(int RecordIndex)
		{
			return GeefObject<DhResultaat>(RecordIndex);
		}
	}
}
