/*
 * Static helpers that walk a building instance model downwards and run a few geometric tests. The
 * walk starts at the "woongebouw" (or "woning") gebouw instance and its NEN 2580 area group. It
 * then goes to the woonfunctie, its areas, rooms, calculation constructions and building parts,
 * and each level calls the level above it. If an upper level is missing, a lower level returns
 * null or an empty list. Room types are recognised only by substrings in the lowercased "naam"
 * item.
 */
using System;
using LorsaLin;
using DhGebouwModel;
using DhGeometrie;
using DhObject;
using CYMELIA;
using System.Linq;

namespace Regelgeving.Labels
{
    public class AnalyseCommon
    {
        /// <summary>
        /// Matches on substrings, so any name containing the text counts, such as "badruimte" for
        /// Badkamer. A missing value or a non-string value becomes "", which matches no type.
        /// Overig and any other value not listed throw DhException.
        /// </summary>
        public static bool IsRuimteType(RuimteType ruimteType, DhInstantie instantie)
        {
            var naam = ((DhDbObject)instantie).Items["naam"]?.Waarde as string ?? "";
            naam = naam.ToLowerInvariant();

            switch (ruimteType)
            {
                case RuimteType.Woonkamer: return naam.Contains("woonkamer");
                case RuimteType.Keuken: return naam.Contains("keuken");
                case RuimteType.Hal: return naam.Contains("hal");
                case RuimteType.Slaapkamer: return naam.Contains("slaapkamer");
                case RuimteType.Badkamer: return naam.Contains("badkamer") || naam.Contains("badruimte");
                case RuimteType.Toilet: return naam.Contains("toilet");
                case RuimteType.Zolder: return naam.Contains("zolder");
                default:
                    throw new DhException("Ruimtetype wordt nog niet ondersteund in verdiepingsanalyse");
            }
        }

        /// <summary>
        /// The checks run in a fixed order and the first match wins. For example, "woonkamer met
        /// keuken" gives Woonkamer because Woonkamer is tested before Keuken. Overig is never
        /// passed to IsRuimteType, so this method never reaches its throwing branch.
        /// </summary>
        public static RuimteType BepaalRuimteType(DhInstantie instantie)
        {
            if (IsRuimteType(RuimteType.Woonkamer, instantie))
                return RuimteType.Woonkamer;
            if (IsRuimteType(RuimteType.Keuken, instantie))
                return RuimteType.Keuken;
            if (IsRuimteType(RuimteType.Hal, instantie))
                return RuimteType.Hal;
            if (IsRuimteType(RuimteType.Slaapkamer, instantie))
                return RuimteType.Slaapkamer;
            if (IsRuimteType(RuimteType.Badkamer, instantie))
                return RuimteType.Badkamer;
            if (IsRuimteType(RuimteType.Toilet, instantie))
                return RuimteType.Toilet;
            if (IsRuimteType(RuimteType.Zolder, instantie))
                return RuimteType.Zolder;

            return RuimteType.Overig;
        }

        public static DhInstantie GeefGBO(DhInstantiesModel model)
        {
            // Select is lazy, so each FirstOrDefault below enumerates the ids again and calls
            // GeefInstantie again.
            var gbos = model.GeefAlleInstanties(DhBouwbesluitGlobaal.GeefDeelObjectIds("gebouw")).Cast<Guid>().Select(guid => model.GeefInstantie(guid));

            // Naam is compared exactly and with case. "woongebouw" takes precedence and "woning"
            // is only the fallback.
            var gbo = gbos.FirstOrDefault(instantie => ((DhDbObject)instantie).Naam == "woongebouw");

            if (gbo == null)
                gbo = gbos.FirstOrDefault(instantie => ((DhDbObject)instantie).Naam == "woning");

            var gbotmp = gbo;
            if (gbotmp == null)
                return null;

            // The result is the child group with this exact name, compared without case. It is
            // null when no child has that name, even if a gebouw instance was found.
            return GeefInstantieMetNaam(model.GeefRuimtegroepSubRuimtegroepen(gbotmp.ObjectId),
                "oppervlakte NEN 2580 gebruiksoppervlakte NEN 2580", model);
        }

        public static DhInstantie GeefKlimatiseringszone(DhInstantiesModel model)
        {
            var gbo = GeefGBO(model);
            if (gbo == null)
                return null;

            DhInstantie ret = null;

            // Only direct subgroups of the area group are checked for being an energiegebouw.
            var subruimtes = model.GeefRuimtegroepSubRuimtegroepen(gbo.ObjectId);

            //Klimatiseringszones bij energiegebouwen
            foreach (var subruimte in subruimtes)
            {
                if (CYMELIA.GebouwModelDataExtractor.IsEnergiegebouw(model, subruimte))
                {
                    var subsubruimtes = model.GeefRuimtegroepSubRuimtegroepen(subruimte);
                    foreach (var subsubruimte in subsubruimtes)
                    {
                        if (RegelgevingDataExtractor.IsKlimatiseringszone(model, subsubruimte))
                        {
                            ret = model.GeefInstantie(subsubruimte);
                            // The break leaves only the inner loop. When several energiegebouwen
                            // contain a zone, ret ends up as the first zone of the last such
                            // energiegebouw.
                            break;
                        }
                    }
                }
            }

            return ret;
        }

