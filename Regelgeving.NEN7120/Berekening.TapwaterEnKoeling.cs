/*
 * Computes hot tap water generation efficiencies and the energy and auxiliary energy used for
 * cooling and summer comfort, as part of the Berekening class. The tap water methods read
 * properties of the generator from the building model. When no positive efficiency is stored
 * there, they derive one from tables. Each adds a generator result to the system result it is
 * given and may add validation items to mOpmerkingen. BepaalEnergiegebruikKoeling loops over every
 * cooling system whose generator uses the requested energy carrier. It gets monthly delivered
 * cooling from BerekenGeleverdeEnergieKoeling and accumulates annual and monthly energy into its
 * out values and the shared mResultaat.Koeling. Each call appends to these shared results, so
 * calling twice reports systems twice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorsaLin;
using DhGebouwModel;
using DhGebouwModel.Grid;
using DhGeometrie;
using GalreLin;
using Regelgeving.Common;
using Regelgeving.NEN1068;
using Regelgeving.NEN7120Data;
using Regelgeving.NEN8088;
using Regelgeving.Ventilatie;
using RegelgevingAlgemeenData;
using RegelgevingISSO51;

namespace Regelgeving.NEN7120
{
    /// <summary>
    /// EPG berekening m.b.v. NEN 7120
    /// </summary>
    public partial class Berekening
    {
        /// <summary>
        /// Berekent het opwekkingsrendement van het tapwatersysteem.
        /// </summary>
        private double BepaalOpwekkingsrendementTapwater(Guid SysteemId, Guid PreferentId, Guid NietPreferentId, double BrutoBehoefte, EPGResultaatTapwaterSysteem SysteemResultaat)
        {
            // Starts at 0 so that, when neither efficiency property yields a positive value, the
            // table-based branch below is taken.
            double n_gen = 0;
            EPGResultaatTapwaterOpwekker res = new EPGResultaatTapwaterOpwekker();
            res.Naam = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, PreferentId);

            // Writes the gross demand, rounded to whole units, onto the preferred generator
            // instance before any efficiency is read, so this method changes the building model as
            // a side effect.
            Gebouwmodel.WijzigInstantieEigenschapWaarde(PreferentId, "bruto tapbehoefte", BrutoBehoefte.Afronden(0));
            // eerste poging: rendement reken
            Boolean instanceExist = RegelgevingDataExtractor.GeefRendement(Gebouwmodel, PreferentId, "opwekkingsrendement tapwater reken", out n_gen);
            // The "reken" efficiency property takes precedence; the plain efficiency property is
            // only read when the first lookup reports that the property does not exist.
            if (!instanceExist)  // tweede poging: rendement
            {
                instanceExist = RegelgevingDataExtractor.GeefRendement(Gebouwmodel, PreferentId, "opwekkingsrendement tapwater", out n_gen);
            }
            ModelOpbouw ModelOpbouw = new ModelOpbouw(Gebouwmodel);
            String NaamToestel = String.Empty;
            String CW_klasse = string.Empty;
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, PreferentId, "CW-klasse", out CW_klasse);
            CWklasseEnum CW_klasse_id = VanStringNaarCWKlasse(CW_klasse);
            // Only the CW class falls back to the non-preferred generator, and only when the
            // preferred one gives no known class and a non-preferred id is present; carrier, flags
            // and device number still come from the preferred generator.
            if (CW_klasse_id == CWklasseEnum.Onbekend && NietPreferentId != Guid.Empty)
            {
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, NietPreferentId, "CW-klasse", out CW_klasse);
                CW_klasse_id = VanStringNaarCWKlasse(CW_klasse);
            }
            String Energiedrager = String.Empty;
            // voor NieuweBouw (GewenstELBEHverslag) zit nergens een energiedrager bij de warmteopwekker
            // maar wel aan de andere kant van de warmtewisselaar in het andere systeem.
            if (IsExterneWarmtelevering(PreferentId))
            {
                // External heat delivery gets the fixed carrier string, which is then converted
                // like any read value.
                Energiedrager = "warmte";
            }
            else
            {
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, PreferentId, "energiedrager", out Energiedrager);
            }
            EnergiedragerEnum Energiedrager_id = VanStringNaarEnergiedrager(Energiedrager);
            Boolean Gelijkwaardigheidsverklaring = false;
            Boolean bEpcBegrensd = true;
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, PreferentId, "gelijkwaardigheidsverklaring", out Gelijkwaardigheidsverklaring);
            // The EPC-boundary flag is used twice: as an input to Tabel19_16 and as the
            // BinnenEPCschil value of the system result.
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, PreferentId, "binnen epc begrenzing", out bEpcBegrensd);
            // The device number selects the Tabel19_16 case, and the value 7 additionally triggers
            // the CHP conversion factors below; NaamToestel receives the display name reported as
            // the result type.
            int ToestelNr = BepaalToestelnummerTapwater(SysteemId, PreferentId, Energiedrager_id, out NaamToestel);

            if (n_gen <= 0) // instantie leeg?, rendement uitrekenen
            {
                Boolean warmtepomp;
                if (ModelOpbouw.IsElektroboiler(PreferentId) || ModelOpbouw.IsWarmtepompboiler(PreferentId) || ModelOpbouw.IsWarmtepomp(PreferentId))
                {
                    warmtepomp = true;
                }
                else
                {
                    warmtepomp = false;
                }
                double Q_prod_nren_spec = 0;
                // With a known CW class the specific value comes straight from a table. Class
                // VCWK_A_23 always gives 1.0, heat pumps use Tabel19_18 and every other generator
                // uses Tabel19_17, each at the actual gross demand.
                if (CW_klasse_id != CWklasseEnum.Onbekend)
                {
                    if (CW_klasse_id == CWklasseEnum.VCWK_A_23)
                    {
                        Q_prod_nren_spec = 1.0f; // inpassingstoestel 23+ geeft rendement van 100% (pagina 336 van 360)
                    }
                    else if (ModelOpbouw.IsWarmtepomp(PreferentId))
                    {
                        Q_prod_nren_spec = Tabel19_18.c_gen(CW_klasse_id, BrutoBehoefte);
                        // A negative value from Tabel19_18 means the demand is beyond what the
                        // heat pump table covers; an error item is recorded and the value is reset
                        // to 0 before it reaches Tabel19_16.
                        if (Q_prod_nren_spec < 0)
                        {
                            RegelgevingValidatieItem item = new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout, "De jaarlijkse bruto warmtebehoefte is te groot voor de gekozen warmtepomp", GeefEpgNaam(true), "Opwekkingsrendement warm tapwater", PreferentId);
                            mOpmerkingen.Items.Add(item);
                            Q_prod_nren_spec = 0;
                        }
                    }
                    else
                    {
                        Q_prod_nren_spec = Tabel19_17.c_gen(CW_klasse_id, BrutoBehoefte);
                    }
                }
                else
                { // opzoeken in looptijden
                    // Without a CW class, Tabel19_14 picks two classes around the gross demand
                    // together with their reference demands, and the specific value is
                    // interpolated between the table values of both classes at the actual demand.
                    double Q_gen_rekenwaarde1 = 0;
                    double Q_gen_rekenwaarde2 = 0;
                    CWklasseEnum CW_klasse_1 = CWklasseEnum.Onbekend;
                    CWklasseEnum CW_klasse_2 = CWklasseEnum.Onbekend;
                    Tabel19_14.CWKlassen(BrutoBehoefte, out CW_klasse_1, out CW_klasse_2);
                    double Q_dis_nren_an_1 = Tabel19_14.Q_dis_nren_an(CW_klasse_1);
                    double Q_dis_nren_an_2 = Tabel19_14.Q_dis_nren_an(CW_klasse_2);
                    // Only the first of the two bracketing classes is checked for the 23+ case.
                    if (CW_klasse_1 == CWklasseEnum.VCWK_A_23)
                    {
                        Q_prod_nren_spec = 1.0f; // inpassingstoestel 23+ geeft rendement van 100% (pagina 336 van 360)
                    }
                    else
                    {
                        if (ModelOpbouw.IsWarmtepomp(PreferentId))
                        {
                            Q_gen_rekenwaarde1 = Tabel19_18.c_gen(CW_klasse_1, BrutoBehoefte);
                            Q_gen_rekenwaarde2 = Tabel19_18.c_gen(CW_klasse_2, BrutoBehoefte);
                            // A negative first heat pump table value is replaced by 1 before
                            // interpolating; the second value is used as returned.
                            if (Q_gen_rekenwaarde1 < 0)
                            {
                                Q_gen_rekenwaarde1 = 1;
                            }
                        }
                        else
                        {
                            Q_gen_rekenwaarde1 = Tabel19_17.c_gen(CW_klasse_1, BrutoBehoefte);
                            Q_gen_rekenwaarde2 = Tabel19_17.c_gen(CW_klasse_2, BrutoBehoefte);
                        }
                        // Reading the arguments as x, x1, x2, y1, y2: with reference demands 1000
                        // and 2000, table values 0.8 and 0.6 and a demand of 1500, the result is
                        // 0.7.
                        Q_prod_nren_spec = Regelgeving.Formules.InterpoleerLineair(BrutoBehoefte, Q_dis_nren_an_1, Q_dis_nren_an_2, Q_gen_rekenwaarde1, Q_gen_rekenwaarde2);
                    }
                }
                // Stays 0 for every device except number 7, so non-CHP generators pass 0 as the
                // conversion value to Tabel19_16.
                double omzetting_el = 0;
                if (ToestelNr == 7)
                {
                    // deze waarden worden voor CHP niet in tabellen gegeven en blijven altijd gelijk
                    double e_chp_el_traject_2 = 0;
                    // The second out value is stored as e_chp_th and also passed to Tabel19_16;
                    // the first is stored as e_chp_el.
                    BepaalOmzettingsgetallen(PreferentId, null, out e_chp_el_traject_2, out omzetting_el);
                    res.e_chp_th = omzetting_el;
                    res.e_chp_el = e_chp_el_traject_2;
                }
                // The power factor is fixed at 1 for this generator path.
                double n_gen_pow = 1;
                n_gen = Tabel19_16.n_gen(Q_prod_nren_spec, omzetting_el, n_gen_pow, ToestelNr, bEpcBegrensd);
                // Marks the efficiency as derived from tables rather than entered by the user.
                res.EigenWaarde = false;
            }
            else
            {
                // afronden op 0,05 (liefst op 0,025) (5%, soms hogere precisie worden opgeslagen)
                if (Energiedrager_id == EnergiedragerEnum.Gas)
                    n_gen = (n_gen + cTolerantie).AfrondenOpVeelVoudNaarOnder(0.05, cTolerantie);
                else
                    n_gen = (n_gen + cTolerantie).AfrondenOpVeelVoudNaarOnder(0.025, cTolerantie);

                // The stored value has just been rounded down to steps of 0.05 for gas and 0.025
                // otherwise; cTolerantie is added first so a value stored as 0.8999 still lands on
                // 0.90. Heat delivery then counts as not an own value and adds no notice. Every
                // other carrier is flagged as an own value, gets an informational item with the
                // value to three decimals, and has its certificates collected.
                if (Energiedrager_id == EnergiedragerEnum.warmte) // warmtelevering? eigenwaarde
                {
                    res.EigenWaarde = false;
                }
                else  // waarde invullen
                {
                    res.EigenWaarde = true;
                    String Melding = "Voor onderbouwing van het opwekkingsrendement tapwater is een gelijkwaardigheidsverklaring nodig";
                    RegelgevingValidatieItem item = new RegelgevingValidatieItem(ValidatieResultaatEnum.Voldoet, Melding, GeefEpgNaam(true), "Opwekkingsrendement warm tapwater", PreferentId, " ", n_gen.ToString(3));
                    mOpmerkingen.Items.Add(item);
                    VerzamelCertificaten(PreferentId);
                }
            }
            // These fields are filled on both branches; the name was already set at the start.
            res.Energiedrager = Energiedrager_id;
            res.Type = NaamToestel;
            res.Klasse = CW_klasse_id;
            res.Opwekkingsrendement = n_gen;
            res.AdditioneelToestel = false;
            res.Gelijkwaardigheidsverklaring = Gelijkwaardigheidsverklaring;
            res.Toestelnummer = ToestelNr;
            res.BioToestelType = BepaalBioToestelType(PreferentId);

            // Each call overwrites BinnenEPCschil, so when several generators are added to one
            // system result the last call decides it.
            SysteemResultaat.BinnenEPCschil = bEpcBegrensd;
            SysteemResultaat.Opwekkers.Add(res);

            // The returned efficiency is the same value stored in the generator result.
            return n_gen;
        }

        /// <summary>
        /// Berekent het opwekkingsrendement van het tapwatersysteem.
        /// </summary>
        private double BepaalOpwekkingsrendementTapwaterCollectief(Guid SysteemId, double BrutoBehoefte, EPGResultaatTapwaterSysteem SysteemResultaat, RegelgevingTrace Trace)
        {
            EPGResultaatTapwaterOpwekker res = new EPGResultaatTapwaterOpwekker();
            Guid tl1id = Guid.Empty;
            Guid tl2id = Guid.Empty;
            Guid tl3id = Guid.Empty;
            Guid tl4id = Guid.Empty;
            // Only tl1id, the generator, and tl4id, passed below as the distribution part for the
            // insulation lookup, are used by this method.
            BepaalSysteemIdsTapwater(SysteemId, out tl1id, out tl2id, out tl3id, out tl4id);

            String NaamToestel = string.Empty;
            String CW_klasse = string.Empty;
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, tl1id, "CW-klasse", out CW_klasse);
            CWklasseEnum CW_klasse_id = VanStringNaarCWKlasse(CW_klasse);
            Boolean bEpcBegrensd = true; 
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, tl1id, "binnen epc begrenzing", out bEpcBegrensd);
            String Energiedrager = string.Empty;
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, tl1id, "energiedrager", out Energiedrager);
            EnergiedragerEnum Energiedrager_id = VanStringNaarEnergiedrager(Energiedrager);
            int ToestelNr = BepaalToestelnummerTapwater(SysteemId, tl1id, Energiedrager_id, out NaamToestel);
            double n_gen = 0;
            // Only the plain efficiency property is read here, without the "reken" variant the
            // individual method tries first.
            RegelgevingDataExtractor.GeefRendement(Gebouwmodel, tl1id, "opwekkingsrendement tapwater", out n_gen);
            if (n_gen <= 0)
            {
                VerwarmingstoestelEnum verwarmingstoestel = VerwarmingstoestelEnum.Onbekend;
                BepaalToestelVerwarming(tl1id, out verwarmingstoestel);
                // The power efficiency comes from Tabel19_19 for the heating appliance type found
                // on the generator.
                double n_gen_pow = Tabel19_19.n_gen(verwarmingstoestel, bEpcBegrensd, true);
                double n_gen_sto = 0.5; // soms is dit 0.8 of 0.9
                double LeidingIsolatiedikte = 0;
                // Overwrites the 0.5 start value with a storage factor of 0.5, 0.8 or 0.9 derived
                // from buffer insulation, and returns the pipe insulation thickness used for the
                // name below.
                BepaalRendementVerliesTapwater(SysteemId, tl4id, out n_gen_sto, out LeidingIsolatiedikte);
                // Rounded down to a multiple of 0.025; for example 0.9 × 0.95 = 0.855 becomes
                // 0.85.
                n_gen = (n_gen_sto * n_gen_pow).AfrondenOpVeelVoudNaarOnder(0.025, cTolerantie);
                // For the listed boiler types the reported type becomes the Dutch appliance name
                // plus the pipe insulation in whole millimetres; other types keep the name from
                // BepaalToestelnummerTapwater.
                switch (verwarmingstoestel)
                {
                    case VerwarmingstoestelEnum.Convec:
                    case VerwarmingstoestelEnum.VerbeterdRendement:
                    case VerwarmingstoestelEnum.HoogrenCV:
                    case VerwarmingstoestelEnum.LaagTemp:
                    case VerwarmingstoestelEnum.Condens:
                        NaamToestel = verwarmingstoestel.ToStringNL() + " - " + LeidingIsolatiedikte.ToString(0) + "mm";
                        break;
                    default: break;
                }
                res.EigenWaarde = false;
            }
            else
            {
                // waarde is ingevuld
                // kijken of er ook een gelijkwaardigheidsverklaring is
                if (Energiedrager_id != EnergiedragerEnum.warmte || n_gen > 1 /* CHP kan boven de 100% zitten! */)
                {
                    // An entered value is treated as an own value that needs an equivalence
                    // statement unless the carrier is heat delivery with a value of at most 1.
                    // Heat delivery above 1, which CHP can reach, is still flagged; otherwise
                    // EigenWaarde keeps its default.
                    res.EigenWaarde = true;
                    String Melding = "Voor onderbouwing van het opwekkingsrendement tapwater is een gelijkwaardigheidsverklaring nodig";
                    RegelgevingValidatieItem item = new RegelgevingValidatieItem(ValidatieResultaatEnum.Voldoet, Melding, GeefEpgNaam(true), "Opwekkingsrendement warm tapwater", tl1id, " ", n_gen.ToString(3));
                    mOpmerkingen.Items.Add(item);
                    VerzamelCertificaten(tl1id);
                }
            }

            Boolean berekendGelijkwaardigheidsverklaring = false;
            // The equivalence flag is read from the generator regardless of whether an own value
            // or a table value was used.
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, tl1id, "gelijkwaardigheidsverklaring", out berekendGelijkwaardigheidsverklaring);
            
            // resultaat
            res.Naam = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, tl1id);
            res.Type = NaamToestel;
            res.Klasse = CW_klasse_id;
            res.AdditioneelToestel = false;
            res.Gelijkwaardigheidsverklaring = berekendGelijkwaardigheidsverklaring;
            res.Energiedrager = Energiedrager_id;
            res.Opwekkingsrendement = n_gen;
            res.Toestelnummer = ToestelNr;
            res.BioToestelType = BepaalBioToestelType(tl1id);
            // As in the individual method, the last call for a system decides BinnenEPCschil.
            SysteemResultaat.BinnenEPCschil = bEpcBegrensd;
            SysteemResultaat.Opwekkers.Add(res);
            return n_gen;
        }

        /// <summary>
        /// Returns the storage factor and the pipe insulation thickness through out parameters. The
        /// defaults are 0.5 and 0, which stay in place when no pipe or no thick enough buffer
        /// insulation is found.
        /// </summary>
        private void BepaalRendementVerliesTapwater(Guid SysteemId, Guid DistributieId, out double n_gen_sto, out double LeidingIsolatiedikte)
        {
            n_gen_sto = 0.5;
            LeidingIsolatiedikte = 0;
            // isolatie van de leiding
            DhBasisGuidLijst leidingNodes = Gebouwmodel.GeefOnderdeelSubOnderdelen(DistributieId, cRelatieLeiding);
            // Only the first pipe below the distribution part is read; with no pipe the thickness
            // stays 0.
            if (leidingNodes.Count >= 1)
            {
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, leidingNodes[0], "isolatiedikte", out LeidingIsolatiedikte);
            }
            // dikte isolatie buffer
            double BuffervatIsolatiedikte = BepaalBuffervatIsolatiedikte(SysteemId);

            // Thresholds are inclusive: 20 or more gives 0.9, 10 up to below 20 gives 0.8,
            // anything thinner keeps 0.5; for example 15 gives 0.8.
            if (BuffervatIsolatiedikte >= 20)
            {
                n_gen_sto = 0.9;
            }
            else if (BuffervatIsolatiedikte >= 10)
            {
                n_gen_sto = 0.8;
            }
        }

        private double BepaalEnergiegebruikOntvochtiging(EnergiedragerEnum Energiedrager, out double Hulpenergie, RegelgevingTrace Trace)
        {
            Hulpenergie = 0;
            return 0;
        }

        /// <summary>
        /// Het energiegebruik, hulpenergie en rendementen voor SC
        /// </summary>
        /// <param name="Q_C_nd">Koelbehoefte warmteonttrekking voor de zone</param>
        /// <param name="F_gen_SC">Fractie van de energie dat door deze installatie geleverd wordt</param>
        /// <param name="E_SC_mi">Het energiegebruik per maand</param>
        /// <param name="Trace"></param>
        /// <returns>Het totale energiegebruik voor SC over een jaar</returns>
        private double BepaalEnergiegebruikZomercomfort(double Q_C_nd, double F_gen_SC, out double[] E_SC_mi, RegelgevingTrace Trace)
        {
            // Monthly results start at zero and are only added to below.
            E_SC_mi = new double[12];
            double E_SC_an = 0;
            List<double> QArray = new List<double>();

            List<double> eFans = new List<double>();
            List<double> eInj = new List<double>();
            List<double> eHum = new List<double>();
            // The three monthly lists are filled with twelve zeros so the zone calculation can add
            // to them by month index.
            for (int i = 0; i < 12; i++)
            {
                eFans.Add(0);
                eInj.Add(0);
                eHum.Add(0);
            }
            // A positive Q_C_nd is used as the only demand; otherwise every calculation zone's
            // cooling demand is computed, which also fills the monthly lists.
            if (Q_C_nd > 0)
            {
                QArray.Add(Q_C_nd);
            }
            else
            {
                foreach (Guid rkzId in mRekenzones.Keys)
                {
                    // Each zone gets a throwaway system result, so zone details from this path are
                    // not attached to any reported cooling system.
                    EPGResultaatKoelSysteem rkzRes = new EPGResultaatKoelSysteem();
                    QArray.Add(BerekenBenodigdeEnergieKoelingZone(rkzId, Guid.Empty, eFans, eInj, eHum, rkzRes, Trace));
                }
            }
            double n_gen_SC = Tabel17_1.n_gen_SC();
            // The annual electricity use is computed once over all demands and scaled by the share
            // this installation supplies.
            E_SC_an = Formules.E_SC_el(QArray, n_gen_SC, Trace) * F_gen_SC;

            // Monthly values use only the fan list, one month at a time, with the same efficiency
            // and share; when Q_C_nd was positive that list stays all zeros.
            for (int i = 0; i < 12; i++)
            {
                List<double> QArrayPerMaand = new List<double>();

                QArrayPerMaand.Add(eFans[i]);

                E_SC_mi[i] += Formules.E_SC_el(QArrayPerMaand, n_gen_SC, Trace) * F_gen_SC;
            }
            return E_SC_an;
        }

        private double BepaalEnergiegebruikKoeling(EnergiedragerEnum Energiedrager, out double[] E_C_mi, out double[] W_C_aux_mi, out double Hulpenergie, out double F_C_gen_pref, out double Q_dis_nren_an, RegelgevingTrace Trace)
        {
            // All out values start at zero, so a carrier with no cooling systems returns zero
            // energy and auxiliary energy.
            E_C_mi = new double[12];
            W_C_aux_mi = new double[12];
            Hulpenergie = 0;
            F_C_gen_pref = 0;
            Q_dis_nren_an = 0;
            double E_C_an = 0;
            List<double> W_C_aux_gen_an = new List<double>();
            List<double> W_C_aux_ngen_an = new List<double>();

            // bereken de benodigde koelenergie voor de koelsystemen die de gevraagde energiedrager 
            // als voorkeurstoestel hebben

            DhBasisGuidLijst KoelSysteemIds = GeefAlleKoelsystemen(Energiedrager);
            // Energy and auxiliary energy from every matching system are summed into the same
            // totals and monthly arrays.
            for (int i = 0; i < KoelSysteemIds.Count; i++)
            {
                DhBasisGuidLijst KoelRkzIds = GeefSysteemRekenzones(KoelSysteemIds[i]);
                EPGResultaatKoelSysteem KoelsysteemResultaat = new EPGResultaatKoelSysteem();
                // beginnend van links naar rechts in het stromingsschema: 
                // transmissiewarmteonttrekking (en eigenlijk de hele Q_dis*; reken zone)
                List<double> masterQ_C_dis_nd = BerekenGeleverdeEnergieKoeling(KoelSysteemIds[i], KoelsysteemResultaat, Trace);
                // Overwritten for each system, so after the loop the out value holds the last
                // system's annual sum, while inside the loop it is the current one's.
                Q_dis_nren_an = masterQ_C_dis_nd.Sum();
                // berekeningsmethode geplande energie
                const double n_gen_pow = 1.8;
                // special voor woningkoeling
                Boolean isWoningKoeling = IsWoningbouw(KoelRkzIds);
                double n_gen_pow_teller = n_gen_pow;
                // Housing zones use 0.9 instead of 1.8 when sizing the total generator power,
                // which changes the on-time used for auxiliary energy below.
                if (isWoningKoeling)
                {
                    n_gen_pow_teller = 0.9;
                }
                double P_gen_tot = Formules.P_gen_tot(Q_dis_nren_an, n_gen_pow_teller, Trace);
                double t_on = Formules.t_on(Q_dis_nren_an, P_gen_tot, Trace);
                
                ModelOpbouw ModelOpbouw = new ModelOpbouw(mGebouwmodel);
                Guid tl1id = Guid.Empty;
                Guid tl2id = Guid.Empty;
                Guid tl3id = Guid.Empty;
                Guid tl4id = Guid.Empty;
                // Energy is only added when the system parts resolve and the generator's carrier
                // equals the requested one; other systems still get a system result entry below
                // but no generator and no energy.
                if (BepaalSysteemIdsKoeling(KoelSysteemIds[i], out tl1id, out tl2id, out tl3id, out tl4id))
                {
                    Boolean boosterwarmtepomp = RegelgevingDataExtractor.IsBoosterwarmtepomp(Gebouwmodel, tl1id);
                    // het hele systeem is geselecteerd om een koelsysteem te berekenen. Echter kan het systeem meerdere credits zten (generatoren)
                    // Omdat het een totaalsysteem is, wordt het hele systeen bepaald, echter alleen bepaalde stukken gebruikt voor de
                    // berekening.
                    if (BepaalEnergiedragerOpwekkerKoeling(tl1id) == Energiedrager)
                    {
                        EPGResultaatKoelingOpwekker OpwekkerResult = new EPGResultaatKoelingOpwekker();
                        KoelsysteemEnum KoelsysteemType = KoelsysteemEnum.Onbekend;
                        BepaalSysteemKoeling(tl1id, out KoelsysteemType);
                        
                        Boolean bIsDefaultOpwekkingsrendementKoeling = false;
                        // The fraction defaults to 1 and a read value only replaces it when
                        // strictly between 0 and 1, so 0.6 is kept while 0, 1 or 1.2 leave it at
                        // 1; the "reken" property is preferred.
                        F_C_gen_pref = 1;
                        double F_C_gen_rekenwaarde = 0;
                        if (!RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, tl1id, "energiefractie koeling reken", out F_C_gen_rekenwaarde))
                        {
                            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, tl1id, "energiefractie koeling", out F_C_gen_rekenwaarde);
                        }
                        if (F_C_gen_rekenwaarde > 0 && F_C_gen_rekenwaarde < 1)
                        {
                            F_C_gen_pref = F_C_gen_rekenwaarde;
                        }
                        double n_gen = BepaalOpwekkingsrendementKoeling(tl1id, isWoningKoeling, OpwekkerResult, out bIsDefaultOpwekkingsrendementKoeling);
                        // Annual and monthly energy use the same fraction and efficiency; the
                        // monthly loop expects twelve values in the delivered list.
                        E_C_an += Formules.E(Q_dis_nren_an, F_C_gen_pref, n_gen, Trace);
                        for (int j = 1; j <= 12; ++j)
                        {
                            E_C_mi[j - 1] += Formules.E(masterQ_C_dis_nd[j - 1], F_C_gen_pref, n_gen, Trace);
                        }
                        
                        Boolean bRendementInclHulpenergie = false;
                        // A booster heat pump is always treated as having auxiliary energy
                        // included in its efficiency, which skips the whole auxiliary block.
                        if (boosterwarmtepomp)
                        {
                            bRendementInclHulpenergie = true;
                        }
                        else
                        {
                            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, tl1id, "rendement incl. hulpenergie", out bRendementInclHulpenergie);
                        }

                        if (!bRendementInclHulpenergie)
                        {
                            String Uitvoering = String.Empty;
                            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, tl1id, "uitvoering", out Uitvoering);
                            String Koelcircuit = String.Empty;
                            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, tl1id, "koelcircuit", out Koelcircuit);
                            // Both flags require an exact string match with the property value.
                            Boolean droge_koeler = Uitvoering == "droge koeler";
                            Boolean gesloten_koelcircuit = Koelcircuit == "gesloten";
                            OpwekkerResult.DrogeKoeler = droge_koeler;
                            OpwekkerResult.GeslotenCircuit = gesloten_koelcircuit;
                            
                            List<double> P_aux_gen_spec = new List<double>();
                            List<double> P_aux_gen_source = new List<double>();
                            List<double> P_aux_adiab = new List<double>();
                            // When the type-specific thermal power is zero or less, the total
                            // generator power times the fraction is used instead.
                            double Q_gen_out = BepaalThermischKoelVermogen(tl1id, n_gen, Trace);
                            if (Q_gen_out <= 0)
                            {
                                Q_gen_out = P_gen_tot * F_C_gen_pref;
                            }
                            // Adiabatic systems get zero specific and source power; every other
                            // type gets a table value for new buildings only, plus a source power
                            // derived from the thermal power and efficiency.
                            if (KoelsysteemType == KoelsysteemEnum.Adiabatisch)
                            {
                                P_aux_gen_spec.Add(0);
                                P_aux_gen_source.Add(0);
                            }
                            else
                            {
                                if (mBestaandeBouw == false)
                                {
                                    P_aux_gen_spec.Add(Tabel17_8.P_aux_gen_spec(droge_koeler, gesloten_koelcircuit));
                                }
                                else
                                {
                                    P_aux_gen_spec.Add(0);
                                }
                                P_aux_gen_source.Add(Formules.P_gen_source(Q_gen_out, n_gen, Trace)); 
                            }

                            // The fixed 10 is only added for new buildings when the generator is
                            // not also a heating generator.
                            if (!mBestaandeBouw)
                            {
                                if (!ModelOpbouw.IsOpwekkerVerwarming(tl1id))
                                { // als de koelopwekker ook voor verwarming gebruikt wordt, zit het verliesvermogen in P_aux_gen_spec
                                    P_aux_adiab.Add(10);
                                }
                            }
                            double ztot_A_zone = BerekenOppervlakteRekenzones(KoelRkzIds);
                            double f_ngen_ctr = Tabel17_7.f_ngen_ctr(true);
                            // The non-generator auxiliary power per unit area is fixed at 2 and
                            // combined with the total zone area below.
                            double P_C_aux_ngen_spec = 2;
                            // Monthly auxiliary energy is only computed when twelve delivered
                            // values exist and the zones have area. Each month's on-time is that
                            // month's delivered cooling over the total generator power, divided by
                            // the month's table time.
                            if (masterQ_C_dis_nd.Count == 12)
                            {
                                for (int j = 1; j <= 12; ++j)
                                {
                                    if (ztot_A_zone > 0)
                                    {
                                        double teller1 = Formules.t_on(masterQ_C_dis_nd[j - 1], P_gen_tot, Trace);
                                        double noemer1 = Tabel21_1.t(j);
                                        double W_aux_gen = Formules.W_aux_gen(P_aux_gen_spec, P_aux_gen_source, teller1, P_aux_adiab, noemer1, Trace);
                                        W_C_aux_gen_an.Add(W_aux_gen);
                                        // Each month's values are added to the shared cooling
                                        // result as well as to the out array, so the out array
                                        // holds generator plus non-generator auxiliary energy.
                                        mResultaat.Koeling.W_C_aux_gen_pref[j - 1] += W_aux_gen;
                                        double W_C_aux_ngen = Formules.W_C_aux_ngen(f_ngen_ctr, P_C_aux_ngen_spec, ztot_A_zone, teller1, Trace);
                                        W_C_aux_ngen_an.Add(W_C_aux_ngen);
                                        mResultaat.Koeling.W_C_aux_ngen[j - 1] += W_C_aux_ngen;
                                        W_C_aux_mi[j - 1] += W_aux_gen + W_C_aux_ngen;
                                    }
                                }
                            }

                            // These report fields are only filled when auxiliary energy was
                            // computed; otherwise they keep their defaults.
                            OpwekkerResult.Vermogen = Q_gen_out;
                            OpwekkerResult.f_C_gen_ctr = f_ngen_ctr;
                            OpwekkerResult.P_C_aux_ngen_spec = P_C_aux_ngen_spec;
                            OpwekkerResult.P_C_aux_gen_spec = P_aux_gen_spec.Sum();
                            OpwekkerResult.P_C_aux_gen_source = P_aux_gen_source.Sum();
                        }
                        OpwekkerResult.Naam = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, tl1id);
                        OpwekkerResult.SysteemType = KoelsysteemType;
                        OpwekkerResult.Energiedrager = Energiedrager;
                        OpwekkerResult.Opwekkingsrendement = n_gen;
                        // EigenWaarde takes the flag returned by BepaalOpwekkingsrendementKoeling
                        // as it is.
                        OpwekkerResult.EigenWaarde = bIsDefaultOpwekkingsrendementKoeling;
                        KoelsysteemResultaat.Opwekkers.Add(OpwekkerResult);
                    }
                }
                Boolean TransportWarmteToegevoegd = false;
                Boolean dummy;
                TransportEnum Dh_begin = TransportEnum.Onbekend;
                TransportEnum Dh_eind = TransportEnum.Onbekend;
                // Of the transport lookup, only the end type is used, as the Dutch transport text
                // of the system result.
                BepaalTransportSysteem(KoelSysteemIds[i], out Dh_begin, out Dh_eind, out TransportWarmteToegevoegd, out dummy);

                KoelsysteemResultaat.Naam = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, KoelSysteemIds[i]);
                KoelsysteemResultaat.Transport = Dh_eind.ToStringNL();
                KoelsysteemResultaat.Energiefractie = F_C_gen_pref;
                mResultaat.Koeling.Systemen.Add(KoelsysteemResultaat);
            }

            // Combines every monthly generator and non-generator value collected over all matching
            // systems into one auxiliary energy total.
            Hulpenergie = Formules.W_aux(W_C_aux_ngen_an, W_C_aux_gen_an, Trace);
            return E_C_an;
        }

        /// <summary>
        /// Split, compact, absorption and air cooler types read their nominal power in watts from
        /// the model. Adiabatic systems compute a value from a fixed 10 L/s air flow, an empty sun
        /// list and factors of 1. Any other type returns 0, which makes the caller fall back to its
        /// sizing power.
        /// </summary>
        private double BepaalThermischKoelVermogen(Guid PreferentId, double n_gen, RegelgevingTrace Trace)
        {
            double Q_gen_out = 0;
            double F_outside = 1;
            double F_C_gen_pref_rpt = 1;
            
            KoelsysteemEnum KoelsysteemType = KoelsysteemEnum.Onbekend;
            BepaalSysteemKoeling(PreferentId, out KoelsysteemType);

            if (KoelsysteemType == KoelsysteemEnum.SplitairDirect || KoelsysteemType == KoelsysteemEnum.CompactAirPlug || KoelsysteemType == KoelsysteemEnum.Absorptie || KoelsysteemType == KoelsysteemEnum.Luchtkoeler)
            {
                RegelgevingDataExtractor.GeefVermogenInWatt(Gebouwmodel, PreferentId, "nominaal vermogen", out Q_gen_out);
            }
            else if (KoelsysteemType == KoelsysteemEnum.Adiabatisch)
            {
                double AF_inh = 10; //L/s
                List<double> a_Sun = new List<double>();
                Q_gen_out = Formules.P_gen_sto(AF_inh, a_Sun, F_outside, F_C_gen_pref_rpt, Trace);
            }
            return Q_gen_out;
        }
        
        private double BerekenOppervlakteRekenzones(DhBasisGuidLijst RekenzoneIds)
        {
            // Sums the usable floor area of the given calculation zones; an empty list gives 0,
            // which skips the monthly auxiliary calculation in the caller.
            double ztot_A_zone_rpt = 0;
            for (Int16 i = 0; i < RekenzoneIds.Count; ++i)
            {
                ztot_A_zone_rpt += mRekenzones[RekenzoneIds[i]].Gebruiksoppervlakte;
            }
            return ztot_A_zone_rpt;
        }

        private List<double> BerekenGeleverdeEnergieKoeling(Guid SysteemId, EPGResultaatKoelSysteem SysteemResult, RegelgevingTrace Trace)
        {
            // Returns twelve monthly values after distribution, or an empty list when the zone
            // arrays do not hold twelve entries.
            List<double> masterQ_C_an = new List<double>();
            List<double> masterQ_C_dis_nd = new List<double>();
            List<double> masterQ_C_dis_nrbf = new List<double>();
            List<double> masterQ_C_l_rbl = new List<double>();
            List<double> masterQ_C_ls_rbl = new List<double>();
            List<double> masterQ_C_em_gn_rbl = new List<double>();
            // het systeem kan uit meerdere rekenzones bestaan, daarvan dezelfde 'arrays' bijhouden en optellen
            // en uiteindelijk de arrays gebruiken als invoer voor de berekening van de distributiesystemen
            for (int i = 0; i < 12; ++i)
            {
                masterQ_C_l_rbl.Add(0);
                masterQ_C_ls_rbl.Add(0);
                masterQ_C_em_gn_rbl.Add(0);
            }
            // Starts true and is set false as soon as any zone reports IsWoningbouw, so it stays
            // true only when no zone does; it controls whether the distribution efficiency is
            // looked up.
            Boolean bWoningbouw = true;
            DhBasisGuidLijst KoelsysteemRekenzonesIds = GeefSysteemRekenzones(SysteemId);
            for (int j = 0; j < KoelsysteemRekenzonesIds.Count; ++j)
            {
                if (mRekenzones[KoelsysteemRekenzonesIds[j]].IsWoningbouw)
                {
                    bWoningbouw = false;
                }
                // The zone calculation adds each zone's monthly values into the shared arrays,
                // which is why they were pre-filled with twelve zeros.
                BerekenBenodigdeEnergieKoelingZone(KoelsysteemRekenzonesIds[j], SysteemId, masterQ_C_l_rbl, masterQ_C_ls_rbl, masterQ_C_em_gn_rbl, SysteemResult, Trace);
            }

            // distributie
            double n_dis_int = 1;

            Boolean dummy1;
            Boolean dummy2;
            TransportEnum Dh_begin = TransportEnum.Onbekend;
            TransportEnum Dh_eind = TransportEnum.Onbekend;
            BepaalTransportSysteem(SysteemId, out Dh_begin, out Dh_eind, out dummy1, out dummy2);
            KoelsysteemEnum KoelsysteemType = KoelsysteemEnum.Onbekend;
            Guid noodTransportId, transportId, opwekkerId, distributieId;
            noodTransportId = transportId = opwekkerId = distributieId = Guid.Empty;
            // The out parameters come back in the order generator, transport, distribution and
            // emergency transport.
            if (BepaalSysteemIdsKoeling(SysteemId, out opwekkerId, out transportId, out distributieId, out noodTransportId))
            {
                BepaalSysteemKoeling(opwekkerId, out KoelsysteemType);
            }

            // The distribution efficiency stays 1 unless the flag above is true and both transport
            // ends are known. A heat-delivery end keeps a_C_dis at 0, while any other end reads it
            // from Tabel14_5.
            if (bWoningbouw && Dh_begin != TransportEnum.Onbekend && Dh_eind != TransportEnum.Onbekend)
            {
                double a_C_dis = 0;
                if(Dh_eind != TransportEnum.Warmtelevering)
                    a_C_dis = Tabel14_5.a_C_dis(Dh_begin, Dh_eind);
                n_dis_int = Formules.n_dis_int(a_C_dis, Trace);
            }

            // Both distribution correction factors are fixed at 1 and are reported as the external
            // and distance efficiencies.
            double f_C_dis_inh = 1;
            double f_C_dis_gn = 1;

            if (masterQ_C_ls_rbl.Count == 12 && masterQ_C_em_gn_rbl.Count == 12 && masterQ_C_l_rbl.Count == 12)
            {
                // Each month is computed from single-element lists; the correction term is always
                // 0 before the non-renewable delivered value is derived.
                for (int i = 0; i < 12; ++i)
                {
                    List<double> InputListNd = new List<double>();
                    List<double> InputListLs = new List<double>();
                    List<double> InputListEmGn = new List<double>();
                    InputListNd.Add(masterQ_C_l_rbl[i]);
                    InputListLs.Add(masterQ_C_ls_rbl[i]);
                    InputListEmGn.Add(masterQ_C_em_gn_rbl[i]);
                    masterQ_C_dis_nd.Add(Formules.Q_dis(InputListNd, InputListLs, InputListEmGn, n_dis_int, f_C_dis_inh, f_C_dis_gn, Trace));
                    masterQ_C_dis_nrbf.Add(0); // correctiewaarde
                    masterQ_C_an.Add(Formules.Q_dis_nren(masterQ_C_dis_nd[i], masterQ_C_dis_nrbf[i], Trace));
                }
            }

            // van de opgelegde distributie stuk (noodtransport/transport/distributie)
            if (distributieId != Guid.Empty)
            {
                // A distribution entry is only reported when the system has a distribution part,
                // with the internal efficiency as its overall efficiency.
                EPGResultaatKoelingDistributie distributieResult = new EPGResultaatKoelingDistributie();
                distributieResult.Naam = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, distributieId);
                distributieResult.Rendement = n_dis_int;
                distributieResult.RendementIntern = n_dis_int;
                distributieResult.RendementExtern = f_C_dis_inh;
                distributieResult.RendementAfstand = f_C_dis_gn;
                SysteemResult.Distributiesystemen.Add(distributieResult);
            }
            // The shared distribution efficiency is overwritten by every call, so the last cooling
            // system calculated decides it.
            mResultaat.Koeling.n_C_dis = n_dis_int;

            // Returns the non-renewable monthly values, not the intermediate distribution list;
            // callers sum and index these values.
            return masterQ_C_an;
        }

    }
}
