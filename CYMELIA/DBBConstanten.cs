namespace CYMELIA
{
	/// <summary>
	/// Fixed values of the DBB.
	/// </summary>
	internal static class DBBConstanten
	{
		/// <summary>
		/// The popularity that marks a product taken over from the Gouden Gids.
		/// </summary>
		internal const int cGoudenGidsPop94 = 94;
	}
}
