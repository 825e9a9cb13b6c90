using System;
using System.Collections.Generic;
using System.Linq;
using LorsaLin;
using DhGeometrie;
using DhObject;
using DhGeometrieBewerkingen;

namespace TelroRix
{
    /// <summary>
    /// Geometrische hulpfuncties voor kozijnen: vlakken en polygonen van vullingen en profielen,
    /// samenvoegen van geometrie, geneste en vormvaste plaatsingen, toepassingshoeken en schaalsets.
    /// </summary>
    public static class DhKozijnGeometrieHelper
    {
        /// <summary>
        /// Koppel-id van de merktekst in aanzichten en sneden, zodat het merk later bijgewerkt kan worden.
        /// </summary>
        public static readonly Guid ID_MERK_TEKST = new Guid("5b0f6d0e-1c8a-4b7e-9d52-6a1f3e2c7b90");

        private const string CodeDraaiLijnBinnen = "TelroRix.DraaiLijnBinnen";
        private const string CodeDraaiLijnBuiten = "TelroRix.DraaiLijnBuiten";

        #region Geometrie en vlakken

        /// <summary>
        /// Voegt geometrieen samen: definities, 3D en 2.5D modellen, en sneden van hetzelfde type in een snede.
        /// </summary>
        public static DhGeGeometrie GeometrieSamenVoegen(this List<DhGeGeometrie> geometrieen)
        {
            DhGeGeometrie resultaat = new DhGeGeometrie();
            foreach (DhGeGeometrie geometrie in geometrieen.Where(c => c != null))
            {
                resultaat.MergeDefinities(geometrie);
                resultaat.Model3D.AddRange(geometrie.Model3D);
                resultaat.Model2D5.AddRange(geometrie.Model2D5);
                for (int i = 0; i < geometrie.Snedes.Count; i++)
                {
                    DhGe2DModel snede = geometrie.Snedes[i];
                    DhGe2DModel doel = resultaat.Snedes[DhGe2DModel.BasisVlakNaarSnede(snede.SnedeVlak)];
                    if (doel == null)
                        resultaat.Snedes.Add(snede.Copy() as DhGe2DModel);
                    else
                        doel.AddRange(snede);
                }
            }
            return resultaat;
        }

        /// <summary>
        /// Een vlak van het polygoon met de schaalset en stijl van de tekenstijl.
        /// </summary>
        public static DhGe2DElement MaakVlak(DhGePolygoon polygoon, DhGeTekenStijl tekenstijl)
        {
            DhGeSchaalSet schaalSet = tekenstijl?.VlakStijl.FirstOrDefault()?.SchaalSet ?? new DhGeSchaalSet(true);
            DhGe2DElement vlak = new DhGe2DElement(new DhGeOppervlak(polygoon), schaalSet);
            if (tekenstijl != null) vlak.StijlObjectId = tekenstijl.ObjectId;
            return vlak;
        }

        /// <summary>
        /// Een schaalset die zichtbaar is van schaalniveau van tot en met tot.
        /// </summary>
        public static DhGeSchaalSet MaakSchaalSet(int van, int tot)
        {
            DhGeSchaalSet schaalSet = new DhGeSchaalSet(false);
            for (int i = Math.Max(0, van); i <= tot && i < DhGeSchaalSet.MaxAantal; i++)
            {
                schaalSet[i] = true;
            }
            return schaalSet;
        }

        public static void ZetSchaalBereik(DhGe3DModel model, int van, int tot)
        {
            foreach (DhGeElement element in model)
            {
                element.SchaalSet = MaakSchaalSet(van, tot);
            }
        }

        /// <summary>
        /// De omhullende van de snede van het type, of van de eerste snede als die er niet is.
        /// </summary>
        public static DhGeBoundingBox BepaalBoundingBox(DhGeGeometrie geometrie, SnedeType snedeType)
        {
            DhGe2DModel snede = geometrie?.Snedes[snedeType] ?? (geometrie != null && geometrie.Snedes.Count > 0 ? geometrie.Snedes[0] : null);
            if (snede == null) return new DhGeBoundingBox();
            return snede.GeefAfbeeldModel().BoundingBox;
        }

        /// <summary>
        /// De omhullende van een modelplaatsing: die van haar definitie, naar de plaatsing getransformeerd.
        /// </summary>
        public static DhGeBoundingBox MaakBoundingBox(DhGeModelPlaatsing plaatsing)
        {
            DhGeElementen definitie = plaatsing.ZoekModelDefinitie() as DhGeElementen;
            if (definitie == null) return plaatsing.BoundingBox;
            DhGeBoundingBox box = definitie.BoundingBox.Copy() as DhGeBoundingBox;
            box.Transformeer(plaatsing.NaarGlobaal);
            return box;
        }

        public static DhGeBoundingBox GeefBoundingBox(DhGe2DObleroParametrischePlaatsing plaatsing)
        {
            return MaakBoundingBox(plaatsing);
        }

