using FenteNia;

namespace FenteNiaUI
{
	/// <summary>
	/// Grid met de receptaanroepen van de debugger: per aanroep het recept en de operatie waar het staat.
	/// </summary>
	public class DhCallStackGrid : DhReGrid
	{
		private DhReCallStack mCallStack;

		public DhCallStackGrid()
		{
			AddVeld("Recept", DhGrid.CelSoorten.Tekst, false, null);
			AddVeld("Operatie", DhGrid.CelSoorten.Tekst, false, null);
		}

		public DhReCallStack CallStack
		{
			get { return mCallStack; }
			set { mCallStack = value; }
		}

		public void Toon()
		{
			Clear();
			if (mCallStack == null) return;
			for (int i = 0; i < mCallStack.Count; i++)
			{
				DhReCall Call = mCallStack[i];
				string Naam = Call.Recept.Ouder is FenteNiaDocument ? ((FenteNiaDocument)Call.Recept.Ouder).BestandsNaam : Call.Recept.Naam;
				VoegRecordIn(i, Call, Naam, Call.Operatie == null ? "" : Call.Operatie.ToString());
			}
		}

		public DhReCall GeefCall(int RecordIndex)
		{
			return GeefObject<DhReCall>(RecordIndex);
		}

		public void SelecteerLaatste()
		{
			if (AantalRecords > 0) SelecteerRij(VanRecordIndexNaarRij(AantalRecords - 1), true, true);
		}

		/// <summary>Selecteert de laatste aanroep van het recept.</summary>
		public void SelecteerRecept(DhReRecept Recept)
		{
			for (int i = AantalRecords - 1; i >= 0; i--)
				if (GeefCall(i).Recept == Recept)
				{
					SelecteerRij(VanRecordIndexNaarRij(i), true, true);
					return;
				}
		}
	}
}
