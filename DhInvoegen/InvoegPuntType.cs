namespace DhInvoegen
{
	/// <summary>
	/// Types van punten in een invoeging
	/// </summary>
	public enum InvoegPuntType
	{
		/// <summary>
		/// De buitenkant van het buitenblad.
		/// </summary>
		BuitenkantBuitenblad,
		/// <summary>
		/// De binnenkant van het buitenblad.
		/// </summary>
		BinnenkantBuitenblad,
		/// <summary>
		/// De buitenkant van het binnenblad.
		/// </summary>
		BuitenkantBinnenblad,
		/// <summary>
		/// De binnenkant van het binnenblad.
		/// </summary>
		BinnenkantBinnenblad,
		/// <summary>
		/// De plaatsing punt van het kozijn zoals bepaalt door de kozijnenmodule, ten opzichte van het binnenblad
		/// </summary>
		PlaatsingKozijn,
		/// <summary>
		/// Het referentie punt in het kozijn om aan te sluiten in de gevel.
		/// </summary>	
		AansluitingKozijn,
		/// <summary>
		/// De plaatsing punt van het kozijn zoals bepaalt door de kozijnenmodule, ten opzichte van het ontwerp
		/// </summary>
		ReferentievlakKozijn,
		/// <summary>
		/// Eindpunt van de aftimmerlat, wordt berekend vanuit de de archieftekening snede omdat er geen vast lokaal stelsel in de archieftekening is.
		/// </summary>
		EindAftimmerlat,
		/// <summary>
		/// Eindpunt van de isolatie
		/// </summary>
		EindIsolatie,
		/// <summary>
		/// Punt op de buitenkant van het binnenblad waarin de folie moet eindigen.
		/// </summary>
		BuitenkantBinnenbladAansluitingFolie,
		/// <summary>
		/// De voorkant van de spouwlat.
		/// </summary>
		VoorkantSpouwlat,
		/// <summary>
		/// Een punt op buitenkant binnenblad (gemeten op het hart van het invoegkozijn) waar de aftimmerlat minimaal moet beginnen.
		/// Berekend voor bepaling van Intermediaire invoegobjecten.
		/// </summary>
		BeginAftimmerlat,
		/// <summary>
		/// Vloerinvoeging/vliesrand: hoogte bepaling van de lood_verticaal profiel
		/// </summary>
		BeginLood,
		/// <summary>
		/// Corner profile point.
		/// </summary>
		HoekProfiel

	}
}
