/*
 * Collects the calculation zones of the building model and prepares their values for the energy
 * calculation, with helpers that classify systems, distribution, generators and usage functions by
 * reading the descriptor strings the model stores for an instance. VerzamelGegevensRekenzones
 * walks each building down through its GBOs, climate zones, systems and calculation zones. It
 * fills mRekenzones and mSystemen, adds ventilation results and records validation messages in
 * mOpmerkingen. BerekenRekenzones must run after it, because it iterates mRekenzones and uses
 * mEBuddyRekenzones and mIsWoongebouw as that pass left them. The counting helpers rely on
 * mRekenzones, and the renovation-year check sums envelope areas over every zone it holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DorviNo;
using LorsaLin;
using DhGebouwModel;
using DhObject;
using CYMELIA;
using Regelgeving;
using Regelgeving.NEN7120Data;
using Regelgeving.NEN8088;
using Regelgeving.EzieData;
using Regelgeving.ISSO51;
using Regelgeving.NEN1068;

namespace Regelgeving.NEN7120
{
    public partial class Berekening
    {
        /// <summary>
        /// Returns true only for a bouwdeel whose object descriptor equals "klimaatsysteem" in any
        /// letter case, and then passes on whatever HeeftRelaties reports for the preferred heating
        /// generator, non-preferred heating generator and preferred tap water generator relations.
        /// Any other instance type or descriptor gives false.
        /// </summary>
        internal bool IsHybrideSysteem(Guid BouwdeelId)
        {
            if (Gebouwmodel.GeefInstantieType(BouwdeelId) == DhDbKlasseEnum.dkBouwdeel)
            {
                string lObject = "";
                string lBericht = "";
                string lType = "";
                string lDatumTijd = "";
                string lUserId = "";
                // All five descriptor strings are filled, but only the object descriptor decides
                // the result.
                Gebouwmodel.GeefBouwdeelDeelObjecten(BouwdeelId, out lObject, out lBericht, out lType, out lDatumTijd, out lUserId);
                if (lObject.ToLower() == "klimaatsysteem")
                {
                    List<string> lRelaties = new List<string>();
                    lRelaties.Add(cRelatiePreferenteOpwekkerVerwarmen);
                    lRelaties.Add(cRelatieNietPreferenteOpwekkerVerwarmen);
                    lRelaties.Add(cRelatiePreferenteOpwekkerTapwater);
                    return HeeftRelaties(BouwdeelId, lRelaties);
                }
            }
            return false;
        }

        /// <summary>
        /// Same test as IsHybrideSysteem with a different relation set. It uses the general
        /// preferred generator relation together with the non-preferred heating and non-preferred
        /// tap water relations.
        /// </summary>
        internal bool IsAlternatiefHybrideSysteem(Guid BouwdeelId)
        {
            if (Gebouwmodel.GeefInstantieType(BouwdeelId) == DhDbKlasseEnum.dkBouwdeel)
            {
                string lObject = "";
                string lBericht = "";
                string lType = "";
                string lDatumTijd = "";
                string lUserId = "";
                Gebouwmodel.GeefBouwdeelDeelObjecten(BouwdeelId, out lObject, out lBericht, out lType, out lDatumTijd, out lUserId);
                if (lObject.ToLower() == "klimaatsysteem")
                {
                    List<string> lRelaties = new List<string>();
                    lRelaties.Add(cRelatieOpwekkerPreferent);
                    lRelaties.Add(cRelatieNietPreferenteOpwekkerVerwarmen);
                    lRelaties.Add(cRelatieNietPreferenteOpwekkerTapwater);
                    return HeeftRelaties(BouwdeelId, lRelaties);
                }
            }
            return false;
        }

        /// <summary>
        /// Collective is derived as the inverse of the "individueel systeem" property. Because the
        /// value is an out argument, the callee's value replaces the initial true.
        /// </summary>
        private bool IsSysteemCollectief(Guid SysteemId)
        {
            bool lIndividueelSysteem = true;
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, SysteemId, "individueel systeem", out lIndividueelSysteem);
            return !lIndividueelSysteem;
        }

        /// <summary>
        /// Only object instances are considered; their type descriptor is lowered and searched for
        /// "collectief". For example, type "Collectief systeem" gives true and any non-object
        /// instance gives false.
        /// </summary>
        private bool IsDistributieCollectief(Guid DistributieId)
        {
            if (mGebouwmodel.GeefInstantieType(DistributieId) == DhDbKlasseEnum.dkObject)
            {
                string lObject = "";
                string lBericht = "";
                string lType = "";
                string lDatumTijd;
                string lUserId = "";
                mGebouwmodel.GeefOnderdeelDeelObjecten(DistributieId, out lObject, out lBericht, out lType, out lDatumTijd, out lUserId);
                return lType.ToLower().Contains("collectief");
            }
            return false;
        }

        /// <summary>
        /// A generator counts as external heat supply when its lowered object descriptor contains
        /// "externe warmtebron"; non-object instances always give false.
        /// </summary>
        private bool IsExterneWarmtelevering(Guid OpwekkerId)
        {
            if (mGebouwmodel.GeefInstantieType(OpwekkerId) == DhDbKlasseEnum.dkObject)
            {
                string lObject = "";
                string lBericht = "";
                string lType = "";
                string lDatumTijd;
                string lUserId = "";
                mGebouwmodel.GeefOnderdeelDeelObjecten(OpwekkerId, out lObject, out lBericht, out lType, out lDatumTijd, out lUserId);
                return lObject.ToLower().Contains("externe warmtebron");
            }
            return false;
        }

        /// <summary>
        /// Maps a space group to a usage function from its object and message descriptors; the type
        /// and date strings are read but not used.
        /// </summary>
        private GebruiksfunctieEnum BepaalGebruiksfunctie(Guid FunctieId)
        {
            string lObject = "";
            string lBericht = "";
            string lType = "";
            string lDatumTijd = "";
            mGebouwmodel.GeefRuimtegroepDeelObjecten(FunctieId, out lObject, out lBericht, out lType, out lDatumTijd);
            return Enumeratie.VanDigiHuisNaarGebruiksfunctie(lObject, lBericht);
        }

        /// <summary>
        /// Builds the distinct usage functions of all zones in mRekenzones, in the order they are
        /// first met. It returns an empty list when mRekenzones is still empty, so
        /// VerzamelGegevensRekenzones must have filled it first.
        /// </summary>
        private List<GebruiksfunctieEnum> GeefGebruikteFuncties()
        {
            List<GebruiksfunctieEnum> lFuncties = new List<GebruiksfunctieEnum>();
            foreach (Guid lRekenzoneId in mRekenzones.Keys)
            {
                DhBasisGuidLijst lSubRuimtegroepen = mGebouwmodel.GeefRuimtegroepSubRuimtegroepen(lRekenzoneId);
                for (int i = 0; i < lSubRuimtegroepen.Count; i++)
                {
                    if (RegelgevingDataExtractor.IsGebruiksfunctie(Gebouwmodel, lSubRuimtegroepen[i]))
                    {
                        GebruiksfunctieEnum lFunctie = BepaalGebruiksfunctie(lSubRuimtegroepen[i]);
                        // The Contains check keeps each usage function once even when several
                        // sub-groups in one or more zones share it.
                        if (!lFuncties.Contains(lFunctie))
                        {
                            lFuncties.Add(lFunctie);
                        }
                    }
                }
            }
            return lFuncties;
        }

        /// <summary>
        /// Same distinct-function collection as the parameterless overload, but for a single zone
        /// and without needing mRekenzones.
        /// </summary>
        private List<GebruiksfunctieEnum> GeefGebruikteFuncties(Guid RekenzoneId)
        {
            List<GebruiksfunctieEnum> lFuncties = new List<GebruiksfunctieEnum>();
            DhBasisGuidLijst lSubRuimtegroepen = mGebouwmodel.GeefRuimtegroepSubRuimtegroepen(RekenzoneId);
            for (int i = 0; i < lSubRuimtegroepen.Count; i++)
            {
                if (RegelgevingDataExtractor.IsGebruiksfunctie(Gebouwmodel, lSubRuimtegroepen[i]))
                {
                    GebruiksfunctieEnum lFunctie = BepaalGebruiksfunctie(lSubRuimtegroepen[i]);
                    if (!lFuncties.Contains(lFunctie))
                    {
                        lFuncties.Add(lFunctie);
                    }
                }
            }
            return lFuncties;
        }

        /// <summary>
        /// Queries the whole model for every instance of the calculation-zone type, independent of
        /// what mRekenzones currently holds.
        /// </summary>
        private DhBasisGuidLijst GeefAlleRekenzones()
        {
            DhBasisGuidLijst lInstantieTypes = new DhBasisGuidLijst();
            lInstantieTypes.Add(DeelObjectIds.Rekenzone);

            return mGebouwmodel.GeefAlleInstanties(lInstantieTypes);
        }

        /// <summary>
        /// Finds the zones a system serves by following its constructions to their spaces and
        /// groups. A construction counts only when it bounds exactly one space that belongs to
        /// exactly one space group, and then every calculation-zone sub-group of that group is
        /// added.
        /// </summary>
        private DhBasisGuidLijst GeefSysteemRekenzones(Guid SysteemId)
        {
            DhBasisGuidLijst lRekenzones = new DhBasisGuidLijst();
            DhBasisGuidLijst lConstructies = mGebouwmodel.GeefBouwdeelConstructies(SysteemId);
            foreach (Guid lConstructieId in lConstructies)
            {
                DhBasisGuidLijst lRuimtes = mGebouwmodel.GeefConstructieRuimtes(lConstructieId);
                if (lRuimtes.Count == 1)
                {
                    DhBasisGuidLijst lRuimtegroepen = mGebouwmodel.GeefRuimteRuimtegroepen(lRuimtes[0]);
                    if (lRuimtegroepen.Count == 1)
                    {
                        DhBasisGuidLijst lSubZoneIds = mGebouwmodel.GeefRuimtegroepSubRuimtegroepen(lRuimtegroepen[0]);
                        foreach (Guid lSubZoneId in lSubZoneIds)
                        {
                            if (RegelgevingDataExtractor.IsRekenzone(Gebouwmodel, lSubZoneId))
                            {
                                lRekenzones.Add(lSubZoneId);
                            }
                        }
                    }
                }
            }
            return lRekenzones;
        }

        /// <summary>
        /// Returns the ids, not the enum values, of the zone's sub-groups that ModelOpbouw
        /// recognises as usage functions.
        /// </summary>
        private DhBasisGuidLijst GeefRekenzoneGebruiksfuncties(Guid RekenzoneId)
        {
            DhBasisGuidLijst lFuncties = new DhBasisGuidLijst();
            DhBasisGuidLijst lSubRuimtegroepen = mGebouwmodel.GeefRuimtegroepSubRuimtegroepen(RekenzoneId);
            for (int i = 0; i < lSubRuimtegroepen.Count; i++)
            {
                ModelOpbouw lModelOpbouw = new ModelOpbouw(mGebouwmodel);
                if (lModelOpbouw.IsGebruiksfunctie(lSubRuimtegroepen[i]))
                {
                    lFuncties.Add(lSubRuimtegroepen[i]);
                }
            }
            return lFuncties;
        }

        /// <summary>
        /// Picks the zone's dominant usage function by floor area, skipping those listed by
        /// TeNegerenGebruiksfuncties. Because the comparison is strictly greater and starts at
        /// zero, ties keep the first function met and areas of zero or less are never chosen. For
        /// example, 120 m² office and 80 m² shop gives office.
        /// </summary>
        private GebruiksfunctieEnum GeefRekenzoneGebruiksfunctie(Guid RekenzoneId)
        {
            // The cast of -1 is what the caller receives when no usage function with positive area
            // qualifies.
            GebruiksfunctieEnum lFunctie = (GebruiksfunctieEnum)(-1);
            double lVloeroppervlakte = 0;
            DhBasisGuidLijst lSubRuimtegroepen = mGebouwmodel.GeefRuimtegroepSubRuimtegroepen(RekenzoneId);
            for (int i = 0; i < lSubRuimtegroepen.Count; i++)
            {
                ModelOpbouw lModelOpbouw = new ModelOpbouw(mGebouwmodel);
                if (lModelOpbouw.IsGebruiksfunctie(lSubRuimtegroepen[i]))
                {
                    GebruiksfunctieEnum lFunctieTemp = BepaalGebruiksfunctie(lSubRuimtegroepen[i]);
                    if (!TeNegerenGebruiksfuncties().Contains(lFunctieTemp))
                    {
                        double lVloeroppervlakteTemp = BepaalGebruiksfunctieOppervlakte(lSubRuimtegroepen[i]);
                        if (lVloeroppervlakteTemp > lVloeroppervlakte)
                        {
                            lVloeroppervlakte = lVloeroppervlakteTemp;
                            lFunctie = lFunctieTemp;
                        }
                    }
                }
            }
            return lFunctie;
        }

        /// <summary>
        /// Looks at the groups GeefSubRuimtegroepRuimtegroepen returns for the zone and stops at
        /// the first one ModelOpbouw sees as a residential function.
        /// </summary>
        private bool LigtRekenzoneInWoonfunctie(Guid RekenzoneId)
        {
            bool lIsGebruiksfunctie = false;
            DhBasisGuidLijst lRuimtegroepen = mGebouwmodel.GeefSubRuimtegroepRuimtegroepen(RekenzoneId);
            for (int i = 0; i < lRuimtegroepen.Count; i++)
            {
                ModelOpbouw lModelOpbouw = new ModelOpbouw(mGebouwmodel);
                if (lModelOpbouw.IsWoonfunctie(lRuimtegroepen[i]))
                {
                    lIsGebruiksfunctie = true;
                    break;
                }
            }
            return lIsGebruiksfunctie;
        }

        /// <summary>
        /// Decides whether a zone counts as residential. It does so when all its usage functions
        /// are residential, or when it has at least one residential function, the non-residential
        /// area is under 50 m² or under half the residential area, and no usage function is Extern.
        /// For example, 200 m² housing with 80 m² office gives true because 80 &lt; 100; 100 m²
        /// housing with 60 m² office gives false.
        /// </summary>
        private bool IsRekenzoneWoonfunctie(Guid RekenzoneId, out Guid WoonfunctieId, out int AantalWoonfuncties)
        {
            WoonfunctieId = Guid.Empty;
            int lAantalGebruiksfuncties = 0;
            int lAantalNietWoonfuncties = 0;
            AantalWoonfuncties = 0;
            double lAantal50ProcentWoonfunctie = 0;
            double lAantalNietWoonfunctie = 0;

            DhBasisGuidLijst lRuimtegroepen = mGebouwmodel.GeefRuimtegroepSubRuimtegroepen(RekenzoneId);
            for (int i = 0; i < lRuimtegroepen.Count; i++)
            {
                if (RegelgevingDataExtractor.IsGebruiksfunctie(Gebouwmodel, lRuimtegroepen[i]))
                {
                    lAantalGebruiksfuncties++;
                    // Residential here means one of the three functions HoortBijWoningbouw
                    // accepts. Extern functions are counted in the total but in neither subgroup,
                    // so any Extern function makes both return conditions fail.
                    if (HoortBijWoningbouw(BepaalGebruiksfunctie(lRuimtegroepen[i])))
                    {
                        AantalWoonfuncties++;
                        lAantal50ProcentWoonfunctie += BepaalGebruiksfunctieOppervlakte(lRuimtegroepen[i]);
                    }
                    else if (BepaalGebruiksfunctie(lRuimtegroepen[i]) != GebruiksfunctieEnum.Extern)
                    {
                        lAantalNietWoonfuncties++;
                        lAantalNietWoonfunctie += BepaalGebruiksfunctieOppervlakte(lRuimtegroepen[i]);
                    }
                    // WoonfunctieId uses a separate test from the counting above and keeps the
                    // last matching sub-group, or Guid.Empty when none matches.
                    if (RegelgevingDataExtractor.IsWoonfunctie(Gebouwmodel, lRuimtegroepen[i]))
                    {
                        WoonfunctieId = lRuimtegroepen[i];
                    }
                }
            }

            return (lAantalGebruiksfuncties > 0 && lAantalGebruiksfuncties == AantalWoonfuncties) ||
                (AantalWoonfuncties > 0 && (lAantalNietWoonfunctie < 50 || lAantalNietWoonfunctie < 0.5 * lAantal50ProcentWoonfunctie) && 
                lAantalGebruiksfuncties == AantalWoonfuncties + lAantalNietWoonfuncties);
        }

        /// <summary>
        /// The value returned as AantalWooneenheden is the count of residential usage functions
        /// from the three-argument overload.
        /// </summary>
        private bool IsRekenzoneWoonfunctie(Guid RekenzoneId, out int AantalWooneenheden)
        {
            AantalWooneenheden = 0;
            Guid lWoonfunctie = Guid.Empty;
            return IsRekenzoneWoonfunctie(RekenzoneId, out lWoonfunctie, out AantalWooneenheden);
        }

        /// <summary>
        /// Both out values of the full overload are discarded; only the residential verdict is
        /// returned.
        /// </summary>
        private bool IsRekenzoneWoonfunctie(Guid RekenzoneId)
        {
            int aantalWooneenheden;
            Guid lWoonfunctie = Guid.Empty;
            return IsRekenzoneWoonfunctie(RekenzoneId, out lWoonfunctie, out aantalWooneenheden);
        }

        /// <summary>
        /// Controleert of de meegegeven gebruiksfunctie een woonfunctie is.
        /// </summary>
        /// <param name="Gebruiksfunctie">Gebruiksfunctie</param>
        /// <returns>
        /// True als woonfunctie
        /// </returns>
        public static bool HoortBijWoningbouw(GebruiksfunctieEnum Gebruiksfunctie)
        {
            // Three enum members count as residential: Woonfunctie,
            // VakantievierenBedrijfsmatigVerhuurd and AppartementenVerpleeghuis.
            bool lWoon = false;
            if (Gebruiksfunctie == GebruiksfunctieEnum.Woonfunctie || Gebruiksfunctie == GebruiksfunctieEnum.VakantievierenBedrijfsmatigVerhuurd ||
                Gebruiksfunctie == GebruiksfunctieEnum.AppartementenVerpleeghuis)
            {
                lWoon = true;
            }
            return lWoon;
        }

        /// <summary>
        /// Pools the usage functions of all given zones. It returns true only when at least one
        /// exists and every one is residential, so any Extern or other function makes the set
        /// non-residential.
        /// </summary>
        private bool IsWoningbouw(DhBasisGuidLijst RekenzoneIds)
        {
            int lAantalGebruiksfuncties = 0;
            int lAantalWoonfuncties = 0;
            for (int i = 0; i < RekenzoneIds.Count; i++)
            {
                DhBasisGuidLijst lSubRuimtegroepen = mGebouwmodel.GeefRuimtegroepSubRuimtegroepen(RekenzoneIds[i]);
                for (int j = 0; j < lSubRuimtegroepen.Count; j++)
                {
                    if (RegelgevingDataExtractor.IsGebruiksfunctie(Gebouwmodel, lSubRuimtegroepen[j]))
                    {
                        lAantalGebruiksfuncties++;
                        if (HoortBijWoningbouw(BepaalGebruiksfunctie(lSubRuimtegroepen[j])))
                        {
                            lAantalWoonfuncties++;
                        }
                    }
                }
            }
            return lAantalGebruiksfuncties > 0 && lAantalGebruiksfuncties == lAantalWoonfuncties;
        }

        /// <summary>
        /// Supplies building data for a zone. It starts from defaults of 6 by 8 by 5.4 m,
        /// cInstallatieJaar and -1 casts for the four enums, then follows
        /// GeefSubRuimtegroepRuimtegroepen from the zone through its climate zones. From there it
        /// reaches a building either via an energy building and its GBOs or directly via a GBO.
        /// Each building found overwrites the values, so the defaults remain only when none is
        /// reached.
        /// </summary>
        private void VerzamelGebouwGegevensRekenzone(Guid RekenzoneId, out WoningtypeEnum Uitvoering, out VerdiepingEnum Verdieping, out GeveltypeEnum Gevel, out DaktypeEnum Dak, out double Lengte, out double Breedte, out double Hoogte, out int Bouwjaar)
        {
            Uitvoering = (WoningtypeEnum)(-1);
            Verdieping = (VerdiepingEnum)(-1);
            Gevel = (GeveltypeEnum)(-1);
            Dak = (DaktypeEnum)(-1);
            Lengte = 6;
            Breedte = 8;
            Hoogte = 5.4;
            Bouwjaar = cInstallatieJaar;
            DhBasisGuidLijst lSubRuimtegroepen = mGebouwmodel.GeefSubRuimtegroepRuimtegroepen(RekenzoneId);
            for (int i = 0; i < lSubRuimtegroepen.Count; i++)
            {
                if (RegelgevingDataExtractor.IsKlimatiseringszone(Gebouwmodel, lSubRuimtegroepen[i]))
                {
                    DhBasisGuidLijst lKlimatiseringSubRuimtegroepen = mGebouwmodel.GeefSubRuimtegroepRuimtegroepen(lSubRuimtegroepen[i]);
                    for (int j = 0; j < lKlimatiseringSubRuimtegroepen.Count; j++)
                    {
                        if (GebouwModelDataExtractor.IsEnergiegebouw(Gebouwmodel, lKlimatiseringSubRuimtegroepen[j]))
                        {
                            DhBasisGuidLijst lEnergieGbos = mGebouwmodel.GeefSubRuimtegroepRuimtegroepen(lKlimatiseringSubRuimtegroepen[j]);
                            for (int k = 0; k < lEnergieGbos.Count; k++)
                            {
                                if (RegelgevingDataExtractor.IsGBO(Gebouwmodel, lEnergieGbos[k]))
                                {
                                    DhBasisGuidLijst lGbosGbos = mGebouwmodel.GeefSubRuimtegroepRuimtegroepen(lEnergieGbos[k]);
                                    for (int l = 0; l < lGbosGbos.Count; l++)
                                    {
                                        if (RegelgevingDataExtractor.IsGebouw(Gebouwmodel, lGbosGbos[l]))
                                        {
                                            // The break stops after the first building of this
                                            // GBO, but later GBOs can still overwrite the values.
                                            VerzamelGebouwGegevens(lGbosGbos[l], ref Uitvoering, ref Verdieping, ref Gevel, ref Dak, ref Lengte, ref Breedte, ref Hoogte, ref Bouwjaar);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        else if (RegelgevingDataExtractor.IsGBO(Gebouwmodel, lKlimatiseringSubRuimtegroepen[j]))
                        {
                            DhBasisGuidLijst lOvrigeGbos = mGebouwmodel.GeefSubRuimtegroepRuimtegroepen(lKlimatiseringSubRuimtegroepen[j]);
                            for (int k = 0; k < lOvrigeGbos.Count; k++)
                            {
                                if (RegelgevingDataExtractor.IsGebouw(Gebouwmodel, lOvrigeGbos[k]))
                                {
                                    VerzamelGebouwGegevens(lOvrigeGbos[k], ref Uitvoering, ref Verdieping, ref Gevel, ref Dak, ref Lengte, ref Breedte, ref Hoogte, ref Bouwjaar);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the building's length, width and height and its construction year. For existing
        /// buildings with a stored renovation year, it accepts that year only when at least 90% of
        /// the outside envelope area beats the values for the construction-year class, and
        /// otherwise falls back to the construction year. Finally it decodes the "uitvoering" code
        /// into dwelling, floor, facade and roof types.
        /// </summary>
        private void VerzamelGebouwGegevens(Guid InstantieId, ref WoningtypeEnum Uitvoering, ref VerdiepingEnum Verdieping, ref GeveltypeEnum Gevel, ref DaktypeEnum Dak, ref double Lengte, ref double Breedte, ref double Hoogte, ref int Renovatiejaar)
        {
            RegelgevingDataExtractor.GeefAfstandInMeter(Gebouwmodel, InstantieId, "lengte", out Lengte);
            RegelgevingDataExtractor.GeefAfstandInMeter(Gebouwmodel, InstantieId, "breedte", out Breedte);
            RegelgevingDataExtractor.GeefAfstandInMeter(Gebouwmodel, InstantieId, "hoogte", out Hoogte);
            double lAantal50ProcentBuitenschil = 0;
            int lBouwjaar;
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, InstantieId, "bouwjaar", out lBouwjaar);
            // The short circuit means new buildings never read a renovation year. When the read
            // reports false, the year it wrote is replaced by the construction year in the else
            // branch.
            if (mBestaandeBouw && RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, InstantieId, "renovatiejaar", out Renovatiejaar))
            {
                // The reference values come from the class of the original construction year, not
                // the renovation year.
                int lBouwjaarKlasse = DefinitiefEnergielabel.BepaalBouwjaarKlasse(lBouwjaar);
                double lMaatgevendeGevelRc = DefinitiefEnergielabel.BepaalGevelRc(lBouwjaarKlasse, 1);
                double lMaatgevendePaneelRc = DefinitiefEnergielabel.BepaalPaneelRc(lBouwjaarKlasse, 1);
                double lMaatgevendeDakRc = DefinitiefEnergielabel.BepaalDakRc(lBouwjaarKlasse, 1);
                double lMaatgevendeGlasU = DefinitiefEnergielabel.BepaalForfaitairGlasU(lBouwjaarKlasse);
                double lMaatgevendeDeurU = DefinitiefEnergielabel.BepaalForfaitairDeurU(lBouwjaarKlasse);
                double lOppervlakteSchil = 0;
                double lOppervlakteSchilVerbeterd = 0;
                // The envelope sums run over every zone currently in mRekenzones, so their
                // constructions and openings must already be filled for the share to mean
                // anything.
                foreach (EPGRekenzone lRekenzone in mRekenzones.Values)
                {
                    foreach (EPGConstructie lConstructie in lRekenzone.Constructies)
                    {
                        // Only parts bounding outside air count towards the envelope total and the
                        // improved area.
                        if (lConstructie.Begrenzing == BegrenzingTypeEnum.Buitenlucht)
                        {
                            lOppervlakteSchil += lConstructie.A;
                            // Roofs and panels count as improved when their Rc exceeds the
                            // reference, and doors when their U is below it. Any other
                            // construction type is judged against the facade Rc.
                            if (lConstructie.IsDak)
                            {
                                if (lConstructie.Rc > lMaatgevendeDakRc)
                                {
                                    lOppervlakteSchilVerbeterd += lConstructie.A;
                                }
                            }
                            else
                            {
                                if (lConstructie.ConstructieType == "Deur")
                                {
                                    if (lConstructie.U < lMaatgevendeDeurU)
                                    {
                                        lOppervlakteSchilVerbeterd += lConstructie.A;
                                    }
                                }
                                else if (lConstructie.ConstructieType == "Paneel")
                                {
                                    if (lConstructie.Rc > lMaatgevendePaneelRc)
                                    {
                                        lOppervlakteSchilVerbeterd += lConstructie.A;
                                    }
                                }
                                else if (lConstructie.Rc > lMaatgevendeGevelRc)
                                {
                                    lOppervlakteSchilVerbeterd += lConstructie.A;
                                }
                            }
                        }
                    }
                    foreach (EPGDaglichtopening lDaglichtopening in lRekenzone.Daglichtopeningen)
                    {
                        // Windows to outside air add their A_w to the total and count as improved
                        // when their U is below the reference glass U.
                        if (lDaglichtopening.Begrenzing == BegrenzingTypeEnum.Buitenlucht)
                        {
                            lOppervlakteSchil += lDaglichtopening.A_w;
                            if (lDaglichtopening.U < lMaatgevendeGlasU)
                            {
                                lOppervlakteSchilVerbeterd += lDaglichtopening.A_w;
                            }
                        }
                    }
                }
                // Improved share of the envelope, for example 280 m² improved out of 320 m² gives
                // 0.875, which is below 0.9 and rejects the renovation year.
                lAantal50ProcentBuitenschil = lOppervlakteSchilVerbeterd / lOppervlakteSchil;
                string lBericht = string.Empty;
                if (lAantal50ProcentBuitenschil.Afronden2() < 0.9)
                {
                    lBericht = string.Format("Renovatiejaar {0} mag niet gebruikt worden, omdat minder dan 90% ({1}%) van de buitenschil verbeterd is", Renovatiejaar, ((double)(lAantal50ProcentBuitenschil * 100)).ToString(1));
                    Renovatiejaar = lBouwjaar;
                }
                else
                {
                    lBericht = string.Format("Er wordt gerekend met renovatiejaar {0}", Renovatiejaar);
                }
                RegelgevingValidatieItem lItem = new RegelgevingValidatieItem(ValidatieResultaatEnum.Informatie, lBericht, GeefEpgNaam(true), "Algemeen", InstantieId, " ", " ");
                // The informational message is added only when no item with the same text exists,
                // so repeated calls for the same year report it once.
                if (mOpmerkingen.Items.Where(item => item.Melding == lBericht).Count() <= 0)
                {
                    mOpmerkingen.Items.Add(lItem);
                }
            }
            else
            {
                Renovatiejaar = lBouwjaar;
            }
            string lBelastingCode = string.Empty;
            // One code string yields all four enum values through the Analyse decoders.
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, InstantieId, "uitvoering", out lBelastingCode);
            Uitvoering = Analyse.BepaalWoningType(lBelastingCode);
            Verdieping = Analyse.BepaalVerdiepingType(lBelastingCode);
            Gevel = Analyse.BepaalGevelType(lBelastingCode);
            Dak = Analyse.BepaalDakType(lBelastingCode);
        }

        /// <summary>
        /// Rebuilds mSystemen and mRekenzones from scratch and returns false when any climate zone
        /// lacks a valid heating or ventilation system or a zone fails ControleerIndelingRekenzone.
        /// Problems are recorded and the walk continues, so every message is collected in one pass.
        /// When GebouwId is empty, all buildings of the building type in the model are processed.
        /// </summary>
        private bool VerzamelGegevensRekenzones(RegelgevingTrace Trace)
        {
            bool lVerzamelGegevens = true;
            mSystemen = new DhBasisGuidLijst();

            mRekenzones = new Dictionary<Guid, EPGRekenzone>();
            DhBasisGuidLijst lGebouwen = new DhBasisGuidLijst();
            if (GebouwId != Guid.Empty)
            {
                lGebouwen.Add(GebouwId);
            }
            else
            {
                DhBasisGuidLijst lInstantieTypes = new DhBasisGuidLijst();
                lInstantieTypes.Add(DeelObjectIds.GebouwType);

                lGebouwen = Gebouwmodel.GeefAlleInstanties(lInstantieTypes);
            }

            // mEBuddyRekenzones is only created here and only in these modes, and
            // BerekenRekenzones depends on it when mEzie is set.
            if (mEzie || mEpgMix)
            {
                mEBuddyRekenzones = new Dictionary<Guid, EBuddyRekenzone>();
                mISSO51GebouwHoog = ISSO51Analysis.CollectISSO51BuildingInformation(Gebouwmodel, GebouwId);
                mISSO51GebouwLaag = ISSO51Analysis.CollectISSO51BuildingInformation(Gebouwmodel, GebouwId);
            }

            for (int i = 0; i < lGebouwen.Count; i++)
            {
                bool lVloerAanwezig = false;
                // Set for each building in turn; a combination building also counts as
                // residential.
                mIsWoongebouw = RegelgevingDataExtractor.IsWoongebouw(Gebouwmodel, lGebouwen[i]) || RegelgevingDataExtractor.IsCombinatiegebouw(Gebouwmodel, lGebouwen[i]);
                DhBasisGuidLijst lRuimtegroepen = Gebouwmodel.GeefRuimtegroepSubRuimtegroepen(lGebouwen[i]);
                for (int j = 0; j < lRuimtegroepen.Count; j++)
                {
                    if (RegelgevingDataExtractor.IsGBO(Gebouwmodel, lRuimtegroepen[j]))
                    {
                        DhBasisGuidLijst lKlimatiseringszones = RegelgevingDataExtractor.GeefKlimatiseringszones(Gebouwmodel, lRuimtegroepen[j]);
                        for (int k = 0; k < lKlimatiseringszones.Count; k++)
                        {
                            DhBasisGuidLijst lSystemen = RegelgevingDataExtractor.GeefSystemen(Gebouwmodel, lKlimatiseringszones[k]);
                            Guid lVentilatieId = Guid.Empty;
                            bool lVerwarmingsSysteemAanwezig = false;
                            bool lTapwatersysteemAanwezig = false;
                            bool lVentilatieSysteemAanwezig = false;
                            for (int m = 0; m < lSystemen.Count; m++)
                            {
                                Guid lVerwarming;
                                Guid lTapwater;
                                Guid lKoeling;
                                Guid lVentilatie;
                                // The heating and tap water lookups write into the same out
                                // variables, so the lVerwarming tested further down is the one
                                // written by BepaalSysteemIdsTapwater.
                                if (BepaalSysteemIdsVerwarming(lSystemen[m], out lVerwarming, out lTapwater, out lKoeling, out lVentilatie))
                                {
                                    lVerwarmingsSysteemAanwezig = true;
                                }
                                if (BepaalSysteemIdsTapwater(lSystemen[m], out lVerwarming, out lTapwater, out lKoeling, out lVentilatie))
                                {
                                    lTapwatersysteemAanwezig = true;
                                }
                                DhBasisGuidLijst lVentilatieSystemenUnit;
                                // A ventilation system that also has a heating id gets the GBO
                                // floor area written into the model as its heat demand, with 1.0
                                // as the demand per m².
                                if (RegelgevingDataExtractor.BepaalSysteemIdsVentilatie(Gebouwmodel, lSystemen[m], out lVentilatie, out lVentilatieSystemenUnit))
                                {
                                    lVentilatieId = lSystemen[m];
                                    lVentilatieSysteemAanwezig = true;

                                    // Meeverwarming opwekking unit
                                    if (lVerwarming != Guid.Empty)
                                    {
                                        double lVloeroppervlakte;
                                        RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, lRuimtegroepen[j], "vloeroppervlakte", out lVloeroppervlakte, mOpmerkingen);
                                        Gebouwmodel.WijzigInstantieEigenschapWaarde(lVerwarming, "warmtebehoefte", (object)lVloeroppervlakte);
                                        Gebouwmodel.WijzigInstantieEigenschapWaarde(lVerwarming, "warmtebehoefte per m²", (object)1.0);
                                    }
                                }
                                else if (BepaalSysteemVentilatie(lSystemen[m]) == VentilatiesysteemEnum.Geen)
                                {
                                    lVentilatieId = lSystemen[m];
                                    lVentilatieSysteemAanwezig = true;
                                }
                            }
                            // Missing heating and missing ventilation are errors that make the
                            // method return false, while missing tap water is only informational.
                            if (!lVerwarmingsSysteemAanwezig)
                            {
                                string lBericht = "Er is geen geldig verwarmingssyteem aanwezig";
                                mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout, lBericht, GeefEpgNaam(true), "Algemeen", lKlimatiseringszones[k], " ", " "));
                                lVerzamelGegevens = false;
                            }
                            if (!lTapwatersysteemAanwezig)
                            {
                                string lBericht = "Er is geen tapwatersysteem aanwezig";
                                mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Informatie, lBericht, GeefEpgNaam(true), "Algemeen", lKlimatiseringszones[k], " ", " "));
                            }
                            if (!lVentilatieSysteemAanwezig)
                            {
                                string lBericht = "Er is geen geldig ventilatiesysteem aanwezig";
                                mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout, lBericht, GeefEpgNaam(true), "Algemeen", lKlimatiseringszones[k], " ", " "));
                                lVerzamelGegevens = false;
                            }

                            mSystemen.AddRange(lSystemen);

                            bool lIsWoonKlimSzone = true;
                            DhBasisGuidLijst lZones = Gebouwmodel.GeefRuimtegroepSubRuimtegroepen(lKlimatiseringszones[k]);
                            for (int l = 0; l < lZones.Count; l++)
                            {
                                if (RegelgevingDataExtractor.IsRekenzone(Gebouwmodel, lZones[l]))
                                {
                                    EPGRekenzone lRekenzone;
                                    VerzamelGegevensRekenzone(lZones[l], out lRekenzone);
                                    // Dictionary.Add throws when the same zone id is reached
                                    // twice, so each zone must belong to a single climate zone.
                                    mRekenzones.Add(lZones[l], lRekenzone);
                                    lRekenzone.VentilatiesysteemId = lVentilatieId;

                                    // A zone that fails the layout check stays in mRekenzones;
                                    // only the overall result becomes false.
                                    if (!ControleerIndelingRekenzone(lZones[l], lRekenzone.Gebruiksoppervlakte))
                                    {
                                        lVerzamelGegevens = false;
                                    }

                                    if (lRekenzone.Vloeren.Count > 0)
                                    {
                                        lVloerAanwezig = true;
                                    }
                                    // The climate zone stays residential only while every
                                    // calculation zone in it is residential; one without any
                                    // calculation zones remains true.
                                    lIsWoonKlimSzone &= lRekenzone.IsWoningbouw;
                                }
                            }
                            if (lVentilatieSysteemAanwezig)
                            {
                                EPGResultaatVentilatieSysteem lResultaat = new EPGResultaatVentilatieSysteem();
                                // The inverted flag tells the ventilation calculation to treat the
                                // climate zone as utility building when any of its zones is
                                // non-residential.
                                BepaalSysteemVentilatie(lVentilatieId, !lIsWoonKlimSzone, lResultaat);
                                mResultaat.Ventilatie.Systemen.Add(lResultaat);
                            }
                        }
                    }
                }
                // Missing floors are reported once per building as information and do not change
                // the result.
                if (!lVloerAanwezig)
                {
                    string lBericht = "Er is geen vloer aanwezig";
                    mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Informatie, lBericht, GeefEpgNaam(true), "Algemeen", lGebouwen[i], " ", " "));
                }
            }
            return lVerzamelGegevens;
        }

        /// <summary>
        /// Fills the per-zone heat, hot water and ventilation values for every zone collected by
        /// VerzamelGegevensRekenzones, which must have run first.
        /// </summary>
        private void BerekenRekenzones(RegelgevingTrace Trace)
        {
            foreach (Guid lId in mRekenzones.Keys)
            {
                EPGRekenzone lRekenzone = mRekenzones[lId];
                EBuddyRekenzone lEBuddyRekenzone = null;
                if (mEzie)
                {
                    if (!mEBuddyRekenzones.ContainsKey(lId))
                    {
                        lEBuddyRekenzone = new EBuddyRekenzone();
                        mEBuddyRekenzones.Add(lId, lEBuddyRekenzone);
                    }
                    else 
                    {
                        lEBuddyRekenzone = mEBuddyRekenzones[lId];
                    }

                    // The first zone reaching this line sets the shared indoor temperature from
                    // its setpoint; later zones only recompute it while it is still zero or below.
                    if (mKlimaatData.Binnentemperatuur[0] <= 0)
                    {
                        mKlimaatData.Binnentemperatuur[0] = BepaalSetpointTemperatuur(lId, Guid.Empty, 1, false);
                    }
                }

                if (lRekenzone.IsWoningbouw)
                {
                    // Outside residential buildings the unit count is derived from area and may be
                    // fractional, for example 240 m² with mAgWoon of 80 gives 3.0.
                    if (!mIsWoongebouw)
                    {
                        lRekenzone.AantalWooneenheden = lRekenzone.Gebruiksoppervlakte / mAgWoon;
                    }

                    if (mEzie)
                    {
                        double lPercentageZonwering = 0;
                        // The percentage is turned into a fraction, so 40 becomes 0.4.
                        RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, lRekenzone.WoonfunctieId, "percentage zonwering open", out lPercentageZonwering);
                        lRekenzone.CorrectiefactorZonwering = lPercentageZonwering / 100;

                        double lInterneWarmteWinter = 0;
                        // Ezie input, when present, replaces the model-based internal heat and hot
                        // water demand for every residential zone.
                        if (mEzieInput != null)
                        {
                            lRekenzone.InterneWarmteWoning = BepaalInterneWarmteEzie(out lInterneWarmteWinter);
                            lRekenzone.GebruikWarmWater = Bepaal_D_ww_an_Ezie();
                        }
                        else
                        {
                            lRekenzone.InterneWarmteWoning = BepaalInterneWarmte(lId, lEBuddyRekenzone, out lInterneWarmteWinter);
                            lRekenzone.GebruikWarmWater = Bepaal_D_ww_an(lId, lEBuddyRekenzone);
                        }
                        lRekenzone.InterneWarmteWoningWinter = lInterneWarmteWinter; 
                    }
                    else
                    {
                        // Without Ezie the internal heat comes from Formules.F_int using the unit
                        // count and floor area.
                        lRekenzone.InterneWarmteWoning = Formules.F_int(lRekenzone.AantalWooneenheden, lRekenzone.Gebruiksoppervlakte);
                    }
                }

                Guid lSysteemId = lRekenzone.VentilatiesysteemId;
                lRekenzone.Ventilatiesysteem = BepaalSysteemVentilatie(lSysteemId);
                // The forfaitary flag from Bepaal_f_reg is discarded here; non-residential zones
                // are passed as utility buildings.
                lRekenzone.Ventilatiesysteem_f_reg = Bepaal_f_reg(lSysteemId, !lRekenzone.IsWoningbouw, out _);
                lRekenzone.VentilatieRendementfactor = BepaalPraktijkrendementFactor(lSysteemId, lRekenzone.Gebruiksfunctie, Trace);

                double lq_v;
                // Energy use for ventilation is stored together with the installed air flow it
                // returns through lq_v.
                lRekenzone.E_V = BepaalEnergiegebruikVentilatie(lId, out lq_v, Trace);
                lRekenzone.q_vInst = lq_v;
            }
        }

        /// <summary>
        /// Returns the control factor for a ventilation system, or 0 when its details cannot be
        /// determined. The base value is the Ezie input when that is positive, otherwise the table
        /// value. A positive source value from the "f_reg" property replaces it only when it is not
        /// larger, and then Forfaitair becomes false. For example, a table value of 1.0 with 0.85
        /// gives 0.85, while 1.2 keeps 1.0 and adds an informational message.
        /// </summary>
        private double Bepaal_f_reg(Guid SysteemId, bool Utiliteit, out bool Forfaitair)
        {
            Forfaitair = true;
            VentilatiesysteemEnum lSysteemType;
            VentilatieregelsysteemEnum lLocatie;
            VentilatieregelsysteemEnum lRegeling;
            double lOppervlakte;
            bool lGebalanceerdMetWarmteterugwinning;
            if (BepaalSysteemVentilatie(SysteemId, out lSysteemType, out lLocatie, out lRegeling, out lOppervlakte, out lGebalanceerdMetWarmteterugwinning))
            {
                double lf_reg = 0;
                double lf_reg_brondata = 0;
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, SysteemId, "f_reg", out lf_reg_brondata);
                if (mEzie && mEzieInput != null && mEzieInput.Installaties.Ventilatie.freg > 0)
                {
                    lf_reg = mEzieInput.Installaties.Ventilatie.freg;
                }
                else
                {
                    lf_reg = Tabel2.f_reg(lSysteemType, lLocatie, lRegeling, Utiliteit, lOppervlakte, lGebalanceerdMetWarmteterugwinning);
                }

                if (lf_reg_brondata > 0)
                {
                    if (lf_reg_brondata <= lf_reg)
                    {
                        lf_reg = lf_reg_brondata;
                        Forfaitair = false;
                    }
                    else
                    {
                        string lBericht = "De opgegeven waarde voor f;reg is groter dan forfaitair, er wordt forfaitair gerekend";
                        mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Informatie, lBericht, GeefEpgNaam(true), " ", SysteemId));
                    }
                }
                return lf_reg;
            }
            return 0;
        }
    }
}
