using DorviNo;
using DhDbData.Opdrachten;

namespace DhDbData.HealthChecks
{
	/// <summary>
	/// Health check: elk speciaal item (merken, bedrijfsvlaggen, NL-SfB) moet in de data aanwezig zijn.
	/// </summary>
	class DhDbChOntbrekendeSpecialeItems
	{
		internal DhDbOpdrachtHealthCheck HC;
		internal DhDbChOntbrekendeSpecialeItems(DhDbOpdrachtHealthCheck HC)
		{
			this.HC = HC;
		}

		internal void CheckOpOntbrekendeSpecialeItems(string HcNaam, ref int AantError, ref string ExtraLogInfo, DhDbKluisDatabase DB)
		{
			AantError += HC.MemDbpManager.ItemSet.ControleerOpOntbrekendeSpecialeItems(true);
		}
	}
}
