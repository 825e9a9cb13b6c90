
/*
 * Mutable struct of per-ruimte fields; its nullable string fields default to null.
 */
namespace Regelgeving.NEN2057;

public struct RuimteInfo
{
	public GebruiksfunctieEnum Functie;
	public string? FunctieNaam;
	public string? GebiedNaam;
	public string? RuimteNaam;
	public double Oppervlakte;
	public double Eis;
    public double Ae;
}
