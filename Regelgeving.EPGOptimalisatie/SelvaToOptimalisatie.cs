/*
 * Sets up and evaluates a branch-and-bound search over building and installation options for an
 * energy performance calculation. Initialiseer reads the climate data, finds the single building,
 * walks its GBO space groups down to calculation zones, registers those zones and their climate
 * systems, adds a not-present default to each installation option type that is still empty, and
 * then hands the zones to the building, zone, solar boiler and envelope option types. VoegOptieToe
 * and ZetUitsluiting turn an option-type enum plus sequence number into the flat index the base
 * class uses. SommeerKosten, BerekenEPC and BerekenEnergieIndex score a solution and read the
 * zones Initialiseer filled, so it must run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Regelgeving.NEN7120;
using Regelgeving.NEN1068;

using LorsaLin;
using DhGebouwModel;
using DhOplosser;
using Regelgeving.NEN8088;

namespace Regelgeving.EPGOptimalisatie
{
    public partial class SelvaToOptimalisatie : DhBranchBound
    {
        /// <summary>
        /// Holds every option type. Its AlleOptieTypes are added to the base OptieTypes list, and
        /// GeefStartIndex returns a position in that list.
        /// </summary>
        private SelvaToOptieTypePakket mOptieTypePakket;
        /// <summary>
        /// Filled in Initialiseer from the given climate file and station number before any zone is
        /// built.
        /// </summary>
        private EPGKlimaatgegevens mKlimaatData;
        private const int cInstallatieJaar = 2012;

        /// <summary>
        /// Tolerance for AfrondenNaarBovenMetTolerantie when the EPC and energy index are rounded
        /// up to two decimals.
        /// </summary>
        private const double cTolerantie = 1e-7;
        private bool mEzie;
        private bool mUitgebreidRekenen;
        private bool mBestaandeBouw;
        /// <summary>
        /// True for any Normversie above 0.
        /// </summary>
        private bool mNEN1068_2012;
        /// <summary>
        /// Stays 0 unless Initialiseer gets a Normversie above 1. It is passed to BepaalCEpc and
        /// BepaalEpcEis to select the requirement values.
        /// </summary>
        private int mVersie7120;
        private int mVersie8088;
        private const string cRelatieDoucheWTW = "douche WTW";
        private const string cRelatieZonneEnergieSysteem = "zonne-energiesysteem";
        private const string cRelatieZonnecollector = "zonnecollector";
        private const string cRelatieCollectorCircuit = "collectorcircuit";
        private const string cRelatieOpslagvat = "opslagvat";
        private const string cRelatieToebehoren = "toebehoren";
        private const string cRelatieNaverwarmer = "naverwarmer";
        private const string cRelatiePaneel = "paneel";
        private const string cRelatiePanelen = "panelen";

        private double mP_eff_for_tot = -1.0;

        public SelvaToOptimalisatie()
        {
            mOptieTypePakket = new SelvaToOptieTypePakket();
            mKlimaatData = new EPGKlimaatgegevens();
            mP_eff_for_tot = -1.0;
            mBestaandeBouw = false;
            mVersie7120 = 0;
            mVersie8088 = 0;

            // ZetUitsluiting and BerekenEPC index the base list with GeefStartIndex, so this list
            // must keep the package's order of option types.
            OptieTypes.AddRange(mOptieTypePakket.AlleOptieTypes);
        }

        public SelvaToOptimalisatie(SelvaToOptieTypePakket _Pakket)
        {
            // The given package object is used directly, so options added through this instance
            // also show up in the caller's package.
            mOptieTypePakket = _Pakket;
            mKlimaatData = new EPGKlimaatgegevens();
            mP_eff_for_tot = -1.0;
            mBestaandeBouw = false;
            mVersie7120 = 0;
            mVersie8088 = 0;

            OptieTypes.AddRange(mOptieTypePakket.AlleOptieTypes);
        }

        public void Initialiseer(DhGebouwModel.DhGebouwModel GebouwModel, Guid GebouwId, string KlimaatBestand, int StationNummer, bool UitgebreidRekenen, bool IsEzie, bool IsBestaandeBouw, int Normversie)
        {
            mKlimaatData.Bestandsnaam = KlimaatBestand;
            mKlimaatData.Stationnummer = StationNummer;
            mKlimaatData.Inlezen();
            mEzie = IsEzie;
            mUitgebreidRekenen = UitgebreidRekenen;
            mBestaandeBouw = IsBestaandeBouw;
            // Normversie 0 sets neither flag, 1 sets only mNEN1068_2012, and 2 or more also sets
            // both version numbers to 1.
            mNEN1068_2012 = (Normversie > 0);

            if (Normversie > 1)
            {
                mVersie7120 = 1;
                mVersie8088 = 1;
            }

            DhBasisGuidLijst gebouwen = new DhBasisGuidLijst();

            // Guid.Empty means the building is looked up as the instances of the building type in
            // the model.
            if (GebouwId != Guid.Empty)
            {
                gebouwen.Add(GebouwId);
            }
            else
            {
                DhBasisGuidLijst TypeGebouw = new DhBasisGuidLijst();
                TypeGebouw.Add(DeelObjectIds.GebouwType);
                gebouwen = GebouwModel.GeefAlleInstanties(TypeGebouw);
            }

            // With an explicit id the list always has one entry, so this check only rejects a
            // model search that finds no building or several.
            if (gebouwen.Count != 1)
            {
                throw new DhException("EPG Optimalisatieberekening kan maar voor één gebouw");
            }

            DhGebouwOptie gebouw = new DhGebouwOptie();
            gebouw.Initialiseer(GebouwModel, gebouwen[0]);
            // Each call appends one more building option, so Initialiseer is meant to run once per
            // instance.
            mOptieTypePakket.GeefOptieType(EPGOptimalisatieOptieType.Gebouw).Opties.Add(gebouw);

            // The first pass only answers whether any usage function in any calculation zone is
            // Wonen_GB. The && conditions stop the loops once it is found. The foreach lacks that
            // check, but its inner loop then exits at once, so a true value is never overwritten.
            bool ergensEenGBOFunctie = false;

            // alle ruimtegroepen in het gebouw
            DhBasisGuidLijst hoofdruimten = GebouwModel.GeefRuimtegroepSubRuimtegroepen(gebouwen[0]);

            for (int i = 0; i < hoofdruimten.Count && !ergensEenGBOFunctie; i++)
            {
                if (RegelgevingDataExtractor.IsGBO(GebouwModel, hoofdruimten[i]))
                {
                    DhBasisGuidLijst klimatiseringszones = RegelgevingDataExtractor.GeefKlimatiseringszones(GebouwModel, hoofdruimten[i]);
                    for (int j = 0; j < klimatiseringszones.Count && !ergensEenGBOFunctie; j++)
                    {
                        foreach (Guid subGuid in GebouwModel.GeefRuimtegroepSubRuimtegroepen(klimatiseringszones[j]))
                        {
                            if (RegelgevingDataExtractor.IsRekenzone(GebouwModel, subGuid))
                            {
                                DhBasisGuidLijst subSubGuidLijst = GebouwModel.GeefRuimtegroepSubRuimtegroepen(subGuid);
                                for (int k = 0; k < subSubGuidLijst.Count && !ergensEenGBOFunctie; k++)
                                {
                                    if (RegelgevingDataExtractor.IsGebruiksfunctie(GebouwModel, subSubGuidLijst[k]))
                                    {
                                        string domeinType = "";
                                        string domeinWaarde = "";
                                        string mutatieStatus = "";
                                        string domeinMutatieType = "";
                                        GebouwModel.GeefRuimtegroepDeelObjecten(subSubGuidLijst[k], out domeinType, out domeinWaarde, out mutatieStatus, out domeinMutatieType);
                                        ergensEenGBOFunctie = Enumeratie.VanDigiHuisNaarGebruiksfunctie(domeinType, domeinWaarde) == GebruiksfunctieEnum.Wonen_GB;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // The second pass builds a DhRekenZoneVast for every calculation zone. A
            // DhRekenZoneOptie is created only for the first zone, and only when the zone option
            // type has no options yet.
            DhRekenZoneOptieType rekenzoneOptieType = mOptieTypePakket.GeefOptieType(EPGOptimalisatieOptieType.RekenZone) as DhRekenZoneOptieType;

            for (int i = 0; i < hoofdruimten.Count; i++)
            {
                if (RegelgevingDataExtractor.IsGBO(GebouwModel, hoofdruimten[i]))
                {
                    DhBasisGuidLijst klimatiseringszones = RegelgevingDataExtractor.GeefKlimatiseringszones(GebouwModel, hoofdruimten[i]);
                    for (int j = 0; j < klimatiseringszones.Count; j++)
                    {
                        foreach (Guid subGuid in GebouwModel.GeefRuimtegroepSubRuimtegroepen(klimatiseringszones[j]))
                        {
                            if (RegelgevingDataExtractor.IsRekenzone(GebouwModel, subGuid))
                            {
                                DhRekenZoneVast rekenZone = new DhRekenZoneVast();
                                // The last flag is true when the building's floor type is anything
                                // other than GEEN_VERDIEPING. ergensEenGBOFunctie must be final
                                // here, which is why it is computed in a separate pass.
                                rekenZone.Initialiseer(GebouwModel, subGuid, IsEzie, UitgebreidRekenen, gebouw.IsWoonGebouw, ergensEenGBOFunctie, gebouw.VerdiepingType != VerdiepingTypeNEN8088.GEEN_VERDIEPING, Normversie);

                                rekenzoneOptieType.RekenZones.Add(rekenZone);

                                if (rekenzoneOptieType.Opties.Count == 0)
                                {
                                    DhRekenZoneOptie rekenZoneOptie = new DhRekenZoneOptie();
                                    rekenZoneOptie.Initialiseer(GebouwModel, subGuid);

                                    rekenzoneOptieType.Opties.Add(rekenZoneOptie);
                                }
                            }
                        }

                        // klimaatsystemen
                        {
                            // The climate systems of each climatisation zone are initialised with
                            // both flags set to true.
                            DhBasisGuidLijst subGuidLijst = RegelgevingDataExtractor.GeefSystemen(GebouwModel, klimatiseringszones[j]);
                            for (int k = 0; k < subGuidLijst.Count; k++)
                                InitialiseerKlimaSysteem(GebouwModel, subGuidLijst[k], true, true);
                        }
                    }
                }
            }


            // An installation option type that already has options, for example from VoegOptieToe
            // before Initialiseer, gets no default. An empty one gets a single IsAanwezig false
            // option, so the Opties[Oplossing[i]] lookups always have something to pick.
            SelvaToOptieType koelingOpwekkerOptieType = mOptieTypePakket.GeefOptieType(EPGOptimalisatieOptieType.KoelingOpwekker);
            if (koelingOpwekkerOptieType.Opties.Count == 0)
            {
                DhKoelingOpwekkerOptie koelingOpwekkerOptie = new DhKoelingOpwekkerOptie();
                koelingOpwekkerOptie.IsAanwezig = false;
                // Er zijn geen opties opgegeven, biedt dan een standaardoptie aan (in dit geval, doe niets)
                koelingOpwekkerOptieType.Opties.Add(koelingOpwekkerOptie);
            }
            SelvaToOptieType koelingAfgifteOptieType = mOptieTypePakket.GeefOptieType(EPGOptimalisatieOptieType.KoelingAfgifte);
            if (koelingAfgifteOptieType.Opties.Count == 0)
            {
                DhKoelingAfgifteOptie koelingAfgifteOptie = new DhKoelingAfgifteOptie();
                koelingAfgifteOptie.IsAanwezig = false;
                // Er zijn geen opties opgegeven, biedt dan een standaardoptie aan (in dit geval, doe niets)
                koelingAfgifteOptieType.Opties.Add(koelingAfgifteOptie);
            }
            SelvaToOptieType koelingDistributieOptieType = mOptieTypePakket.GeefOptieType(EPGOptimalisatieOptieType.KoelingDistributie);
            if (koelingDistributieOptieType.Opties.Count == 0)
            {
                DhKoelingDistributieOptie koelingDistributieOptie = new DhKoelingDistributieOptie();
                koelingDistributieOptie.IsAanwezig = false;
                // Er zijn geen opties opgegeven, biedt dan een standaardoptie aan (in dit geval, doe niets)
                koelingDistributieOptieType.Opties.Add(koelingDistributieOptie);
            }
            // doucheWarmteTerugwinning
            SelvaToOptieType douchewarmteTerugwinningOptieType = mOptieTypePakket.GeefOptieType(EPGOptimalisatieOptieType.DoucheWarmteTerugwinning);
            // Same default rule: an empty type gets a single absent option at index 0.
            if (douchewarmteTerugwinningOptieType.Opties.Count == 0)
            {
                DhDoucheWarmteTerugwinningOptie doucheWarmteTerugwinningOptie = new DhDoucheWarmteTerugwinningOptie();
                doucheWarmteTerugwinningOptie.IsAanwezig = false;
                douchewarmteTerugwinningOptieType.Opties.Add(doucheWarmteTerugwinningOptie);
            }
            // zonneboiler
            SelvaToOptieType zonneboilerOptieType = mOptieTypePakket.GeefOptieType(EPGOptimalisatieOptieType.Zonneboiler);
            // The default here matters beyond choice: the zone processing below reads Opties[0] of
            // this type.
            if (zonneboilerOptieType.Opties.Count == 0)
            {
                DhZonneboilerOptie zonneboilerOptie = new DhZonneboilerOptie();
                zonneboilerOptie.IsAanwezig = false;
                zonneboilerOptieType.Opties.Add(zonneboilerOptie);
            }
            // open verbrandingstoestel
            SelvaToOptieType openVerbrandingstoestelOptieType = mOptieTypePakket.GeefOptieType(EPGOptimalisatieOptieType.OpenVerbrandingstoestel);
            if (openVerbrandingstoestelOptieType.Opties.Count == 0)
            {
                DhOpenVerbrandingstoestelOptie openVerbrandingstoestelOptie = new DhOpenVerbrandingstoestelOptie();
                openVerbrandingstoestelOptie.IsAanwezig = false;
                openVerbrandingstoestelOptieType.Opties.Add(openVerbrandingstoestelOptie);
            }
            // PV panelen
            SelvaToOptieType pVPanelenOptieType = mOptieTypePakket.GeefOptieType(EPGOptimalisatieOptieType.PVPanelen);
            // After this block every installation type has at least one option.
            if (pVPanelenOptieType.Opties.Count == 0)
            {
                DhPVPanelenOptie pVPanelenOptie = new DhPVPanelenOptie();
                pVPanelenOptie.IsAanwezig = false;
                pVPanelenOptieType.Opties.Add(pVPanelenOptie);
            }

            // Zones are handed on only after the defaults exist. Opties[0] must be a
            // DhZonneboilerOptie, because "as" gives null for any other type and the call would
            // then throw.
            gebouw.VerwerkRekenZones(rekenzoneOptieType.RekenZones);
            rekenzoneOptieType.VerwerkRekenZones();
            (zonneboilerOptieType.Opties[0] as DhZonneboilerOptie).VerwerkRekenZones(rekenzoneOptieType.RekenZones);

            // NEN8088
            List<SelvaToOptieType> dakIsolatieTypes = mOptieTypePakket.GeefOptieTypes(EPGOptimalisatieOptieType.DakIsolatie);
            // An envelope option type can occur several times. j is its sequence number within the
            // enum, the same number VoegOptieToe and ZetUitsluiting take. The same pattern repeats
            // for each envelope type below.
            for (int j = 0; j < dakIsolatieTypes.Count; j++)
                (dakIsolatieTypes[j] as DhDakIsolatieOptieType).VerwerkRekenZones(rekenzoneOptieType.RekenZones, j);

            List<SelvaToOptieType> gevelIsolatieTypes = mOptieTypePakket.GeefOptieTypes(EPGOptimalisatieOptieType.GevelIsolatie);
            for (int j = 0; j < gevelIsolatieTypes.Count; j++)
                (gevelIsolatieTypes[j] as DhGevelIsolatieOptieType).VerwerkRekenZones(rekenzoneOptieType.RekenZones, j);

            List<SelvaToOptieType> vloerIsolatieTypes = mOptieTypePakket.GeefOptieTypes(EPGOptimalisatieOptieType.VloerIsolatie);
            for (int j = 0; j < vloerIsolatieTypes.Count; j++)
                (vloerIsolatieTypes[j] as DhVloerIsolatieOptieType).VerwerkRekenZones(rekenzoneOptieType.RekenZones, j);

            // A null from the "as" cast would throw here, so every KozijnGlas entry in the package
            // must be a DhKozijnGlasOptieType.
            List<SelvaToOptieType> kozijnGlasTypes = mOptieTypePakket.GeefOptieTypes(EPGOptimalisatieOptieType.KozijnGlas);
            for (int j = 0; j < kozijnGlasTypes.Count; j++)
                (kozijnGlasTypes[j] as DhKozijnGlasOptieType).VerwerkRekenZones(rekenzoneOptieType.RekenZones, j);

            List<SelvaToOptieType> kozijnDeurTypes = mOptieTypePakket.GeefOptieTypes(EPGOptimalisatieOptieType.KozijnDeur);
            for (int j = 0; j < kozijnDeurTypes.Count; j++)
                (kozijnDeurTypes[j] as DhKozijnDeurOptieType).VerwerkRekenZones(rekenzoneOptieType.RekenZones, j);

            List<SelvaToOptieType> kozijnPaneelTypes = mOptieTypePakket.GeefOptieTypes(EPGOptimalisatieOptieType.KozijnPaneel);
            for (int j = 0; j < kozijnPaneelTypes.Count; j++)
                (kozijnPaneelTypes[j] as DhKozijnPaneelOptieType).VerwerkRekenZones(rekenzoneOptieType.RekenZones, j);

            List<SelvaToOptieType> kozijnProfielTypes = mOptieTypePakket.GeefOptieTypes(EPGOptimalisatieOptieType.KozijnProfiel);
            for (int j = 0; j < kozijnProfielTypes.Count; j++)
                (kozijnProfielTypes[j] as DhKozijnProfielOptieType).VerwerkRekenZones(rekenzoneOptieType.RekenZones, j);

            List<SelvaToOptieType> afstandhoudertjeTypes = mOptieTypePakket.GeefOptieTypes(EPGOptimalisatieOptieType.Afstandhoudertje);
            for (int j = 0; j < afstandhoudertjeTypes.Count; j++)
                (afstandhoudertjeTypes[j] as DhAfstandhoudertjeOptieType).VerwerkRekenZones(rekenzoneOptieType.RekenZones, j);

            // Zonwering is handled last, in the same way as the other envelope types.
            List<SelvaToOptieType> zonweringTypes = mOptieTypePakket.GeefOptieTypes(EPGOptimalisatieOptieType.Zonwering);
            for (int j = 0; j < zonweringTypes.Count; j++)
                (zonweringTypes[j] as DhZonweringOptieType).VerwerkRekenZones(rekenzoneOptieType.RekenZones, j);
        }

        /// <summary>
        /// Shortcut for the first option type of this enum (sequence number 0).
        /// </summary>
        public int VoegOptieToe(EPGOptimalisatieOptieType OptieTypeEnum, DhBranchBoundOptie Optie)
        {
            return VoegOptieToe(OptieTypeEnum, 0, Optie);
        }

        /// <summary>
        /// Returns the new option's index within its option type, which callers pass as OptieIndex
        /// to ZetUitsluiting. For example, if the type holds only its default at index 0, the first
        /// added option gets 1. A sequence number beyond the types of this enum throws from the
        /// list indexer.
        /// </summary>
        public int VoegOptieToe(EPGOptimalisatieOptieType OptieTypeEnum, int OptieTypeVolgNr, DhBranchBoundOptie Optie)
        {
            List<SelvaToOptieType> optieTypes = mOptieTypePakket.GeefOptieTypes(OptieTypeEnum);

            optieTypes[OptieTypeVolgNr].Opties.Add(Optie);
            return optieTypes[OptieTypeVolgNr].Opties.Count - 1;
        }

        /// <summary>
        /// A sequence number that is left out of either side defaults to 0.
        /// </summary>
        public void ZetUitsluiting(EPGOptimalisatieOptieType OptieTypeEnum1, int OptieIndex1, EPGOptimalisatieOptieType OptieTypeEnum2, int OptieIndex2)
        {
            ZetUitsluiting(OptieTypeEnum1, 0, OptieIndex1, OptieTypeEnum2, 0, OptieIndex2);
        }

        public void ZetUitsluiting(EPGOptimalisatieOptieType OptieTypeEnum1, int OptieTypeVolgNr1, int OptieIndex1, EPGOptimalisatieOptieType OptieTypeEnum2, int OptieIndex2)
        {
            ZetUitsluiting(OptieTypeEnum1, OptieTypeVolgNr1, OptieIndex1, OptieTypeEnum2, 0, OptieIndex2);
        }

        public void ZetUitsluiting(EPGOptimalisatieOptieType OptieTypeEnum1, int OptieIndex1, EPGOptimalisatieOptieType OptieTypeEnum2, int OptieTypeVolgNr2, int OptieIndex2)
        {
            ZetUitsluiting(OptieTypeEnum1, 0, OptieIndex1, OptieTypeEnum2, OptieTypeVolgNr2, OptieIndex2);
        }

        /// <summary>
        /// The flat type index is the start index plus the sequence number. For example, start
        /// index 5 and sequence number 2 give type 7. The pair is then handed to the base class as
        /// a pair of option indices.
        /// </summary>
        public void ZetUitsluiting(EPGOptimalisatieOptieType OptieTypeEnum1, int OptieTypeVolgNr1, int OptieIndex1, EPGOptimalisatieOptieType OptieTypeEnum2, int OptieTypeVolgNr2, int OptieIndex2)
        {
            int optieTypeIndex1 = (mOptieTypePakket.GeefStartIndex(OptieTypeEnum1) + OptieTypeVolgNr1);
            int optieTypeIndex2 = (mOptieTypePakket.GeefStartIndex(OptieTypeEnum2) + OptieTypeVolgNr2);

            base.ZetUitsluiting(optieTypeIndex1, OptieIndex1, optieTypeIndex2, OptieIndex2);
        }

        /// <summary>
        /// Adds the cost of the chosen option of every option type; Oplossing[i] is the chosen
        /// option index for type i, and every option must be a SelvaToOptie.
        /// </summary>
        public double SommeerKosten(DhBranchBound Probleem, DhBranchBoundOplossing Oplossing)
        {
            double TotaalKosten = 0.0;

            for (int i = 0; i < Probleem.OptieTypes.Count; i++)
            {
                // Uses the types of Probleem, not this instance, so Probleem must come from the
                // same package layout as Oplossing.
                SelvaToOptie optie = Probleem.OptieTypes[i].Opties[Oplossing[i]] as SelvaToOptie;

                TotaalKosten += optie.Kosten;
            }
            return TotaalKosten;
        }

        /// <summary>
        /// The EPC is total energy use divided by an allowed energy use. The allowed use is
        /// computed separately for residential and non-residential usage functions from their usage
        /// and loss areas, weighted by each function's requirement values. The building option
        /// picked in the solution supplies the number of dwelling units.
        /// </summary>
        public double BerekenEPC(DhBranchBound Probleem, DhBranchBoundOplossing Oplossing)
        {
            double cEPC = 0.0;
            DhRekenZoneOptieType rekenZones = mOptieTypePakket.GeefOptieType(EPGOptimalisatieOptieType.RekenZone) as DhRekenZoneOptieType;
            int indexGebouw = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.Gebouw);
            DhGebouwOptie Gebouw = Probleem.OptieTypes[indexGebouw].Opties[Oplossing[indexGebouw]] as DhGebouwOptie;
            RegelgevingTrace trace = null;
            List<double> wnb_opp = new List<double>();
            List<double> wnb_sp = new List<double>();
            List<double> wnb_epcreq = new List<double>();
            List<double> wonen_opp = new List<double>();
            List<double> wonen_sp = new List<double>();
            List<double> wonen_epcreq = new List<double>();

            double opp_nbc_tot = 0.0;
            double opp_verliesopp_nbc = 0.0;
            double cEPC_EPCreq_nbc = 0.0;
            double opp_wb_tot = 0.0;
            double opp_verliesopp_wb = 0.0;
            double cEPC_EPCreq_wb = 0.0;

            double breedte = 0.0;
            int aantal_won;

            List<double> rekenzone_oppervlaktes = new List<double>();

            foreach (DhRekenZoneVast rekenZone in rekenZones.RekenZones)
            {
                rekenzone_oppervlaktes.Add(rekenZone.GebruiksOppervlakte);
            }

            // Every distinct function other than Wonen_GB and GEEN_FUNCTIE is added before the
            // requirement check below. A function that is skipped there still counts toward the
            // single-function test at the end.
            List<GebruiksfunctieEnum> tempGebruiksfuncties = new List<GebruiksfunctieEnum>();

            foreach (DhRekenZoneVast rekenZone in rekenZones.RekenZones)
            {
                for (int i = 0; i < rekenZone.GebruiksFuncties.Count; i++)
                {
                    GebruiksfunctieEnum gebruiksfunctie = rekenZone.GebruiksFuncties[i];
                    if (gebruiksfunctie != GebruiksfunctieEnum.Wonen_GB && gebruiksfunctie != GebruiksfunctieEnum.GEEN_FUNCTIE)
                    {
                        if (!tempGebruiksfuncties.Contains(gebruiksfunctie))
                        {
                            tempGebruiksfuncties.Add(gebruiksfunctie);
                        }
                        double temp_epcreq = Berekening.BepaalCEpc(gebruiksfunctie, mVersie7120);
                        double epc_eis = Berekening.BepaalEpcEis(gebruiksfunctie, mVersie7120);

                        // A negative value from either lookup drops this function's usage and loss
                        // area from both groups.
                        if (temp_epcreq >= 0 && epc_eis >= 0)
                        {
                            // Area lists are indexed in parallel with GebruiksFuncties, so all
                            // three must have the same length and order.
                            double gebruiksoppervlakte = rekenZone.GebruiksFunctieOppervlaktes[i];
                            double verliesoppervlakte = rekenZone.GebruiksFunctieVerliesOppervlaktes[i];

                            if (Berekening.HoortBijWoningbouw(gebruiksfunctie))
                            {
                                opp_wb_tot += gebruiksoppervlakte;

                                wonen_opp.Add(gebruiksoppervlakte);
                                wonen_sp.Add(temp_epcreq);
                                wonen_epcreq.Add(epc_eis);

                                opp_verliesopp_wb += verliesoppervlakte;
                            }
                            else
                            {
                                opp_nbc_tot += gebruiksoppervlakte;

                                wnb_opp.Add(gebruiksoppervlakte);
                                wnb_sp.Add(temp_epcreq);
                                wnb_epcreq.Add(epc_eis);

                                opp_verliesopp_nbc += verliesoppervlakte;
                            }
                        }
                    }
                }
            }

            // Passing a null trace means no intermediate values are recorded.
            cEPC_EPCreq_nbc = Formules.CEPC_EPCreq(wnb_opp, wnb_sp, wnb_epcreq, trace);

            // For the non-residential group the width is 310 and the loss area is capped at 2000.
            // For example, 2500 becomes 2000 and 1500 stays 1500.
            breedte = 310.0;
            double maxOpp = opp_verliesopp_nbc;
            if (opp_verliesopp_nbc > 2000.0)
            {
                maxOpp = 2000.0;
            }

            double E_P_adm_nbc = 0.0;

            // Non-residential use passes 0 for the collective term and the unit count.
            E_P_adm_nbc = Formules.E_P_adm_tot_nb(breedte, opp_nbc_tot, 85.0, maxOpp, 0.0, 0.0, cEPC_EPCreq_nbc, trace);

            cEPC_EPCreq_wb = Formules.CEPC_EPCreq(wonen_opp, wonen_sp, wonen_epcreq, trace);

            // The unit count is 1 unless the chosen building option is residential. In that case
            // AantalWoonEenheden is used, which may be 0.
            aantal_won = 1;
            if (Gebouw.IsWoonGebouw)
            {
                aantal_won = Gebouw.AantalWoonEenheden;
            }

            double cVerzamel = 9000.0;

            // An average residential area under 70 per unit switches to width 160 and collective
            // term 19500. For example, 120 over 2 units gives 60, so the switch applies. With no
            // residential functions, 0 / 1 = 0 also switches. A unit count of 0 skips the test.
            if (aantal_won > 0 && (opp_wb_tot / aantal_won) < 70.0)
            {
                breedte = 160.0;
                cVerzamel = 19500.0;
            }
            double E_P_adm_wb = Formules.E_P_adm_tot_nb(breedte, opp_wb_tot, 85.0, opp_verliesopp_wb, cVerzamel, aantal_won, cEPC_EPCreq_wb, trace);
            double E_P_adm_tot_EPC = E_P_adm_nbc + E_P_adm_wb;
            double E_P_totaal = BepaalTotaalEnergieGebruik(Probleem, Oplossing);

            // If the allowed energy use is zero or negative, the EPC stays 0.0.
            if (E_P_adm_tot_EPC > 0.0)
            {
                // With exactly one distinct function, EPC_usi uses that function's requirement,
                // and the result is rounded up to two decimals. With several functions, the plain
                // ratio is returned unrounded.
                if (tempGebruiksfuncties.Count == 1)
                {
                    double epceis = Berekening.BepaalEpcEis(tempGebruiksfuncties[0], mVersie7120);

                    cEPC = Formules.EPC_usi(E_P_totaal, E_P_adm_tot_EPC, epceis, trace);
                    cEPC = cEPC.AfrondenNaarBovenMetTolerantie(2, cTolerantie);
                }
                else
                {
                    cEPC = E_P_totaal / E_P_adm_tot_EPC;
                }
            }
            return cEPC;
        }

        /// <summary>
        /// Scores the solution as existing residential use, with every residential function
        /// weighted at 0.84.
        /// </summary>
        public double BerekenEnergieIndex(DhBranchBound Probleem, DhBranchBoundOplossing Oplossing)
        {
            double cEI = 0.0;

            DhRekenZoneOptieType rekenZones = mOptieTypePakket.GeefOptieType(EPGOptimalisatieOptieType.RekenZone) as DhRekenZoneOptieType;
            int indexGebouw = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.Gebouw);
            // This persists on the instance and is never reset here, so later calls see
            // mBestaandeBouw as true.
            mBestaandeBouw = true; // Energie Index wordt altijd berekend voor bestaande bouw.
            RegelgevingTrace trace = null;
            List<double> wonen_opp = new List<double>();
            List<double> wonen_sp = new List<double>();

            double opp_bb = 0.0;
            double verliesopp_bb = 0.0;
            // Totals and lists keep growing across zones, and the index is recomputed at the end
            // of every zone pass. The returned value therefore comes from the last pass over all
            // zones. With no zones the result is 0.0.
            foreach (DhRekenZoneVast rekenZone in rekenZones.RekenZones)
            {
                for (int i = 0; i < rekenZone.GebruiksFuncties.Count; i++)
                {
                    if (Berekening.HoortBijWoningbouw(rekenZone.GebruiksFuncties[i]))
                    {
                        double gebruiksoppervlakte = rekenZone.GebruiksFunctieOppervlaktes[i];
                        double verliesoppervlakte = rekenZone.GebruiksFunctieVerliesOppervlaktes[i];

                        opp_bb += gebruiksoppervlakte;

                        wonen_opp.Add(gebruiksoppervlakte);
                        // This fixed 0.84 is the per-function value that C_EI weights by area.
                        wonen_sp.Add(0.84);

                        verliesopp_bb += verliesoppervlakte;
                    }
                }

                double EIreq_bb_NB = Formules.C_EI(wonen_opp, wonen_sp, trace);
                // The unit count is fixed at 1, so the guard always passes and the test compares
                // total residential area with 74. For example, 60 gives 185 and 10501, while 100
                // keeps 248 and 5844.
                int aantal_won_st = 1;
                double breedte_bb = 248.0;
                double cVerzamel_bb = 5844.0;

                if (aantal_won_st > 0 && (opp_bb / aantal_won_st) < 74.0)
                {
                    breedte_bb = 185.0;
                    cVerzamel_bb = 10501.0;
                }

                // Total energy use is fetched again on every zone pass for the same solution.
                double E_P_adm_tot_bb = Formules.E_P_adm_tot_bb(breedte_bb, opp_bb, 87.0, verliesopp_bb, cVerzamel_bb, aantal_won_st, trace);
                double E_P_totaal_bb = BepaalTotaalEnergieGebruik(Probleem, Oplossing);

                // A non-positive allowed use leaves cEI at its value from the previous pass.
                if (E_P_adm_tot_bb > 0.0)
                {
                    cEI = Formules.EI_usi(E_P_totaal_bb, E_P_adm_tot_bb, EIreq_bb_NB, trace);
                    cEI = cEI.AfrondenNaarBovenMetTolerantie(2, cTolerantie);
                }
            }

            return cEI;
        }

        /// <summary>
        /// Unlike Initialiseer, this takes no building id and always looks for building-type
        /// instances, throwing unless exactly one exists. It returns the systems of every
        /// climatisation zone under every GBO group. Systems are appended in the order found, and
        /// no duplicates are removed.
        /// </summary>
        public DhBasisGuidLijst GeefKlimaatSystemen(DhGebouwModel.DhGebouwModel GebouwModel)
        {
            DhBasisGuidLijst resultaat = new DhBasisGuidLijst();
            DhBasisGuidLijst TypeGebouw = new DhBasisGuidLijst();
            TypeGebouw.Add(DeelObjectIds.GebouwType);
            DhBasisGuidLijst gebouwen = GebouwModel.GeefAlleInstanties(TypeGebouw);

            if (gebouwen.Count != 1)
            {
                throw new DhException("EPG Optimalisatieberekening kan maar voor één gebouw");
            }

            // alle ruimtegroepen in het gebouw
            DhBasisGuidLijst hoofdruimten = GebouwModel.GeefRuimtegroepSubRuimtegroepen(gebouwen[0]);

            for (int i = 0; i < hoofdruimten.Count; i++)
            {
                if (RegelgevingDataExtractor.IsGBO(GebouwModel, hoofdruimten[i]))
                {
                    DhBasisGuidLijst klimatiseringszones = RegelgevingDataExtractor.GeefKlimatiseringszones(GebouwModel, hoofdruimten[i]);
                    for (int j = 0; j < klimatiseringszones.Count; j++)
                    {
                        DhBasisGuidLijst systemen = RegelgevingDataExtractor.GeefSystemen(GebouwModel, klimatiseringszones[j]);
                        // A system that GeefSystemen reports for several zones is added once per
                        // zone.
                        resultaat.AddRange(systemen);
                    }
                }
            }
            return resultaat;
        }
    }
}
