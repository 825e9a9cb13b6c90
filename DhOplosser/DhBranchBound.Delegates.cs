namespace DhOplosser
{
	// Delegates voor het oplossen van een probleem
	public delegate double	DhBranchBoundDoelFunctie(DhBranchBound Probleem, DhBranchBoundOplossing Oplossing);
	/// <summary>
	/// Returns whether the solution meets the problem's constraints.
	/// </summary>
	public delegate bool	DhBranchBroundVoorwaardeFunctie(DhBranchBound Probleem, DhBranchBoundOplossing Oplossing);
	/// <summary>
	/// Returns true to stop the search.
	/// </summary>
	public delegate bool	DhBranchBoundOnderbreekFunctie();
}
