using DhGeometrie;
using CylaZo.BlokDefinitie;
using CylaZo.Geometrie.Vervangers;
using CylaZo.Sessie;
using System.Collections.Generic;

namespace CylaZo.Geometrie.Pijplijn
{
    /// <summary>
    /// Beschrijft het object dat naar de geometriepijplijn gestuurd wordt om een specifieke eindresulaat te verkrijgen,
    /// bijvoorbeeld enkel de buitenoppervlakken van een bouwmassa, waarop de gevelopening geometrie zal moeten worden afgetrokken.
    /// </summary>
    public class AfgesnedenGeometrieVerzoek : GeometrieVerzoek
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
        public bool SplitsGeometrie { get; }
        public DhGeTransformatie Transformatie { get; }
        public DhGeTransformatie WoningTransformatie { get; }
        public double Hoogte { get; }
        public SnijRichting SnijRichting { get; }

        public AfgesnedenGeometrieVerzoek(WoningInstantie.WoningInstantie woningInstantie, string invalshoek, Gebouwdeel gebouwdeel, string relatie, Dictionary<string, double> parametrisatieKeuzes, GeometrieVervanger vervanger, Dictionary<string, string> materialisatieKeuzes, bool splitsGeometrie, DhGeTransformatie transformatie, DhGeTransformatie woningTransformatie, double hoogte, SnijRichting snijRichting)
        {
            WoningInstantie = woningInstantie;
            Invalshoek = invalshoek;
            Gebouwdeel = gebouwdeel;
            Relatie = relatie;
            ParametrisatieKeuzes = parametrisatieKeuzes;
            Vervanger = vervanger;
            MaterialisatieKeuzes = materialisatieKeuzes;
            SplitsGeometrie = splitsGeometrie;
            Transformatie = transformatie;
            WoningTransformatie = woningTransformatie;
            Hoogte = hoogte;
            SnijRichting = snijRichting;
        }

        public double GeefRelatieveSnijHoogte()
        {
            // The cut height is made relative to the part: the absolute height minus the Z
            // translation (row 2, column 3) of the house transform times the part transform. For
            // example, a height of 5.0 with a combined Z offset of 2.0 gives 2.0... rather gives
            // 3.0. A missing house transform counts as identity.
            return Hoogte - ((WoningTransformatie ?? new DhGeTransformatie()) * Transformatie).GeefVeld(2, 3);
        }

        public override string Key(SessieManager sessieManager)
        {
            // The key includes the relative cut height rather than the absolute one, so parts at
            // different positions but cut at the same relative height share geometry. A null cut
            // direction adds an empty text.
            return $"{MaakAfbeeldGeometrieVerzoek().Key(sessieManager)} (doorgesneden op {GeefRelatieveSnijHoogte()} in {SnijRichting?.ToString() ?? ""})";
        }

        public AfbeeldGeometrieVerzoek MaakAfbeeldGeometrieVerzoek()
        {
            // Split geometry asks for the type split for selection (the session splits for that type);
            // otherwise the normal type is used. No drawing name is passed on.
            GeometrieType geometrieType = SplitsGeometrie ? GeometrieType.GesplitstVoorSelectie : GeometrieType.Normaal;
            return new AfbeeldGeometrieVerzoek(WoningInstantie, Invalshoek, Gebouwdeel, Relatie, ParametrisatieKeuzes, Vervanger, MaterialisatieKeuzes, Transformatie, geometrieType);
        }

        public VervangenGeometrieVerzoek MaakVervangenGeometrieVerzoek()
        {
            return new VervangenGeometrieVerzoek(WoningInstantie, Invalshoek, Gebouwdeel, Relatie, ParametrisatieKeuzes, Vervanger, false);
        }

        public NabewerkteGeometrieVerzoek MaakNabewerkingsGeometrieVerzoek()
        {
            return new NabewerkteGeometrieVerzoek(WoningInstantie, Invalshoek, Gebouwdeel, Relatie, ParametrisatieKeuzes, false);
        }

        public InvalshoekGeometrieVerzoek MaakInvalshoekGeometrieVerzoek()
        {
            var context = string.Join("\\", Gebouwdeel.GeefPad());
            return new InvalshoekGeometrieVerzoek(Invalshoek, Relatie, WoningInstantie.Definitie.SubMap, context, false);
        }

        public BronGeometrieVerzoek MaakBronGeometrieVerzoek()
        {
            var context = string.Join("\\", Gebouwdeel.GeefPad());
            return new BronGeometrieVerzoek(Relatie, WoningInstantie.Definitie.SubMap, context);
        }
    }
}
