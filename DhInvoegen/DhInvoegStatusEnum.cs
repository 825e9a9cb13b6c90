namespace DhInvoegen
{
	/// <summary>
	/// Enumeratie van welke schilen geschikt zijn om mee te gebruiken.
	/// </summary>
	public enum DhInvoegStatusEnum
	{
		/// <summary>
		/// Past
		/// </summary>
		Past,
		/// <summary>
		/// Schil kan worden omgezet. Dit kan gedaan worden. Dit hoeft niet.
		/// </summary>
		OmzettenMag,
		/// <summary>
		/// Schil kan worden omgezet. Dit moet worden gedaan. Schil is te laag voor invoeging.
		/// </summary>
		OmzettenMoet,
		/// <summary>
		/// Past niet. Dit kan niet gemaakt worden omdat de stijl van het kozijn afwijkt.
		/// </summary>
		PastNiet

	}
}
