namespace DhInvoegen
{
	/// <summary>
	/// Verjonging ten behoeve van een aantal gevallen waarbij ruimte nodig is in de gevel.
	/// </summary>
	public class DhInvoegVerjonging
	{
		private bool mIsNodig;

		public DhInvoegVerjonging()
		{
			mIsNodig = false;
		}

		public bool IsNodig
		{
			get { return mIsNodig; }
			set { mIsNodig = value; }
		}

		/// <summary>
		/// The body is empty, so setting IsNodig adds no geometry here.
		/// </summary>
		public void VoegGeometrieToe(DhGeometrie.DhGeGeometrie Container, DhInvoegSchil InvoegSchil, DhInvoegPunten OplossingsPunten)
		{
		}
	}
}