        public static DhInstantie GeefWoonFunctie(DhInstantiesModel model)
        {
            var gbo = GeefGBO(model);
            if (gbo == null) return null;

            // The name specific to a woongebouw is tried first. Only if no child has that name is
            // a plain "woonfunctie" accepted. Both names must match the whole name, without case.
            var woningen = GeefInstantieMetNaam(model.GeefRuimtegroepSubRuimtegroepen(gbo.ObjectId), "woonfunctie gelegen in een woongebouw", model)
                ?? GeefInstantieMetNaam(model.GeefRuimtegroepSubRuimtegroepen(gbo.ObjectId), "woonfunctie", model);

            return woningen;
        }

        public static DhBasisGuidLijst GeefGebieden(DhInstantiesModel model)
        {
            // Unlike the sibling methods, this one returns an empty list rather than null when
            // there is no woonfunctie.
            var result = new DhBasisGuidLijst();

            var woonfunctie = GeefWoonFunctie(model);
            if (woonfunctie != null)
            {
                // Verblijfsgebieden, functiegebieden en restgebieden

                foreach (var subruimte in model.GeefRuimtegroepSubRuimtegroepen(woonfunctie.ObjectId))
                {
                    // Only direct children of the woonfunctie are classified. A child that is of
                    // more than one kind is still added once, because the test uses short-circuit
                    // OR.
                    if (RegelgevingDataExtractor.IsVerblijfsgebied(model, subruimte) ||
                        RegelgevingDataExtractor.IsFunctiegebied(model, subruimte) ||
                        RegelgevingDataExtractor.IsRestgebied(model, subruimte))
                    {
                        result.Add(subruimte);
                    }
                }
            }

            return result;
        }

        public static DhBasisGuidLijst GeefVerblijfsgebieden(DhInstantiesModel model)
        {
            var woonfunctie = GeefWoonFunctie(model);
            // Returns null when there is no woonfunctie, and an empty list when the woonfunctie
            // has no verblijfsgebied.
            if (woonfunctie == null) return null;

            var result = new DhBasisGuidLijst();

            //Verblijfsgebieden

            foreach (var subruimte in model.GeefRuimtegroepSubRuimtegroepen(woonfunctie.ObjectId))
            {
                if (RegelgevingDataExtractor.IsVerblijfsgebied(model, subruimte))
                    result.Add(subruimte);
            }
            return result;
        }

        public static DhBasisGuidLijst GeefRuimtes(DhInstantiesModel model)
        {
            var woonfunctie = GeefWoonFunctie(model);
            if (woonfunctie == null) return null;

            var result = new DhBasisGuidLijst();

            // ruimten

            foreach (var subruimte in model.GeefRuimtegroepSubRuimtegroepen(woonfunctie.ObjectId))
            {
                // Rooms from every direct subgroup are appended in order, and nothing is
                // deduplicated.
                result.AddRange(model.GeefRuimtegroepRuimtes(subruimte));
            }
            return result;
        }

        public static DhBasisGuidLijst GeefRekenconstructies(DhInstantiesModel model)
        {
            var ruimten = GeefRuimtes(model);
            // A null from GeefRuimtes, meaning there is no woonfunctie, is passed on as null.
            if (ruimten == null) return null;

            var result = new DhBasisGuidLijst();

            foreach (var ruimte in ruimten)
            {
                result.AddRange(model.GeefRuimteConstructies(ruimte));
            }
            return result;
        }

        public static DhBasisGuidLijst GeefRuimteBouwdelen(DhInstantiesModel model, Guid ruimte)
        {
            // An empty id gives null. A room without constructions gives an empty list.
            if (ruimte == Guid.Empty) return null;

            var bouwdelen = new DhBasisGuidLijst();

            foreach (var constructie in model.GeefRuimteConstructies(ruimte))
            {
                // Each construction contributes the building parts of its gaps and knot lines.
                bouwdelen.AddRange(model.GeefRuimteConstructieGatKnooplijnBouwdelen(constructie));
            }
            return bouwdelen;
        }

        public static DhBasisGuidLijst GeefBouwdelen(DhInstantiesModel model)
        {
            var bouwdelen = new DhBasisGuidLijst();

            // A null here is replaced by an empty list, so this method always returns a list,
            // possibly empty.
            foreach (var constructie in GeefRekenconstructies(model) ?? new DhBasisGuidLijst())
            {
                bouwdelen.AddRange(model.GeefRuimteConstructieGatKnooplijnBouwdelen(constructie));
            }
            return bouwdelen;
        }


