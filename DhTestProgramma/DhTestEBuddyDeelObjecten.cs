/*
 * Checks that the magazijn database holds every bouwobject the energy calculation needs and that
 * each has its required deelobject relations. StartTest points the data layer at the log folder
 * and the magazijn path, and initialises Zoektocht, ZoekController and DataExtractor in that
 * order. It then builds two lists from EzieObjectIds: a flat list of ids, and pairs of a class
 * with the id list of one object. Every flat id must be among the Bouwobject records read from the
 * project. Every pair is then handed to TestEBuddyObject, which checks each relation in a fixed
 * order per class. Missing objects or relations are logged and mark the test failed, but only a
 * cancel makes StartTest return false. Zoektocht is closed and memory is collected at the end.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using CYMELIA;
using LorsaLin;
using DorviNo;
using DhDbData;
using DhObject;
using Regelgeving.EzieData;
using DhImport;
using DhDocument;
using FenteNia;

namespace DhTestProgramma {
    /// <summary>
    /// Holds no fields; all state lives in the inherited test members and in the static Zoektocht,
    /// ZoekController and DataExtractor set up by StartTest.
    /// </summary>
    class DhTestEBuddyDeelObjecten : DhTestRoutineInterface {

        public override string TestNaam {
            get { return "eBuddy DeelObjecten Test"; }
        }

        public override string HelpTekst() {
            return "Test op het bestaan van de nodige bouwobjecten en deelobjecten voor het creëren van instanties t.b.v. de energie-Buddy berekening.";
        }

        public override string AanspreekPersoon {
            get { return "Karel Visser"; }
        }

        /// <summary>
        /// Appends the fixed sub-path by plain string concatenation, so pad should not end in a
        /// backslash; for example "C:\Dh" gives "C:\Dh\Data\Modellen\Magazijn".
        /// </summary>
        public static string OpslagMagazijnPad(string pad) {
            return pad + @"\Data\Modellen\Magazijn";
        }
        /// <summary>
        /// Builds on OpslagMagazijnPad, so the database file always sits directly in the magazijn
        /// folder.
        /// </summary>
        public static string OpslagDatabasePad(string pad) {
            return OpslagMagazijnPad(pad) + @"\Opslag.sdf";
        }
        public static string OpslagMagazijnLockFile(string pad) {
            // Uses Path.Combine, so the lock file name from DatabaseLock is joined to the magazijn
            // folder with a single separator.
            return System.IO.Path.Combine(OpslagMagazijnPad(pad), DhDocument.DatabaseLock.MagazijnLockFile);
        }

        /// <summary>
        /// Verkorte versie van SchrijfVoortgang
        /// </summary>
        void voortgang(string watdan, int i1, int i2) {
            // Passes the text and the two progress counters on unchanged.
            SchrijfVoortgang(watdan, i1, i2);
        }

        /// <summary>
        /// Hoofdprocedure, verzorgt de database stuff en loopt daarna alle BouwObjecten af
        /// </summary>
        public override bool StartTest() {
            try {
                // Sets the support folder of the database layer to this test's log folder before
                // any database is opened.
                DhDbFiler.SupportDirPad = this.LogFolder;
            }
            catch (Exception) {
                //Deze exception kan alleen als we al eerder supportDir hebben gezet. Negeren dus.
            }
            LeesProgrammaPaden();

            // Resolves to the same folder as OpslagMagazijnPad, but it is built with Path.Combine
            // from DatabaseFolder.
            string MagazijnZoekPad = System.IO.Path.Combine(this.DatabaseFolder, @"Data\Modellen\Magazijn");

            //Zet en sla het DigiHuis-pad op.
            DhConfiguratie.ZetDigiHuisPad(this.DatabaseFolder);

            SchrijfVoortgang(String.Format("Database {0} laden...", MagazijnZoekPad));
            // The start collection from the application settings is handed to
            // ZoekController.Initieer.
            StringCollection ZoekPadCollection = DBBCommonUI.Properties.Settings.Default.StartBOTs;
            // Opens the magazijn as a test application; the later record reads and relation checks
            // use Zoektocht.DBProjectID and Zoektocht.Model, so this call must come before them.
            Zoektocht.Initieer(MagazijnZoekPad, DhDbDataManager.DhDbApplicatieType.TestApplicatie01);
            ZoekController.Initieer(ZoekPadCollection, null, null);
            // Reads Zoektocht.Model, which is only taken after Zoektocht.Initieer has run on the
            // magazijn path.
            DataExtractor.Initieer(Zoektocht.Model);

            // Each EzieObjectIds member is itself a guid list, and AddRange flattens them, so this
            // list holds the object id and all of its deelobject ids from every entry.
            LorsaLin.DhBasisGuidLijst EBuddyBouwObjecten = new DhBasisGuidLijst();
            EBuddyBouwObjecten.AddRange(EzieObjectIds.PersoonSenior);
            EBuddyBouwObjecten.AddRange(EzieObjectIds.PersoonVolwassene);
            EBuddyBouwObjecten.AddRange(EzieObjectIds.PersoonJongere);
            EBuddyBouwObjecten.AddRange(EzieObjectIds.PersoonKind);
            EBuddyBouwObjecten.AddRange(EzieObjectIds.FornuisGas);
            EBuddyBouwObjecten.AddRange(EzieObjectIds.FornuisElektrisch);
            EBuddyBouwObjecten.AddRange(EzieObjectIds.FornuisInductie);
            EBuddyBouwObjecten.AddRange(EzieObjectIds.OvenGas);
            EBuddyBouwObjecten.AddRange(EzieObjectIds.OvenElektrisch);
            EBuddyBouwObjecten.AddRange(EzieObjectIds.Koelkast);
            EBuddyBouwObjecten.AddRange(EzieObjectIds.Vaatwasser);
            EBuddyBouwObjecten.AddRange(EzieObjectIds.Wasmachine);
            EBuddyBouwObjecten.AddRange(EzieObjectIds.Wasdroger);
            EBuddyBouwObjecten.AddRange(EzieObjectIds.Televisie);
            EBuddyBouwObjecten.AddRange(EzieObjectIds.TelevisieTraditioneel);
            EBuddyBouwObjecten.AddRange(EzieObjectIds.Computer);
            EBuddyBouwObjecten.AddRange(EzieObjectIds.ComputerTraditioneel);
            EBuddyBouwObjecten.AddRange(EzieObjectIds.ComputerLaptop);
            EBuddyBouwObjecten.AddRange(EzieObjectIds.Waterbed);
            EBuddyBouwObjecten.AddRange(EzieObjectIds.Zwembad);
            EBuddyBouwObjecten.AddRange(EzieObjectIds.Sauna);
            EBuddyBouwObjecten.AddRange(EzieObjectIds.Zonnebank);
            EBuddyBouwObjecten.AddRange(EzieObjectIds.Aquarium);
            EBuddyBouwObjecten.AddRange(EzieObjectIds.Compressiekoelmachine);
            EBuddyBouwObjecten.AddRange(EzieObjectIds.ElektrischeRadiator);
            EBuddyBouwObjecten.AddRange(EzieObjectIds.OverigElektrisch);
            EBuddyBouwObjecten.AddRange(EzieObjectIds.Plafondlamp);
            EBuddyBouwObjecten.AddRange(EzieObjectIds.Toiletcombinatie);
            EBuddyBouwObjecten.AddRange(EzieObjectIds.DoucheMetBak);
            EBuddyBouwObjecten.AddRange(EzieObjectIds.Douchebak);
            EBuddyBouwObjecten.AddRange(EzieObjectIds.DouchekopLuxe);
            EBuddyBouwObjecten.AddRange(EzieObjectIds.DouchekopStandaard);
            EBuddyBouwObjecten.AddRange(EzieObjectIds.DouchekopWaterbesparend);
            EBuddyBouwObjecten.AddRange(EzieObjectIds.Bad);
            EBuddyBouwObjecten.AddRange(EzieObjectIds.Badkuip);
            EBuddyBouwObjecten.AddRange(EzieObjectIds.AktiviteitWonen);

            //Lijst met te controleren deelobjecten (bouwobject;guid-lijst met deelobjecten)
            List<Tuple<DorviNo.DhDbKlasseEnum, LorsaLin.DhBasisGuidLijst>> EBuddyDeelObjecten = new List<Tuple<DorviNo.DhDbKlasseEnum, LorsaLin.DhBasisGuidLijst>>();
            // Each pair keeps one EzieObjectIds list whole: element 0 is the bouwobject and the
            // rest are its deelobjects, in the order TestEBuddyObject expects for the paired
            // class. There are 35 pairs against 36 AddRange calls above, because OverigElektrisch
            // is only in the flat list.
            EBuddyDeelObjecten.Add(new Tuple<DhDbKlasseEnum, DhBasisGuidLijst>(DhDbKlasseEnum.Persoon, EzieObjectIds.PersoonSenior));
            EBuddyDeelObjecten.Add(new Tuple<DhDbKlasseEnum, DhBasisGuidLijst>(DhDbKlasseEnum.Persoon, EzieObjectIds.PersoonVolwassene));
            EBuddyDeelObjecten.Add(new Tuple<DhDbKlasseEnum, DhBasisGuidLijst>(DhDbKlasseEnum.Persoon, EzieObjectIds.PersoonJongere));
            EBuddyDeelObjecten.Add(new Tuple<DhDbKlasseEnum, DhBasisGuidLijst>(DhDbKlasseEnum.Persoon, EzieObjectIds.PersoonKind));
            EBuddyDeelObjecten.Add(new Tuple<DhDbKlasseEnum, DhBasisGuidLijst>(DhDbKlasseEnum.Voorwerp, EzieObjectIds.FornuisGas));
            EBuddyDeelObjecten.Add(new Tuple<DhDbKlasseEnum, DhBasisGuidLijst>(DhDbKlasseEnum.Voorwerp, EzieObjectIds.FornuisElektrisch));
            EBuddyDeelObjecten.Add(new Tuple<DhDbKlasseEnum, DhBasisGuidLijst>(DhDbKlasseEnum.Voorwerp, EzieObjectIds.FornuisInductie));
            EBuddyDeelObjecten.Add(new Tuple<DhDbKlasseEnum, DhBasisGuidLijst>(DhDbKlasseEnum.Voorwerp, EzieObjectIds.OvenGas));
            EBuddyDeelObjecten.Add(new Tuple<DhDbKlasseEnum, DhBasisGuidLijst>(DhDbKlasseEnum.Voorwerp, EzieObjectIds.OvenElektrisch));
            EBuddyDeelObjecten.Add(new Tuple<DhDbKlasseEnum, DhBasisGuidLijst>(DhDbKlasseEnum.Voorwerp, EzieObjectIds.Koelkast));
            EBuddyDeelObjecten.Add(new Tuple<DhDbKlasseEnum, DhBasisGuidLijst>(DhDbKlasseEnum.Voorwerp, EzieObjectIds.Vaatwasser));
            EBuddyDeelObjecten.Add(new Tuple<DhDbKlasseEnum, DhBasisGuidLijst>(DhDbKlasseEnum.Voorwerp, EzieObjectIds.Wasmachine));
            EBuddyDeelObjecten.Add(new Tuple<DhDbKlasseEnum, DhBasisGuidLijst>(DhDbKlasseEnum.Voorwerp, EzieObjectIds.Wasdroger));
            EBuddyDeelObjecten.Add(new Tuple<DhDbKlasseEnum, DhBasisGuidLijst>(DhDbKlasseEnum.Voorwerp, EzieObjectIds.Televisie));
            EBuddyDeelObjecten.Add(new Tuple<DhDbKlasseEnum, DhBasisGuidLijst>(DhDbKlasseEnum.Voorwerp, EzieObjectIds.TelevisieTraditioneel));
            EBuddyDeelObjecten.Add(new Tuple<DhDbKlasseEnum, DhBasisGuidLijst>(DhDbKlasseEnum.Voorwerp, EzieObjectIds.Computer));
            EBuddyDeelObjecten.Add(new Tuple<DhDbKlasseEnum, DhBasisGuidLijst>(DhDbKlasseEnum.Voorwerp, EzieObjectIds.ComputerTraditioneel));
            EBuddyDeelObjecten.Add(new Tuple<DhDbKlasseEnum, DhBasisGuidLijst>(DhDbKlasseEnum.Voorwerp, EzieObjectIds.ComputerLaptop));
            EBuddyDeelObjecten.Add(new Tuple<DhDbKlasseEnum, DhBasisGuidLijst>(DhDbKlasseEnum.Voorwerp, EzieObjectIds.Waterbed));
            EBuddyDeelObjecten.Add(new Tuple<DhDbKlasseEnum, DhBasisGuidLijst>(DhDbKlasseEnum.Voorwerp, EzieObjectIds.Zwembad));
            EBuddyDeelObjecten.Add(new Tuple<DhDbKlasseEnum, DhBasisGuidLijst>(DhDbKlasseEnum.Voorwerp, EzieObjectIds.Sauna));
            EBuddyDeelObjecten.Add(new Tuple<DhDbKlasseEnum, DhBasisGuidLijst>(DhDbKlasseEnum.Voorwerp, EzieObjectIds.Zonnebank));
            EBuddyDeelObjecten.Add(new Tuple<DhDbKlasseEnum, DhBasisGuidLijst>(DhDbKlasseEnum.Voorwerp, EzieObjectIds.Aquarium));
            EBuddyDeelObjecten.Add(new Tuple<DhDbKlasseEnum, DhBasisGuidLijst>(DhDbKlasseEnum.Voorwerp, EzieObjectIds.Compressiekoelmachine));
            EBuddyDeelObjecten.Add(new Tuple<DhDbKlasseEnum, DhBasisGuidLijst>(DhDbKlasseEnum.Voorwerp, EzieObjectIds.ElektrischeRadiator));
            EBuddyDeelObjecten.Add(new Tuple<DhDbKlasseEnum, DhBasisGuidLijst>(DhDbKlasseEnum.Voorwerp, EzieObjectIds.Plafondlamp));
            EBuddyDeelObjecten.Add(new Tuple<DhDbKlasseEnum, DhBasisGuidLijst>(DhDbKlasseEnum.Voorwerp, EzieObjectIds.Toiletcombinatie));
            EBuddyDeelObjecten.Add(new Tuple<DhDbKlasseEnum, DhBasisGuidLijst>(DhDbKlasseEnum.Voorwerp, EzieObjectIds.DoucheMetBak));
            // Douchebak and Badkuip are paired with Apparaat, so their lists are checked against
            // the tapprofiel and warmteterugwin relations rather than the Voorwerp ones.
            EBuddyDeelObjecten.Add(new Tuple<DhDbKlasseEnum, DhBasisGuidLijst>(DhDbKlasseEnum.Apparaat, EzieObjectIds.Douchebak));
            EBuddyDeelObjecten.Add(new Tuple<DhDbKlasseEnum, DhBasisGuidLijst>(DhDbKlasseEnum.Voorwerp, EzieObjectIds.DouchekopLuxe));
            EBuddyDeelObjecten.Add(new Tuple<DhDbKlasseEnum, DhBasisGuidLijst>(DhDbKlasseEnum.Voorwerp, EzieObjectIds.DouchekopStandaard));
            EBuddyDeelObjecten.Add(new Tuple<DhDbKlasseEnum, DhBasisGuidLijst>(DhDbKlasseEnum.Voorwerp, EzieObjectIds.DouchekopWaterbesparend));
            EBuddyDeelObjecten.Add(new Tuple<DhDbKlasseEnum, DhBasisGuidLijst>(DhDbKlasseEnum.Voorwerp, EzieObjectIds.Bad));
            EBuddyDeelObjecten.Add(new Tuple<DhDbKlasseEnum, DhBasisGuidLijst>(DhDbKlasseEnum.Apparaat, EzieObjectIds.Badkuip));
            EBuddyDeelObjecten.Add(new Tuple<DhDbKlasseEnum, DhBasisGuidLijst>(DhDbKlasseEnum.Activiteit, EzieObjectIds.AktiviteitWonen));

            // Counts flat guids plus pairs, not entries. For example, if the 36 lists held 200
            // guids, the total would be 200 + 35 = 235.
            int TotaalAantalBOs = EBuddyBouwObjecten.Count + EBuddyDeelObjecten.Count;
            const int ProgressStapgrootte = 1;
            // Progress starts at 1 and grows by one per checked item across both loops, so the
            // second loop continues numbering where the first stopped.
            int Progress = ProgressStapgrootte;

            //Vul lijst met alle BOs (EZIE én DEFAULT)
            LorsaLin.DhBasisGuidLijst ZoekLijst = new DhBasisGuidLijst();

            // Reads every Bouwobject record of the current project through the wildcard guid and
            // collects their ids; the flat list is checked against this set.
            var zoekresultaatAlgemeen = DhDbAlgObject.LeesLijst(DhDbDataManager.WildCardGuid, DhDbAlgObjectType.Bouwobject, false, false, Zoektocht.DBProjectID, 0);
            foreach (DhDbData.Info.DhDbInfoAlgObject item in zoekresultaatAlgemeen) {
                ZoekLijst.Add(item.Record.Id);
            }

            var zoekresultaatEZIE = DhDbAlgObject.LeesLijst(DhDbDataManager.WildCardGuid, DhDbAlgObjectType.Bouwobject, false, false, Zoektocht.DBProjectID, 0);
            foreach (DhDbData.Info.DhDbInfoAlgObject item in zoekresultaatEZIE) {
                ZoekLijst.Add(item.Record.Id);
            }

            bool result = true;
            //Loop door alle BOs heen
            foreach (Guid curBO in EBuddyBouwObjecten) {
                // Checked before each guid. A cancel logs the reason, fails the test and leaves
                // the loop with result false; the second loop sees the same pending cancel at its
                // first item and stops too.
                if (CancelPending) {
                    FoutBoodschap = "Afgebroken door gebruiker.";
                    ZetTestGeslaagd(false);
                    result = false;
                    break;
                }

                SchrijfVoortgang(curBO.ToString(), Progress, TotaalAantalBOs);

                // A missing id is logged and the test is marked failed, but the loop goes on and
                // result stays true, so one run reports every missing id.
                if (!ZoekLijst.Contains(curBO)) {
                    SchrijfNaarLog("Object met GUID niet gevonden {0}", curBO.ToString());

                    ZetTestGeslaagd(false);
                }

                Progress += ProgressStapgrootte;
            }

            //Loop door alle BOs heen
            foreach (Tuple<DorviNo.DhDbKlasseEnum, DhBasisGuidLijst> curBO in EBuddyDeelObjecten) {

                if (CancelPending) {
                    FoutBoodschap = "Afgebroken door gebruiker.";
                    ZetTestGeslaagd(false);
                    result = false;
                    break;
                }

                // Item2[0] is the bouwobject id itself, so the progress line names the object
                // whose relations are being checked.
                SchrijfVoortgang(curBO.Item2[0].ToString(), Progress, TotaalAantalBOs);

                // Klopt het type
                if (!TestEBuddyObject(curBO.Item1, curBO.Item2)) {
                    // Logs the class and the bouwobject id; it does not say which of the relations
                    // failed.
                    SchrijfNaarLog("{0}: BO niet in orde {1}", curBO.Item1.ToString(), curBO.Item2[0].ToString());
                    ZetTestGeslaagd(false);
                }

                Progress += ProgressStapgrootte;
            }

            // Zoektocht is closed before memory is released, so the database is no longer held
            // open.
            Zoektocht.Sluit();
            // The second collect and wait round frees objects that only became unreachable once
            // their finalizers had run in the first round. GetTotalMemory(true) then forces a
            // further collection before it returns.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.GetTotalMemory(true);

            // False only after a cancel; missing objects or relations show only through
            // ZetTestGeslaagd(false) and the log.
            return result;
        }

        /// <summary>
        /// Controleer van een BO of de juiste deelobjecten in het SourceBO zitten.
        /// </summary>
        /// <param name="Klasse">De klasse waarvan we een BO controleren</param>
        /// <param name="DeelObjectIds">Id van het bouwobject, gevolgd door de ids van de deelobjecten waarmee het een relatie heeft</param>
        /// <returns>true als het BO correct is, anders false.</returns>
        private static bool TestEBuddyObject(DorviNo.DhDbKlasseEnum Klasse, LorsaLin.DhBasisGuidLijst DeelObjectIds) {
            // Starts as false, so a class without a branch, or a list with the wrong number of
            // ids, fails without any database query.
            bool result = false;

            // Attribuutgroep
            if (Klasse == DorviNo.DhDbKlasseEnum.AttribuutGroep) {

                // Expects the group id followed by one id each for Attribuut, AttribuutBool,
                // AttribuutDouble, AttribuutInt and AttribuutSelectie, in that order.
                if (DeelObjectIds.Count == 6) {
                    result = true;
                    // The bool &= operator does not short-circuit, so every Bestaat query runs
                    // even after an earlier one has failed. The result is true only if all of them
                    // hold.
                    result &= DhDbData.DhDbDeelobjectRelatie.Bestaat(DeelObjectIds[0], DorviNo.AldeRenDictionary.ObjectType(DorviNo.DhDbKlasseEnum.Attribuut).DeelobjectItemGuid, DeelObjectIds[1], Zoektocht.DBProjectID, 0);
                    result &= DhDbData.DhDbDeelobjectRelatie.Bestaat(DeelObjectIds[0], DorviNo.AldeRenDictionary.ObjectType(DorviNo.DhDbKlasseEnum.AttribuutBool).DeelobjectItemGuid, DeelObjectIds[2], Zoektocht.DBProjectID, 0);
                    result &= DhDbData.DhDbDeelobjectRelatie.Bestaat(DeelObjectIds[0], DorviNo.AldeRenDictionary.ObjectType(DorviNo.DhDbKlasseEnum.AttribuutDouble).DeelobjectItemGuid, DeelObjectIds[3], Zoektocht.DBProjectID, 0);
                    result &= DhDbData.DhDbDeelobjectRelatie.Bestaat(DeelObjectIds[0], DorviNo.AldeRenDictionary.ObjectType(DorviNo.DhDbKlasseEnum.AttribuutInt).DeelobjectItemGuid, DeelObjectIds[4], Zoektocht.DBProjectID, 0);
                    result &= DhDbData.DhDbDeelobjectRelatie.Bestaat(DeelObjectIds[0], DorviNo.AldeRenDictionary.ObjectType(DorviNo.DhDbKlasseEnum.AttribuutSelectie).DeelobjectItemGuid, DeelObjectIds[5], Zoektocht.DBProjectID, 0);
                }
            // Fornuis / Oven / Koelkast / Vaatwasser / Wasmachine / Wasdroger / Televisie / Computer / Waterbed / Zwembad / Sauna / Zonnebank / Aquarium / Compressiekoelmachine / ElektrischeRadiator / Plafondlamp / Toiletcombinatie / DoucheMetBak / DouchekopLuxe / DouchekopStandaard / DouchekopWaterbesparend / Bad //
            } else if (Klasse == DorviNo.DhDbKlasseEnum.Voorwerp) {

                // Expects the object id and then the Model, Gebruik, PassendeUitrusting, Geometrie
                // and ModelPakket deelobjects. Id i is checked under the deelobject item guid of
                // the i-th class.
                if (DeelObjectIds.Count == 6) {
                    result = true;
                    result &= DhDbData.DhDbDeelobjectRelatie.Bestaat(DeelObjectIds[0], DorviNo.AldeRenDictionary.ObjectType(DorviNo.DhDbKlasseEnum.Model).DeelobjectItemGuid, DeelObjectIds[1], Zoektocht.DBProjectID, 0);
                    result &= DhDbData.DhDbDeelobjectRelatie.Bestaat(DeelObjectIds[0], DorviNo.AldeRenDictionary.ObjectType(DorviNo.DhDbKlasseEnum.Gebruik).DeelobjectItemGuid, DeelObjectIds[2], Zoektocht.DBProjectID, 0);
                    result &= DhDbData.DhDbDeelobjectRelatie.Bestaat(DeelObjectIds[0], DorviNo.AldeRenDictionary.ObjectType(DorviNo.DhDbKlasseEnum.PassendeUitrusting).DeelobjectItemGuid, DeelObjectIds[3], Zoektocht.DBProjectID, 0);
                    result &= DhDbData.DhDbDeelobjectRelatie.Bestaat(DeelObjectIds[0], DorviNo.AldeRenDictionary.ObjectType(DorviNo.DhDbKlasseEnum.Geometrie).DeelobjectItemGuid, DeelObjectIds[4], Zoektocht.DBProjectID, 0);
                    result &= DhDbData.DhDbDeelobjectRelatie.Bestaat(DeelObjectIds[0], DorviNo.AldeRenDictionary.ObjectType(DorviNo.DhDbKlasseEnum.ModelPakket).DeelobjectItemGuid, DeelObjectIds[5], Zoektocht.DBProjectID, 0);
                }
            // Aktiviteit Wonen //
            } else if (Klasse == DorviNo.DhDbKlasseEnum.Activiteit) {

                // Expects three ids: the activity, then its EnergieAanwezig and
                // EnergieAanwezigProfiel deelobjects.
                if (DeelObjectIds.Count == 3) {
                    result = true;
                    result &= DhDbData.DhDbDeelobjectRelatie.Bestaat(DeelObjectIds[0], DorviNo.AldeRenDictionary.ObjectType(DorviNo.DhDbKlasseEnum.EnergieAanwezig).DeelobjectItemGuid, DeelObjectIds[1], Zoektocht.DBProjectID, 0);
                    result &= DhDbData.DhDbDeelobjectRelatie.Bestaat(DeelObjectIds[0], DorviNo.AldeRenDictionary.ObjectType(DorviNo.DhDbKlasseEnum.EnergieAanwezigProfiel).DeelobjectItemGuid, DeelObjectIds[2], Zoektocht.DBProjectID, 0);
                }
            // Apparaat //
            } else if (Klasse == DorviNo.DhDbKlasseEnum.Apparaat) {

                // Expects the object id followed by its TapprofielInfo, Warmteterugwinunit, Eisen,
                // Tapprofiel and Waterleidingproductie deelobjects.
                if (DeelObjectIds.Count == 6) {
                    result = true;
                    result &= DhDbData.DhDbDeelobjectRelatie.Bestaat(DeelObjectIds[0], DorviNo.AldeRenDictionary.ObjectType(DorviNo.DhDbKlasseEnum.TapprofielInfo).DeelobjectItemGuid, DeelObjectIds[1], Zoektocht.DBProjectID, 0);
                    result &= DhDbData.DhDbDeelobjectRelatie.Bestaat(DeelObjectIds[0], DorviNo.AldeRenDictionary.ObjectType(DorviNo.DhDbKlasseEnum.Warmteterugwinunit).DeelobjectItemGuid, DeelObjectIds[2], Zoektocht.DBProjectID, 0);
                    result &= DhDbData.DhDbDeelobjectRelatie.Bestaat(DeelObjectIds[0], DorviNo.AldeRenDictionary.ObjectType(DorviNo.DhDbKlasseEnum.Eisen).DeelobjectItemGuid, DeelObjectIds[3], Zoektocht.DBProjectID, 0);
                    result &= DhDbData.DhDbDeelobjectRelatie.Bestaat(DeelObjectIds[0], DorviNo.AldeRenDictionary.ObjectType(DorviNo.DhDbKlasseEnum.Tapprofiel).DeelobjectItemGuid, DeelObjectIds[4], Zoektocht.DBProjectID, 0);
                    result &= DhDbData.DhDbDeelobjectRelatie.Bestaat(DeelObjectIds[0], DorviNo.AldeRenDictionary.ObjectType(DorviNo.DhDbKlasseEnum.Waterleidingproductie).DeelobjectItemGuid, DeelObjectIds[5], Zoektocht.DBProjectID, 0);
                }
            // Persoon //
            } else if (Klasse == DorviNo.DhDbKlasseEnum.Persoon) {

                // For example, a list [P, A, G, L] checks P–A under PersoonAanwezigheid, P–G under
                // PersoonGedrag and P–L under PersoonLeeftijd.
                if (DeelObjectIds.Count == 4) {
                    result = true;
                    result &= DhDbData.DhDbDeelobjectRelatie.Bestaat(DeelObjectIds[0], DorviNo.AldeRenDictionary.ObjectType(DorviNo.DhDbKlasseEnum.PersoonAanwezigheid).DeelobjectItemGuid, DeelObjectIds[1], Zoektocht.DBProjectID, 0);
                    result &= DhDbData.DhDbDeelobjectRelatie.Bestaat(DeelObjectIds[0], DorviNo.AldeRenDictionary.ObjectType(DorviNo.DhDbKlasseEnum.PersoonGedrag).DeelobjectItemGuid, DeelObjectIds[2], Zoektocht.DBProjectID, 0);
                    result &= DhDbData.DhDbDeelobjectRelatie.Bestaat(DeelObjectIds[0], DorviNo.AldeRenDictionary.ObjectType(DorviNo.DhDbKlasseEnum.PersoonLeeftijd).DeelobjectItemGuid, DeelObjectIds[3], Zoektocht.DBProjectID, 0);
                }
            }

            return result;
        }

    }
}
