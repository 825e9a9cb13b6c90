using FenteNia;

namespace FenteNiaUI
{
	/// <summary>
	/// Grid met de variabelekoppelingen van een operatie: per rij de bron (parameter of variabele van het
	/// aangeroepen recept) en de expressie die eraan wordt doorgegeven; met InfoTonen ook de omschrijving
	/// van de bronvariabele.
	/// </summary>
	public class DhVarMappingGrid : DhReGrid
	{
		private DhReVariabelenMapping mVarMaps;
		private DhReVariabelen mVariabelen;
		private bool mInfoTonen;

		public DhReVariabelenMapping VarMaps
		{
			get { return mVarMaps; }
			set { mVarMaps = value; }
		}

		public DhReVariabelen Variabelen
		{
			get { return mVariabelen; }
			set { mVariabelen = value; }
		}

		public bool InfoTonen
		{
			get { return mInfoTonen; }
			set { mInfoTonen = value; }
		}

		public void Toon()
		{
			if (mInfoTonen) ZetVelden(1, "Bron", "Doel", "Omschrijving");
			else ZetVelden(1, "Bron", "Doel");
			if (mVarMaps != null)
				for (int i = 0; i < mVarMaps.Count; i++) VoegRijToe(mVarMaps[i]);
		}

		public void VoegRijToe(DhReVariabeleMapping VarMap)
		{
			DhReVariabele Var = mVariabelen == null ? null : mVariabelen[VarMap.Bron];
			VoegRecordIn(AantalRecords, VarMap, VarMap.Bron, VarMap.Doel, Var == null ? "" : Var.Omschrijving);
		}

		public DhReVariabeleMapping GeefVarMap(int RecordIndex)
		{
			return GeefObject<DhReVariabeleMapping>(RecordIndex);
		}

		public void VerwijderVarMap(DhReVariabeleMapping VarMap)
		{
			int Index = ZoekRecordTag(VarMap, false);
			if (Index >= 0) RemoveRecord(Index);
		}

		/// <summary>Neemt de doelexpressie van de rij van VarMap over; false als de rij er niet is.</summary>
		public bool LeesVarMap(DhReVariabeleMapping VarMap)
		{
			int Index = ZoekRecordTag(VarMap, false);
			if (Index < 0) return false;
			VarMap.Doel = (HaalData(Index, 1).Waarde as string) ?? "";
			return true;
		}
	}
}