        /// <summary>
        /// Kent de afbeeldstijlen van de geometrie toe aan de elementen van het model.
        /// </summary>
        public static void BepaalAfbeeldDefinities(DhGeElementen model, DhGeGeometrie geometrie, bool in2D, GebruikerSmaakType smaak)
        {
            DhGeInvalshoek invalshoek = new DhGeInvalshoek(in2D ? DimensieType.Dimensie2D : DimensieType.Dimensie3D, KijkwijzeType.Aanzicht);
            invalshoek.GebruikerSmaak = smaak;
            DhAfbeeldDefinitieBeheerder.BepaalAfbeeldDefinities(model, geometrie, invalshoek, null);
        }

        /// <summary>
        /// De geometrie die bij een verstek wordt weggezaagd: het deel van het profiel voorbij het
        /// verstekvlak, verlengd met de zaaglijn.
        /// </summary>
        public static DhGeGeometrie GeefVerstekZaag(DhGeGeometrie geometrie, DhGeBasisVlakPlat vlak, int p_zaaglijn)
        {
            DhGeGeometrie zaag = new DhGeGeometrie();
            if (geometrie == null || vlak == null) return zaag;
            zaag.MergeDefinities(geometrie);
            DhGe3DModel model = geometrie.Model2D5.Copy() as DhGe3DModel;
            DhGeTransformatie verleng = new DhGeTransformatie();
            verleng.Schaal(1 + p_zaaglijn / Math.Max(1.0, model.BoundingBox.Lengte + model.BoundingBox.Hoogte + model.BoundingBox.Diepte), vlak.Oorsprong);
            model.Transformeer(verleng);
            zaag.Model2D5 = DhGeVerstek.SchuinAf(model, vlak);
            return zaag;
        }

        /// <summary>
        /// Voegt de vlakken van een profielmodel samen: bij hout (een massief profiel) alle vlakken van
        /// hetzelfde materiaal en schaalset tot een vlak; met massief ook de massieve elementen per materiaal.
        /// </summary>
        public static void VerenigVlakken(this DhGe3DModel model, bool perMateriaal, bool massief = false)
        {
            if (perMateriaal)
            {
                foreach (var groep in model.AsEnumerable().OfType<DhGe2DElement>().Where(c => c.Oppervlak != null)
                    .GroupBy(c => c.MateriaalId.Id.ToString() + c.SchaalSet.BoomViewerInfo).Where(c => c.Count() > 1).ToList())
                {
                    DhGeOppervlakken vlakken = new DhGeOppervlakken();
                    foreach (DhGe2DElement vlak in groep) vlakken.Add(vlak.Oppervlak);
                    DhGeOppervlakken vereniging = DhGeOppervlak.BepaalVereniging(vlakken);
                    DhGe2DElement eerste = groep.First();
                    foreach (DhGe2DElement vlak in groep) model.Remove(vlak);
                    foreach (DhGeOppervlak oppervlak in vereniging)
                    {
                        DhGe2DElement nieuw = eerste.Copy() as DhGe2DElement;
                        nieuw.Oppervlak = oppervlak;
                        model.Add(nieuw);
                    }
                }
            }
            if (massief && model.AsEnumerable().OfType<DhGeMassiefElement>().Count() > 1)
            {
                DhGe3DModel samen = DhGeVerstek.VoegSamen(new List<DhGe3DModel> { model });
                foreach (DhGeMassiefElement element in model.AsEnumerable().OfType<DhGeMassiefElement>().ToList()) model.Remove(element);
                model.AddRange(samen);
            }
        }

        /// <summary>
        /// Legt het profielmodel (doorsnede in het xy-vlak, extrusie langs z) langs het segment: de
        /// variabele extrusiehoogte wordt de segmentlengte en z draait naar de segmentrichting. Zonder
        /// gaten vervallen de gatmakers.
        /// </summary>
        public static DhGe3DModel PlaatsAlsSweep(this DhGe3DModel profiel, DhGeSegment segment, bool gaten, bool omkeren)
        {
            DhGeSegment pad = segment.Copy() as DhGeSegment;
            if (omkeren) pad.DraaiOm();
            DhGe3DModel resultaat = profiel.Copy() as DhGe3DModel;
            foreach (DhGeElement element in resultaat.AsEnumerable().ToList())
            {
                if (!gaten && element is DhGeGatMaker) resultaat.Remove(element);
                else if (element.HoogteInfo != null && element.HoogteInfo.ElementHoogteVariabel) element.HoogteInfo.ElementHoogte = pad.Lengte();
            }
            DhGeTransformatie t = new DhGeTransformatie();
            t.RoteerRelatief(DhGeRichting.ZAs(), pad.GeefStartRichting());
            t.Verplaats(pad.BeginPunt);
            resultaat.Transformeer(t);
            return resultaat;
        }

        #endregion

        #region Polygonen

        /// <summary>
        /// Een polygoon dat de segmenten in volgorde doorloopt; een opening tussen twee segmenten wordt met een lijn gesloten.
        /// </summary>
        public static DhGePolygoon MaakPolygoon(List<DhGeSegment> segmenten, bool tegenDeKlok)
        {
            if (segmenten.Count == 0) return new DhGePolygoon();
            DhGePolygoon polygoon = new DhGePolygoon(segmenten[0].Copy() as DhGeSegment);
            for (int i = 1; i < segmenten.Count; i++)
            {
                if (!polygoon.GeefEindPunt().Equals(segmenten[i].BeginPunt)) polygoon.AddLijn(segmenten[i].BeginPunt);
                polygoon.Add(segmenten[i].Copy() as DhGeSegment);
            }
            if (!polygoon.GeefEindPunt().Equals(polygoon.GeefStartPunt())) polygoon.AddLijn(polygoon.GeefStartPunt());
            return tegenDeKlok ? polygoon.AsCounterClockwise() : polygoon;
        }