        public static OrientatieEnum GeefBouwdeelOrientatie(DhInstantiesModel model, Guid bouwdeel)
        {
            OrientatieEnum orientatie = OrientatieEnum.Onbekend;
            var constructies = model.GeefBouwdeelConstructies(bouwdeel);
            // An orientation is read only when the bouwdeel belongs to exactly one construction.
            // With zero or several constructions the result stays Onbekend.
            if (constructies.Count == 1)
            {
                string strOrientatie;
                // The "oriëntatie" property of that single construction is read as a string and
                // converted into the enum.
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(model, constructies[0], "oriëntatie", out strOrientatie);
                orientatie = Enumeratie.VanStringNaarOrientatie(strOrientatie);
            }
            return orientatie;
        }

        /// <summary>
        /// Returns true only for a non-empty kozijn whose orientation index lies from 2 to 6
        /// inclusive. In every other case both out values stay false.
        /// </summary>
        public static bool BepaalKozijnZonwering(DhInstantiesModel model, Guid kozijn, out bool aanwezig, out bool automatisch)
        {
            aanwezig = false;
            automatisch = false;
            if (kozijn != Guid.Empty)
            {
                var orientatie = GeefBouwdeelOrientatie(model, kozijn);
                if ((orientatie.Index() >= 2) && (orientatie.Index() <= 6))
                {
                    string strZonwering;
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(model, kozijn, "beweegbare zonwering", out strZonwering);
                    // The property text is searched without case. For example, "Handmatig bediend"
                    // gives aanwezig true and automatisch false, while "automatisch" gives true
                    // for both. Text containing neither word gives false for both, but the method
                    // still returns true.
                    aanwezig = strZonwering.ToLower().Contains("automatisch") || strZonwering.ToLower().Contains("handmatig");
                    automatisch = strZonwering.ToLower().Contains("automatisch");
                    return true;
                }
            }
            return false;
        }

        private static DhInstantie GeefInstantieMetNaam(DhBasisGuidLijst guids, string naam, DhInstantiesModel gebouwModel, Func<string, bool> naamItemConditie = null)
        {
            // Every id is turned into an instance and copied into a list before the search. Naam
            // must equal naam without case. When naamItemConditie is given, it must also accept
            // the string in the instance's "naam" item.
            return guids.Cast<Guid>().Select(gebouwModel.GeefInstantie).ToList().FirstOrDefault(instantie => ((DhDbObject)instantie).Naam.ToLower() == naam.ToLower() && (naamItemConditie == null || naamItemConditie(((DhDbObject)instantie).Items["naam"].Waarde as string)));
        }

        public static WuidInformatie BepaalInstantieWuidInformatie(DhInstantiesModel model, Guid InstantieId)
        {
            var instantie = model.GeefInstantie(InstantieId);

            var naam = instantie.Naam;
            var wuid = instantie.WriteWuidString();
            var deelobjecten = model.GeefInstantieDeelObjectNamen(InstantieId).ToList();

            // The last three constructor arguments are always passed as null here.
            return new WuidInformatie(naam, wuid, deelobjecten, null, null, null);
        }

        /// <summary>
        /// Picks surfaces from the element's outer shell by stepping through the list, then returns
        /// their union. A null element returns an empty collection without taking a union.
        /// </summary>
        public static DhGeOppervlakken GeefGrondvlakken(DhGe3DElement element)
        {
            var result = new DhGeOppervlakken();
            if (element == null)
                return result;

            int index = 0;
            while (index < element.Buitenkant.Oppervlakken.Count)
            {
                var oppervlak = element.Buitenkant.Oppervlakken[index];
                result.Add(oppervlak);
                // The step after each picked surface is its outline count plus two. For example, a
                // first surface with 4 edges at index 0 means the next pick is at index 6, and
                // indices 1 to 5 are skipped.
                index += oppervlak.Buitenkant.Count + 2;
            }

            return DhGeOppervlak.BepaalVereniging(result);
        }

        /// <summary>
        /// Needs exactly four edges, with edges 0 and 2, and edges 1 and 3, differing in length by
        /// less than 1. Only the corner between edges 0 and 1 is tested for being square.
        /// </summary>
        public static bool IsRechthoek(DhGePolygoon polygoon)
        {
            return
                ((DhGePolylijn)polygoon).Count == 4 &&
                (Math.Abs(((DhGePolylijn)polygoon)[0].Lengte() - ((DhGePolylijn)polygoon)[2].Lengte()) < 1 &&
                 Math.Abs(((DhGePolylijn)polygoon)[1].Lengte() - ((DhGePolylijn)polygoon)[3].Lengte()) < 1 &&
                    IsRechteHoek(((DhGePolylijn)polygoon)[0].GeefStartRichting(), ((DhGePolylijn)polygoon)[1].GeefStartRichting()));
        }

        public static bool IsRechteHoek(DhGeRichting r1, DhGeRichting r2)
        {
            // The normalised dot product is the cosine of the angle between the two directions.
            // Below 0.001 means within about 0.06 degrees of perpendicular, in either turning
            // direction.
            return
                Math.Abs(r1.Genormaliseerd().InProduct(r2.Genormaliseerd())) < 0.001;
        }
    }
}
