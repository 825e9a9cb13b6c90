/*
 * Translates the calculated tap water results of an energy performance calculation into the tap
 * water part of an XML export model. VulInstallatiesTapwater walks each tap water system and each
 * of its generators, and builds a matching export object for each. It maps calculation enums to
 * export enums and fills distribution, delivery, shower heat recovery and auxiliary energy parts
 * with defaults or derived values. Two small helpers turn a pipe diameter group and a pipe length
 * into the export's enum values. Quality declarations matched along the way are recorded in a list
 * the caller supplies.
 */
namespace Regelgeving.NEN7120.Xml
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using AlgemeenData;
    using Generic.Generiek;
    using Generic.Meldingen;
    using Gml;
    using Meldingen;
    using NEN7120Data;
	using Rapportage;

    public static partial class XmlExport
    {
        /// <summary>
        /// Replaces gebouwInvoerData.Tapwatersystemen with one entry per system in
        /// resultaatEPG.Tapwater.Systemen, in the same order. Each generator whose name matches a
        /// declaration in projectGegevens gets that declaration's index, and the index is also
        /// appended to GebruikteVerklaringen, so the caller must pass an initialised list. The same
        /// index can be added more than once if several generators match it.
        /// </summary>
        private static void VulInstallatiesTapwater(GebouwInvoer gebouwInvoerData, RegelgevingProjectGegevens projectGegevens, EPGResultaat resultaatEPG, ref List<int> GebruikteVerklaringen)
        {
            // The array length equals the number of systems, so position i in the export always
            // holds system i of the results.
            gebouwInvoerData.Tapwatersystemen = new TapwatersystemenTapwatersysteem[resultaatEPG.Tapwater.Systemen.Count()];
            for (var itTapwatersysteem = 0; itTapwatersysteem < resultaatEPG.Tapwater.Systemen.Count(); itTapwatersysteem++)
            {
                var Tapwatersysteem = new TapwatersystemenTapwatersysteem();
                gebouwInvoerData.Tapwatersystemen[itTapwatersysteem] = Tapwatersysteem;

                var tapwaterOpwekkingsysteem = resultaatEPG.Tapwater.Systemen[itTapwatersysteem];

                // The id comes from the system's own Index, not the loop position, so ids need not
                // be 0, 1, 2.
                Tapwatersysteem.id = tapwaterOpwekkingsysteem.Index.ToString();
              Tapwatersysteem.Omschrijving = tapwaterOpwekkingsysteem.Naam;
                Tapwatersysteem.Collectief = !tapwaterOpwekkingsysteem.Individueel;
                Tapwatersysteem.Direct = false;
                Tapwatersysteem.Voorraadvaten = false;
                // Insulation thickness stays unspecified unless a generator with Toestelnummer 15,
                // 16 or 17 sets it in the switch below.
                Tapwatersysteem.DikteIsolatieSpecified = false;
                Tapwatersysteem.DikteIsolatie = IsolatieleidingdikteEnumeration.AltijdIsolatieF0; // default

                Tapwatersysteem.TapwaterOpwekking = new TapwatersystemenTapwatersysteemTapwatertoestel[tapwaterOpwekkingsysteem.Opwekkers.Count()];

                for (var itTapwatertoestel = 0; itTapwatertoestel < tapwaterOpwekkingsysteem.Opwekkers.Count(); itTapwatertoestel++)
                {
                    var waterVerwarmingsToestel = tapwaterOpwekkingsysteem.Opwekkers[itTapwatertoestel];
                    var tapwaterOpwekker = new TapwatersystemenTapwatersysteemTapwatertoestel();
                    Tapwatersysteem.TapwaterOpwekking[itTapwatertoestel] = tapwaterOpwekker;

                    // Generator ids are loop positions within their system, so the first generator
                    // of every system gets "0".
                    tapwaterOpwekker.id = itTapwatertoestel.ToString();
                    tapwaterOpwekker.Omschrijving = waterVerwarmingsToestel.Naam;
                    tapwaterOpwekker.Type = new TapwatersystemenTapwatersysteemTapwatertoestelType ();
                    // A negative result means no matching declaration. A result of 2, for example,
                    // is written as "2" and added to the used list.
                    int toestelIndex = HeeftVerklaring(projectGegevens.Gelijkwaardigheidsverklaringen, waterVerwarmingsToestel.Naam, "tapwateropwekker");
                    if (toestelIndex >= 0)
                    {
                      tapwaterOpwekker.Type.kwaliteitsverklaring = toestelIndex.ToString();
                      GebruikteVerklaringen.Add(toestelIndex);
                    }
                    // Numbers 13 and 14 give the same type. Numbers 15 to 17 set no generator
                    // type; they set the insulation class of the whole system, and a later
                    // generator in the same system overwrites an earlier one's setting. Any number
                    // outside 0 to 17 leaves Type.Value at the value the new object started with.
                    switch (waterVerwarmingsToestel.Toestelnummer)
                    {
                        case 0:
                            tapwaterOpwekker.Type.Value = TapwatertoesteltypeEnumeration.ToestelGasketeltoestelconventioneel;
                            break;
                        case 1:
                            tapwaterOpwekker.Type.Value = TapwatertoesteltypeEnumeration.ToestelGasketeltoestelinbuizenafstand;
                            break;
                        case 2:
                            tapwaterOpwekker.Type.Value = TapwatertoesteltypeEnumeration.ToestelsetHEsplitsysteem;
                            break;
                        case 3:
                            tapwaterOpwekker.Type.Value = TapwatertoesteltypeEnumeration.ToestelgaslokaalverwarmingstoestelSimon;
                            break;
                        case 4:
                            tapwaterOpwekker.Type.Value = TapwatertoesteltypeEnumeration.ToestelHReenanderhuishoudelijkapparaat;
                            break;
                        case 5:
                            tapwaterOpwekker.Type.Value = TapwatertoesteltypeEnumeration.ToestelconventioneleboilerRd14Modulerend;
                            break;
                        case 6:
                            tapwaterOpwekker.Type.Value = TapwatertoesteltypeEnumeration.ToestelconventioneleboilerTondhoudspiraalRd30Modulerend;
                            break;
                        case 7:
                            tapwaterOpwekker.Type.Value = TapwatertoesteltypeEnumeration.ToestelconventioneleboilerspiraalLaagRd13Modulerend;
                            break;
                        case 8:
                            tapwaterOpwekker.Type.Value = TapwatertoesteltypeEnumeration.ToestelcondensatieboilerRd9;
                            break;
                        case 9:
                            tapwaterOpwekker.Type.Value = TapwatertoesteltypeEnumeration.ToestelcondensatieboilerTondhoudspiraalRd20;
                            break;
                        case 10:
                            tapwaterOpwekker.Type.Value = TapwatertoesteltypeEnumeration.ToestelcondensatieboilerspiraalLaagRd8;
                            break;
                        case 11:
                            tapwaterOpwekker.Type.Value = TapwatertoesteltypeEnumeration.ToestelCollectieveBoilervoorraadvat;
                            break;
                        case 12:
                            tapwaterOpwekker.Type.Value = TapwatertoesteltypeEnumeration.ToestelAardgasboilervoorraadvatlokaleverwarmingstoestel;
                            break;
                        case 13:
                        case 14:
                            tapwaterOpwekker.Type.Value = TapwatertoesteltypeEnumeration.ToestelOverigeenergieboilervoorraadvatlokaleverwarmingstoestel;
                            break;
                        case 15:
                            Tapwatersysteem.DikteIsolatieSpecified = true;
                            Tapwatersysteem.DikteIsolatie = IsolatieleidingdikteEnumeration.F2;
                            break;
                        case 16:
                            Tapwatersysteem.DikteIsolatieSpecified = true;
                            Tapwatersysteem.DikteIsolatie = IsolatieleidingdikteEnumeration.F1;
                            break;
                        case 17:
                            Tapwatersysteem.DikteIsolatieSpecified = true;
                            Tapwatersysteem.DikteIsolatie = IsolatieleidingdikteEnumeration.AltijdIsolatieF0;
                            break;
                    }
                    // A biomass type overrides the type chosen from Toestelnummer above. Biomass
                    // values not listed in this switch keep that earlier type.
                    if (waterVerwarmingsToestel.BioToestelType != BioToestelTypeEnum.BioToestelNee)
                    {
                        switch (waterVerwarmingsToestel.BioToestelType )
                        {
                            case BioToestelTypeEnum.VastBrandsteenkorfLaag:
                                tapwaterOpwekker.Type.Value = TapwatertoesteltypeEnumeration.ToestelBiomassakachelinzetstukVastbrandstofkachelBrandsteenkorflaag;
                                break;
                            case BioToestelTypeEnum.VastBrandsteenkorfHoog:
                                tapwaterOpwekker.Type.Value = TapwatertoesteltypeEnumeration.ToestelBiomassakachelinzetstukVastbrandstofkachelBrandsteenkorfhoog;
                                break;
                            case BioToestelTypeEnum.VastKeramischMantel:
                                tapwaterOpwekker.Type.Value = TapwatertoesteltypeEnumeration.ToestelBiomassakachelinzetstukVastbrandstofkachelKeramischemantel;
                                break;
                            case BioToestelTypeEnum.VastWaterMantel:
                                tapwaterOpwekker.Type.Value = TapwatertoesteltypeEnumeration.ToestelBiomassakachelinzetstukVastbrandstofkachelWatermantel;
                                break;
                            case BioToestelTypeEnum.VastStuwKachel:
                                tapwaterOpwekker.Type.Value = TapwatertoesteltypeEnumeration.ToestelBiomassakachelinzetstukVastbrandstofkachelStuwkachel;
                                break;
                            case BioToestelTypeEnum.VastQuartetKachel:
                                tapwaterOpwekker.Type.Value = TapwatertoesteltypeEnumeration.ToestelBiomassakachelinzetstukVastbrandstofkachelQuartetkachel;
                                break;
                        }

                    }
                    tapwaterOpwekker.Energiedrager = VertaalEnergiedrager(waterVerwarmingsToestel.Energiedrager);
                    // The generation efficiency is passed on as monthly values with 3 as the
                    // second argument.
                    tapwaterOpwekker.nWGen = MaakMaandwaardenStr(waterVerwarmingsToestel.Opwekkingsrendement, 3);
                    // Six calculation classes fold into four export classes: class 0 counts as
                    // CW1, and CW4, CW5 and CW6 all become CW4. A value not listed leaves CWklasse
                    // as it was.
                    switch (waterVerwarmingsToestel.Klasse)
                    {
                        case CWklasseEnum.CwKlasse0:
                        case CWklasseEnum.CW1:
                            tapwaterOpwekker.CWklasse = CWKlasseEnumeration.CWKlasseCwKlasse1;
                            break;
                        case CWklasseEnum.CW2:
                            tapwaterOpwekker.CWklasse = CWKlasseEnumeration.CWKlasseCwKlasse2;
                            break;
                        case CWklasseEnum.CW3:
                            tapwaterOpwekker.CWklasse = CWKlasseEnumeration.CWKlasseCwKlasse3;
                            break;
                        case CWklasseEnum.CW4:
                        case CWklasseEnum.CW5:
                        case CWklasseEnum.CW6:
                            tapwaterOpwekker.CWklasse = CWKlasseEnumeration.CWKlasseCwKlasse4;
                            break;
                    
                    }
                    tapwaterOpwekker.eWchpTh = waterVerwarmingsToestel.e_chp_th;
                    tapwaterOpwekker.eWchpEl = waterVerwarmingsToestel.e_chp_el;
                    // The inside-envelope flag belongs to the system, so every generator of one
                    // system gets the same value.
                    tapwaterOpwekker.Binnen = tapwaterOpwekkingsysteem.BinnenEPCschil;
                }

                
                // The collective data object and an empty reference are always created, so the
                // export has them even for individual systems.
                Tapwatersysteem.TapwaterCollectieveData = new TapwatersystemenTapwatersysteemTapwaterCollectieveData();
                Tapwatersysteem.TapwaterCollectieveData.GekoppeldVerwarmingssysteem = new Reference();

                // The delivery set is only recorded for exactly one distribution system with a
                // conversion efficiency below 1. With 0.95 the branch runs; with 1.0 or two
                // distribution systems it does not.
                if (tapwaterOpwekkingsysteem.Distributiesystemen.Count == 1 && tapwaterOpwekkingsysteem.Distributiesystemen[0].RendementConversie < 1.0)
                {
                    Tapwatersysteem.TapwaterCollectieveData.Afleverset = true;
                    // The reference points to the system's own Index. Convert.ToUInt32 throws an
                    // OverflowException for a negative Index, so Index must be zero or more here.
                    Tapwatersysteem.TapwaterCollectieveData.GekoppeldVerwarmingssysteem = new Reference { @ref = Convert.ToUInt32(tapwaterOpwekkingsysteem.Index) };
                    Tapwatersysteem.TapwaterCollectieveData.VerliezenForfaitair = true;
                }

                // Distribution gets fixed values only: zero factors, no always-on circulation,
                // method 1 and an efficiency of 1.
                Tapwatersysteem.Tapwaterdistributie = new TapwatersystemenTapwatersysteemTapwaterdistributie();

                Tapwatersysteem.Tapwaterdistributie.Fon = 0.0d;
                Tapwatersysteem.Tapwaterdistributie.Fx = 0.0d;
                Tapwatersysteem.Tapwaterdistributie.CircSysAltijdAan = false;
                Tapwatersysteem.Tapwaterdistributie.TWcirc = 0.0d;
                Tapwatersysteem.Tapwaterdistributie.MethodeDistr = TapwaterdistributieEnumeration.Methode1;  // default
                Tapwatersysteem.Tapwaterdistributie.nWdisIntEx = 1.0d;      // default
                Tapwatersysteem.Tapwaterdistributie.Distributieleidingen = new TapwatersystemenTapwatersysteemTapwaterdistributieDistributieleiding[0];   // leeg laten, nog niet berekend

                // Without exactly one delivery system this object stays empty and none of the
                // fields below are set.
                Tapwatersysteem.Afgifte = new TapwatersystemenTapwatersysteemAfgifte();

                // DINeN806


                if (tapwaterOpwekkingsysteem.Afgiftesystemen.Count == 1)        // alleen als er 1 afgifte is, kunnen we dit meegeven
                {
                  // The limit is inclusive: a kitchen pipe of exactly 3 gives true, 3.1 gives
                  // false.
                  Tapwatersysteem.Afgifte.LeidingBinnen3m = tapwaterOpwekkingsysteem.Afgiftesystemen[0].LeidingLengteAanrecht <= 3;   // afgelezen van Excel Nieuwbouw wooneenheid REA v 2.0.3	
                  Tapwatersysteem.Afgifte.MethodeAuitg = false;       // default
                  // The bathroom length is bucketed in steps of 2; 5.5, for example, becomes
                  // de4t6.
                  Tapwatersysteem.Afgifte.LengteUittapBadk = BepaalLeidingLengteEnum(tapwaterOpwekkingsysteem.Afgiftesystemen[0].LeidingLengteBadkamer);
                  Tapwatersysteem.Afgifte.LengteUittapKeuken = BepaalLeidingLengteEnum(tapwaterOpwekkingsysteem.Afgiftesystemen[0].LeidingLengteAanrecht);

                  // The diameter group is taken from the kitchen pipe only.
                  Tapwatersysteem.Afgifte.Din = VertaalLengteUittapleidingType(tapwaterOpwekkingsysteem.Afgiftesystemen[0].DiameterAanrecht);
                }

                // Shower heat recovery and auxiliary energy are created as new objects with no
                // values set here.
                Tapwatersysteem.DoucheWTW = new TapwatersystemenTapwatersysteemDoucheWTW();
                Tapwatersysteem.Hulpenergie = new TapwatersystemenTapwatersysteemHulpenergie();
            }
        }

	

        /// <summary>
        /// Maps a pipe diameter group to the export mixing group. The result starts at menggroep3,
        /// so Groep3 and any value not listed both give menggroep3.
        /// </summary>
        private static DinEnumeration VertaalLengteUittapleidingType(LeidingDiameterEnum leidingDiameter)
        {
            DinEnumeration ret = DinEnumeration.menggroep3;
            switch (leidingDiameter)
            {
                case LeidingDiameterEnum.Groep1:
                    ret = DinEnumeration.menggroep1;
                    break;
                case LeidingDiameterEnum.Groep2:
                    ret = DinEnumeration.menggroep2;
                    break;
                case LeidingDiameterEnum.Groep3:
                    ret = DinEnumeration.menggroep3;
                    break;

            }
            return ret;
        }

        /// <summary>
        /// Sorts a pipe length into bands of width 2. Each band includes its lower bound and
        /// excludes its upper one, so 2 gives de2t4 and 13.9 gives de12t14. Lengths below 2,
        /// including negative ones, give the lowest band. A length of 14 or more gives
        /// opofgelijk14. NaN fails every comparison and also lands there.
        /// </summary>
        private static LengteUittapleidingEnumeration BepaalLeidingLengteEnum(double Lengte)
        {
            // This start value is only a placeholder; every branch below assigns the result again.
            LengteUittapleidingEnumeration enmLengte = LengteUittapleidingEnumeration.opofgelijk14;
            if (Lengte < 2)
            {
                enmLengte = LengteUittapleidingEnumeration.opslaandminderdan2;
            }
            else if (Lengte < 4)
            {
                enmLengte = LengteUittapleidingEnumeration.de2t4;
            }
            else if (Lengte < 6)
            {
                enmLengte = LengteUittapleidingEnumeration.de4t6;
            }
            else if (Lengte < 8)
            {
                enmLengte = LengteUittapleidingEnumeration.de6t8;
            }
            else if (Lengte < 10)
            {
                enmLengte = LengteUittapleidingEnumeration.de8t10;
            }
            else if (Lengte < 12)
            {
                enmLengte = LengteUittapleidingEnumeration.de10t12;
            }
            else if (Lengte < 14)
            {
                enmLengte = LengteUittapleidingEnumeration.de12t14;
            }
            else
            {
                enmLengte = LengteUittapleidingEnumeration.opofgelijk14;
            }
            // Each input lands in exactly one band, because the checks run in ascending order and
            // stop at the first bound the length is below.
            return enmLengte;
        }
    }
}