        /// <summary>
        /// Een polygoon door de snijpunten van de opeenvolgende (oneindig verlengde) lijnen; bij
        /// evenwijdige buren telt het beginpunt van de volgende lijn.
        /// </summary>
        public static DhGePolygoon MaakPolygoon2(List<DhGeSegment> lijnen, bool tegenDeKlok)
        {
            DhGePunten hoeken = new DhGePunten();
            for (int i = 0; i < lijnen.Count; i++)
            {
                DhGeSegment huidig = lijnen[i];
                DhGeSegment volgend = lijnen[(i + 1) % lijnen.Count];
                DhGePunten snijpunten = huidig.IsParallel(volgend) ? null : huidig.SnijOneindig(volgend);
                hoeken.Add(snijpunten != null && snijpunten.Count > 0 ? snijpunten[0] : volgend.BeginPunt);
            }
            DhGePolygoon polygoon = new DhGePolygoon(hoeken);
            return tegenDeKlok ? polygoon.AsCounterClockwise() : polygoon;
        }

        public static DhGePolygoon MaakPolygoon3(List<DhGeSegment> lijnen, bool tegenDeKlok)
        {
            return MaakPolygoon2(lijnen.Where(c => c != null && c.Lengte() > 0).ToList(), tegenDeKlok);
        }

        /// <summary>
        /// Een rechthoek met linksonder punt en de opgegeven breedte en hoogte.
        /// </summary>
        public static DhGePolygoon MaakPolygoon(DhGePunt punt, double breedte, double hoogte)
        {
            return new DhGePolygoon(new[]
            {
                new DhGePunt(punt.x, punt.y, punt.z), new DhGePunt(punt.x + breedte, punt.y, punt.z),
                new DhGePunt(punt.x + breedte, punt.y + hoogte, punt.z), new DhGePunt(punt.x, punt.y + hoogte, punt.z)
            });
        }

        public static DhGePolygoon MaakPolygoon(DhGePunt punt, DhGeBoundingBox box)
        {
            return MaakPolygoon(punt, box.Lengte, box.Hoogte);
        }

        /// <summary>
        /// Een kopie van het polygoon dat begint bij het punt dat het dichtst bij linksonder ligt.
        /// </summary>
        public static DhGePolygoon MaakPolygoonStartpuntLinksOnder(DhGePolygoon polygoon)
        {
            DhGePolygoon kopie = new DhGePolygoon(polygoon);
            DhGePunt linksOnder = kopie.BoundingBox.LinksOnderVoor;
            DhGePunt start = kopie.PolylijnPunten.OrderBy(c => new DhGeRichting(linksOnder, c).Lengte()).FirstOrDefault();
            if (start != null) kopie.ChangeStartingPoint(start);
            return kopie;
        }

        /// <summary>
        /// De rechthoeken tussen opeenvolgende x-posities (verticale roeden) en y-posities (horizontale roeden).
        /// </summary>
        public static List<DhGePolygoon> MaakVlakken(List<double> verticaal, List<double> horizontaal)
        {
            List<double> xs = verticaal.Distinct().OrderBy(c => c).ToList();
            List<double> ys = horizontaal.Distinct().OrderBy(c => c).ToList();
            List<DhGePolygoon> vlakken = new List<DhGePolygoon>();
            for (int j = 0; j < ys.Count - 1; j++)
            {
                for (int i = 0; i < xs.Count - 1; i++)
                {
                    vlakken.Add(MaakPolygoon(new DhGePunt(xs[i], ys[j], 0), xs[i + 1] - xs[i], ys[j + 1] - ys[j]));
                }
            }
            return vlakken;
        }

        /// <summary>
        /// Splitst de box met een verticale lijn op afstand van links; het rechterdeel begint een tussenruimte verder.
        /// </summary>
        public static List<DhGePolygoon> splitsVlakken(double afstand, DhGeBoundingBox box, double tussenruimte)
        {
            DhGePunt lo = box.LinksOnderVoor;
            return new List<DhGePolygoon>
            {
                MaakPolygoon(lo, afstand, box.Hoogte),
                MaakPolygoon(new DhGePunt(lo.x + afstand + tussenruimte, lo.y, lo.z), box.Lengte - afstand - tussenruimte, box.Hoogte)
            };
        }

        /// <summary>
        /// Splitst de box met een horizontale lijn; het bovenste deel krijgt de opgegeven hoogte.
        /// </summary>
        public static List<DhGePolygoon> splitsVlakkenVertikaal(double hoogte, DhGeBoundingBox box)
        {
            DhGePunt lo = box.LinksOnderVoor;
            return new List<DhGePolygoon>
            {
                MaakPolygoon(new DhGePunt(lo.x, lo.y + box.Hoogte - hoogte, lo.z), box.Lengte, hoogte),
                MaakPolygoon(lo, box.Lengte, box.Hoogte - hoogte)
            };
        }

