namespace DhGeometrie
{
	public partial class DhGeSchaalSet
	{
		/// <summary>
		///     Schaal waarop vertrekken en hun teksten getoond worden: 1:100, waar ook de ruimtevlakken staan.
		/// </summary>
		public const int cVertrek = 6;
		public const int cRuimteTekst = 6;
	}
}
