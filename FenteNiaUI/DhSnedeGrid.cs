using FenteNia;

namespace FenteNiaUI
{
	/// <summary>
	/// Grid met de geometrieregels van een Geometrie samenstellen operatie: per rij de geometrievariabele
	/// en de expressies van de snedes waarvoor een expressie is gezet.
	/// </summary>
	public class DhSnedeGrid : DhReGrid
	{
		private DhReOperatieGeometrieSamenstellen mGeoKleiOperatie;

		public DhReOperatieGeometrieSamenstellen GeoKleiOperatie
		{
			get { return mGeoKleiOperatie; }
			set { mGeoKleiOperatie = value; }
		}

		public void Toon()
		{
			ZetVelden(0, "Geometrie", "Snedes");
			if (mGeoKleiOperatie != null)
				for (int i = 0; i < mGeoKleiOperatie.GeometrieRegels.Count; i++) VoegRijToe(mGeoKleiOperatie.GeometrieRegels[i]);
		}

		public void VoegRijToe(DhReSnedeMappings Regel)
		{
			VoegRecordIn(AantalRecords, Regel, Regel.GeometrieVariabele, Snedes(Regel));
		}

		static string Snedes(DhReSnedeMappings Regel)
		{
			string Tekst = "";
			for (int i = 0; i < Regel.Count; i++)
				if (Regel[i].Expressie != "-1" && Regel[i].Expressie != "")
					Tekst += (Tekst == "" ? "" : ", ") + Regel[i].Type + " = " + Regel[i].Expressie;
			return Tekst;
		}

		public DhReSnedeMappings GeefSnedeMappings(int RecordIndex)
		{
			return GeefObject<DhReSnedeMappings>(RecordIndex);
		}

		public void VerwijderSnedeMappings(DhReSnedeMappings Regel)
		{
			int Index = ZoekRecordTag(Regel, false);
			if (Index >= 0) RemoveRecord(Index);
		}

		/// <summary>Neemt de geometrievariabele van de rij van Regel over; false als de rij er niet is.</summary>
		public bool LeesSnedeMappings(DhReSnedeMappings Regel)
		{
			int Index = ZoekRecordTag(Regel, false);
			if (Index < 0) return false;
			Regel.GeometrieVariabele = (HaalData(Index, 0).Waarde as string) ?? "";
			return true;
		}
	}
}