        /// <summary>
        /// De dagmaat: de binnenkanten van de randprofielen rond de vulling.
        /// </summary>
        public static DhGePolygoon BepaalDagmaatPolygoon(List<DhKozijnProfielPlaatsing> randprofielen, DhKozijnVullingPlaatsing vulling)
        {
            return MaakPolygoonUitProfielLijnen(randprofielen, vulling, 0);
        }

        /// <summary>
        /// De contour: de buitenkanten van de profielen rond de vulling.
        /// </summary>
        public static DhGePolygoon BepaalContourPolygoon(List<DhKozijnProfielPlaatsing> profielen, DhKozijnVullingPlaatsing vulling, bool heeftHoekpositie, bool bijzonderGehuld)
        {
            return MaakPolygoonUitProfielLijnen(profielen, vulling, 1);
        }

        /// <summary>
        /// De sponningmaat: de dagmaat vergroot met de sponning (de gewenste X van pasvorm A) van ieder profiel.
        /// </summary>
        public static DhGePolygoon BepaalSponningPolygoon(List<DhKozijnProfielPlaatsing> randprofielen, DhKozijnVullingPlaatsing vulling)
        {
            return MaakPolygoonUitProfielLijnen(randprofielen, vulling, 2);
        }

        /// <summary>
        /// Legt de dagmaat van een vlak tussen de randprofielen vast.
        /// </summary>
        public static bool MaakVlakDagmaat(DhGe2DElement vlak, List<DhKozijnProfielPlaatsing> randprofielen, out DhGePolygoon dagmaat)
        {
            dagmaat = null;
            if (vlak == null || randprofielen == null || randprofielen.Count < 3) return false;
            DhGePunt midden = vlak.Oppervlak.GlobaleBuitenkant.BoundingBox.Midden;
            dagmaat = MaakPolygoonUitProfielLijnen(Sorteer(randprofielen, midden), midden, 0);
            return dagmaat != null;
        }

        private static DhGePolygoon MaakPolygoonUitProfielLijnen(List<DhKozijnProfielPlaatsing> profielen, DhKozijnVullingPlaatsing vulling, int soort)
        {
            if (profielen == null || profielen.Count < 3 || vulling == null) return null;
            DhGePunt midden = BepaalMidden(vulling) ?? BepaalMidden(profielen);
            return MaakPolygoonUitProfielLijnen(Sorteer(profielen, midden), midden, soort);
        }

        /// <summary>
        /// Per profiel de lijn aan de binnenkant (0), buitenkant (1) of sponning (2) ten opzichte van
        /// het midden, en daarvan het polygoon door de snijpunten.
        /// </summary>
        private static DhGePolygoon MaakPolygoonUitProfielLijnen(List<DhKozijnProfielPlaatsing> profielen, DhGePunt midden, int soort)
        {
            List<DhGeSegment> lijnen = new List<DhGeSegment>();
            foreach (DhKozijnProfielPlaatsing profiel in profielen.Where(c => c.Segment != null))
            {
                DhGeSegment[] kanten = GeefProfielKanten(profiel);
                bool eersteBinnen = kanten[0].BepaalOneindigeAfstand(midden) <= kanten[1].BepaalOneindigeAfstand(midden);
                DhGeSegment binnen = eersteBinnen ? kanten[0] : kanten[1];
                DhGeSegment buiten = eersteBinnen ? kanten[1] : kanten[0];
                if (soort == 1)
                {
                    lijnen.Add(buiten);
                }
                else if (soort == 2)
                {
                    double sponning = profiel.ProfielSet.PasvormA?.Xgewenst ?? 0;
                    double richting = buiten.BepaalOneindigeAfstand(midden) > binnen.BepaalOneindigeAfstand(midden) ? 1 : -1;
                    DhGeSegment plus = binnen.MaakOffset(DhGeRichting.ZAs(), sponning);
                    lijnen.Add(richting * (plus.BepaalOneindigeAfstand(midden) - binnen.BepaalOneindigeAfstand(midden)) >= 0 ? plus : binnen.MaakOffset(DhGeRichting.ZAs(), -sponning));
                }
                else
                {
                    lijnen.Add(binnen);
                }
            }
            return lijnen.Count < 3 ? null : MaakPolygoon2(lijnen, false);
        }

        /// <summary>
        /// De twee lange kanten van het profiel in aanzicht, zoals het vlak van de profielplaatsing ze legt.
        /// </summary>
        private static DhGeSegment[] GeefProfielKanten(DhKozijnProfielPlaatsing profiel)
        {
            double breedte = profiel.ProfielSet.Breedte;
            double offset1 = 0, offset2 = 0;
            switch (profiel.Uitlijning.Uitlijning)
            {
                case DhKozijnProfielUitlijningEnum.Midden:
                    offset1 = breedte / 2;
                    offset2 = -breedte / 2;
                    break;
                case DhKozijnProfielUitlijningEnum.Binnen:
                    offset2 = -breedte;
                    break;
                case DhKozijnProfielUitlijningEnum.Buiten:
                    offset1 = breedte;
                    break;
            }
            double schematisch = profiel.Segment.GeefStartRichting().IsNegatief() ? profiel.Uitlijning.OffsetSchematisch : -profiel.Uitlijning.OffsetSchematisch;
            return new[]
            {
                profiel.Segment.MaakOffset(DhGeRichting.ZAs(), offset1 + schematisch),
                profiel.Segment.MaakOffset(DhGeRichting.ZAs(), offset2 + schematisch)
            };
        }

