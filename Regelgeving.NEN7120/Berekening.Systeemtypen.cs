/*
 * Sorts installation parts of the building model into the calculation's enum categories. It
 * collects tapwater and cooling systems, finds energy carriers, and classifies heating system
 * type, heat emission, heaters, biomass appliances, tapwater appliance numbers, cooling machines,
 * transport media, temperature levels and fan supply. Each method reads a part's five descriptive
 * strings through GeefOnderdeelDeelObjecten or single properties through RegelgevingDataExtractor.
 * It then matches them case-insensitively in a fixed order, and the first match that applies
 * decides the result. Validation remarks go to the shared mOpmerkingen list. The three-argument
 * BepaalTransportSysteem first resolves the paired heating or cooling system and then calls the
 * four-id overload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Regelgeving.NEN7120Data;
using DhGebouwModel;
using DhGebouwModel.Grid;
using LorsaLin;
using DhGeometrie;
using DhObject;
using DorviNo;
using AlbeNia;
using Regelgeving.EzieData;

namespace Regelgeving.NEN7120
{
    public partial class Berekening
    {
        #region Functions

        /// <summary>
        /// Collects every system that supplies tapwater with the given carrier from three sources.
        /// These are dedicated tapwater systems, combined climate systems reached through their
        /// tapwater emission relation, and KlimaTapwater systems reached through the generic
        /// emission relation.
        /// </summary>
        private DhBasisGuidLijst GeefAlleTapwatersystemen(EnergiedragerEnum Energiedrager)
        {
            // The dedicated tapwater systems start the list, and the later queries are appended
            // with AddRange. A system returned by more than one query therefore appears more than
            // once.
            DhBasisGuidLijst lijst = GeefSystemen(DeelObjectIds.Warmtapwatersysteem, Energiedrager, cRelatieAfgifte, true, false);
            lijst.AddRange(GeefSystemen(DeelObjectIds.Klimaatsysteem, Energiedrager, cRelatieAfgifteTapwater, true, false));
            lijst.AddRange(GeefSystemen(DeelObjectIds.KlimaTapwater, Energiedrager, cRelatieAfgifte, true, false));
            return lijst;
        }

        /// <summary>
        /// Same three-source pattern as the tapwater collector, but for cooling. Combined climate
        /// systems are reached through their cooling emission relation, and the last two flags
        /// passed to GeefSystemen are swapped compared to the tapwater version.
        /// </summary>
        private DhBasisGuidLijst GeefAlleKoelsystemen(EnergiedragerEnum Energiedrager)
        {
            DhBasisGuidLijst lijst = GeefSystemen(DeelObjectIds.Koelsysteem, Energiedrager, cRelatieAfgifte, false, true);
            lijst.AddRange(GeefSystemen(DeelObjectIds.Klimaatsysteem, Energiedrager, cRelatieAfgifteKoeling, false, true));
            lijst.AddRange(GeefSystemen(DeelObjectIds.KlimaKoeling, Energiedrager, cRelatieAfgifte, false, true));
            return lijst;
        }

        /// <summary>
        /// Overload that runs the same three cooling queries with EnergiedragerEnum.Null instead of
        /// a caller-chosen carrier.
        /// </summary>
        private DhBasisGuidLijst GeefAlleKoelsystemen()
        {
            DhBasisGuidLijst lijst = GeefSystemen(DeelObjectIds.Koelsysteem, EnergiedragerEnum.Null, cRelatieAfgifte, false, true);
            lijst.AddRange(GeefSystemen(DeelObjectIds.Klimaatsysteem, EnergiedragerEnum.Null, cRelatieAfgifteKoeling, false, true));
            lijst.AddRange(GeefSystemen(DeelObjectIds.KlimaKoeling, EnergiedragerEnum.Null, cRelatieAfgifte, false, true));
            return lijst;
        }

        /// <summary>
        /// Bepaal de energiedrager van de opwekker
        /// </summary>
        /// <param name="OpwekkerId"></param>
        /// <returns></returns>
        private EnergiedragerEnum BepaalEnergiedragerOpwekker(Guid OpwekkerId)
        {
            // External heat delivery is checked before the property is read. A generator that
            // counts as external therefore gets Extern whatever its "energiedrager" property says.
            if (IsExterneWarmtelevering(OpwekkerId))
                return EnergiedragerEnum.Extern;

            string EnergiedragerStr = string.Empty;
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, OpwekkerId, "energiedrager", out EnergiedragerStr, null);
            // The carrier text is turned into the enum by VanStringNaarEnergiedrager, so the
            // result depends on the text recorded on the generator.
            return VanStringNaarEnergiedrager(EnergiedragerStr);
        }

        /// <summary>
        /// Bepaal de energiedrager van de koelmachine
        /// </summary>
        /// <param name="OpwekkerId"></param>
        /// <returns></returns>
        private EnergiedragerEnum BepaalEnergiedragerOpwekkerKoeling(Guid OpwekkerId)
        {
            // For cooling machines the carrier comes from the "aandrijving" (drive) property
            // instead of "energiedrager".
            string EnergiedragerStr = string.Empty;
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, OpwekkerId, "aandrijving", out EnergiedragerStr, null);
            // The order matters because "externe warmtelevering" also contains "extern". If this
            // check came second, an externally heat-driven machine would be classified as
            // ExterneKoudeLevering.
            if (EnergiedragerStr.ToLower().Contains("externe warmtelevering"))
                return EnergiedragerEnum.Extern;
            if (EnergiedragerStr.ToLower().Contains("extern"))
                return EnergiedragerEnum.ExterneKoudeLevering;
            if (EnergiedragerStr.ToLower().Contains("gas"))
                return EnergiedragerEnum.Gas;
            // Any drive text that matches none of the checks, including electric drives and
            // unrecognised values, falls through to Elektriciteit.
            return EnergiedragerEnum.Elektriciteit;
        }

        /// <summary>
        /// Bepaalt het type verwarmingssysteem
        /// </summary>
        /// <param name="SysteemId"></param>
        /// <param name="DistributieId"></param>
        /// <param name="Systeem"></param>
        private void BepaalSysteemVerwarming(Guid SysteemId, Guid DistributieId, out VerwarmingssysteemEnum Systeem)
        {
            // Starts as Null and is overwritten on every path below. The checks run in a fixed
            // order and the first one that applies returns.
            Systeem = VerwarmingssysteemEnum.Null;
            bool Distributie = false;
            // The "individueel systeem" flag is read into Distributie. When it is false, the
            // result is Individueel and no distribution data is read.
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, SysteemId, "individueel systeem", out Distributie, null);

            string cat = "", type = "", subtype1 = "", subtype2 = "", Warmtetransport = "";
            // The system's own fifth part, read into Warmtetransport, is tested first for external
            // delivery and air heating, before the distribution part is consulted.
            mGebouwmodel.GeefBouwdeelDeelObjecten(SysteemId, out cat, out type, out subtype1, out subtype2, out Warmtetransport);

            // External delivery on the system level wins over every other property, including the
            // individual flag.
            if (Warmtetransport.ToLower().Contains("externe warmtelevering"))
            {
                Systeem = VerwarmingssysteemEnum.Extern;
                return;
            }

            if (Distributie == false)
            {
                // Individuele verwarming
                Systeem = VerwarmingssysteemEnum.Individueel;
                return;
            }

            // This test is case-sensitive, unlike the surrounding ones, so the system text must
            // contain "luchtverwarming" in lower case to match.
            if (Warmtetransport.Contains("luchtverwarming"))
            {
                Systeem = VerwarmingssysteemEnum.Luchtverwarming;
                return;
            }

            // Reuses the same out variables for the distribution part, so from here on cat, type
            // and subtype1 describe DistributieId rather than the system.
            mGebouwmodel.GeefOnderdeelDeelObjecten(DistributieId, out cat, out type, out subtype1, out subtype2, out Warmtetransport);

            if (type.ToLower().Contains("externe warmtelevering"))
            {
                Systeem = VerwarmingssysteemEnum.Extern;
                return;
            }

            // "lokaal elektrisch" is tested before plain "lokaal". A distribution with type
            // "lokaal elektrisch" and subtype1 "lokaal" therefore yields Elektrisch, not Lokaal.
            if (type.ToLower() == "lokaal elektrisch")
            {
                Systeem = VerwarmingssysteemEnum.Elektrisch;
                return;
            }

            if (type.ToLower() == "lokaal"
                || subtype1.ToLower() == "lokaal")
            {
                Systeem = VerwarmingssysteemEnum.Lokaal;
                return;
            }

            string TransportStr = "";
            // The medium is read from the distribution's "warmtetransport" property. "lucht" is
            // tested before "water", so a text containing both gives Luchtverwarming.
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, DistributieId, "warmtetransport", out TransportStr, null);

            if (TransportStr.ToLower().Contains("lucht"))
            {
                Systeem = VerwarmingssysteemEnum.Luchtverwarming;
                return;
            }
            else if (TransportStr.ToLower().Contains("water"))
            {
                Systeem = VerwarmingssysteemEnum.Warmwaterverwarming;
                return;
            }
            else
            {
                // Anything without lucht or water in the transport text, including a missing
                // value, ends as Overig.
                Systeem = VerwarmingssysteemEnum.Overig;
                return;
            }
        }


        /// <summary>
        /// Bepaalt de afgifte-kenmerken
        /// </summary>
        /// <param name="SysteemId"></param>
        /// <param name="AfgifteId"></param>
        /// <param name="AfgifteTypes"></param>
        /// <param name="AfgifteRendement"></param>
        /// <param name="IndividueleBemetering"></param>
        private void BepaalAfgifteVerwarming(Guid SysteemId, Guid AfgifteId, out List<WarmteAfgifteEnum> AfgifteTypes, out Double AfgifteRendement, out bool IndividueleBemetering)
        {
            // All out values are reset first, so callers get an empty list and false metering on
            // every path, including the early return for air emission.
            AfgifteTypes = new List<WarmteAfgifteEnum>();
            IndividueleBemetering = false;
            AfgifteRendement = 0.0;

            // With Ezie input present, the efficiency comes from the Ezie heating data and is used
            // unrounded. Otherwise the emitter's "afgifterendement" property is read.
            if(mEzie && mEzieInput != null)
            {
                // The Ezie value bypasses the rounding to 0.05 that the property path applies. For
                // example, the property value 0.97 becomes 0.95, while an Ezie value of 0.97 stays
                // 0.97.
                AfgifteRendement = mEzieInput.Installaties.Verwarming.Afgifterendement;
            }
            else if(RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, AfgifteId, "afgifterendement", out AfgifteRendement, null))
            { 
                // Rendement naar beneden afronden op een veelvoud van 0.05
                AfgifteRendement = AfgifteRendement.AfrondenOpVeelVoudNaarOnder(0.05, cTolerantie);
            }

            string verwarming = string.Empty;
            string Afgifte = string.Empty;
            string Warmtetransport = string.Empty;
            string Bemetering = string.Empty;
            string Bron = string.Empty;

            // The emission part's five strings are read in order into verwarming, Afgifte,
            // Bemetering, Warmtetransport and Bron, so Bemetering holds the third part.
            mGebouwmodel.GeefOnderdeelDeelObjecten(AfgifteId, out verwarming, out Afgifte, out Bemetering, out Warmtetransport, out Bron);

            // Individual metering is true only for an exact case-insensitive match of the full
            // phrase; partial or differently worded texts give false.
            IndividueleBemetering = (Bemetering.ToLower() == "individueel of collectief individueel bemeterd");

            // Check op type lucht
            if (Bemetering.ToLower().Contains("lucht"))
            {
                // When the third part mentions lucht, the list holds just Luchtspoel and the
                // emitter's sub-parts are not inspected at all.
                WarmteAfgifteEnum type = WarmteAfgifteEnum.Luchtspoel;
                AfgifteTypes.Add(type);
                return;
            }

            // Afhandelen alle onderdelen
            DhBasisGuidLijst lijst = mGebouwmodel.GeefOnderdeelSubOnderdelen(AfgifteId, "verwarmingslichaam");
            // Each "verwarmingslichaam" sub-part is classified separately. Several bodies of the
            // same kind add the same enum more than once, and an emitter without bodies leaves the
            // list empty.
            for (int i = 0; i < lijst.Count; i++)
            {
                WarmteAfgifteEnum type = WarmteAfgifteEnum.Overig;
                Guid Id = lijst[i];
                
                // Check type
                string PositieStr = "";
                // The position text decides between variants such as high versus low coverage or
                // placement at an outside window.
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, Id, "positie", out PositieStr, null);

                // Bepalen type
                verwarming = string.Empty;
                Afgifte = string.Empty;
                Bemetering = string.Empty;
                Warmtetransport = string.Empty;
                Bron = string.Empty;

                // The five strings of the body itself overwrite the variables read for the
                // emitter, and only verwarming and the position are used below.
                mGebouwmodel.GeefOnderdeelDeelObjecten(Id, out verwarming, out Afgifte, out Bemetering, out Warmtetransport, out Bron);

                // Betonkernactivering is tested first, so a body name that also contains "vloer"
                // or "wand" is still treated as concrete core activation.
                if (verwarming.ToLower().Contains("betonkernactivering"))
                {
                    // High coverage is chosen when the position mentions ">= 2,5" or exactly
                    // equals "grenzend aan buiten vloer/wand"; every other position counts as low
                    // coverage.
                    if (PositieStr.ToLower().Contains(">= 2,5") || PositieStr.ToLower() == "grenzend aan buiten vloer/wand")
                    {
                        type = WarmteAfgifteEnum.BetonkernactiveringHogeDekking;
                    }
                    else
                    {
                        type = WarmteAfgifteEnum.BetonkernactiveringLageDekking;
                    }
                }
                else if (verwarming.ToLower().Contains("convector"))
                {
                    // For convectors the window variants are tested before the coverage test, so a
                    // position naming an outside window never reaches the ">= 2,5" check.
                    if (PositieStr.ToLower().Contains("buitenraam met stralingsscherm"))
                    {
                        type = WarmteAfgifteEnum.ConvectorBuitenmetScherm;
                    }
                    else if (PositieStr.ToLower().Contains("buitenraam zonder stralingsscherm"))
                    {
                        type = WarmteAfgifteEnum.ConvectorBuitenzonderScherm;
                    }
                    else if (PositieStr.ToLower().Contains(">= 2,5") || PositieStr.ToLower() == "voor buitenwand")
                    {
                        // Unlike the surface-heating branches, convectors and radiators take "voor
                        // buitenwand" as the exact alternative that selects the high variant.
                        type = WarmteAfgifteEnum.ConvectorHogeDekking;
                    }
                    else
                    {
                        type = WarmteAfgifteEnum.ConvectorLageDekking;
                    }
                }
                else if (verwarming.ToLower().Contains("infrarood"))
                {
                    type = WarmteAfgifteEnum.Straling;
                }
                else if (verwarming.ToLower().Contains("lucht"))
                {
                    type = WarmteAfgifteEnum.Luchtspoel;
                }
                else if (verwarming.ToLower().Contains("radiator"))
                {
                    if (PositieStr.ToLower().Contains("buitenraam met stralingsscherm"))
                    {
                        type = WarmteAfgifteEnum.RadiatorBuitenMetScherm;
                    }
                    else if (PositieStr.ToLower().Contains("buitenraam zonder stralingsscherm"))
                    {
                        type = WarmteAfgifteEnum.RadiatorBuitenZonderScherm;
                    }
                    else if (PositieStr.ToLower().Contains(">= 2,5") || PositieStr.ToLower() == "voor buitenwand")
                    {
                        type = WarmteAfgifteEnum.RadiatorBuitenzijdigeMuurOfHogeDekking;
                    }
                    else
                    {
                        type = WarmteAfgifteEnum.RadiatorBuitenzijdigeMuurOfLageDekking;
                    }
                }
                else if (verwarming.ToLower().Contains("vloer"))
                {
                    // "vloer" is tested before "wand", so a name containing both words is
                    // classified as floor heating.
                    if (PositieStr.ToLower().Contains(">= 2,5") || PositieStr.ToLower() == "grenzend aan buiten vloer/wand")
                    {
                        type = WarmteAfgifteEnum.VloerverwarmingHogeDekking;
                    }
                    else
                    {
                        type = WarmteAfgifteEnum.VloerverwarmingLageDekking;
                    }
                }
                else if (verwarming.ToLower().Contains("wand"))
                {
                    if (PositieStr.ToLower().Contains(">= 2,5") || PositieStr.ToLower() == "grenzend aan buiten vloer/wand")
                    {
                        type = WarmteAfgifteEnum.WandverwarmingHogeDekking;
                    }
                    else
                    {
                        type = WarmteAfgifteEnum.WandverwarmingLageDekking;
                    }
                }
                else if (verwarming.ToLower().Contains("warmwaterstraling"))
                {
                    // The infrared, warmwaterstraling, zwartebuis and straling branches all map to
                    // Straling. Only the order of the earlier tests decides which branch is
                    // reached.
                    type = WarmteAfgifteEnum.Straling;
                }
                else if (verwarming.ToLower().Contains("zwartebuis"))
                {
                    type = WarmteAfgifteEnum.Straling;
                }
                else if (verwarming.ToLower().Contains("straling"))
                {
                    type = WarmteAfgifteEnum.Straling;
                }

                // Toevoegen
                if (type != WarmteAfgifteEnum.Overig)
                {
                    // Bodies that match no known keyword stay Overig and are left out, so the list
                    // only holds recognised emission types.
                    AfgifteTypes.Add(type);
                }
            }
        }

        /// <summary>
        /// Bepaalt het type toestel
        /// </summary>
        /// <param name="OpwekkerId"></param>
        /// <param name="Toestel"></param>
        private void BepaalToestelVerwarming(Guid OpwekkerId, out VerwarmingstoestelEnum Toestel)
        {
            // Stays Null when the heater name or subtype matches none of the patterns below,
            // including cv or air units with an unknown third part.
            Toestel = VerwarmingstoestelEnum.Null;
            string verwarming = string.Empty;
            string Opwekker = string.Empty;
            string Bemetering = string.Empty;
            string Warmtetransport = string.Empty;
            string Bron = string.Empty;

            // Bemetering receives the third descriptive part, which for heaters holds the boiler
            // subtype such as HR, VR or CR.
            mGebouwmodel.GeefOnderdeelDeelObjecten(OpwekkerId, out verwarming, out Opwekker, out Bemetering, out Warmtetransport, out Bron);

            if (verwarming.ToLower() == "cv combiketel"
                || verwarming.ToLower() == "cv ketel"
                || verwarming.ToLower() == "luchtverwarmingsunit")
            {
                // The electric HR boiler must be tested before the plain "hr" test, because its
                // text also contains "hr" and would otherwise be read as a gas HR boiler.
                if (Bemetering.ToLower().Contains("hr elektra-ketel")
                    || Bemetering.ToLower().Contains("hr elektra ketel"))
                {
                    Toestel = VerwarmingstoestelEnum.HREK;
                    return;      // Geen SOOK bijvoegen
                }
                else if (Bemetering.ToLower().Contains("hr"))
                {
                    string HRtype = "";
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, OpwekkerId, "HR-label", out HRtype, null);
                    // The HR label maps "107" to HR107 and "104" to HR104. Any other label text,
                    // including a missing one, gives HRL.
                    Toestel = HRtype.ToLower() == "107" ? VerwarmingstoestelEnum.HR107 : HRtype.ToLower() == "104" ? VerwarmingstoestelEnum.HR104 : VerwarmingstoestelEnum.HRL;
                    return;
                }
                else if (Bemetering.ToLower().Contains("vr"))
                {
                    Toestel = VerwarmingstoestelEnum.VR;
                    return;
                }
                else if (Bemetering.ToLower().Contains("cr")
                    || Bemetering.ToLower().Contains("conventionele"))
                {
                    Toestel = VerwarmingstoestelEnum.CR;
                    return;
                }
                else
                    return;
            }
            else if (verwarming.ToLower() == "warmtepomp" || verwarming.ToLower() == "combiwarmtepomp")
            {
                EnergiedragerEnum ed = BepaalEnergiedragerOpwekker(OpwekkerId);
                // Only a gas carrier gives Gaswarmtepomp. Every other carrier, including Extern
                // from the external delivery check, gives Elektrischewarmtepomp.
                Toestel = ed == EnergiedragerEnum.Gas ? VerwarmingstoestelEnum.Gaswarmtepomp : VerwarmingstoestelEnum.Elektrischewarmtepomp;
                return;
            }
            else if (verwarming.ToLower() == "warmwater toestel")
            {
                // For "warmwater toestel" only a "cw ketel" subtype reads the HRww flag: true
                // gives HR107 and false gives HRL. Any other subtype is treated as CR.
                if (Bemetering.ToLower().Contains("cw ketel"))
                {
                    bool HR = false;
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, OpwekkerId, "HRww-label", out HR, null);
                    Toestel = HR ? VerwarmingstoestelEnum.HR107 : VerwarmingstoestelEnum.HRL;
                    return;
                }
                else
                {
                    Toestel = VerwarmingstoestelEnum.CR;
                    return;
                }
            }
        }

        private BioToestelTypeEnum BepaalBioToestelType(Guid OpwekkerId)
        {
            // Stays Null when nothing below matches, for example a cv boiler fired with gas rather
            // than wood or biomass.
            BioToestelTypeEnum Toestel = BioToestelTypeEnum.Null;
            string verwarming = string.Empty;
            string Opwekker = string.Empty;
            string Soort = string.Empty;
            string Bron = string.Empty;
            string Warmtetransport = string.Empty;

            // Here the third part is read into Warmtetransport and the fourth into Soort. The
            // "automatisch" and "hand" tests further down therefore look at the third part, unlike
            // the other methods in this class.
            mGebouwmodel.GeefOnderdeelDeelObjecten(OpwekkerId, out verwarming, out Opwekker, out Warmtetransport, out Soort, out Bron);

            if (verwarming.ToLower() == "cv combiketel"
                || verwarming.ToLower() == "cv ketel")
            {
                // biomassa ketel
                string EnergiedragerStr = "";
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, OpwekkerId, "energiedrager", out EnergiedragerStr, null);
                EnergiedragerEnum energiedrager = VanStringNaarEnergiedrager(EnergiedragerStr);
                // A cv boiler counts as a biomass boiler only when its carrier is hout, biomassa
                // or biomassapellets; other carriers leave the result Null.
                if (energiedrager == EnergiedragerEnum.Hout
                    || energiedrager == EnergiedragerEnum.Biomassa
                    || energiedrager == EnergiedragerEnum.Biomassapellets)
                    Toestel = BioToestelTypeEnum.Ketel;
            }
            else if (verwarming.ToLower() == "houtkachel")
            {
                // Only an exact "inbouw" subtype gives Inbouwkachel; any other or missing subtype
                // makes the stove a free-standing one.
                if (Opwekker.ToLower() == "inbouw")
                {
                    // Inbouwkachel
                    Toestel = BioToestelTypeEnum.Inbouwkachel;
                }
                else
                {
                    // Vrijstaande houtkachel
                    Toestel = BioToestelTypeEnum.VrijstaandeHoutkachel;
                }
            }
            else if (verwarming.ToLower() == "pelletkachel")
            {
                Toestel = BioToestelTypeEnum.Pelletkachel;
            }
            else if (verwarming.ToLower().Contains("accumulerend toestel"))
            {
                // accumulerende kachel
                Toestel = BioToestelTypeEnum.AccumulerendToestel;
            }
            else if(Warmtetransport.ToLower().Contains("automatisch"))
            {
                // biomassa ketel
                Toestel = BioToestelTypeEnum.Ketel;
            } 
            else if(Warmtetransport.ToLower().Contains("hand"))
            {
                // biomassa ketel van een oude EPG
                Toestel = BioToestelTypeEnum.Overig;
            }

            // The named appliance types are tested before the automatic and manual feed tests, so
            // those only decide the result for appliances whose name matched nothing earlier.
            return Toestel;
        }

        private double GeefNominaalVermogen(Guid OpwekkerId, bool MagForfaitair, double Q_nd, RegelgevingTrace Trace)
        {
            double nominaalvermogen = 0.0;
            // Reads the rated power from the generator. A missing or non-positive value leads to
            // the flat-rate fallback or a validation error below.
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, OpwekkerId, "nominaal vermogen", out nominaalvermogen, null);
            // The non-short-circuit & evaluates both operands, which has the same result here
            // because neither side has side effects.
            if (nominaalvermogen <= 0 & MagForfaitair)
            {
                // The flat-rate formula takes a list of demands; here it gets a single value,
                // Q_nd.
                List<double> Qdaglengen = new List<double> { Q_nd };
                nominaalvermogen = Formules.P_gen(Qdaglengen, Trace);
            }
            // Checked again after the fallback, because P_gen can also return zero or less. In
            // that case a Fout remark is added and the non-positive value is still returned to the
            // caller.
            if (nominaalvermogen <= 0)
            {
                string opmerking = "Het nominale vermogen kan niet bepaald worden";
                mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout, opmerking, GeefEpgNaam(true), "Hulpgebruik verwarming",
                    OpwekkerId, " ", " "));
            }
            return nominaalvermogen;
        }

        /// <summary>
        /// Bepaal het toestel voor tapwater
        /// </summary>
        /// <param name="SysteemId"></param>
        /// <param name="OpwekkerId"></param>
        /// <returns></returns>
        private int BepaalToestelnummerTapwater(Guid SysteemId, Guid OpwekkerId, EnergiedragerEnum Energiedrager, out string TypeStr)
        {
            // Starts at -1, but every branch below assigns a number, so the caller always receives
            // a value from the chain.
            int Toestel = -1;

            string verwarm = string.Empty;
            string Opwek = string.Empty;
            string Bemet = string.Empty;
            string Warmtetransport = string.Empty;
            string Bron = string.Empty;

            mGebouwmodel.GeefOnderdeelDeelObjecten(OpwekkerId, out verwarm, out Opwek, out Bemet, out Warmtetransport, out Bron);

            bool HR = false;
            // Both labels are read up front: the HRww flag drives the combi-boiler and
            // water-heater branches, and the HR label text drives the combi-boiler fallback.
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, OpwekkerId, "HRww-label", out HR, null);

            string HRtype = "";
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, OpwekkerId, "HR-label", out HRtype, null);

            // A biomass carrier is tested before the appliance name, so any biomass appliance gets
            // 17, 16 or 15 regardless of its type.
            if (Energiedrager == EnergiedragerEnum.Biomassa)
            {
                Toestel = 17;
                if (HeeftBuffervat(SysteemId))
                {
                    // The insulation thickness of the buffer vessel picks the number. Below 10
                    // gives 17, from 10 up to below 20 gives 16, and 20 or more gives 15. For
                    // example, a thickness of 12 fails the first test, passes the second and gives
                    // 16.
                    double dikte = BepaalBuffervatIsolatiedikte(SysteemId);
                    if (dikte < 10)
                    {
                        Toestel = 17;
                    }
                    else if (dikte < 20)
                    {
                        Toestel = 16;
                    }
                    else
                        Toestel = 15;
                }
            }
            else if (verwarm.ToLower() == "cv combiketel")
            {
                if (HR)
                {
                    // The HRww flag outranks the HR label, so a combi boiler with both gets 6.
                    // Without HRww, any HR label other than "geen" gives 5.
                    Toestel = 6;           // HRww-cv-ketel
                }
                else if (HRtype.ToLower() != "geen")
                {
                    Toestel = 5;           // cv-ketel met hr-kenmerk
                }
                else
                    Toestel = 4;           // cv-ketel
            }
            else if (verwarm.ToLower().Contains("warmtepomp") || Bemet.ToLower().Contains("warmtepomp"))
            {
                // Warmtepompboiler
                Toestel = 12;
                // A booster heat pump only changes the number when a heating system is found for
                // the tapwater system. Its supply temperature then decides: below 25 gives 13, so
                // 24 gives 13 and 25 gives 14.
                if (RegelgevingDataExtractor.IsBoosterwarmtepomp(Gebouwmodel, OpwekkerId)
                    && BepaalSysteemIdsVerwarming(SysteemId, out Guid verwarmingId, out _, out _, out _))
                {
                    double temp = 0.0;
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, verwarmingId, "aanvoertemperatuur", out temp, null);
                    if(temp < 25)
                    {
                        // Booster LT-TW
                        Toestel = 13;
                    }
                    else
                    {
                        // Booster HT-TW
                        Toestel = 14;
                    }
                }

                // Refrigerant punt 6.12.3.2.1
                string WarmtebronStr = "";
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, OpwekkerId, "warmtebron", out WarmtebronStr, null);
                // This test runs after the booster step and replaces its result, so an
                // air-to-water heat pump always ends as 10, or 11 with a certificate, even when it
                // is a booster.
                if (NEN7120Data.Enumeratie.VanStringNaarWarmtepomptype(WarmtebronStr) == WarmtepompTypeEnum.Luchtwater)
                {
                    // Exploitatie punt 6.12.4.1.1
                    Toestel = 10;
                    // keur punt 6.12.4.1.2
                    bool Keur = false;
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, OpwekkerId, "warmtepompkeur certificaat", out Keur, null);
                    if (Keur)
                        Toestel = 11;
                }
            }
            else if (verwarm.ToLower() == "warmwatertoestel" || verwarm.ToLower() == "warmwater toestel")
            {
                // Within water heaters, the exact subtypes "elektroboiler" and "gasgeiser" are
                // tested before the HRww flag, so the flag only separates the remaining subtypes
                // into 3 and 1.
                if (Bemet.ToLower() == "elektroboiler")
                {
                    Toestel = 8;
                }
                else if (Bemet.ToLower() == "gasgeiser")
                {
                    Toestel = 2;
                }
                else if (HR)
                {
                    Toestel = 3;
                }
                else
                    Toestel = 1;
            }
            else if (Bemet.ToLower().Contains("doorstroomtoestel"))
            {
                // A flow-through appliance is recognised by its subtype only after all named
                // appliance types have been ruled out; anything still unmatched falls back to 8.
                Toestel = 9;
            }
            else
                Toestel = 8;

            // The lower-cased appliance name is returned alongside the number, also when the
            // number came from the biomass or fallback branch.
            TypeStr = verwarm.ToLower();
            return Toestel;
        }

        /// <summary>
        /// Bepalen type koelsysteem
        /// </summary>
        /// <param name="OpwekkerId"></param>
        /// <param name="Systeem"></param>
        private void BepaalSysteemKoeling(Guid OpwekkerId, out KoelsysteemEnum Systeem)
        {
            // Every branch below assigns a value, so Null is only seen if reading the parts
            // throws.
            Systeem = KoelsysteemEnum.Null;
            string Koeler = string.Empty;
            string Opw = string.Empty;
            string Opwekk = string.Empty;
            string Bemetering = string.Empty;
            string Bron = string.Empty;

            mGebouwmodel.GeefOnderdeelDeelObjecten(OpwekkerId, out Koeler, out Opw, out Opwekk, out Bemetering, out Bron);

            if (Koeler.ToLower() == "compressiekoelmachine")
            {
                string Aandrijving = "";
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, OpwekkerId, "aandrijving", out Aandrijving, null);
                // Only an exact "elektrisch" drive gives CompressieElektrisch; gas, external or
                // missing drive values all give CompressieGas.
                if (Aandrijving.ToLower() == "elektrisch")
                {
                    // Elektrisch
                    Systeem = KoelsysteemEnum.CompressieElektrisch;
                }
                else
                {
                    // Gas of extern opgewekt
                    Systeem = KoelsysteemEnum.CompressieGas;
                }
            }
            else if (Koeler.ToLower() == "absorptiekoelmachine")
            {
                string Aandrijving = "";
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, OpwekkerId, "aandrijving", out Aandrijving, null);
                // For absorption machines, external heat and WKK are matched exactly, and every
                // other drive value becomes Absorptie.
                if (Aandrijving.ToLower() == "externe warmtelevering")
                {
                    // Extern
                    Systeem = KoelsysteemEnum.Extern;

                }
                else if (Aandrijving.ToLower() == "wkk")
                {
                    // WKK
                    Systeem = KoelsysteemEnum.WKK;
                }
                else
                {
                    // Gas of biomassa
                    Systeem = KoelsysteemEnum.Absorptie;
                }
            }
            else if (Koeler.ToLower() == "dauwpuntkoeling")
            {
                Systeem = KoelsysteemEnum.Dauwpunt;
            }
            else if (Koeler.ToLower() == "koudeopslag"
                || Koeler.ToLower().Contains("warmtepomp"))
            {
                // Koude- of warmte-koudeopslaginstallatie
                Systeem = KoelsysteemEnum.WarmteKoude;
            }
            else
            {
                // Covers every cooling generator type not named above, including an empty type.
                Systeem = KoelsysteemEnum.Overig;
            }
        }

        private void BepaalTransportSysteem(Guid SysteemId, out TransportEnum Warmtetransport, out TransportEnum Koeltransport, out bool WarmteLT, out bool KoelLT)
        {
            // The LT flags are reset here, although the overload called at the end sets all four
            // outputs again.
            WarmteLT = false;
            KoelLT = false;

            // Both ids start as the given system. A system that is both heating and cooling, or
            // neither, is passed unchanged for both roles.
            Guid Verwarming = SysteemId;
            Guid Koeling = SysteemId;

            // Haal de koppeling op (verwarming/koeling)
            ModelOpbouw mOpbouw = new ModelOpbouw(this.Gebouwmodel);

            // isVerwarming is only tested when BepaalSysteemIdsVerwarming succeeds. The gid
            // outputs are reused for both calls and then discarded.
            bool isVerwarming = false;
            Guid gid1 = Guid.Empty, gid2 = Guid.Empty, gid3 = Guid.Empty, gid4 = Guid.Empty;
            if (BepaalSysteemIdsVerwarming(Verwarming, out gid1, out gid2, out gid3, out gid4))
            {
                isVerwarming = mOpbouw.IsVerwarmingssysteem(SysteemId);
            }
            bool isKoeling = false;
            if (BepaalSysteemIdsKoeling(Koeling, out gid1, out gid2, out gid3, out gid4))
            {
                isKoeling = mOpbouw.IsKoelsysteem(SysteemId);
            }

            // A heating-only system looks up its paired cooling system, and a cooling-only system
            // looks up its paired heating system, so both transport media can be determined.
            if (isVerwarming && !isKoeling)
            {
                Koeling = GeefKoelsysteemBijVerwarming(SysteemId);
            }
            if (isKoeling && !isVerwarming)
            {
                Verwarming = GeefVerwarmingsysteemBijKoeling(SysteemId);
            }

            // The resolved pair goes to the overload, which skips any id that is Guid.Empty.
            BepaalTransportSysteem(Verwarming, Koeling, out Warmtetransport, out Koeltransport, out WarmteLT, out KoelLT);
        }

        private void BepaalTransportSysteem(Guid VerwarmingId, Guid KoelingId, out TransportEnum Warmtetransport, out TransportEnum Koeltransport, out bool VerwarmingLT, out bool KoelingLT)
        {
            // Null transport and false LT are the results for an empty id or a system with no
            // distribution or generator found.
            VerwarmingLT = false;
            KoelingLT = false;
            Warmtetransport = TransportEnum.Null;
            Koeltransport = TransportEnum.Null;


            if (VerwarmingId != Guid.Empty)
            {
                // The heating-specific distribution relation is preferred, and the generic
                // distribution relation is only used when it is absent.
                Guid DistributieId = Guid.Empty;

                 // Ophalen via de relatie
                if( HeeftRelatie(VerwarmingId, cRelatieDistributieVerwarming))
                {
                    DistributieId = GeefSysteemOnderdeel(VerwarmingId, cRelatieDistributieVerwarming);
                }
                else if(HeeftRelatie(VerwarmingId, cRelatieDistributie))
                {
                    DistributieId = GeefSysteemOnderdeel(VerwarmingId, cRelatieDistributie);
                }
                

                if (DistributieId != Guid.Empty)
                {
                    string TransportStr = "";
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, DistributieId, "warmtetransport", out TransportStr, null);
                    Warmtetransport = NEN7120Data.Enumeratie.VanStringNaarTransport(TransportStr);
                }

                // Ophalen via de relatie
                Guid OpwekkerId = GeefOpwekker(VerwarmingId, true);

                // When the direct generator lookup yields nothing, the heating-specific lookup is
                // tried as a fallback.
                if (OpwekkerId == Guid.Empty)
                {
                    // EZK Rel 5.3 Als acc ontbreekt, verwarming enzo lezen.
                    OpwekkerId = GeefOpwekkerVerwarming(VerwarmingId, true);
                }
                if (OpwekkerId != Guid.Empty)
                {
                    string TemperatuurStr = "";
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, OpwekkerId, "temperatuurniveau", out TemperatuurStr, null);
                    // IsLT treats every temperature text other than "ht" as low temperature,
                    // including a missing one.
                    VerwarmingLT = IsLT(TemperatuurStr);
                }
            }
            // The cooling side mirrors the heating side, but reads "koeltransport" instead of
            // "warmtetransport" and uses the cooling-specific relation first.
            if (KoelingId != Guid.Empty)
            {
                Guid DistributieId = Guid.Empty;

                // Ophalen via de relatie
                if (HeeftRelatie(KoelingId, cRelatieDistributieKoeling))
                {
                    DistributieId = GeefSysteemOnderdeel(KoelingId, cRelatieDistributieKoeling);
                }
                else if (HeeftRelatie(KoelingId, cRelatieDistributie))
                {
                    DistributieId = GeefSysteemOnderdeel(KoelingId, cRelatieDistributie);
                }

                if (DistributieId != Guid.Empty)
                {
                    string TransportStr = "";

                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, DistributieId, "koeltransport", out TransportStr, null);
                    Koeltransport = NEN7120Data.Enumeratie.VanStringNaarTransport(TransportStr);
                }

                Guid OpwekkerId = GeefOpwekker(KoelingId, true);
                if (OpwekkerId == Guid.Empty)
                {
                    // EZK Rel 5.3 Als acc ontbreekt, koeling lezen.
                    OpwekkerId = GeefOpwekkerKoeling(KoelingId, true);
                }
                if (OpwekkerId != Guid.Empty)
                {
                    string TemperatuurStr = "";
                    string TypeStr = "";
                    // The temperature level is used when the property can be read. Otherwise the
                    // "type" text decides, and any type without "ht-afgifte" counts as LT.
                    if(!RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, OpwekkerId, "temperatuurniveau", out TemperatuurStr, null))
                    {
                        // Oudere versies hadden koelapparaten zonder temperatuurniveau maar met type "HT-afgifte"
                        RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, OpwekkerId, "type", out TypeStr, null);
                        // For example, a type "HT-afgifte" gives false and any other type gives
                        // true. With a temperature level present, only a text containing "lt"
                        // gives true.
                        KoelingLT = !TypeStr.ToLower().Contains("ht-afgifte");
                    }
                    else
                        KoelingLT = TemperatuurStr.ToLower().Contains("lt");
                }
            }
        }

        private bool IsLT(string TemperatuurStr)
        {
            // Opwekker
            if (TemperatuurStr.ToLower() == "ht")
            {
                // Only an exact, case-insensitive "ht" returns false. "HT" gives false, while "LT"
                // or any other text gives true.
                return false;
            }
            return true;
        }


        /// <summary>
        /// Bepaalt of alle ventilatoren van het systeem gelijkstroomventilatoren zijn.
        /// Het laagste installatiejaar van de ventilatoren wordt teruggegeven.
        /// </summary>
        private bool HeeftGelijkstroomVentilatoren(Guid SysteemId, out int Installatiejaar)
        {
            // Starts at the current year, so it only moves down. If no fan has a positive, earlier
            // year, the current year is returned.
            Installatiejaar = DateTime.Now.Year;
            bool Gelijkstroom = false;
            // A system without fans returns false, because the flag is only set to true when the
            // list is not empty.
            DhBasisGuidLijst lijst = BepaalVentilatorIds(SysteemId);
            if (lijst.Count > 0)
            {
                Gelijkstroom = true;
                // Alle ventilatoren overlopen
                for (int i = 0; i < lijst.Count; i++)
                {
                    string systeem = string.Empty;
                    string Aantal = string.Empty;
                    string Type = string.Empty;
                    string Eigenschap = string.Empty;
                    string Static = string.Empty;

                    Gebouwmodel.GeefOnderdeelDeelObjecten(lijst[i], out systeem, out Aantal, out Type, out Eigenschap, out Static);

                    // The flag is AND-ed over all fans, so a single alternating-current fan or a
                    // non-fan instance makes the result false.
                    Gelijkstroom = Gelijkstroom && IsGelijkstroomVentilator(lijst[i]);

                    // Years of zero or less are ignored. For example, fans with 2005, 0 and 2010
                    // give 2005.
                    int ii = Common.Analysis.ReadPropertyDoubleAsInteger(Gebouwmodel, lijst[i], "installatiejaar");
                    if (ii > 0 && ii < Installatiejaar)
                    {
                        Installatiejaar = ii;
                    }
                }
            }

            return Gelijkstroom;
        }

        private bool IsGelijkstroomVentilator(Guid VentilatorId)
        {
            // Only instances of the Ventilator class are inspected; every other class counts as
            // not direct-current.
            DhDbKlasseEnum type = Gebouwmodel.GeefInstantieType(VentilatorId);

            if (type == DhDbKlasseEnum.Ventilator)
            {
                string s1 = "";
                string s2 = "";
                string voeding = "";
                string s3 = "";
                string s4 = "";

                Gebouwmodel.GeefOnderdeelDeelObjecten(VentilatorId, out s1, out s2, out voeding, out s3, out s4);

                // The supply is taken from the third descriptive part, and any text without
                // "wisselstroom", including a missing one, counts as direct current.
                return !voeding.ToLower().Contains("wisselstroom");
            }

            return false;
        }

        #endregion
    }
}
