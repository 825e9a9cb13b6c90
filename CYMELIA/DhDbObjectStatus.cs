namespace CYMELIA
{
	/// <summary>
	/// Status level of database objects as the read calls of the object database take it (their
	/// Niveau byte; 0 is the current state).
	/// </summary>
	public enum DhDbObjectStatus : byte
	{
		Actueel = 0
	}
}