        /// <summary>
        /// Bepaalt de buitenkant van een verzameling lijnen: het polygoon van hun omhullende.
        /// </summary>
        public static DhGePolygoon BepaalBuitenkant(List<DhGePolylijn> lijnen)
        {
            DhGeBoundingBox box = null;
            foreach (DhGePolylijn lijn in lijnen.Where(c => c != null && c.Count > 0))
            {
                if (box == null) box = lijn.BoundingBox.Copy() as DhGeBoundingBox;
                else box.Verenig(lijn.BoundingBox);
            }
            return box == null ? null : MaakPolygoon(box.LinksOnderVoor, box);
        }

        /// <summary>
        /// Een standaard snijlijn door het midden van het polygoon: horizontaal, of verticaal als gevraagd.
        /// </summary>
        public static DhGePolylijn BepaalDefaultSnijlijn(DhGePolygoon polygoon, bool verticaal)
        {
            if (polygoon == null || polygoon.Count == 0) return null;
            DhGeBoundingBox box = polygoon.BoundingBox;
            DhGePunt midden = box.Midden;
            return verticaal
                ? new DhGePolylijn(new DhGePunt(midden.x, box.YMin, midden.z), new DhGePunt(midden.x, box.YMax, midden.z))
                : new DhGePolylijn(new DhGePunt(box.XMin, midden.y, midden.z), new DhGePunt(box.XMax, midden.y, midden.z));
        }

        /// <summary>
        /// De punten van een totaalmaat: het eerste en laatste punt van alle maatlijnen samen, langs de
        /// richting waarin ze het verst uiteen liggen.
        /// </summary>
        public static DhGePunten BepaalTotaalmaatPunten(List<DhGePunten> maatlijnen)
        {
            List<DhGePunt> punten = maatlijnen.Where(c => c != null).SelectMany(c => c).ToList();
            DhGePunten totaal = new DhGePunten();
            if (punten.Count < 2) return totaal;
            DhGeBoundingBox box = new DhGeBoundingBox(new DhGePunten(punten));
            Func<DhGePunt, double> as1 = box.Lengte >= box.Hoogte ? (Func<DhGePunt, double>)(c => c.x) : (c => c.y);
            totaal.Add(punten.OrderBy(as1).First().Copy() as DhGePunt);
            totaal.Add(punten.OrderBy(as1).Last().Copy() as DhGePunt);
            return totaal;
        }

        #endregion

        #region Profielen en segmenten

        /// <summary>
        /// Het midden van de omhullende van de profielsegmenten.
        /// </summary>
        public static DhGePunt BepaalMidden(List<DhKozijnProfielPlaatsing> profielen)
        {
            List<DhGePunt> punten = profielen.Where(c => c.Segment != null).SelectMany(c => new[] { c.Segment.BeginPunt, c.Segment.EindPunt }).ToList();
            return punten.Count == 0 ? null : new DhGeBoundingBox(new DhGePunten(punten)).Midden;
        }

        public static DhGePunt BepaalMidden(DhKozijnVullingPlaatsing vulling)
        {
            return vulling?.Basisvlak?.Oppervlak?.GlobaleBuitenkant?.BoundingBox.Midden;
        }

        /// <summary>
        /// Sorteert de profielen tegen de klok in rond het midden van hun segmenten.
        /// </summary>
        public static List<DhKozijnProfielPlaatsing> Sorteer_new(List<DhKozijnProfielPlaatsing> profielen)
        {
            DhGePunt midden = BepaalMidden(profielen);
            return midden == null ? new List<DhKozijnProfielPlaatsing>(profielen) : Sorteer(profielen, midden);
        }

        private static List<DhKozijnProfielPlaatsing> Sorteer(List<DhKozijnProfielPlaatsing> profielen, DhGePunt midden)
        {
            return profielen.OrderBy(c =>
            {
                DhGePunt m = c.Segment.GeefTussenPunt();
                return Math.Atan2(m.y - midden.y, m.x - midden.x);
            }).ToList();
        }

        /// <summary>
        /// Of het punt links van het segment ligt, gezien vanuit de normaal (tegen de klok in).
        /// </summary>
        public static bool IsTegenDeKlok(DhGeSegment segment, DhGePunt punt, DhGeRichting normaal)
        {
            DhGeRichting richting = segment.GeefStartRichting();
            DhGeRichting naarPunt = new DhGeRichting(segment.BeginPunt, punt);
            return richting.UitProduct(naarPunt).InProduct(normaal) > 0;
        }

