/*
 * Carries the inputs for the '3D BPT' view and exists only to be converted into a
 * NabewerkteGeometrieVerzoek. BPTGeometriePijplijnStap uses that derived request both for the
 * cache and for the mesh key, because Key here always throws.
 */
namespace CylaZo.Geometrie.Pijplijn
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using CylaZo.BlokDefinitie;
    using CylaZo.Sessie;
    using CylaZo.WoningInstantie;

    /// <summary>
    /// Deze wordt niet direct als verzoek gebruikt, maar dient als bron bij het genereren van een
    /// NabewerkteGeometrieVerzoek voor de '3D BPT'-invalshoek.
    /// </summary>
    public class BPTGeometrieVerzoek : GeometrieVerzoek
    {
        public WoningInstantie WoningInstantie { get; }

        public Gebouwdeel Gebouwdeel { get; }

        public Dictionary<string, double> ParametrisatieKeuzes { get; }

        public List<Invalshoek> Invalshoeken { get; }

        public BPTGeometrieVerzoek(
            WoningInstantie woningInstantie,
            Gebouwdeel gebouwdeel,
            string relatie,
            List<Invalshoek> invalshoeken,
            Dictionary<string, double> parametrisatieKeuzes)
        {
            this.WoningInstantie = woningInstantie;
            this.Gebouwdeel = gebouwdeel;
            this.Relatie = relatie;
            this.Invalshoeken = invalshoeken;
            this.ParametrisatieKeuzes = parametrisatieKeuzes;
        }

        /// <summary>
        /// Bouw een verzoek om nabewerkte 3D-geometrie op, gegeven dit verzoek.
        /// </summary>
        /// <returns>Een NabewerkteGeometrieVerzoek</returns>
        public NabewerkteGeometrieVerzoek MaakNabewerkteGeometrieVerzoek()
        {
            // The view name is taken from the first Invalshoek whose name starts with '3D BPT'. If
            // none matches, FirstOrDefault gives null and a null name is passed on; the other
            // values are forwarded unchanged.
            return new NabewerkteGeometrieVerzoek(
                this.WoningInstantie,
                this.Invalshoeken.FirstOrDefault(i => i.Naam.StartsWith("3D BPT"))?.Naam,
                this.Gebouwdeel,
                this.Relatie,
                this.ParametrisatieKeuzes,
                false);
        }

        /// <summary>
        /// This throws on every call, so the request must never be passed directly to a cache or a
        /// key lookup.
        /// </summary>
        public override string Key(SessieManager sessieManager)
        {
            throw new NotImplementedException("Een BPT-verzoek dient alleen als invoer voor een nabewerkingsverzoek; de Key-functie dient niet direct aangeroepen te worden");
        }
    }
}
