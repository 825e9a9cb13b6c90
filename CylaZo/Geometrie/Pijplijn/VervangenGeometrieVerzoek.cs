/*
 * Describes a request for replaced geometry. It holds the inputs of a post-processing request plus
 * a replacer and a flag for keeping 2D and 3D. Its cache key extends the post-processing request's
 * key with the replacer's key. Requests that differ only in their replacer therefore get separate
 * cache entries while sharing the same post-processing key.
 */
using CylaZo.BlokDefinitie;
using CylaZo.Geometrie.Vervangers;
using CylaZo.Sessie;
using CylaZo.WoningInstantie;
using System.Collections.Generic;

namespace CylaZo.Geometrie.Pijplijn
{
    public class VervangenGeometrieVerzoek : GeometrieVerzoek
    {
        public WoningInstantie.WoningInstantie WoningInstantie { get; }
        public string Invalshoek { get; }
        public Gebouwdeel Gebouwdeel { get; }
        public Dictionary<string, double> ParametrisatieKeuzes { get; }
        public GeometrieVervanger Vervanger { get; }
        public bool Behoud2Den3D { get; }

        public VervangenGeometrieVerzoek(WoningInstantie.WoningInstantie woningInstantie, string invalshoek, Gebouwdeel gebouwdeel, string relatie, 
                                         Dictionary<string, double> parametrisatieKeuzes, GeometrieVervanger vervanger, bool behoud2Den3D)
        {
            WoningInstantie = woningInstantie;
            Invalshoek = invalshoek;
            Gebouwdeel = gebouwdeel;
            Relatie = relatie;
            ParametrisatieKeuzes = parametrisatieKeuzes;
            Vervanger = vervanger;
            Behoud2Den3D = behoud2Den3D;
        }

        public override string Key(SessieManager sessieManager)
        {
            string vervangerKey = Vervanger.BepaalKey();
            // Example: post-processing key "P" and replacer key "R" give "P (met vervangingen:
            // R)".
            return MaakNabewerkingsGeometrieVerzoek().Key(sessieManager) + " (met vervangingen: " + vervangerKey + ")";
        }

        /// <summary>
        /// Builds a new request on each call and passes every field except the Vervanger. The
        /// previous step therefore never sees which replacer applies.
        /// </summary>
        public NabewerkteGeometrieVerzoek MaakNabewerkingsGeometrieVerzoek()
        {
            return new NabewerkteGeometrieVerzoek(WoningInstantie, Invalshoek, Gebouwdeel, Relatie, ParametrisatieKeuzes, Behoud2Den3D);
        }
    }
}
