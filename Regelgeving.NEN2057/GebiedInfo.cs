
/*
 * Plain mutable struct of area fields; assignment copies every field, so edits to a copy stay
 * local.
 */
namespace Regelgeving.NEN2057;

public struct GebiedInfo
{
	public GebruiksfunctieEnum Functie;
	public string FunctieNaam;
    public double FunctieOppervlakte;
	public string Naam;
	public double Oppervlakte;
	public double OppervlakteKrijtstreep;
	public double Eis;
	public double PercEis;
	public double Ae;
}