        /// <summary>
        /// Het profiel waarvan het segment evenwijdig is aan het gegeven segment en er het dichtst bij ligt.
        /// </summary>
        public static DhKozijnProfielPlaatsing BepaalParallelPlaatsing(DhGeSegment segment, List<DhKozijnProfielPlaatsing> profielen)
        {
            DhGePunt midden = segment.GeefTussenPunt();
            return profielen.Where(c => c.Segment != null && c.Segment.GeefStartRichting().IsParallel(segment.GeefStartRichting()))
                .OrderBy(c => c.Segment.BepaalOneindigeAfstand(midden)).FirstOrDefault();
        }

        /// <summary>
        /// Als BepaalParallelPlaatsing, gemeten aan de 3D segmenten van de profielen.
        /// </summary>
        public static DhKozijnProfielPlaatsing BepaalParallelProfiel(DhGeSegment segment, List<DhKozijnProfielPlaatsing> profielen)
        {
            DhGePunt midden = segment.GeefTussenPunt();
            return profielen.Where(c => c.GeefSegment3D().GeefStartRichting().IsParallel(segment.GeefStartRichting()))
                .OrderBy(c => c.GeefSegment3D().BepaalOneindigeAfstand(midden)).FirstOrDefault()
                ?? BepaalParallelPlaatsing(segment, profielen);
        }

        /// <summary>
        /// Het segment uit de lijst dat evenwijdig is aan het gegeven segment en er het dichtst bij ligt (oneindige afstand).
        /// </summary>
        public static DhGeSegment BepaalParallelSegment(DhGeSegment segment, List<DhGeSegment> segmenten)
        {
            DhGePunt midden = segment.GeefTussenPunt();
            return segmenten.Where(c => c.GeefStartRichting().IsParallel(segment.GeefStartRichting()))
                .OrderBy(c => c.BepaalOneindigeAfstand(midden)).FirstOrDefault();
        }

        /// <summary>
        /// Als BepaalParallelSegment, maar gemeten tot het midden van de segmenten, en als kopie.
        /// </summary>
        public static DhGeSegment BepaalParallelSegment2(DhGeSegment segment, List<DhGeSegment> segmenten)
        {
            DhGePunt midden = segment.GeefTussenPunt();
            DhGeSegment gevonden = segmenten.Where(c => c.GeefStartRichting().IsParallel(segment.GeefStartRichting()))
                .OrderBy(c => new DhGeRichting(midden, c.GeefTussenPunt()).Lengte()).FirstOrDefault();
            return gevonden?.Copy() as DhGeSegment;
        }

        /// <summary>
        /// De verschuiving van het 3D profiel uit zijn omhullende: binnen uitgelijnd schuift het profiel
        /// zijn hele lengte naar binnen, midden de helft, buiten niet.
        /// </summary>
        public static double GeefOffset3D(DhGeBoundingBox box, DhKozijnProfielUitlijning uitlijning)
        {
            double breedte = box.Lengte;
            switch (uitlijning.Uitlijning)
            {
                case DhKozijnProfielUitlijningEnum.Binnen: return -breedte + uitlijning.Offset;
                case DhKozijnProfielUitlijningEnum.Midden: return -breedte / 2 + uitlijning.Offset;
                default: return uitlijning.Offset;
            }
        }

        public static double GeefOffset3D(DhGeGeometrie geometrie, DhKozijnProfielUitlijning uitlijning)
        {
            return GeefOffset3D(BepaalBoundingBox(geometrie, SnedeType.SnedeNaarVoor), uitlijning);
        }

        /// <summary>
        /// Het invoegpunt met de opgegeven code (zoals "asdinv05") uit de sneden van de profielgeometrie.
        /// </summary>
        public static DhGePunt GeefSOLRADEXInvoegpunt(DhGeGeometrie geometrie, string code)
        {
            for (int i = 0; i < geometrie.Snedes.Count; i++)
            {
                DhGe2DModel snede = geometrie.Snedes[i];
                foreach (DhGeModelPlaatsing plaatsing in snede.AsEnumerable().OfType<DhGeModelPlaatsing>())
                {
                    if (string.Equals(plaatsing.Code, code, StringComparison.OrdinalIgnoreCase))
                        return snede.TransformeerNaarGlobaal(plaatsing.Punt);
                }
            }
            throw new DhKozijnException(string.Format("Invoegpunt {0} niet gevonden.", code));
        }

        #endregion

        #region Toepassingshoek

