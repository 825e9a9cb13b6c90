/*
 * Builds a small catalogue in a new file database in its own temp folder and runs search chains
 * against it through DhDbZoekApi. The class initialisation makes one shared catalogue and search
 * session, which the read-only tests use. Tests that change data or reopen the database build
 * their own catalogue. Every folder made is deleted in class cleanup. A search chain is an array
 * of sub-commands, usually reset, a criterion, propagate and a result request. Bos maps the BO
 * results to sorted names, and the last few tests call the memory library types directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DhDbData;
using DhDbData.MemoryDb;
using DorviNo;
using LorsaLin;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace DhTests.DhDbData
{
    /// <summary>
    /// The in-memory search on a small catalogue in a new file database: sfeer BOs "rood", "blauw" (its own
    /// colour "paars" overrides its soort) and "groen" with one kenmerk, a product "wand" whose build-up holds a
    /// filter object for soort rood, and a company with name, function and soort.
    /// </summary>
    [TestClass]
    public class MemoryDbTests
    {
        /// <summary>
        /// Holds the partition id that every helper writes into, plus the ids the tests need later.
        /// Zp must be set before Ao, Eig, Deel, Container or Sfeer are called.
        /// </summary>
        private sealed class Catalogus
        {
            /// <summary>
            /// Temp folder for the database files; MaakCatalogus also records it in mMappen so
            /// Opruimen can delete it.
            /// </summary>
            public string Map;
            public Guid Zp, Kleur, Km, Wand, Bed, Opbouw, OpbItem, Filter;
            /// <summary>
            /// Bos and Sos run in parallel, filled in the order rood, blauw, groen: Bos[i] is the
            /// sfeer BO whose soort is Sos[i].
            /// </summary>
            public readonly List<Guid> Bos = new List<Guid>(), Sos = new List<Guid>();
            /// <summary>
            /// Only objects made through Ao get a name here. Items such as Kleur and OpbItem do
            /// not, so Bos throws KeyNotFoundException for any result id missing from this map.
            /// </summary>
            public readonly Dictionary<Guid, string> Namen = new Dictionary<Guid, string>();

            /// <summary>
            /// Registers the name, then adds a general object under the class's KlasseId with the
            /// given type. The other constructor arguments are the same for every object made here.
            /// </summary>
            public Guid Ao(DhDbKlasseEnum Klasse, string Naam, DhDbAlgObjectType Type)
            {
                Guid Id = Guid.NewGuid();
                Namen[Id] = Naam;
                DhDbAlgObject.VoegToe(new DhDbAlgObject(Id, AldeRenDictionary.ObjectType(Klasse).KlasseId, Naam, null, Type, 50, true, true, true, null, Guid.Empty, Guid.Empty, Guid.Empty), Zp);
                return Id;
            }

            /// <summary>
            /// Stores a value of item ItemId on object AoId with status DhOnbepaald; the container
            /// call passes null as the value.
            /// </summary>
            public void Eig(Guid AoId, Guid ItemId, string Waarde)
            {
                DhDbEigenschap.VoegToe(new DhDbEigenschap(AoId, ItemId, Waarde, null, DhDbEigWaardeStatus.DhOnbepaald, true, false, false, false, null, null, null, null), Zp);
            }

            public void Deel(Guid BoId, DhDbKlasseEnum Dot, Guid DoId)
            {
                // The relation is keyed by the DeelobjectItemGuid of the deelobject class Dot,
                // which is the slot the test later removes by that same guid.
                DhDbDeelobjectRelatie.VoegToe(new DhDbDeelobjectRelatie(BoId, AldeRenDictionary.ObjectType(Dot).DeelobjectItemGuid, DoId), Zp);
            }

            public Guid Container(DhDbKlasseEnum Klasse)
            {
                // Classes whose DbKlasseType is Bouwobject get a BO item container, all others a
                // deelobject item container; the name "IC " plus the class is what MaakCatalogus
                // later looks up.
                bool IsBot = AldeRenDictionary.ObjectType(Klasse).DbKlasseType == DhDbKlasseType.Bouwobject;
                return Ao(Klasse, "IC " + Klasse, IsBot ? DhDbAlgObjectType.ItemContainerBouwobject : DhDbAlgObjectType.ItemContainerDeelobject);
            }

            /// <summary>A new sfeer BO of the standard kenmerk with the given soort.</summary>
            public Guid Sfeer(string Naam, Guid Soort)
            {
                Guid Bo = Ao(DhDbKlasseEnum.SFN, Naam, DhDbAlgObjectType.Bouwobject);
                Deel(Bo, DhDbKlasseEnum.SFNSO, Soort);
                // Uses Km, so the standard kenmerk must exist before the first Sfeer call.
                Deel(Bo, DhDbKlasseEnum.SFNKM, Km);
                return Bo;
            }
        }

        /// <summary>
        /// Every folder created by MaakCatalogus, including those of per-test catalogues.
        /// </summary>
        private static readonly List<string> mMappen = new List<string>();
        /// <summary>
        /// Gives each opened database a distinct name, memorydb1, memorydb2 and so on; reopening an
        /// existing database also takes a new number.
        /// </summary>
        private static int mNr;

        private static Catalogus MaakCatalogus()
        {
            var C = new Catalogus { Map = Path.Combine(Path.GetTempPath(), "memorydb_" + Guid.NewGuid().ToString("N")) };
            mMappen.Add(C.Map);
            Directory.CreateDirectory(C.Map);
            DhDbDataManager.ApplicatieInit(DhDbDataManager.DhDbApplicatieType.TestApplicatie01);
            // Logs in only when no user exists yet, so a second MaakCatalogus in the same run
            // reuses the first login.
            if (!global::DhDbData.Kluis2.DhDbUser2.ErIsUser) DhDbKluis2Manager.LoginUser("memorydb");
            C.Zp = DhDbKluis2Manager.OpenNieuweSinglePartitieFileDatabaseEnPartitie("memorydb" + (++mNr), C.Map, DhDbKluis2Manager.DhDbDbPartitieType.Hoofd, DhDbKluis2Manager.eDhDbDatabaseUpgradenActie.NietUpgraden, 0);
            // The mutation series is forced open before any VoegToe on the partition; the reload
            // test closes it again before closing the database.
            DhDbKluis2Manager.OpenPartitieMutatieReeksForceer(C.Zp);
            C.Ao(DhDbKlasseEnum.MOD, "model", DhDbAlgObjectType.ModelInfo);

            // The sfeer class and its soort and kenmerk classes get their item containers before
            // any of their objects are added.
            foreach (var K in new[] { DhDbKlasseEnum.SFN, DhDbKlasseEnum.SFNSO, DhDbKlasseEnum.SFNKM }) C.Container(K);
            C.Kleur = Guid.NewGuid();
            // Kleur is a string property item of the soort class; it is not put in Namen.
            DhDbItem.VoegToe(new DhDbItem(C.Kleur, DhDbItemType.Eigenschap, "kleur", null, eItemWaardeType.DhString, true, true, AldeRenDictionary.ObjectType(DhDbKlasseEnum.SFNSO).KlasseId, null, null, null), C.Zp);
            // Finds the soort container by the name Container gave it; Single throws unless
            // exactly one object has that name.
            C.Eig(C.Namen.Keys.Single(Id => C.Namen[Id] == "IC SFNSO"), C.Kleur, null);
            C.Km = C.Ao(DhDbKlasseEnum.SFNKM, "standaard", DhDbAlgObjectType.Deelobject);
            // Each pass adds a soort carrying its colour and a sfeer BO linked to it, which keeps
            // Bos[i] and Sos[i] paired.
            foreach (string K in new[] { "rood", "blauw", "groen" })
            {
                Guid So = C.Ao(DhDbKlasseEnum.SFNSO, "soort " + K, DhDbAlgObjectType.Deelobject);
                C.Eig(So, C.Kleur, K);
                C.Sos.Add(So);
                C.Bos.Add(C.Sfeer("sfeer " + K, So));
            }
            // Sets the colour on BO blauw itself, next to its soort's value blauw.
            C.Eig(C.Bos[1], C.Kleur, "paars");

            var BdDots = new[] { DhDbKlasseEnum.BDKM, DhDbKlasseEnum.BDMS, DhDbKlasseEnum.BDSO, DhDbKlasseEnum.BDOPB, DhDbKlasseEnum.BDPA };
            C.Container(DhDbKlasseEnum.BD);
            // One item container per BD deelobject class, keyed by class so the BDOPB container
            // can be picked out.
            var Ics = BdDots.ToDictionary(K => K, K => C.Container(K));
            Guid OpbItem = C.OpbItem = Guid.NewGuid();
            // The build-up item "sfeer" belongs to the BDOPB class and is hung under its container
            // with a relation.
            DhDbItem.VoegToe(new DhDbItem(OpbItem, DhDbItemType.Opbouw, "sfeer", null, eItemWaardeType.DhOpbouw, false, false, AldeRenDictionary.ObjectType(DhDbKlasseEnum.BDOPB).KlasseId, null, null, null), C.Zp);
            DhDbOpbouwItemRelatie.VoegToe(new DhDbOpbouwItemRelatie(Ics[DhDbKlasseEnum.BDOPB], OpbItem, 1, false, false, false, false), C.Zp);
            // A filter BO in the sfeer class that has only soort rood (Sos[0]) as deelobject and
            // no kenmerk.
            Guid Filter = C.Filter = C.Ao(DhDbKlasseEnum.SFN, "filter soort rood", DhDbAlgObjectType.FilterBouwobject);
            C.Deel(Filter, DhDbKlasseEnum.SFNSO, C.Sos[0]);
            C.Wand = C.Ao(DhDbKlasseEnum.BD, "wand", DhDbAlgObjectType.Bouwobject);
            Guid Opbouw = Guid.Empty;
            // Gives wand one deelobject per class and keeps the BDOPB one, which holds the
            // build-up.
            foreach (var K in BdDots)
            {
                Guid Do = C.Ao(K, "wand " + K, DhDbAlgObjectType.Deelobject);
                if (K == DhDbKlasseEnum.BDOPB) Opbouw = Do;
                C.Deel(C.Wand, K, Do);
            }
            DhDbOpbouwItemRelatie.VoegToe(new DhDbOpbouwItemRelatie(Opbouw, OpbItem, 1, false, false, false, false), C.Zp);
            // Puts the filter BO into the "sfeer" slot of wand's build-up. This is the link
            // through which a sfeer BO is found to lie in product wand.
            DhDbOpbouwRelatie.VoegToe(new DhDbOpbouwRelatie(Opbouw, OpbItem, Filter, true), C.Zp);
            C.Opbouw = Opbouw;

            foreach (var K in new[] { DhDbKlasseEnum.BED, DhDbKlasseEnum.BEDFNC, DhDbKlasseEnum.BEDNM, DhDbKlasseEnum.BEDSO }) C.Container(K);
            C.Bed = C.Ao(DhDbKlasseEnum.BED, "Jansen BV", DhDbAlgObjectType.Bouwobject);
            C.Deel(C.Bed, DhDbKlasseEnum.BEDFNC, C.Ao(DhDbKlasseEnum.BEDFNC, "aannemer", DhDbAlgObjectType.Deelobject));
            C.Deel(C.Bed, DhDbKlasseEnum.BEDNM, C.Ao(DhDbKlasseEnum.BEDNM, "Jansen", DhDbAlgObjectType.Deelobject));
            C.Deel(C.Bed, DhDbKlasseEnum.BEDSO, C.Ao(DhDbKlasseEnum.BEDSO, "bv", DhDbAlgObjectType.Deelobject));
            // A company with no deelobjects; the company-set test expects it to be left out.
            C.Ao(DhDbKlasseEnum.BED, "Leeg BV", DhDbAlgObjectType.Bouwobject);
            return C;
        }

        /// <summary>
        /// Shared by the tests that only search. Tests that change data use their own catalogue.
        /// </summary>
        private static Catalogus mCat;
        private static Guid mZs;

        [ClassInitialize]
        public static void Opzetten(TestContext Context)
        {
            mCat = MaakCatalogus();
            // The session searches a partition group that holds just the shared partition.
            mZs = DhDbKluis2Manager.OpenZoekSessieInDbPartitieGroep("memorydb", DhDbKluis2Manager.OpenDatabasePartitieGroep("memorydb", mCat.Zp), false, false);
        }

        [ClassCleanup]
        public static void Opruimen()
        {
            // A folder that cannot be deleted with an IOException is skipped, and the loop goes on
            // to the rest.
            foreach (string Map in mMappen) try { Directory.Delete(Map, true); } catch (IOException) { }
        }

        private static DhDbZoekApi.iDhDbZoekDeelOpdracht Reset() => new DhDbZoekApi.DhDbResetZoekDeelOpdracht();
        private static DhDbZoekApi.iDhDbZoekDeelOpdracht Propageer() => new DhDbZoekApi.DhDbPropageerZoekDeelOpdracht();
        private static DhDbZoekApi.iDhDbZoekDeelOpdracht Kenmerk(Catalogus C) => new DhDbZoekApi.DhDbDeelObjectCriteriumZoekDeelOpdracht(DhDbKlasseEnum.SFNKM, true, C.Km);
        /// <summary>
        /// Asks for the BOs of the single class Bot.
        /// </summary>
        private static DhDbZoekApi.iDhDbZoekDeelOpdracht Resultaat(DhDbKlasseEnum Bot) => new DhDbZoekApi.DhDbGeefZoekResultaatZoekDeelOpdracht(new List<DhDbKlasseEnum> { Bot }, false, false);

        /// <summary>
        /// Range criterion on kleur of the soort class with one listed value. Sos is passed as the
        /// soort deelobjects to consider, and the tests show the match ignores case.
        /// </summary>
        private static DhDbZoekApi.iDhDbZoekDeelOpdracht KleurIs(Catalogus C, string Waarde)
        {
            var Lijst = new DhBereikLijst();
            Lijst.Waarden.Add(Waarde);
            return new DhDbZoekApi.DhDbBereikCriteriumMetSoortDosZoekDeelOpdracht(DhDbKlasseEnum.SFNSO, C.Kleur, C.Sos, Lijst, false);
        }

        private static string[] Bos(Catalogus C, Guid Zs, params DhDbZoekApi.iDhDbZoekDeelOpdracht[] Opdrachten)
        {
            // Keeps only database search results, drops entries with an empty BoId, and maps ids
            // to names. The ordinal sort makes the order fixed, so CollectionAssert.AreEqual can
            // compare it.
            return DhDbZoekApi.VerwerkZoekDeelOpdrachten(Zs, Opdrachten).OfType<DhDbDatabaseZoekResultaat>()
                .SelectMany(R => R.BoZoekRes).Where(B => B.BoId != Guid.Empty).Select(B => C.Namen[B.BoId]).OrderBy(N => N, StringComparer.Ordinal).ToArray();
        }

        private static string[] Producten(Catalogus C, Guid Zs, Guid Bo)
        {
            // Reset, then the products that contain Bo, then the BD BOs as result.
            return Bos(C, Zs, Reset(), new DhDbZoekApi.DhDbZoekOmvattendeProductenZoekDeelOpdracht(Bo, 0, null), Resultaat(DhDbKlasseEnum.BD));
        }

        [TestMethod]
        public void CriteriaOpKenmerkEnSoort_BoWaardeGaatVoorSoortWaarde()
        {
            // All three sfeer BOs share the standard kenmerk, so the kenmerk criterion alone keeps
            // them all.
            CollectionAssert.AreEqual(new[] { "sfeer blauw", "sfeer groen", "sfeer rood" }, Bos(mCat, mZs, Reset(), Kenmerk(mCat), Propageer(), Resultaat(DhDbKlasseEnum.SFN)));
            // Only sfeer rood passes, through its soort's colour; sfeer blauw's soort value is not
            // used.
            CollectionAssert.AreEqual(new[] { "sfeer rood" }, Bos(mCat, mZs, Reset(), Kenmerk(mCat), Propageer(), KleurIs(mCat, "rood"), Propageer(), Resultaat(DhDbKlasseEnum.SFN)));
            // "sfeer blauw" has soort blauw, but its own colour paars overrides the soort's.
            CollectionAssert.AreEqual(new string[0], Bos(mCat, mZs, Reset(), Kenmerk(mCat), Propageer(), KleurIs(mCat, "blauw"), Propageer(), Resultaat(DhDbKlasseEnum.SFN)));
            // "PAARS" finds the paars value stored on the BO, so the value comparison ignores
            // case.
            CollectionAssert.AreEqual(new[] { "sfeer blauw" }, Bos(mCat, mZs, Reset(), Kenmerk(mCat), Propageer(), KleurIs(mCat, "PAARS"), Propageer(), Resultaat(DhDbKlasseEnum.SFN)));
        }

        [TestMethod]
        public void EigenschapInfo_TeltDeGeldendeWaarden()
        {
            // Asks for the value counts of kleur over the BOs left after the kenmerk criterion.
            var Info = DhDbZoekApi.VerwerkZoekDeelOpdrachten(mZs, Reset(), Kenmerk(mCat), Propageer(),
                new DhDbZoekApi.DhDbGeefEigenschapInfoZoekDeelOpdracht(DhDbKlasseEnum.SFNSO, mCat.Kleur, mCat.Sos, true)).OfType<DhDbDatabaseEigenschapInfo>().Single();
            // blauw is not counted: sfeer blauw counts as paars, so each of the three values
            // occurs once.
            CollectionAssert.AreEquivalent(new[] { "groen 1", "paars 1", "rood 1" }, Info.WaardenLijst.Select(W => W.Waarde + " " + W.Frequentie).ToArray());
        }

        [TestMethod]
        public void OmvattendeProducten_ViaFilterbouwobject()
        {
            // Sfeer rood has soort rood and fits the filter in wand's build-up. Sfeer blauw does
            // not, and an unknown id gives an empty result rather than an exception.
            CollectionAssert.AreEqual(new[] { "wand" }, Producten(mCat, mZs, mCat.Bos[0]));
            CollectionAssert.AreEqual(new string[0], Producten(mCat, mZs, mCat.Bos[1]));
            CollectionAssert.AreEqual(new string[0], Producten(mCat, mZs, Guid.NewGuid()));
        }

        [TestMethod]
        public void NegatiefCriteriumEnDoInfo()
        {
            // The negative criterion on soort rood drops sfeer rood and leaves the other two.
            CollectionAssert.AreEqual(new[] { "sfeer blauw", "sfeer groen" }, Bos(mCat, mZs, Reset(), Kenmerk(mCat), Propageer(),
                new DhDbZoekApi.DhDbNegatiefDeelObjectCriteriumZoekDeelOpdracht(DhDbKlasseEnum.SFNSO, mCat.Sos[0]), Propageer(), Resultaat(DhDbKlasseEnum.SFN)));
            // Deelobject info for the soort class counts how many kenmerk-matching BOs use each
            // soort: one each.
            var Info = DhDbZoekApi.VerwerkZoekDeelOpdrachten(mZs, Reset(), Kenmerk(mCat), Propageer(), new DhDbZoekApi.DhDbGeefDoInfoZoekDeelOpdracht(DhDbKlasseEnum.SFNSO, true))
                .OfType<DhDbDatabaseDoInfo>().Single();
            CollectionAssert.AreEquivalent(new[] { "soort blauw 1", "soort groen 1", "soort rood 1" }, Info.DoInfoList.Select(D => D.ZkDoBasisInfo.Naam + " " + D.Frequentie).ToArray());
        }

        [TestMethod]
        public void ZoekenInOpbouw_EnFiatteerder()
        {
            // Both searches from the build-up slot return only the sfeer that fits the filter; the
            // filter BO itself is not in the result.
            CollectionAssert.AreEqual(new[] { "sfeer rood" }, Bos(mCat, mZs, Reset(), new DhDbZoekApi.DhDbZoekVanuitOpbouwZoekDeelOpdracht(mCat.Opbouw, mCat.OpbItem), Resultaat(DhDbKlasseEnum.SFN)));
            CollectionAssert.AreEqual(new[] { "sfeer rood" }, Bos(mCat, mZs, Reset(), new DhDbZoekApi.DhDbZoekVanuitOpbouwPuntZoekDeelOpdracht(mCat.Opbouw, mCat.OpbItem, mCat.Filter), Resultaat(DhDbKlasseEnum.SFN)));
            // With its kenmerk and soort rood as deelobjects, sfeer rood is approved by the filter
            // BO, and Gevonden is set.
            Assert.AreEqual(mCat.Filter, DhDbZoekApi.GeefFiatteerderVanEboInOpbouw(mCat.Opbouw, mCat.OpbItem, mCat.Bos[0], new[] { mCat.Km, mCat.Sos[0] }, true, out bool Gevonden, mCat.Zp));
            Assert.IsTrue(Gevonden);
            // With soort blauw no approver is found: Guid.Empty and Gevonden false when the flag
            // is false, and a DhDbException when it is true.
            Assert.AreEqual(Guid.Empty, DhDbZoekApi.GeefFiatteerderVanEboInOpbouw(mCat.Opbouw, mCat.OpbItem, mCat.Bos[1], new[] { mCat.Sos[1], mCat.Km }, false, out Gevonden, mCat.Zp));
            Assert.IsFalse(Gevonden);
            Assert.ThrowsException<DhDbException>(() => DhDbZoekApi.GeefFiatteerderVanEboInOpbouw(mCat.Opbouw, mCat.OpbItem, mCat.Bos[1], new[] { mCat.Sos[1], mCat.Km }, true, out Gevonden, mCat.Zp));
        }

        [TestMethod]
        public void FilterMatch_VolgtMutatiesNaOpenenZoeksessie()
        {
            Catalogus C = MaakCatalogus();
            // The session is opened before the new BO is added, so the results below must follow
            // later mutations.
            Guid Zs = DhDbKluis2Manager.OpenZoekSessieInDbPartitieGroep("memorydb", DhDbKluis2Manager.OpenDatabasePartitieGroep("memorydb", C.Zp), false, false);
            Guid Nieuw = C.Sfeer("sfeer rood 2", C.Sos[0]);
            CollectionAssert.AreEqual(new[] { "wand" }, Producten(C, Zs, Nieuw));

            // Another soort: the BO leaves the filter match while its slot is empty and comes back evaluated anew.
            Guid SoDot = AldeRenDictionary.ObjectType(DhDbKlasseEnum.SFNSO).DeelobjectItemGuid;
            // Removes the soort link through the soort class's deelobject slot guid before linking
            // groen.
            DhDbDeelobjectRelatie.Verwijder(Nieuw, SoDot, C.Sos[0], C.Zp);
            C.Deel(Nieuw, DhDbKlasseEnum.SFNSO, C.Sos[2]);
            // With soort groen the new BO no longer fits the filter.
            CollectionAssert.AreEqual(new string[0], Producten(C, Zs, Nieuw));
            // Adds soort rood without removing groen, which gives the BO two soorten and thus more
            // than one EBO.
            C.Deel(Nieuw, DhDbKlasseEnum.SFNSO, C.Sos[0]);
            Assert.IsFalse(DhDbZoekApi.BouwobjectHeeftExact1Ebo(Nieuw, C.Zp));
            // Two soorten, two EBOs: only the one with soort rood lies in a product.
            var Gevonden = new[] { C.Sos[2], C.Sos[0] }.Select(So => Bos(C, Zs, Reset(),
                new DhDbZoekApi.DhDbZoekOmvattendeProductenZoekDeelOpdracht(Nieuw, new List<Guid> { So, C.Km }, null), Resultaat(DhDbKlasseEnum.BD)).Length).ToArray();
            CollectionAssert.AreEqual(new[] { 0, 1 }, Gevonden);
        }

        [TestMethod]
        public void OpgeslagenCatalogus_WordtInZoekmodusIngelezen()
        {
            // Uses its own catalogue because it closes and reopens the database.
            Catalogus C = MaakCatalogus();
            // Closes the mutation series first, then the database that holds the partition.
            DhDbKluis2Manager.ClosePartitieMutatieReeksForceer(C.Zp);
            DhDbKluis2Manager.CloseDatabase(DhDbKluis2Manager.GeefDbIdVoorZPid(C.Zp));
            // Reopens the files in the same folder under a new name; the out flag AlleenLezen must
            // come back true.
            C.Zp = DhDbKluis2Manager.OpenBestaandeSinglePartitieDatabaseEnPartitie("memorydb" + (++mNr), C.Map, false, false, true, false, DhDbKluis2Manager.DhDbDbPartitieType.Hoofd, true,
                DhDbKluis2Manager.eDhDbDatabaseUpgradenActie.NietUpgraden, 0, out bool IsBinFile, out bool AlleenLezen);
            Assert.IsTrue(AlleenLezen);
            Guid Zs = DhDbKluis2Manager.OpenZoekSessieInDbPartitieGroep("memorydb", DhDbKluis2Manager.OpenDatabasePartitieGroep("memorydb", C.Zp), false, false);
            // After reloading, the paars value on the BO still counts, and the product link
            // through the filter still holds.
            CollectionAssert.AreEqual(new[] { "sfeer blauw" }, Bos(C, Zs, Reset(), Kenmerk(C), Propageer(), KleurIs(C, "paars"), Propageer(), Resultaat(DhDbKlasseEnum.SFN)));
            CollectionAssert.AreEqual(new[] { "wand" }, Producten(C, Zs, C.Bos[0]));
            DhDbKluis2Manager.CloseZoekSessie(Zs);
            DhDbKluis2Manager.CloseDatabase(DhDbKluis2Manager.GeefDbIdVoorZPid(C.Zp));
        }

        [TestMethod]
        public void InitieleBedrijvenSet_AlleenBedrijvenMetEbo()
        {
            DhDbZoekApi.GeefInitieleBedrijvenSet(out var Bedrijven, out var Dos, mCat.Zp);
            // Jansen BV comes first, then an entry with an empty BoId; Leeg BV, which has no
            // deelobjects, does not appear.
            Assert.AreEqual(2, Bedrijven.Count);
            Assert.AreEqual(mCat.Bed, Bedrijven[0].BoId);
            Assert.AreEqual(Guid.Empty, Bedrijven[1].BoId);
            // The DoIndex of the second entry marks where Jansen BV's deelobjects end, so the Take
            // covers its three. The list ends with an entry whose DoId is empty.
            CollectionAssert.AreEquivalent(new[] { "Jansen", "aannemer", "bv" }, Dos.Take(Bedrijven[1].DoIndex).Select(D => mCat.Namen[D.DoId]).ToArray());
            Assert.AreEqual(Guid.Empty, Dos.Last().DoId);
        }

        [TestMethod]
        public void Exact1Ebo_OnbekendBoGeeftFout()
        {
            // Sfeer rood has one soort and one kenmerk, so it has exactly one EBO.
            Assert.IsTrue(DhDbZoekApi.BouwobjectHeeftExact1Ebo(mCat.Bos[0], mCat.Zp));
            var Fout = Assert.ThrowsException<DhDbException>(() => DhDbZoekApi.BouwobjectHeeftExact1Ebo(Guid.NewGuid(), mCat.Zp));
            Assert.AreEqual("ZOEKAPI_BOHE1EBO_ERROR", Fout.Tag);
            // An unknown BO raises a DhDbException with the API tag, wrapping one with the library
            // tag.
            Assert.AreEqual("MDBZKLIB_BOHE1EBO_NOBO", ((DhDbException)Fout.InnerException).Tag);
        }

        [TestMethod]
        public void PlusFilterWaarde_DeeltekstZonderHoofdletters_EnGetallen()
        {
            var Lijst = new DhBereikLijst();
            Lijst.Waarden.Add("Rood");
            // The list value "Rood" matches text "rood" fully, ignoring case. Partial text matches
            // only when the third argument is true, and null text does not match.
            Assert.IsTrue(DhDbMemDbpZoekLib.EvalPFilterEigOpWaarde(Lijst, null, false, "rood", eItemWaardeType.DhString));
            Assert.IsFalse(DhDbMemDbpZoekLib.EvalPFilterEigOpWaarde(Lijst, null, false, "donkerrood", eItemWaardeType.DhString));
            Assert.IsTrue(DhDbMemDbpZoekLib.EvalPFilterEigOpWaarde(Lijst, null, true, "donkerrood", eItemWaardeType.DhString));
            Assert.IsFalse(DhDbMemDbpZoekLib.EvalPFilterEigOpWaarde(Lijst, null, true, null, eItemWaardeType.DhString));
            var Interval = new DhBereikInterval(10, 20);
            // For DhInt the text "15" is read as a number inside 10 to 20. A numeric value of 25
            // passed in the second argument lies outside the interval.
            Assert.IsTrue(DhDbMemDbpZoekLib.EvalPFilterEigOpWaarde(Interval, null, false, "15", eItemWaardeType.DhInt));
            Assert.IsFalse(DhDbMemDbpZoekLib.EvalPFilterEigOpWaarde(Interval, 25, false, null, eItemWaardeType.DhInt));
        }

        [TestMethod]
        public void VerenigdBereik_OverlappendeIntervallenVanMeerdereEbosWordenSamengevoegd()
        {
            // Ebo is reused for each interval, and its range is folded into Totaal after each add.
            var Totaal = new DhDbVerenigdBereik(eItemWaardeType.DhInt, false);
            var Ebo = new DhDbVerenigdBereik(eItemWaardeType.DhInt, false);
            // 100-200 and 150-300 overlap, so the merge makes them 100-300; 0-20 stays apart.
            foreach (var Interval in new[] { new DhBereikInterval(0, 20), new DhBereikInterval(100, 200), new DhBereikInterval(150, 300) })
            {
                var Bereik = new DhBereik();
                Bereik.Add(Interval);
                Ebo.AddBereikVoorEbo(Bereik);
                DhDbVerenigdBereik.VoegEboVerenigdBereikToeAanTotaalVerenigdBereik(Ebo, Totaal);
            }
            Totaal.MergeIntervallenInTotaalVerenigdBereik();
            Totaal.VerzamelResultaat(out var Waarden, out DhBereik Intervallen, true);
            CollectionAssert.AreEqual(new[] { "0-20", "100-300" },
                Enumerable.Range(0, Intervallen.Count).Select(i => (DhBereikInterval)Intervallen[i]).Select(I => I.Minimum + "-" + I.Maximum).ToArray());
        }

        [TestMethod]
        public void MarkeerVanuitHotEbosDown_SlaatFiatZonderOnderEboOver()
        {
            // The fiat record is linked below the EBO with the EBO as its owner, but has no lower
            // EBO of its own.
            var Ebo = new DhDbZkEboRec(null, 0);
            var Fiat = new AldeRenZkFiatRec();
            Ebo.OnderFiatSet.Add1OpNOp1Relatie(ref Fiat.OwnerBovenEbo, Ebo, Fiat, DhDbMemDbpGlobals.ZkEboZkFiatMemberSetResizeInfo);
            // Marking down from the EBO sets the EBO's own mark and passes over the fiat without a
            // lower EBO.
            Ebo.MarkeerVanuitHotEbosDown(0x8000);
            Assert.AreEqual(0x8000, Ebo.Mark);
        }
    }
}
