namespace ZenneZo
{
	/// <summary>
	/// Values are implicit from zero. Inserting a member shifts those after it.
	/// </summary>
	public enum MateriaalNaamgeving
	{
		BCB,
		RevitGG,
		RevitNLRS,
		// the naming schemes 118's conversion chooses from
		Nieuw, solradex20
	}
}
