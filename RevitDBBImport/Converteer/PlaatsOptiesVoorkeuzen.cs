/*
 * Names placement choices by fixed integer codes, with None as zero for an unset choice.
 */
namespace RevitDBBImport.Converteer
{
	public enum PlaatsOptiesVoorkeuzen
	{
		None = 0,
		Funderingsbalk = 161,
		Vloerrand = 231,
		Goot = 271,
		Boeiboord = 272,
		Profiel = 280,
		Balk = 281,
		Trapboom = 241,
		Railing = 341,
		Raamdorpel = 212,
		Plint = 213,
		Plintsparing = 214,
		Kozijnstijl = 311
	}
}
