using CYMELIA;
using LorsaLin;
using DorviNo;
using DhDbData;
using static DhDbData.DhDbZoekApi;
using DhDbData.MemoryDb;
using DhGeometrie;
using DhGeometrieBewerkingen;
using DhObject;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TelroRix
{
    /// <summary>
    /// Deze klasse bepaalt de geometrie van het brandwerendheidssymbool voor een schuifframeplaatsing van het type
    /// deurdoorgang. Daarnaast stelt deze klasse 2 statische properties bescikbaar: WBDBO en Zelfsluitend. Deze kun je
    /// gebruiken voor het terug geven van het gevraagde brandwerendheidssymbool.
    /// </summary>
    public class DhKozijnSymboolVeiligheid
    {
        private static DhGeGeometrie mGeoSymbool = null;
        private static bool mZelfsluitend = false;
        /// <summary>
        /// The default "N.V.T." selects the base symbol name, without a WBDBO part.
        /// </summary>
        private static string mWBDBO = "N.V.T.";

        /// <summary>
        /// Constructor zonder parameters
        /// </summary>
        public DhKozijnSymboolVeiligheid() { }

        
        /// <summary>
        /// Constructor met een DhKozijnSymboolVeiligheid object als parameter.
        /// </summary>
        /// <param name="bron"></param>
        private DhKozijnSymboolVeiligheid(DhKozijnSymboolVeiligheid bron) { }

        /// <summary>
        /// Static property voor het opgeven van het WBDBO wat gebruikt moet worden bij het bepalen van het
        /// brandwerendheidssymbool.
        /// </summary>
        public static string WBDBO
        {
            get { return mWBDBO; }
            set { mWBDBO = value; }
        }

        /// <summary>
        /// Static property voor het opgeven van indien het symbool met zelfsluitend gebruikt moet worden bij het bepalen
        /// van het brandwerendheidssymbool.
        /// </summary>
        public static bool Zelfsluitend
        {
            get { return mZelfsluitend; }
            set { mZelfsluitend = value; }
        }

        /// <summary>
        /// Deze methode plaatst afhankelijk van de opgegeven draairichting het brandwerendheidssymbool in de container.
        /// </summary>
        /// <param name="containerIn">De buitenste container van de te maken geometrie.</param>
        /// <param name="Snede">De snede van de plaatsing.</param>
        /// <param name="bounds">De begrenzing waarvan het midden de plaats van het symbool bepaalt.</param>
        /// <param name="DraairichtingEnum">Alleen bij een inwaartse draairichting wordt een symbool gezocht.</param>
        public static void TekenBwSymbool(DhGeGeometrie containerIn, DhGe2DModel Snede, DhGeBoundingBox bounds, DhKozijnVullingDraaiRichtingEnum DraairichtingEnum)
        {
            // Zoek het juiste BWD-symbool op in de database
            if (DraairichtingEnum == DhKozijnVullingDraaiRichtingEnum.DraaiBinnenLinks
                || DraairichtingEnum == DhKozijnVullingDraaiRichtingEnum.DraaiBinnenLinksVal
                || DraairichtingEnum == DhKozijnVullingDraaiRichtingEnum.DraaiBinnenRechts
                || DraairichtingEnum == DhKozijnVullingDraaiRichtingEnum.DraaiBinnenRechtsVal)
            {
                // The result is stored in a static field, so it stays available until the next
                // call.
                mGeoSymbool = ZoekBwSymbool(mWBDBO, mZelfsluitend);
            }
            else
            {
                // Directions that are not inward clear any symbol left over from an earlier call,
                // so nothing is placed.
                mGeoSymbool = null;
            }

            // Indien er gegevens gevonden zijn, voeg dit toe aan het symbool
            if (mGeoSymbool != null)
            {
                // The symbol is placed only when it contains a section named "snede naar onder".
                // The name is compared case-insensitively because it is lowercased first.
                DhGe2DModel bwSnede =
                    mGeoSymbool.Snedes.Where(c => c.SnedeNaam.ToLower() == "snede naar onder").FirstOrDefault();

                if (bwSnede != null)
                {
                    DhGePunt p0 = bounds.Midden;
                    DhGeTransformatie trans = new DhGeTransformatie();
                    // The symbol is moved so that it lies at the centre of the given bounds.
                    trans.Verplaats(p0);
                    bwSnede.Transformeer(trans);

                    // The CadCode of the plan section serves as the definition key. An existing
                    // definition with that key is reused, and a new one is added to the container
                    // only when its code is not yet present.
                    string key = mGeoSymbool.Snedes[SnedeType.SnedeNaarRechts].GeefInfo("CadCode");
                    DhGe2DVormvasteDefinitie vasteDef = mGeoSymbool.ModelDefinities[key] as DhGe2DVormvasteDefinitie;
                    if (vasteDef == null)
                    {
                        vasteDef = new DhGe2DVormvasteDefinitie(key);
                        vasteDef.AddRange(mGeoSymbool.Snedes[SnedeType.SnedeNaarRechts]);
                        if (!containerIn.ModelDefinities.Cast<IDhGeModelDefinitie>().Any(def => def.Code == vasteDef.Code))
                        {
                            containerIn.ModelDefinities.Add(vasteDef);
                        }
                    }

                    DhGe2DVormvastePlaatsing p = vasteDef.MaakPlaatsing() as DhGe2DVormvastePlaatsing;
                    containerIn.Snedes[SnedeType.SnedeNaarRechts].Add(p);

                    // The symbol's definitions are merged in, so that definitions the placement
                    // refers to also exist in the container.
                    containerIn.MergeDefinities(mGeoSymbool);
                }
            }
        }

        /// <summary>
        /// Door middel van de eigenschappen WBDBO en Zelfsluitend wordt er een BWD-symbool uit de database gezocht
        /// die bij de WBDBO en Zelfsluitend wordt gebruikt.
        /// </summary>
        /// <param name="WBDBO">Geeft aan welke WBDBO gebruikt moet worden bij het zoeken naar het BWD-symbool.</param>
        /// <param name="zelfsluitend">Geeft aan of het BWD-symbool met zelfsluitend gebruikt moet worden.</param>
        /// <returns>Het gevonden BWD-symbool.</returns>
        private static DhGeGeometrie ZoekBwSymbool(string WBDBO, bool zelfsluitend)
        {
            // The name is assembled from parts. For example, "WRD60" with zelfsluitend gives
            // "brandwerendheidssymbool deurdoorgang WRD60 2-zijdig zelfsluitend", and "WRD30"
            // without it gives "brandwerendheidssymbool WRD30".
            string voegToe = "brandwerendheidssymbool";
            string zelf = string.Empty;
            if (zelfsluitend)
            {
                zelf = "zelfsluitend";
                // "deurdoorgang" is added only for self-closing symbols. It always comes before
                // the WBDBO part.
                voegToe += " deurdoorgang";
            }

            switch (WBDBO)
            {
                case "N.V.T.":
                    if (zelfsluitend)
                    {
                        voegToe += " " + zelf;
                    }
                    break;
                case "WRD30":
                    if (zelfsluitend)
                    {
                        voegToe += " " + WBDBO + " " + zelf;
                    }
                    else
                    {
                        voegToe += " " + WBDBO;
                    }
                    break;
                // Every WBDBO value other than "N.V.T." and "WRD30" gets the "2-zijdig" suffix.
                default:
                    if (zelfsluitend)
                    {
                        voegToe += " " + WBDBO + " 2-zijdig " + zelf;
                    }
                    else
                    {
                        voegToe += " " + WBDBO + " 2-zijdig";
                    }
                    break;
            }

            // Zoek het brandwerendheidssymbool in de database. De naam van het symbool is opgebouwd uit het
            // opgegeven WBDBO en of het zelfsluitend is.
            DhGeGeometrie geo = ZoekGeoInBcb(voegToe);
            return geo;
        }

        /// <summary>
        /// Door middel van een zoekopdracht in de database te maken op basis van de ingegeven volledige naam, wordt er
        /// een symbool uit de database gezocht waarvan de volledige naam hiermee overeenkomt.
        /// </summary>
        /// <param name="VolledigeNaam">De volledige naam van het symbool in de database.</param>
        /// <returns>Het gevonden DhGeGeometrie-object.</returns>
        private static DhGeGeometrie ZoekGeoInBcb(string VolledigeNaam)
        {
            DhGeGeometrie geoOut = null;

            Guid nltZoektochtID = new Guid("a301d5c9-8ba3-45b8-b362-8615a2138258");

            try
            {
                List<iDhDbZoekDeelOpdracht> DeelOpdrachten = new List<iDhDbZoekDeelOpdracht>();

                // The search is restricted to symbols. It runs as criterion, fetch result and
                // reset, in that order.
                DhDbDeelObjectCriteriumZoekDeelOpdracht deelObjectCriterium_0 =
                    new DhDbDeelObjectCriteriumZoekDeelOpdracht(DhDbKlasseEnum.Symbool, true, new Guid[] { nltZoektochtID });

                DhDbGeefZoekResultaatZoekDeelOpdracht geefZoekResultaat_1 =
                    new DhDbGeefZoekResultaatZoekDeelOpdracht(null, false, false);

                DhDbResetZoekDeelOpdracht resetZoekOpdracht_2 = new DhDbResetZoekDeelOpdracht();

                DeelOpdrachten.Add(deelObjectCriterium_0);
                DeelOpdrachten.Add(geefZoekResultaat_1);
                DeelOpdrachten.Add(resetZoekOpdracht_2);

                var doelResult = DhDbData.DhDbZoekApi.VerwerkZoekDeelOpdrachten(DhKozijnSessieFactory.Huidig().ZoekSessieId, DeelOpdrachten);

                foreach (iDhDbDatabaseZoekResultaat zoekRes in doelResult.ToArray())
                {
                    DhDbDatabaseZoekResultaat locRes = (DhDbDatabaseZoekResultaat)zoekRes;
                    if (locRes != null)
                    {
                        // Entry i owns the DoZoekRes items from its DoIndex up to, but not
                        // including, the DoIndex of entry i+1.
                        for (int i = 0; i < locRes.BoZoekRes.Count - 1; i++)
                        {
                            DhBasisGuidLijst doIds = new DhBasisGuidLijst();
                            for (int k = locRes.BoZoekRes[i].DoIndex; k < locRes.BoZoekRes[i + 1].DoIndex; k++)
                            {
                                // Sub-objects of the classes Vectoren, Diversen and Plane are left
                                // out when the instance is built.
                                if (locRes.DoZoekRes[k].Populariteit != (int)DhDbKlasseEnum.Vectoren &&
                                    locRes.DoZoekRes[k].Populariteit != (int)DhDbKlasseEnum.Diversen &&
                                    locRes.DoZoekRes[k].Populariteit != (int)DhDbKlasseEnum.Plane)
                                {
                                    doIds.Add(locRes.DoZoekRes[k].DoId);
                                }
                            }
                            DhInstantie doel = CYMELIA.InstantieManager.MaakInstantie(CYMELIA.Zoektocht.Model, locRes.BoZoekRes[i].BoId, doIds);

                            if (doel != null)
                            {
                                // The first instance whose name matches, ignoring case, is
                                // returned. Any later matches are ignored.
                                if (doel.Naam.Equals(VolledigeNaam, StringComparison.OrdinalIgnoreCase))
                                {
                                    return CYMELIA.DataExtractor.BepaalGeometrie(doel);
                                }
                            }
                        }
                    }
                }

                return geoOut;
            }
            catch (Exception e)
            {
                // Every search failure is wrapped in a DhKozijnException that keeps the original
                // exception as its inner exception.
                throw new DhKozijnException("Kan veiligheidssymbool niet vinden!", e);
            }
        }
    }
}
