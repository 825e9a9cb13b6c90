namespace Regelgeving.GGG97
{
	/// <summary>
	/// The values are the row indexes into Tabel2. Onbekend at -1 must be rejected before any
	/// lookup.
	/// </summary>
	public enum BronspectrumEnum
	{
		Onbekend = -1,
		Buitengeluid = 0,
		Wegverkeer = 1,
		Railverkeer = 2,
		Luchtvaart = 3,
		HavenspoorlijnRdam = 4,
		Popmuziek = 5,
		HouseMuziek = 6
	}
}
