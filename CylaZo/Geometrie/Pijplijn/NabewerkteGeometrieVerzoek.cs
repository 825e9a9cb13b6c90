/*
 * Describes a request for post-processed geometry of one building part in one dwelling. It exposes
 * the part's recipe list, derives the viewpoint and source requests that feed it, and builds a key
 * text. The key combines the viewpoint key, each loadable recipe with its input values, and the
 * parameter choices relevant to the source geometry.
 */
using CylaZo.Sessie;
using System.Collections.Generic;
using CylaZo.WoningInstantie;
using CylaZo.BlokDefinitie;
using System.Linq;

namespace CylaZo.Geometrie.Pijplijn
{
    /// <summary>
    /// Beschrijft het object dat naar de geometriepijplijn gestuurd wordt om een specifieke eindresulaat te verkrijgen,
    /// bijvoorbeeld enkel de buitenoppervlakken van een bouwmassa, waarop de gevelopening geometrie zal moeten worden afgetrokken.
    /// </summary>
    public class NabewerkteGeometrieVerzoek : GeometrieVerzoek
    {
        /// <summary>
        /// De woning die wordt afgebeeld
        /// </summary>
        public WoningInstantie.WoningInstantie WoningInstantie { get; }

        public string Invalshoek { get; }

        /// <summary>
        /// B.v. bouwmassa, gevelopening.
        /// </summary>
        public Gebouwdeel Gebouwdeel { get; }

        /// <summary>
        /// Bij het herberekenen van de blok geometrie moeten er soms parameters ingevuld worden.
        /// </summary>
        public Dictionary<string, double> ParametrisatieKeuzes { get; }


        /// <summary>
        /// Forwarded to the viewpoint request, where true adds " (2D + 3D)" to its key.
        /// </summary>
        public bool Behoud2Den3D { get; }

        public NabewerkteGeometrieVerzoek(WoningInstantie.WoningInstantie woningInstantie, string invalshoek, Gebouwdeel gebouwdeel, string relatie, Dictionary<string, double> parametrisatieKeuzes, bool behoud2Den3D)
        {
            WoningInstantie = woningInstantie;
            Invalshoek = invalshoek;
            Gebouwdeel = gebouwdeel;
            Relatie = relatie;
            ParametrisatieKeuzes = parametrisatieKeuzes;
            Behoud2Den3D = behoud2Den3D;

        }

        /// <summary>
        /// A null Gebouwdeel gives an empty collection instead of throwing.
        /// </summary>
        public IEnumerable<NabewerkingsRecept> GeefNabewerkingsRecepten()
        {
            return Gebouwdeel?.NabewerkingsRecepten ?? new System.Collections.ObjectModel.ObservableCollection<NabewerkingsRecept>();
        }

        public override string Key(SessieManager sessieManager)
        {
            var invalshoekGeometrieVerzoek = MaakInvalshoekGeometrieVerzoek();
            var invalshoekKey = invalshoekGeometrieVerzoek.Key(sessieManager);
            var nabewerkingVerzoeken = GeefNabewerkingsRecepten()
                .Select(nabewerkingsRecept =>
                {
                    // A recipe that the session's pipeline cannot load contributes null and is
                    // left out of the text.
                    if (sessieManager.GeometriePijplijn.BepaalNabewerkingsRecept(new NabewerkingsReceptGeometrieVerzoek(nabewerkingsRecept.ReceptNaam, WoningInstantie.Definitie.SubMap)) == null)
                    {
                        return null;
                    }

                    var invoerWaardes = nabewerkingsRecept.Invoer.BepaalInvoerWaardes(WoningInstantie, Gebouwdeel);

                    if (invoerWaardes == null)
                    {
                        return null;
                    }

                    // For example, " (nabewerkt door Raam.dhr met invoer: breedte=1.2,
                    // type=null)". Null values are written as "null".
                    var invoerContext = string.Join(@", ", invoerWaardes.Select(waarde => waarde.Key + "=" + (waarde.Value?.ToString() ?? "null")));
                    return " (nabewerkt door " + nabewerkingsRecept.ReceptNaam + ".dhr met invoer: " + invoerContext + ")";
                }).ToList();

            var nabewerkingTekst = "ongewijzigd";
            // If every entry is null, the text stays "ongewijzigd". Otherwise null entries join as
            // empty strings, so only loadable recipes appear.
            if (nabewerkingVerzoeken.Any(nabewerking => !string.IsNullOrEmpty(nabewerking)))
            {
                nabewerkingTekst = "nabewerkt met " + string.Join(@"", nabewerkingVerzoeken);
            }

            var bronVerzoek = invalshoekGeometrieVerzoek.MaakBronGeometrieVerzoek();
            var alleGeometrieParameters = sessieManager.GeefGeometrieParameters(bronVerzoek);
            // Each source parameter is mapped through ParameterMappings, and only parameters whose
            // mapped name has a choice are kept. They are written with the parameter's own name.
            // For example, parameter "breedte" mapped to "b" with choice b=5 gives "breedte=5".
            var parameters = alleGeometrieParameters
                .Select(parameter => new { parameter = parameter, mapping = WoningInstantie.Definitie.ParameterMappings.GeefMapping(parameter) })
                .Where(a => ParametrisatieKeuzes.ContainsKey(a.mapping)).Select(a => a.parameter + @"=" + ParametrisatieKeuzes[a.mapping]);
            var parametrisatieKeuzes = string.Join(@", ", parameters);
            var parametrisatieKey = "geparametriseerd met " + parametrisatieKeuzes;

            // Produces "<viewpoint key> (<post-processing text>) (geparametriseerd met
            // <choices>)".
            return $"{invalshoekKey} ({nabewerkingTekst}) ({parametrisatieKey})";
        }

        /// <summary>
        /// Unlike GeefNabewerkingsRecepten, this needs Gebouwdeel to be set.
        /// </summary>
        public InvalshoekGeometrieVerzoek MaakInvalshoekGeometrieVerzoek()
        {
            var context = string.Join("\\", Gebouwdeel.GeefPad());
            return new InvalshoekGeometrieVerzoek(Invalshoek, Relatie, WoningInstantie.Definitie.SubMap, context, Behoud2Den3D);
        }

        public BronGeometrieVerzoek MaakBronGeometrieVerzoek()
        {
            return MaakInvalshoekGeometrieVerzoek().MaakBronGeometrieVerzoek();
        }
    }

}
