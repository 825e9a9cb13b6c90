/*
 * Describes one request to render a building part of a dwelling from a given viewpoint, with its
 * parameter, material, replacement, transformation, geometry type and drawing name. The request
 * does no geometry work itself: it builds its text key and derives the narrower requests for
 * earlier pipeline stages. These are replacement, post-processing, recolouring and viewpoint
 * requests. Each derived request keeps only the fields that stage uses.
 */
using System.Collections.Generic;
using System.Linq;
using DhGeometrie;
using CylaZo.BlokDefinitie;
using CylaZo.Geometrie.Vervangers;
using CylaZo.Sessie;
using CylaZo.WoningInstantie;

namespace CylaZo.Geometrie.Pijplijn
{
    /// <summary>
    /// Beschrijft het object dat naar de geometriepijplijn gestuurd wordt om een specifieke eindresulaat te verkrijgen,
    /// bijvoorbeeld enkel de buitenoppervlakken van een bouwmassa, waarop de gevelopening geometrie zal moeten worden afgetrokken.
    /// </summary>
    public class AfbeeldGeometrieVerzoek : GeometrieVerzoek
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

        public GeometrieVervanger Vervanger { get; }
        public Dictionary<string, string> MaterialisatieKeuzes { get; }
        public DhGeTransformatie Transformatie { get; }
        public GeometrieType GeometrieType { get; }
        public string TekeningNaam { get; }

        /// <summary>
        /// geometrieType defaults to Normaal and tekeningNaam to null. A null name ends up as empty
        /// parentheses "()" in the key.
        /// </summary>
        public AfbeeldGeometrieVerzoek(WoningInstantie.WoningInstantie woningInstantie, string invalshoek,
            Gebouwdeel gebouwdeel, string relatie, Dictionary<string, double> parametrisatieKeuzes,
            GeometrieVervanger vervanger, Dictionary<string, string> materialisatieKeuzes,
            DhGeTransformatie transformatie, GeometrieType geometrieType = GeometrieType.Normaal, string tekeningNaam = null)
        {
            WoningInstantie = woningInstantie;
            Invalshoek = invalshoek;
            Gebouwdeel = gebouwdeel;
            Relatie = relatie;
            ParametrisatieKeuzes = parametrisatieKeuzes;
            Vervanger = vervanger;
            MaterialisatieKeuzes = materialisatieKeuzes;
            Transformatie = transformatie;
            GeometrieType = geometrieType;
            TekeningNaam = tekeningNaam;
        }

        /// <summary>
        /// Combines the replacement request's key with the type, the drawing name, a mirroring flag
        /// and the material choices. For example: "Normaal (plan), &lt;vervangenKey&gt;
        /// (gespiegeld, gematerialiseerd met kleur=rood)".
        /// </summary>
        public override string Key(SessieManager sessieManager)
        {
            var vervangenKey = MaakVervangenGeometrieVerzoek().Key(sessieManager);
            // Only whether the transformation mirrors reaches the key. Two requests differing just
            // in translation or rotation give the same text.
            var gespiegeld = Transformatie.IsSpiegeling() ? @"gespiegeld, " : "";
            // MaterialisatieKeuzes must be non-null, because Select throws on a null source. Pairs
            // are written in the dictionary's enumeration order.
            var materialisatieKeuzes = string.Join(@", ", MaterialisatieKeuzes.Select(kv => kv.Key + "=" + kv.Value));
            return $"{GeometrieType} ({TekeningNaam}), {vervangenKey} ({gespiegeld}gematerialiseerd met {materialisatieKeuzes})";
        }

        public VervangenGeometrieVerzoek MaakVervangenGeometrieVerzoek()
        {
            // Material choices, transformation, geometry type and drawing name are dropped here.
            // The final argument is passed as false.
            return new VervangenGeometrieVerzoek(WoningInstantie, Invalshoek, Gebouwdeel, Relatie, ParametrisatieKeuzes, Vervanger, false);
        }

        public NabewerkteGeometrieVerzoek MaakNabewerkingsGeometrieVerzoek()
        {
            // Same as the replacement request but without the replacer.
            return new NabewerkteGeometrieVerzoek(WoningInstantie, Invalshoek, Gebouwdeel, Relatie, ParametrisatieKeuzes, false);
        }

        public HerkleurdGeometrieVerzoek MaakHerkleurdGeometrieVerzoek()
        {
            return new HerkleurdGeometrieVerzoek(WoningInstantie, Invalshoek, Gebouwdeel, Relatie, ParametrisatieKeuzes, false);
        }

        public InvalshoekGeometrieVerzoek MaakInvalshoekGeometrieVerzoek()
        {
            // Gebouwdeel must be set. Its path segments are joined with backslashes, so
            // ["woning","gevel"] becomes "woning\gevel".
            var context = string.Join("\\", Gebouwdeel.GeefPad());
            return new InvalshoekGeometrieVerzoek(Invalshoek, Relatie, WoningInstantie.Definitie.SubMap, context, false);
        }
    }
}
