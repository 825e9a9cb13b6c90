/*
 * Lists every path in the document cache in a two-column grid, showing the path and the type name
 * of its content, and reads back which paths the user selected.
 */
using System.Collections.Generic;
using DhDocument;
using DhGrid;
using EldaRio;

namespace DhDocumentUI
{
	/// <summary>
	/// Grid met de bestanden in de documentcache (DhDocumentBeheer): per bestand de naam en de soort inhoud.
	/// </summary>
	public class CacheGrid : DhRijGrid
	{
		private DhContext mContext;

		public CacheGrid()
		{
			AddVeld("Bestand", CelSoorten.Tekst, false, null);
			AddVeld("Inhoud", CelSoorten.Tekst, false, null);
		}

		public DhContext Context
		{
			get { return mContext; }
			set { mContext = value; }
		}

		public void Toon()
		{
			// Clearing first lets repeated calls rebuild the list instead of adding rows; content
			// that GeefInhoud returns as null shows an empty second column.
			Clear();
			foreach (string Pad in DhDocumentBeheer.GeefAlleBestandsNamen())
			{
				LorsaLin.DhBasisObject Inhoud = DhDocumentBeheer.GeefInhoud(Pad);
				int Index = AddRecord(Pad);
				HaalData(Index, 0).Waarde = Pad;
				HaalData(Index, 1).Waarde = Inhoud == null ? "" : Inhoud.GetType().Name;
			}
		}

		public List<string> GeefGeselecteerdePaden()
		{
			List<string> Paden = new List<string>();
			for (int i = 0; i < AantalRecords; i++)
				if (IsCelGeselecteerd(VanRecordIndexNaarRij(i), 0)) Paden.Add((string)GeefRecordTag(i));
			return Paden;
		}

		public void SelecteerAlles()
		{
			for (int i = 0; i < AantalRecords; i++) SelecteerRij(VanRecordIndexNaarRij(i), true, false);
		}
	}
}
