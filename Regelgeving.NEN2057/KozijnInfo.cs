/*
 * Struct of per-kozijn fields; its List fields are references, so copies of the struct share the
 * same lists, and default instances leave them null.
 */
using System.Collections.Generic;

namespace Regelgeving.NEN2057
{
	public struct KozijnInfo
	{
		public string? KozijnNaam;
		public string? RuimteNaam;
		public string? GebiedNaam;
        public GebruiksfunctieEnum Functie;
        public string? FunctieNaam;
        public double Hellingshoek;
		public List<double> Ads;
        public List<double> Alfas;
        public List<double> Betas;
		public List<double> Cbs;
		public double Cu;
		public double Clta;
        public List<double> Aes;
		public List<string?> BelemmeringNamen;
		public List<string?> OverstekNamen;
	}
}
