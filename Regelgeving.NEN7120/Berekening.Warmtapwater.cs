/*
 * Computes the yearly and monthly hot water energy use for one energy carrier, along with the
 * auxiliary electricity of pumps, generators and solar collector systems, and stores per-system
 * results in mResultaat. The main routine walks each hot water system found for the carrier and
 * resolves its generator, distribution and heating parts through model relations. It then derives
 * monthly delivered energy, splits it between the first generator and the rest, and applies each
 * generator efficiency. The smaller helpers read relations and properties from Gebouwmodel and map
 * stored text to enums, most falling back to an "unknown" value when nothing matches.
 * Twelve-element arrays hold months, index 0 being month 1, and the monthly arrays and Hulpenergie
 * accumulate over all systems.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DhCoordinaten3d.Vectoren;
using LorsaLin;
using DorviNo;
using DhGebouwModel;
using DhGebouwModel.DalVoorDh;
using DhGeometrie;
using DhObject;
using AlbeNia;
using Regelgeving.NEN7120Data;
using Regelgeving.NEN8088;
using BouwtypeEnum = Regelgeving.NEN7120Data.BouwtypeEnum;

namespace Regelgeving.NEN7120
{
    /// <summary>
    /// Berekent de energieprestatie 
    /// </summary>
    public partial class Berekening
    {
        #region Bepalen kenmerken systemen
        /// <summary>
        /// Pilot flame status of a generator. For existing construction the device type decides: a
        /// non-standing reference boiler counts as having one, a standing reference boiler takes
        /// the stored "waakvlam" property, and any other device has none. For other construction
        /// the property is read directly. Because those reads use an out parameter, the result
        /// after them is whatever the extractor assigns, not the initial value.
        /// </summary>
        private Boolean HeeftWaakvlam(Guid OpwekkerId)
        {
            Boolean Waakvlam = true;
            if (mBestaandeBouw)
            {
                VerwarmingstoestelEnum Verwarmingstoestel = VerwarmingstoestelEnum.Is_onbekend;
                BepaalToestelVerwarming(OpwekkerId, out Verwarmingstoestel);
                if (Verwarmingstoestel == VerwarmingstoestelEnum.Referentie_niet_stilstaande_watergevoerde_ketel) Waakvlam = true;
                else if (Verwarmingstoestel == VerwarmingstoestelEnum.Referentie_stilstaande_watergevoerde_ketel)
                {
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, OpwekkerId, "waakvlam", out Waakvlam);
                }
                else Waakvlam = false;
            }
            else
            {
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, OpwekkerId, "waakvlam", out Waakvlam);
            }


            return Waakvlam;
        }

        /// <summary>
        /// True only when the system has the storage vessel relation and that relation yields at
        /// least one part, so an existing relation with an empty part list still gives false.
        /// </summary>
        private Boolean HeeftBuffervat(Guid SysteemId)
        {
            Boolean Buffervat = false;
            if (HeeftRelatie(SysteemId, cRelatieOpslagvat))
            {
                Buffervat = Gebouwmodel.GeefBouwdeelOnderdelen(SysteemId, cRelatieOpslagvat).Count > 0;
            }
            return Buffervat;
        }

        /// <summary>
        /// Reads "isolatiedikte" from the first part under the storage vessel relation only;
        /// further vessels are ignored, and with no vessel the result stays 0.
        /// </summary>
        private Double BepaalBuffervatIsolatiedikte(Guid SysteemId)
        {
            Double Dikte = 0;
            DhBasisGuidLijst BuffervatLijst = Gebouwmodel.GeefBouwdeelOnderdelen(SysteemId, cRelatieOpslagvat);
            if (BuffervatLijst.Count >= 1)
            {
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, BuffervatLijst[0], "isolatiedikte", out Dikte);
            }
            return Dikte;
        }

        #endregion

        #region Bepalen opwekkers
        private Guid GeefOpwekker(Guid SysteemId, Boolean Preferent)
        {
            // The flag only chooses which relation name is queried; the lookup itself is shared
            // through GeefSysteemOnderdeel, as in the heating and tapwater variants below.
            String RelatieNaam = cRelatieOpwekkerNietPreferent;
            if (Preferent) RelatieNaam = cRelatieOpwekkerPreferent;
            return GeefSysteemOnderdeel(SysteemId, RelatieNaam);
        }

        private Guid GeefOpwekkerVerwarming(Guid SysteemId, Boolean Preferent)
        {
            String RelatieNaam = cRelatieNietPreferenteOpwekkerVerwarmen;
            if (Preferent) RelatieNaam = cRelatiePreferenteOpwekkerVerwarmen;
            return GeefSysteemOnderdeel(SysteemId, RelatieNaam);
        }

        private Guid GeefOpwekkerTapwater(Guid SysteemId, Boolean Preferent)
        {
            String RelatieNaam = cRelatieNietPreferenteOpwekkerTapwater;
            if (Preferent) RelatieNaam = cRelatiePreferenteOpwekkerTapwater;
            return GeefSysteemOnderdeel(SysteemId, RelatieNaam);
        }

        private Guid GeefOpwekkerKoeling(Guid SysteemId, Boolean Preferent)
        {
            // Only a preferent cooling generator is looked up; asking for a non-preferent one
            // always returns Guid.Empty.
            if (Preferent) return GeefSysteemOnderdeel(SysteemId, cRelatiePreferenteOpwekkerKoeling);
            return Guid.Empty;
        }

        /// <summary>
        /// Returns the part linked under the given relation only when there is exactly one. A
        /// missing relation, zero parts or two or more parts all give Guid.Empty, so a system with
        /// two preferent generators looks the same to callers as one with none.
        /// </summary>
        private Guid GeefSysteemOnderdeel(Guid SysteemId, String RelatieNaam)
        {
            if (HeeftRelatie(SysteemId, RelatieNaam))
            {
                DhBasisGuidLijst Onderdelen = mGebouwmodel.GeefBouwdeelOnderdelen(SysteemId, RelatieNaam);
                if (Onderdelen.Count == 1) return Onderdelen[0];
            }
            return Guid.Empty;
        }
        #endregion

        #region Conversie data
        /// <summary>
        /// Matching is exact and case-sensitive, except for biomass, which is found by substring;
        /// any unrecognised string yields NietBepaalbaar. A null string fails every equality test
        /// and then throws at Contains.
        /// </summary>
        private EnergiedragerEnum VanStringNaarEnergiedrager(String EnergiedragerStr)
        {
            EnergiedragerEnum Energiedrager = EnergiedragerEnum.NietBepaalbaar;
            if (EnergiedragerStr == "gas") Energiedrager = EnergiedragerEnum.Gas;
            else if (EnergiedragerStr == "elektrisch" || EnergiedragerStr == "elektriciteit") Energiedrager = EnergiedragerEnum.Elektriciteit;
            else if (EnergiedragerStr == "olie" || EnergiedragerStr == "vloeibare brandstof") Energiedrager = EnergiedragerEnum.Stookolie;
            else if (EnergiedragerStr.Contains("biomassa"))
            {
                // "activiteitenbesluit" is tested before "bijlage O", so text holding both maps to
                // BiomassaActiviteitenbesluit, and biomass text with neither becomes
                // BiomassaOverig.
                if (EnergiedragerStr.Contains("activiteitenbesluit")) Energiedrager = EnergiedragerEnum.BiomassaActiviteitenbesluit;
                else if (EnergiedragerStr.Contains("bijlage O")) Energiedrager = EnergiedragerEnum.BiomassaBijlageO;
                else Energiedrager = EnergiedragerEnum.BiomassaOverig;
            }
            else if (EnergiedragerStr == "hout") Energiedrager = EnergiedragerEnum.Hout;
            else if (EnergiedragerStr == "warmte") Energiedrager = EnergiedragerEnum.Warmte;
            else if (EnergiedragerStr == "koude") Energiedrager = EnergiedragerEnum.Koude;
            return Energiedrager;
        }

        /// <summary>
        /// Exact, case-sensitive match, with "CW1+" as its own class; any other text, including
        /// lower case such as "cw3", gives NietBepaalbaar.
        /// </summary>
        private CWklasseEnum VanStringNaarCWKlasse(String CWKlasseStr)
        {
            CWklasseEnum CWKlasse = CWklasseEnum.NietBepaalbaar;
            if (CWKlasseStr == "CW1") CWKlasse = CWklasseEnum.CW1;
            else if (CWKlasseStr == "CW1+") CWKlasse = CWklasseEnum.CW1plus;
            else if (CWKlasseStr == "CW2") CWKlasse = CWklasseEnum.CW2;
            else if (CWKlasseStr == "CW3") CWKlasse = CWklasseEnum.CW3;
            else if (CWKlasseStr == "CW4") CWKlasse = CWklasseEnum.CW4;
            else if (CWKlasseStr == "CW5") CWKlasse = CWklasseEnum.CW5;
            else if (CWKlasseStr == "CW6") CWKlasse = CWklasseEnum.CW6;
            return CWKlasse;
        }

        /// <summary>
        /// Accepts only the single capital letters A to D; lower case or longer text gives
        /// NietBepaalbaar.
        /// </summary>
        public static LuchtdichtheidsklasseEnum VanStringNaarLuchtdichtheidsklasse(String LuchtdichtheidsklasseStr)
        {
            LuchtdichtheidsklasseEnum Luchtdichtheidsklasse = LuchtdichtheidsklasseEnum.NietBepaalbaar;
            if (LuchtdichtheidsklasseStr == "A") Luchtdichtheidsklasse = LuchtdichtheidsklasseEnum.KlasseA;
            else if (LuchtdichtheidsklasseStr == "B") Luchtdichtheidsklasse = LuchtdichtheidsklasseEnum.KlasseB;
            else if (LuchtdichtheidsklasseStr == "C") Luchtdichtheidsklasse = LuchtdichtheidsklasseEnum.KlasseC;
            else if (LuchtdichtheidsklasseStr == "D") Luchtdichtheidsklasse = LuchtdichtheidsklasseEnum.KlasseD;
            return Luchtdichtheidsklasse;
        }

        public static BouwtypeEnum VanStringNaarBouwtype(String BouwtypeStr)
        {
            BouwtypeEnum Bouwtype = BouwtypeEnum.Onbekend;
            // Only these three exact phrases are recognised; any other text leaves Onbekend.
            if (BouwtypeStr == "traditioneel gemengd zwaar") Bouwtype = BouwtypeEnum.TraditioneelGemengdZwaar;
            else if (BouwtypeStr == "gemengd licht") Bouwtype = BouwtypeEnum.GemengdLicht;
            else if (BouwtypeStr == "volledig houtskeletbouw") Bouwtype = BouwtypeEnum.VolledigHoutskeletbouw;
            return Bouwtype;
        }

        private RegelsysteemVerlichtingEnum VanStringNaarRegelsysteem(String RegelStr)
        {
            RegelsysteemVerlichtingEnum Regelsysteem = RegelsysteemVerlichtingEnum.Onbekend;
            // Some control types accept two spellings that map to the same value; comparison is
            // exact, so other variants or different casing give Onbekend.
            if (RegelStr == "veegpulsschakeling" || RegelStr == "veegvulsschakeling") Regelsysteem = RegelsysteemVerlichtingEnum.Veegpulsschakeling;
            else if (RegelStr == "veegpulsschakeling met daglichtregeling") Regelsysteem= RegelsysteemVerlichtingEnum.VeegpulsschakelingInCombinatieMetDaglichtschakeling;
            else if (RegelStr == "daglichtschakeling") Regelsysteem = RegelsysteemVerlichtingEnum.Daglichtschakeling;
            else if (RegelStr == "vertrekschakeling") Regelsysteem = RegelsysteemVerlichtingEnum.Vertrekschakeling;
            else if (RegelStr == "vetrekschakeling met aparte gevelzone schakeling" || RegelStr=="vertrekschakeling met aparte gevelzone schakeling") Regelsysteem = RegelsysteemVerlichtingEnum.VertrekschakelingGevelzoneAfzonderlijk;
            else if (RegelStr == "centraal aan/uit") Regelsysteem = RegelsysteemVerlichtingEnum.CentraalAanUit;
            return Regelsysteem;
        }

        /// <summary>
        /// Parses a construction description that can carry several traits at once. GeslotenPlafond
        /// comes from a substring test that does not depend on the rest. Concrete core activation
        /// wins and leaves MassaVloer at 0. Otherwise the floor mass band becomes a value inside
        /// it: "&lt;100" gives 99, "100-400" gives 300 and "&gt;400" gives 401. Example: "100-400
        /// gesloten plafond" yields MassaVloer 300, GeslotenPlafond true and result true. With none
        /// of these markers the method returns false, though all out values are still assigned.
        /// </summary>
        public static bool VanStringNaarBouwtypeEigenschappen(string BouwtypeStr, out double MassaVloer, out bool GeslotenPlafond, out bool Betonkernactivering)
        {
            MassaVloer = 0;
            Betonkernactivering = false;
            GeslotenPlafond = BouwtypeStr.Contains("gesloten plafond");

            if (BouwtypeStr.Contains("betonkernactivering"))
            {
                Betonkernactivering = true;
            }
            else if (BouwtypeStr.Contains("<100")) MassaVloer = 99;
            else if (BouwtypeStr.Contains("100-400")) MassaVloer = 300;
            else if (BouwtypeStr.Contains(">400")) MassaVloer = 401;
            else return false;
            return true;
        }


        private String VanBeschaduwingNaarString(BeschaduwingSituatieEnum Beschaduwing)
        {
            String Beschaduwingtype = String.Empty;
            // Reverse mapping from the shading enum to stored text; enum values without a case
            // give String.Empty.
            switch (Beschaduwing)
            {
                case BeschaduwingSituatieEnum.Minimaal: Beschaduwingtype = "minimale belemmering"; break;
                case BeschaduwingSituatieEnum.ConstantOverstek: Beschaduwingtype = "constante overstek"; break;
                case BeschaduwingSituatieEnum.GevelBelemmeringLinks: Beschaduwingtype = "zijbelemmering linkerzijde"; break;
                case BeschaduwingSituatieEnum.GevelBelemmeringRechts: Beschaduwingtype = "zijbelemmering rechterzijde"; break;
                case BeschaduwingSituatieEnum.GevelbelemmeringLinksEnRechts: Beschaduwingtype = "zijbelemmering beide zijden"; break;
                case BeschaduwingSituatieEnum.ConstanteBelemmering: Beschaduwingtype = "constante belemmering"; break;
                case BeschaduwingSituatieEnum.VolledigeBelemmering: Beschaduwingtype = "volledige belemmering"; break;
                case BeschaduwingSituatieEnum.MestOngunstig: Beschaduwingtype = "meest ongunstig"; break;
            }
            return Beschaduwingtype;
        }

        public static BouwintegratieZonnestroompanelenEnum VanStringNaarBouwintegratie(String UitvoeringStr)
        {
            BouwintegratieZonnestroompanelenEnum Uitvoering = BouwintegratieZonnestroompanelenEnum.Onbekend;
            // Compared after ToLower, so the casing of the stored text does not matter; any other
            // text leaves Onbekend.
            if (UitvoeringStr.ToLower() == "niet geventileerd") Uitvoering = BouwintegratieZonnestroompanelenEnum.NietGeventileerd;
            else if (UitvoeringStr.ToLower() == "matig geventileerd") Uitvoering = BouwintegratieZonnestroompanelenEnum.MatigGeventileerd;
            else if (UitvoeringStr.ToLower() == "sterk geventileerd") Uitvoering = BouwintegratieZonnestroompanelenEnum.SterkGeventileerd;
            return Uitvoering;
        }
        public static ZonnestroompaneelCelTypeEnum VanStringNaarCeltype(String TypeStr)
        {
            ZonnestroompaneelCelTypeEnum CelType = ZonnestroompaneelCelTypeEnum.Nietbepaalbaar;
            // Substring match on lower-cased text where the first hit in this order wins; text
            // naming none of these cell types gives Nietbepaalbaar.
            if (TypeStr.ToLower().Contains("amorf 55")) CelType = ZonnestroompaneelCelTypeEnum.amorf55;
            else if (TypeStr.ToLower().Contains("cadmiumtelluride")) CelType = ZonnestroompaneelCelTypeEnum.Cadmiumtelluride;
            else if (TypeStr.ToLower().Contains("koper-indium")) CelType = ZonnestroompaneelCelTypeEnum.Cuin;
            else if (TypeStr.ToLower().Contains("monokristallijn")) CelType = ZonnestroompaneelCelTypeEnum.Monokristallijn;
            else if (TypeStr.ToLower().Contains("amorf 65")) CelType = ZonnestroompaneelCelTypeEnum.amorf65;
            else if (TypeStr.ToLower().Contains("multikristallijn")) CelType = ZonnestroompaneelCelTypeEnum.Multikristallijn;
            return CelType;
        }
        #endregion

        /// <summary>
        /// Returns the preferent-generator energy for carrier ci summed over all qualifying
        /// tapwater systems. The out values return the non-preferent energy, the monthly energy and
        /// auxiliary arrays, the yearly auxiliary total, and whether the last system examined was a
        /// booster heat pump. With no systems it returns 0 and every out value keeps its zero
        /// start.
        /// </summary>
        private Double BepaalEnergiegebruikWarmtapwater(EnergiedragerEnum ci, out Double E_W_npref, out EnergiedragerEnum ci_npref, out Double[] E_W_mi, out Double[] E_W_mi_npref, out Double[] W_W_aux_mi, out Double Hulpenergie, out Boolean BWP, RegelgevingTrace Trace)
        {
            E_W_npref = 0;
            ci_npref = EnergiedragerEnum.NietBepaalbaar;
            // Fresh twelve-month arrays are created on each call, so monthly totals never carry
            // over from an earlier call.
            E_W_mi = new Double[12];
            E_W_mi_npref = new Double[12];
            W_W_aux_mi = new Double[12];
            Hulpenergie = 0;
            BWP = false;

            Double E_W = 0;

            DhBasisGuidLijst WWSystemen = GeefAlleTapwatersystemen(ci);
            for (Int32 WWIndex = 0; WWIndex < WWSystemen.Count; WWIndex++)
            {
                Guid SysteemId = Guid.Empty;
                Guid OpwekkerPrefId = Guid.Empty;
                Guid DistributieId = Guid.Empty;
                Guid VerwarmingId = Guid.Empty;                
                if (!BepaalSysteemIdsTapwater(WWSystemen[WWIndex], out SysteemId, out OpwekkerPrefId, out DistributieId, out VerwarmingId))
                {
                    String Bericht = "Het tapwatersysteem kan niet bepaald worden";
                    mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout, Bericht, GeefEpgNaam(true), "Energiegebruik warmtapwater", WWSystemen[WWIndex], " ", " "));
                    // Stops at the first system whose parts can't be resolved: it returns 0 and
                    // skips the remaining systems, while the out arrays and Hulpenergie keep what
                    // earlier systems added.
                    return 0;
                }

                // BWP is reassigned for every system, so after the loop it reflects the last
                // system examined.
                BWP = RegelgevingDataExtractor.IsBoosterwarmtepomp(Gebouwmodel, SysteemId);

                EnergiedragerEnum Energiedrager = BepaalEnergiedragerOpwekker(SysteemId);
                // Booster heat pump systems are included whatever their generator carrier is;
                // other systems only when their generator carrier equals ci.
                if (BWP || Energiedrager == ci)
                {
                    Boolean Collectief = IsSysteemCollectief(WWSystemen[WWIndex]);

                    //Bepaling gegevens per systeem
                    EPGResultaatTapwaterSysteem SysteemResultaat = new EPGResultaatTapwaterSysteem();
                    SysteemResultaat.Naam = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, WWSystemen[WWIndex]);

                    String ToestelType = string.Empty;
                    // Toestelnummer is used later both for F_un_rec and for the generator record;
                    // ToestelType only fills that record.
                    Int32 Toestelnummer = BepaalToestelnummerTapwater(WWSystemen[WWIndex], SysteemId, Energiedrager, out ToestelType);

                    //Bepaling energiebehoefte
                    List<Double> Q_em_mi = Bereken_Q_em(WWSystemen[WWIndex], mResultaat.Tapwater, SysteemResultaat, Trace);
                    List<Double> E_W_dem_mi = BerekenGeleverdeEnergieTapwater(WWSystemen[WWIndex], Q_em_mi, SysteemResultaat, Trace);
                    // The yearly delivered energy is the sum of the twelve monthly values and
                    // serves as the demand for the fraction and efficiency steps.
                    Double Q_dis_nren_an = E_W_dem_mi.Sum();

                    //Bepaling correctiefactor opwekking door energieverrliezen distributie in verwarngssysteem
                    Double F_gen_npref = 0;

                    // With no preferent generator linked, F_gen_pref 1 and F_gen_npref 0 let the
                    // first generator cover the whole demand.
                    Double F_gen_pref = 1;
                    if (OpwekkerPrefId != Guid.Empty)
                    {
                        // ci_npref is taken from this generator and is overwritten by each later
                        // system that also has one.
                        ci_npref = BepaalEnergiedragerOpwekker(OpwekkerPrefId);
                        // The fraction and nominal power are read from SysteemId, the generator
                        // resolved first, not from OpwekkerPrefId.
                        BepaalEnergieFractieTapwater(WWSystemen[WWIndex], SysteemId, DistributieId, Q_dis_nren_an, out F_gen_pref, out F_gen_npref, Trace);
                    }

                    List<Double> Lijst_W_W_aux_mi = new List<double>();
                    List<Double> Lijst_W_W_aux_tpomp = new List<double>();
                    Boolean HulpenergieReken = true;
                    ModelOpbouw Opbouw = new ModelOpbouw(Gebouwmodel);

                    // A generator that also serves space heating and has a positive "hulpenergie
                    // reken" turns off the collective auxiliary calculation below; the later
                    // existing-construction test can only turn it off further.
                    if (Opbouw.IsOpwekkerVerwarming(SysteemId))
                    {
                        Double HulpenergieOpwekker = 0;
                        if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, SysteemId, "hulpenergie reken", out HulpenergieOpwekker) && HulpenergieOpwekker > 0)
                        {
                            HulpenergieReken = false;
                        }
                    }

                    #region Berekening hulpenergie collectieve wwinstallatie
                    // For existing construction a collective system gets auxiliary energy only
                    // with circulation pipes or a booster heat pump.
                    if (mBestaandeBouw && Collectief && HulpenergieReken)
                    {
                        HulpenergieReken = RegelgevingDataExtractor.HeeftCirculatieleidingen(Gebouwmodel,DistributieId) || BWP;
                    }

                    if (Collectief && HulpenergieReken)
                    {
                        bool rendIncHulpenergie = false;
                        double hulpenergieReken = 0;
                        RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, SysteemId, "rendement incl. hulpenergie", out rendIncHulpenergie);
                        RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, SysteemId, "hulpenergie reken", out hulpenergieReken);

                        // F_un_rec stays 1 unless a booster heat pump has neither an efficiency
                        // that includes auxiliary energy nor a positive stored value; then it is 4
                        // for Toestelnummer 14 and 3 for other devices. It is read only in the
                        // booster branch of the monthly loop.
                        double F_un_rec = 1;                            
                        //F_un_rec wat als de opwekker alleen elektriciteit als Energiedrager kent en hulpenergie is niet bekend
                        if (BWP && rendIncHulpenergie == false && hulpenergieReken <= 0)
                        {
                            if (Toestelnummer == 14) F_un_rec = 4;
                            else F_un_rec = 3;
                        }


                        // These four inputs to Formules.W_aux_gen start at 0. hambLus becomes 10
                        // when IsTapwatersysteemZonderVerwarmen accepts the system. When the
                        // efficiency excludes auxiliary energy, F_W_1 becomes 1; a heat pump
                        // instead gets F_W_1 0 and f_W_cont_min_20K 10, and a sorption heat pump
                        // also gets O_pref 10. Existing construction then forces hambLus 10 and
                        // F_W_1 1 but keeps the heat pump values.
                        double hambLus = 0;
                        double F_W_1 = 0;
                        double f_W_cont_min_20K = 0;
                        double O_pref = 0;
                        if (IsTapwatersysteemZonderVerwarmen(WWSystemen[WWIndex]))
                        {
                            hambLus = 10;
                        }
                        if (rendIncHulpenergie == false)
                        {
                            F_W_1 = 1;
                            if (Opbouw.IsWarmtepomp(SysteemId))
                            {
                                F_W_1 = 0;
                                f_W_cont_min_20K = 10;
                                if (Opbouw.IsSorptieWarmtepomp(SysteemId))
                                {
                                    O_pref = 10;
                                }
                            }
                        }
                        if (mBestaandeBouw)
                        {
                            hambLus = 10;
                            F_W_1 = 1;
                        }
                        // P_ww_def stays 0 throughout, and P_ww stays 0 without a circulation pump
                        // or when its "vermogen" can't be read in watts.
                        double P_ww = 0;
                        double P_ww_def = 0;
                        Guid CircPompId = BepaalCirculatiePompTapwater(DistributieId);
                        if (CircPompId != Guid.Empty)
                        {
                            double CircPompVermogen = 0;
                            if (RegelgevingDataExtractor.GeefVermogenInWatt(Gebouwmodel, CircPompId, "vermogen", out CircPompVermogen, mOpmerkingen))
                            {
                                double P_circ_p = 1;
                                P_ww = Formules.W_aux_p(CircPompVermogen, P_circ_p, Trace);
                            }
                        }

                        // Months run from 1 to 12 and are stored at index Mi - 1.
                        for (Int32 Mi = 1; Mi <= 12; Mi++)
                        {
                            Double t_i = Tabel21_1.t(Mi);
                            Double W_W_aux_gen = 0;
                            // For a booster heat pump whose efficiency includes auxiliary energy,
                            // generator auxiliary stays 0. A known yearly value is spread by the
                            // share Tabel21_1.t(Mi) / Tabel21_1.t_an(): 120 with a share of one
                            // tenth gives 12 for that month. Otherwise it comes from that month's
                            // delivered energy and F_un_rec. Other systems use the parameter set
                            // above together with F_gen_pref.
                            if (BWP)
                            {
                                if (rendIncHulpenergie == false)
                                {
                                    if (hulpenergieReken > 0) W_W_aux_gen = hulpenergieReken * (t_i / Tabel21_1.t_an());
                                    else W_W_aux_gen = Formules.W_aux_gen(E_W_dem_mi[Mi - 1], F_un_rec, Trace);
                                }
                            }
                            else
                            {
                                W_W_aux_gen = Formules.W_aux_gen(hambLus, t_i, F_W_1, f_W_cont_min_20K, O_pref, E_W_dem_mi[Mi - 1], F_gen_pref, Trace);
                            }
                            Lijst_W_W_aux_mi.Add(W_W_aux_gen);

                            Double W_tp_dis_aux_mi = Formules.W_aux_ngen(P_ww, t_i, P_ww_def, Trace);
                            Lijst_W_W_aux_tpomp.Add(W_tp_dis_aux_mi);
                            // Uses += because several systems add into the same monthly array.
                            W_W_aux_mi[Mi - 1] += W_W_aux_gen + W_tp_dis_aux_mi;
                        }

                        // This system's yearly auxiliary energy equals the sum of its monthly
                        // generator and circulation pump values.
                        Hulpenergie += Lijst_W_W_aux_mi.Sum() + Lijst_W_W_aux_tpomp.Sum();
                    }
                    #endregion

                    //Bepaal aanwezigheid systeem zonne-energie
                    Double W_aux_sol_an = 0;
                    Double SolarFractie = 0;
                    Double Q_sol_tap = 0;
                    Double TapwaterLaadcapaciteit = 1;
                    Double W_aux_an = 0;
                    Double Q_sol_out = 0;
                    Double Q_circ_los_tap = 0;
                    OrientatieEnum Orientatie = OrientatieEnum.Onbekend;
                    Boolean ReferentieZonnecollectorSysteem = false;
                    Boolean ZonSysteemBinnenEpcBegrenzing = false;
                    Boolean Vorst = false;
                    EPGResultaatZonnecollectorSysteem ZonnecollectorSysteem = new EPGResultaatZonnecollectorSysteem();
                    // Reports whether a solar collector system feeds this tapwater system and
                    // fills the out values and the ZonnecollectorSysteem record. The solar values
                    // are used below only when it returns true.
                    Boolean ZonEnergieTapwater = BepaalSysteemZonneEnergie(WWSystemen[WWIndex], out SolarFractie, out Q_sol_tap, out TapwaterLaadcapaciteit, out W_aux_an, out Q_sol_out, out Orientatie, out ReferentieZonnecollectorSysteem, out ZonSysteemBinnenEpcBegrenzing, out Q_circ_los_tap, out Vorst, ZonnecollectorSysteem);

                    #region Bepaling hulpenergie systeem zonenergie
                    if (ZonEnergieTapwater)
                    {
                        Boolean AntivriesElektrischVGO = false;
                        Double AV_vermogen = 0;
                        Double AV_vermogen_r = 0;
                        Guid WPId, OpLadId, WWVatId, Cirkid, GasBrId, VorstId;
                        BepaalSysteemIdsZonneEnergie(WWSystemen[WWIndex], out WPId, out OpLadId, out WWVatId, out Cirkid, out GasBrId, out VorstId);
                        // Without a frost protection part AV_vermogen_r stays 0, so no pump
                        // auxiliary energy is counted; the P_pump fallback runs only for the -1
                        // marker or a negative stored power.
                        if (VorstId != Guid.Empty)
                        {
                            // -1 marks an unreadable "vermogen", so the pump power is then derived
                            // from W_aux_an below.
                            if (!RegelgevingDataExtractor.GeefVermogenInWatt(Gebouwmodel, VorstId, "vermogen", out AV_vermogen_r))
                            {
                                AV_vermogen_r = -1;
                            }
                            RegelgevingDataExtractor.GeefVermogenInWatt(Gebouwmodel, VorstId, "vermogen vorstbeveiliging", out AV_vermogen);
                            // The "vorstbeveiliging" flag is read only for new construction; for
                            // existing construction AntivriesElektrischVGO stays false and no
                            // defrost energy is counted.
                            if (!mBestaandeBouw)
                            {
                                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, VorstId, "vorstbeveiliging", out AntivriesElektrischVGO);
                            }
                        }
                        if (AV_vermogen_r < 0)
                        {
                            AV_vermogen_r = Formules.P_pump(W_aux_an, Trace);
                        }
                        // t_an here and t below are fixed values passed into the pump and defrost
                        // formulas.
                        double t_an = 2;
                        Double W_aux_sol_pump_an = 0;
                        if (AV_vermogen_r > 0) W_aux_sol_pump_an = Formules.W_aux_sol_pump_an(AV_vermogen_r, t_an, Trace);

                        Double W_aux_sol_defrost_an = 0;
                        // Electric frost protection without a positive power adds an error item
                        // for VorstId and leaves defrost energy at 0 instead of stopping the
                        // calculation.
                        if (AntivriesElektrischVGO)
                        {
                            if (AV_vermogen > 0)
                            {
                                Double t = 455;
                                W_aux_sol_defrost_an = Formules.W_aux_sol_defrost_an(AV_vermogen, t, Trace);
                            }
                            else
                            {
                                String Bericht = "Het elektrisch vermogen van de vorstbescherming kan niet bepaald worden";
                                mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout, Bericht, GeefEpgNaam(true), "Energiegebruik warmtapwater", VorstId, " ", " "));
                            }
                        }
                        // The yearly solar auxiliary energy combines pump and defrost energy, and
                        // the formula also receives mVersie7120.
                        W_aux_sol_an = Formules.W_aux_sol_an(W_aux_sol_pump_an, W_aux_sol_defrost_an, this.mVersie7120, Trace);

                        // Method "b" is recorded when W_aux_an exceeds 10 or the solar system
                        // serves both heating and tapwater; otherwise Methode keeps the value it
                        // already had.
                        Boolean VoorVerwarmingTapwater = W_aux_an > 10 || RegelgevingDataExtractor.HeeftZonneEnergieSysteemVoorVerwarmenEnTapwater(Gebouwmodel, WWSystemen[WWIndex]);
                        if (VoorVerwarmingTapwater) ZonnecollectorSysteem.Methode = "b";
                        ZonnecollectorSysteem.Tapbehoefte = Q_sol_tap;
                        ZonnecollectorSysteem.Zonbijdrage = SolarFractie;
                        ZonnecollectorSysteem.HulpenergiePomp = W_aux_sol_pump_an;
                        ZonnecollectorSysteem.HulpenergieVorstbeveiliging = W_aux_sol_defrost_an;
                        // The index is copied from SysteemResultaat before that result itself is
                        // added to mResultaat at the end of this iteration.
                        ZonnecollectorSysteem.TapwatersysteemIndex = SysteemResultaat.Index;
                        mResultaat.ZonnecollectorSystemen.Add(ZonnecollectorSysteem);
                    }
                    // Adds 0 when the system has no solar energy.
                    Hulpenergie += W_aux_sol_an;
                    #endregion


                    #region Bepaling opwekkingsrendement
                    // Efficiency choice: a reference solar system inside the EPC boundary uses
                    // Tabel19_19 and records its generator here, and one outside it uses 1. A
                    // non-reference solar system uses the standard routine with Q_sol_tap as
                    // demand. Without solar, a collective non-booster system uses the collective
                    // routine, and any other system uses the standard routine with Q_dis_nren_an.
                    Double n_gen = 0;
                    if (ZonEnergieTapwater)
                    {
                        if (ReferentieZonnecollectorSysteem)
                        {
                            if (ZonSysteemBinnenEpcBegrenzing)
                            {
                                VerwarmingstoestelEnum ReferentieToestel = VerwarmingstoestelEnum.Is_onbekend;
                                BepaalToestelVerwarming(SysteemId, out ReferentieToestel);
                                Boolean SysteemBinnenEPCbegrenzing = true;
                                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, SysteemId, "binnen epc begrenzing", out SysteemBinnenEPCbegrenzing);
                                n_gen = Tabel19_19.n_gen(ReferentieToestel, SysteemBinnenEPCbegrenzing, true);

                                String Ecw = String.Empty;
                                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, SysteemId, "CW-klasse", out Ecw);
                                CWklasseEnum CWKlasse = VanStringNaarCWKlasse(Ecw);
                                Boolean GelijkwaardigheidsVerklaring = false;
                                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, SysteemId, "gelijkwaardigheidsverklaring", out GelijkwaardigheidsVerklaring);
                                // Certificates are gathered only when a declaration of equivalence
                                // is present.
                                if (GelijkwaardigheidsVerklaring) VerzamelCertificaten(SysteemId);
                                EPGResultaatTapwaterOpwekker EPGResultaatOpwekker = new EPGResultaatTapwaterOpwekker();
                                EPGResultaatOpwekker.Naam = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, SysteemId);
                                EPGResultaatOpwekker.Type = ToestelType;
                                EPGResultaatOpwekker.Klasse = CWKlasse;
                                EPGResultaatOpwekker.AdditioneelToestel = false;
                                EPGResultaatOpwekker.Gelijkwaardigheidsverklaring = GelijkwaardigheidsVerklaring;
                                EPGResultaatOpwekker.Energiedrager = Energiedrager;
                                EPGResultaatOpwekker.Opwekkingsrendement = n_gen;
                                EPGResultaatOpwekker.Toestelnummer = Toestelnummer;
                                EPGResultaatOpwekker.BioToestelType = BepaalBioToestelType(SysteemId);
                                SysteemResultaat.Opwekkers.Add(EPGResultaatOpwekker);
                            }
                            else
                            {
                                n_gen = 1;
                            }
                        }
                        else
                        {
                            n_gen = BepaalOpwekkingsrendementTapwater(WWSystemen[WWIndex], Q_sol_tap, SysteemResultaat);
                        }
                    }
                    else
                    {

                        if (Collectief && !BWP)
                        {
                            // E_W_dem_mi.Sum() is the same value as Q_dis_nren_an computed above.
                            n_gen = BepaalOpwekkingsrendementTapwaterCollectief(WWSystemen[WWIndex], E_W_dem_mi.Sum(), SysteemResultaat, Trace);
                        }
                        else
                        {
                            n_gen = BepaalOpwekkingsrendementTapwater(WWSystemen[WWIndex], Q_dis_nren_an, SysteemResultaat);
                        }

                    }

                    Double n_gen_npref = 0;
                    // The non-preferent efficiency is needed only when part of the demand falls
                    // outside the first generator and a preferent generator exists. It calls the
                    // five-argument overload with OpwekkerPrefId as the generator and Guid.Empty
                    // as its partner.
                    if (F_gen_npref > 0 && OpwekkerPrefId != Guid.Empty)
                    {
                        n_gen_npref = BepaalOpwekkingsrendementTapwater(WWSystemen[WWIndex], OpwekkerPrefId, Guid.Empty, Q_dis_nren_an, SysteemResultaat);
                    }

                    // Only a positive n_gen adds preferent energy and spreads W_aux_sol_an over
                    // the months by the same t(mi)/t_an share used for generator auxiliary energy.
                    if (n_gen > 0)
                    {
                        // The yearly and monthly energy use the same formula with F_gen_pref and
                        // n_gen; the monthly inputs are the per-month delivered energy.
                        E_W += Formules.E(Q_dis_nren_an, F_gen_pref, n_gen, Trace);
                        for (Int32 mi = 1; mi <= 12; mi++)
                        {
                            E_W_mi[mi - 1] += Formules.E(E_W_dem_mi[mi - 1], F_gen_pref, n_gen, Trace);
                            //De hulpenergie is opgenomen onder W_W_aux_mi;
                            W_W_aux_mi[mi - 1] += W_aux_sol_an * (Tabel21_1.t(mi) / Tabel21_1.t_an());
                        }
                    }
                    if (n_gen_npref > 0)
                    {
                        E_W_npref += Formules.E(Q_dis_nren_an, F_gen_npref, n_gen_npref, Trace);
                        for (Int32 mi = 1; mi <= 12; mi++)
                        {
                            E_W_mi_npref[mi - 1] += Formules.E(E_W_dem_mi[mi - 1], F_gen_npref, n_gen_npref, Trace);
                            //De hulpenergie is opgenomen onder W_W_aux_mi;
                        }
                    }
                    #endregion

                    SysteemResultaat.Energiefractie = F_gen_pref;
                    // Individueel is the inverse of the collective test made at the start of this
                    // system.
                    SysteemResultaat.Individueel = Collectief == false;
                    mResultaat.Tapwater.Systemen.Add(SysteemResultaat);
                }
            }

            // Holds preferent energy only; non-preferent energy went to E_W_npref, and systems
            // outside ci that are not booster heat pumps add nothing.
            return E_W;
        }


        /// <summary>
        /// Splits yearly delivered energy between the given generator and the rest. A positive
        /// "energiefractie tapwater reken" wins, capped at 1: 1.3 gives 1 and 0.6 stays 0.6.
        /// Otherwise the fraction comes from "nominaal vermogen" and the distribution loss factor,
        /// also capped at 1. When power or demand is not positive, F_gen_pref stays 1. The
        /// non-preferent fraction is always derived from the final preferent one.
        /// </summary>
        private void BepaalEnergieFractieTapwater(Guid SysteemId, Guid PreferentId, Guid DistributieId, Double Q_dis_nren_an, out Double F_gen_pref, out Double F_gen_npref, RegelgevingTrace Trace)
        {
            F_gen_pref = 1;
            Boolean BepaaldOnafhankelijk = true;
            Double FractieTapwater = 0;
            if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, PreferentId, "energiefractie tapwater reken", out FractieTapwater) && FractieTapwater > 0)
            {
                if (FractieTapwater > 1) FractieTapwater = 1;
                F_gen_pref = FractieTapwater;
                BepaaldOnafhankelijk = false;
            }
            if (BepaaldOnafhankelijk)
            {
                Double Pmax = 0;
                if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, PreferentId, "nominaal vermogen", out Pmax) && Pmax > 0 && Q_dis_nren_an > 0)
                {
                    Double F_dis = 0;
                    Double F_em = 0;
                    // Only F_dis from the loss routine feeds the fraction formula.
                    BepaalRendementVerliesTapwater(SysteemId, DistributieId, out F_dis, out F_em);
                    F_gen_pref = Formules.F_gen(Pmax, Q_dis_nren_an, F_dis, Trace);
                    if (F_gen_pref > 1) F_gen_pref = 1;
                }
            }
            F_gen_npref = Formules.F_gen(F_gen_pref, Trace);
        }

        private Boolean IsTapwatersysteemZonderVerwarmen(Guid SysteemId)
        {
            // Only a mechanical subsystem can qualify; it does when its unit name contains
            // "warmtapwatersysteem" in any casing or the extractor flags it as a tapwater climate
            // system. Every other instance type gives false.
            if (mGebouwmodel.GeefInstantieType(SysteemId) == DhDbKlasseEnum.Werktuigkundig_deelsysteem)
            {
                String Eenheid = "";
                String Object = "";
                String Code = "";
                String Klasse = "";
                String Deelt = "";
                mGebouwmodel.GeefBouwdeelDeelObjecten(SysteemId, out Eenheid, out Object, out Code, out Klasse, out Deelt);
                return Eenheid.ToLower().Contains("warmtapwatersysteem") || RegelgevingDataExtractor.IsKlimaatsysteemTapwater(mGebouwmodel, SysteemId);
            }
            return false;
        }

        /// <summary>
        /// A shorter path that yields monthly delivered energy, its yearly sum, the preferent
        /// fraction and the efficiency. It has no auxiliary, solar or non-preferent step, and this
        /// method does not add its SysteemResultaat to mResultaat.Tapwater.Systemen.
        /// </summary>
        private List<Double> BepaalGeleverdeEnergieWarmtapwater(Guid SysteemId, out Double Q_dis_nren_an, out Double n_gen, out Double F_gen, RegelgevingTrace Trace)
        {
            List<Double> E_W_dem_mi = new List<double>();
            EPGResultaatTapwaterSysteem SysteemResultaat = new EPGResultaatTapwaterSysteem();
            SysteemResultaat.Naam = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, SysteemId);
            Q_dis_nren_an = 0;
            List<Double> Q_em_mi = Bereken_Q_em(SysteemId, mResultaat.Tapwater, SysteemResultaat, Trace);
            E_W_dem_mi = BerekenGeleverdeEnergieTapwater(SysteemId, Q_em_mi, SysteemResultaat, Trace);
            Q_dis_nren_an = E_W_dem_mi.Sum();

            Guid OpwekkerId = Guid.Empty;
            Guid OpwekkerPrefId = Guid.Empty;
            Guid DistributieId = Guid.Empty;
            Guid VerwarmingId = Guid.Empty;
            // The boolean result is not checked, so ids from a failed resolution are used as that
            // call left them.
            BepaalSysteemIdsTapwater(SysteemId, out OpwekkerId, out OpwekkerPrefId, out DistributieId, out VerwarmingId);

            Double F_gen_pref = 1;
            Double F_gen_npref = 0;
            // As in the main routine, the fraction properties are read from the generator resolved
            // first, here OpwekkerId.
            BepaalEnergieFractieTapwater(SysteemId, OpwekkerId, DistributieId, Q_dis_nren_an, out F_gen_pref, out F_gen_npref, Trace);
            F_gen = F_gen_pref;
            // The three-argument overload resolves the system parts again before computing the
            // efficiency.
            n_gen = BepaalOpwekkingsrendementTapwater(SysteemId, Q_dis_nren_an, SysteemResultaat);

            return E_W_dem_mi;
        }

        /// <summary>
        /// Resolves the generator and its preferent partner for the system, then forwards to the
        /// five-argument overload with BrutoBehoefte unchanged; callers that already know the
        /// generator call that overload directly.
        /// </summary>
        private Double BepaalOpwekkingsrendementTapwater(Guid SysteemId, double BrutoBehoefte, EPGResultaatTapwaterSysteem SysteemResultaat)
        {
            Guid OpwekkerId = Guid.Empty;
            Guid OpwekkerPrefId = Guid.Empty;
            Guid DistributieId = Guid.Empty;
            Guid VerwarmingId = Guid.Empty;
            BepaalSysteemIdsTapwater(SysteemId, out OpwekkerId, out OpwekkerPrefId, out DistributieId, out VerwarmingId);
            return BepaalOpwekkingsrendementTapwater(SysteemId, OpwekkerId, OpwekkerPrefId, BrutoBehoefte, SysteemResultaat);
        }
    }
}
