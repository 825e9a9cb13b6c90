using System.Collections.Generic;
using DhGrid;

namespace FenteNiaUI
{
	/// <summary>
	/// Rijgrid van de recepteditor: één record per rij met het getoonde object als tag, en
	/// standaard kolombreedtes die de panelen opslaan voor kolommen die (nog) niet getoond worden.
	/// </summary>
	public class DhReGrid : DhRijGrid
	{
		private List<int> mDefaultKolomBreedtes = new List<int>();

		public int AantalDefaultKolomBreedtes
		{
			get { return mDefaultKolomBreedtes.Count; }
		}

		public int GeefDefaultKolomBreedte(int Kolom)
		{
			return Kolom < mDefaultKolomBreedtes.Count ? mDefaultKolomBreedtes[Kolom] : 0;
		}

		public void ZetDefaultKolomBreedte(int Kolom, int Breedte)
		{
			while (mDefaultKolomBreedtes.Count <= Kolom) mDefaultKolomBreedtes.Add(0);
			mDefaultKolomBreedtes[Kolom] = Breedte;
		}

		/// <summary>Het object van een record, null buiten de records.</summary>
		protected T GeefObject<T>(int RecordIndex) where T : class
		{
			return RecordIndex >= 0 && RecordIndex < AantalRecords ? GeefRecordTag(RecordIndex) as T : null;
		}

		/// <summary>Maakt het grid leeg en zet de velden met de gegeven titels, de eerste AantalVast niet wijzigbaar; de standaardbreedtes worden toegepast.</summary>
		protected void ZetVelden(int AantalVast, params string[] Titels)
		{
			Clear();
			if (AantalVelden > 0) RemoveVelden(0, AantalVelden);
			for (int i = 0; i < Titels.Length; i++) AddVeld(Titels[i], CelSoorten.Tekst, i >= AantalVast, null);
			for (int i = 0; i < AantalKolommen && i < mDefaultKolomBreedtes.Count; i++)
				if (mDefaultKolomBreedtes[i] > 0) ZetKolomBreedte(i, mDefaultKolomBreedtes[i]);
		}

		/// <summary>Voegt een record in met de gegeven waarden en het object als tag.</summary>
		protected int VoegRecordIn(int RecordIndex, object Tag, params object[] Waarden)
		{
			int Index = InsertRecord(RecordIndex, Tag);
			for (int i = 0; i < Waarden.Length && i < AantalVelden; i++) HaalData(Index, i).Waarde = Waarden[i];
			return Index;
		}
	}
}
