namespace DhDbData.MemoryDb
{
	/// <summary>
	/// What an opdracht is handed to reach the in-memory database of its partition; the opdrachten
	/// cast it to DhDbMemDbpManager.
	/// </summary>
	public interface IDhDbMemDbpManager
	{
	}
}