        /// <summary>
        /// De richting (rad) van een rand tegen de klok in: onder 0, rechts ½π, boven π, links 1½π.
        /// </summary>
        public static double GeefToepassingHoek(DhKozijnOrientatieEnum orientatie)
        {
            switch (orientatie)
            {
                case DhKozijnOrientatieEnum.Rechts:
                case DhKozijnOrientatieEnum.TussenVerticaal:
                    return Math.PI / 2;
                case DhKozijnOrientatieEnum.Boven:
                    return Math.PI;
                case DhKozijnOrientatieEnum.Links:
                    return 3 * Math.PI / 2;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// De toepassingshoek in graden van 0 tot 360 bij een richting in radialen; binnen de tolerantie
        /// van een kwartslag wordt het precies die kwartslag.
        /// </summary>
        public static double GeefToepassingHoek(double rad, bool tussen)
        {
            double graden = rad * 180 / Math.PI % 360;
            if (graden < 0) graden += 360;
            double kwart = Math.Round(graden / 90) * 90;
            if (Math.Abs(graden - kwart) <= DhKozijnConst.Instellingen.Toleratie.ToepassingOrientatie) graden = kwart;
            return Math.Round(graden, 6) % 360;
        }

        /// <summary>
        /// De zijde bij een richting, bijvoorbeeld "links (270°)".
        /// </summary>
        public static string ToepassingHoekToString(double rad)
        {
            double graden = GeefToepassingHoek(rad, false);
            string zijde = graden < 45 ? "onder" : graden < 135 ? "rechts" : graden < 225 ? "boven" : graden < 315 ? "links" : "onder";
            return string.Format("{0} ({1:0}°)", zijde, graden);
        }

        /// <summary>
        /// De omschrijving van de toepassing uit het toepassingsitem, met "vast" bij vaste beglazing.
        /// </summary>
        public static string GeefToepassingOmschrijving(DhItem item, bool vast, bool hoofdletter)
        {
            string naam = string.Empty;
            if (item is DhItemDeelObject deelItem && deelItem.Relatie != null && deelItem.Relatie.Count > 0)
                naam = (deelItem.Model[deelItem.Relatie[0]] as DhDbObject)?.Naam ?? string.Empty;
            else if (item?.Waarde != null)
                naam = item.Waarde.ToString();
            if (vast) naam = ("vast " + naam).Trim();
            return hoofdletter ? naam.EersteHoofdletter() : naam;
        }

        #endregion

        #region Plaatsingen en definities

        /// <summary>
        /// Plaatst de (eerste) snede van de bron als vormvaste definitie in de eerste snede van het doel.
        /// </summary>
        public static void MaakGenestePlaatsing2D(DhGeGeometrie doel, DhGeGeometrie bron, DhGeTransformatie transformatie, DhGeTransformatie transformatie2D, int volgnummer)
        {
            if (doel.Snedes.Count == 0 || bron == null || bron.Snedes.Count == 0) return;
            PlaatsGenest(doel, doel.Snedes[0], bron.Snedes[0], transformatie, transformatie2D, volgnummer);
        }

        public static void MaakGenestePlaatsing2D(DhGeGeometrie doel, DhGeGeometrie bron, SnedeType snedeType, DhGeTransformatie transformatie, DhGeTransformatie transformatie2D, int volgnummer)
        {
            DhGe2DModel doelSnede = doel.Snedes[snedeType];
            DhGe2DModel bronSnede = bron?.Snedes[snedeType];
            if (doelSnede == null || bronSnede == null) return;
            PlaatsGenest(doel, doelSnede, bronSnede, transformatie, transformatie2D, volgnummer);
        }

        /// <summary>
        /// Plaatst het 2.5D model van de bron als vormvaste definitie in het 2.5D model van het doel.
        /// </summary>
        public static void MaakGenestePlaatsing3D(DhGeGeometrie doel, DhGeGeometrie bron, DhGeTransformatie transformatie, DhGeTransformatie transformatie3D, int volgnummer)
        {
            if (bron == null || bron.Model2D5.Count == 0) return;
            doel.MergeDefinities(bron);
            string code = string.Format("TelroRix.{0}.{1}", volgnummer, "2D5");
            DhGe3DVormvasteDefinitie definitie = MaakVormvast3Dmodel(bron.Model2D5, code);
            VervangDefinitie(doel, definitie);
            doel.Model2D5.Add(new DhGe3DVormvastePlaatsing(code, Combineer(transformatie, transformatie3D)));
        }

        private static void PlaatsGenest(DhGeGeometrie doel, DhGe2DModel doelSnede, DhGe2DModel bronSnede, DhGeTransformatie transformatie, DhGeTransformatie transformatie2D, int volgnummer)
        {
            SnedeType snedeType = DhGe2DModel.BasisVlakNaarSnede(bronSnede.SnedeVlak);
            string code = string.Format("TelroRix.{0}.{1}", volgnummer, snedeType);
            DhGe2DVormvasteDefinitie definitie = MaakVormvasteSnede(bronSnede, snedeType, code);
            VervangDefinitie(doel, definitie);
            doelSnede.Add(new DhGe2DVormvastePlaatsing(code, Combineer(transformatie, transformatie2D)));
        }

        private static DhGeTransformatie Combineer(DhGeTransformatie eerste, DhGeTransformatie tweede)
        {
            if (eerste == null) return tweede?.Copy() as DhGeTransformatie ?? new DhGeTransformatie();
            if (tweede == null) return eerste.Copy() as DhGeTransformatie;
            return eerste * tweede;
        }

        private static void VervangDefinitie(DhGeGeometrie doel, IDhGeModelDefinitie definitie)
        {
            IDhGeModelDefinitie bestaand = doel.ModelDefinities.OfType<IDhGeModelDefinitie>().FirstOrDefault(c => c.Code == definitie.Code);
            if (bestaand != null) doel.ModelDefinities.Remove(bestaand);
            doel.ModelDefinities.Add(definitie);
        }

        /// <summary>
        /// Een vormvaste 3D definitie met de elementen van het model.
        /// </summary>
        public static DhGe3DVormvasteDefinitie MaakVormvast3Dmodel(DhGe3DModel model, string code)
        {
            DhGe3DVormvasteDefinitie definitie = new DhGe3DVormvasteDefinitie(code);
            definitie.AddRange(model.Copy() as DhGeElementen);
            return definitie;
        }

        /// <summary>
        /// Een vormvaste 2D definitie in het vlak van de snede met de elementen van de snede.
        /// </summary>
        public static DhGe2DVormvasteDefinitie MaakVormvasteSnede(DhGe2DModel snede, SnedeType snedeType, string code)
        {
            DhGe2DVormvasteDefinitie definitie = new DhGe2DVormvasteDefinitie(new DhStringMappings(), DhGe2DModel.SnedeNaarBasisVlak(snedeType), code, new DhGeLaag(), null);
            definitie.AddRange(snede.Copy() as DhGeElementen);
            return definitie;
        }

        /// <summary>
        /// Een snede van de 3D geometrie in het gegeven vlak, met de cadcode als snedenaam.
        /// </summary>
        public static DhGe2DModel MaakSnede(DhGeGeometrie geometrie, DhGeBasisVlakPlat vlak, SnedeType snedeType, string cadcode)
        {
            if (geometrie == null || vlak == null) return null;
            DhGe2DModel snede = new DhGe2DModel(snedeType);
            DhGeElementen model = (geometrie.Model3D.Count > 0 ? geometrie.Model3D : geometrie.Model2D5).GeefAfbeeldModel();
            DhGeElementen gesneden = model.Copy() as DhGeElementen;
            gesneden.KapAf(vlak);
            foreach (DhGeElement element in gesneden)
            {
                DhGeElement kopie = element.Copy() as DhGeElement;
                kopie.Projecteer(vlak);
                snede.Add(kopie);
            }
            snede.SnedeNaam = string.IsNullOrEmpty(cadcode) ? DhGe2DModel.SnedeNaarString(snedeType) : cadcode;
            return snede.Count > 0 ? snede : null;
        }

        /// <summary>
        /// Zet een kopie van de definitie met de code in de geometrie als 2.5D extrusie en geeft de nieuwe code.
        /// </summary>
        public static string Maak2D5ExtrusieModelDefinitie(DhGeGeometrie geometrie, string code)
        {
            string nieuweCode = code + ".2D5";
            if (geometrie.ModelDefinities.OfType<IDhGeModelDefinitie>().Any(c => c.Code == nieuweCode)) return nieuweCode;
            IDhGeModelDefinitie bron = geometrie.ModelDefinities.OfType<IDhGeModelDefinitie>().FirstOrDefault(c => c.Code == code);
            if (bron == null) return code;
            DhGe3DVormvasteDefinitie extrusie = new DhGe3DVormvasteDefinitie(nieuweCode);
            extrusie.AddRange(bron.Elementen.Copy() as DhGeElementen);
            geometrie.ModelDefinities.Add(extrusie);
            return nieuweCode;
        }

        /// <summary>
        /// Zet de merktekst (koppel-id ID_MERK_TEKST) in alle sneden op het nieuwe merk; geeft aan of er iets wijzigde.
        /// </summary>
        public static bool UpdateKozijnmerk(DhGeGeometrie geometrie, string merk)
        {
            bool gewijzigd = false;
            IEnumerable<DhGeElement> elementen = Enumerable.Range(0, geometrie.Snedes.Count).SelectMany(i => geometrie.Snedes[i].AsEnumerable())
                .Concat(geometrie.ModelDefinities.OfType<IDhGeModelDefinitie>().SelectMany(c => c.Elementen.AsEnumerable()));
            foreach (DhGeTekstElement tekst in elementen.OfType<DhGeTekstElement>().Where(c => c.KoppelId != null && c.KoppelId.Id == ID_MERK_TEKST).ToList())
            {
                if (tekst.Tekst != merk)
                {
                    tekst.Tekst = merk;
                    gewijzigd = true;
                }
            }
            return gewijzigd;
        }

        #endregion

        #region Draairichting

        /// <summary>
        /// Lijnvormige definitie van een draailijn naar binnen.
        /// </summary>
        public static DhGeGeometrie GeefDraaiLijnBinnen()
        {
            return MaakDraaiLijn(CodeDraaiLijnBinnen);
        }

        /// <summary>
        /// Lijnvormige definitie van een draailijn naar buiten.
        /// </summary>
        public static DhGeGeometrie GeefDraaiLijnBuiten()
        {
            return MaakDraaiLijn(CodeDraaiLijnBuiten);
        }

        public static bool IsDraaiLijn(DhGeModelPlaatsing plaatsing)
        {
            return plaatsing.Code == CodeDraaiLijnBinnen || plaatsing.Code == CodeDraaiLijnBuiten;
        }

        private static DhGeGeometrie MaakDraaiLijn(string code)
        {
            DhGeGeometrie geometrie = new DhGeGeometrie();
            DhGe2DLijnvormigeDefinitie definitie = new DhGe2DLijnvormigeDefinitie(code);
            definitie.Add(new DhGe1DElement(new DhGePolylijn(new DhGePunt(0, 0, 0), new DhGePunt(1, 0, 0)), new DhGeSchaalSet(true)));
            geometrie.ModelDefinities.Add(definitie);
            return geometrie;
        }

        #endregion
    }
}
