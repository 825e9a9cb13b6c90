using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DhDbData;
using DhDbData.MemoryDb;
using DorviNo;
using LorsaLin;

namespace Examples
{
    /// <summary>
    /// Zoeken MAP: builds a small catalogue in a new file database in MAP (created, emptied first) and runs
    /// the in-memory search on it: criteria on kenmerk and soort, the property inheritance BO over soort-DO,
    /// value info, products comprising a BO through a filter object (also after a BO is added), the initial
    /// company set, and one search with an unknown BO.
    /// </summary>
    public static class Zoeken
    {
        static Guid Zp;
        static readonly Dictionary<Guid, string> Namen = new Dictionary<Guid, string>();

        static Guid Ao(DhDbKlasseEnum Klasse, string Naam, DhDbAlgObjectType Type)
        {
            Guid Id = Guid.NewGuid();
            Namen[Id] = Naam;
            DhDbAlgObject.VoegToe(new DhDbAlgObject(Id, AldeRenDictionary.ObjectType(Klasse).KlasseId, Naam, null, Type, 50, true, true, true, null, Guid.Empty, Guid.Empty, Guid.Empty), Zp);
            return Id;
        }

        static void Eig(Guid AoId, Guid ItemId, string Waarde)
        {
            DhDbEigenschap.VoegToe(new DhDbEigenschap(AoId, ItemId, Waarde, null, DhDbEigWaardeStatus.DhOnbepaald, true, false, false, false, null, null, null, null), Zp);
        }

        static void Deel(Guid BoId, DhDbKlasseEnum DotKlasse, Guid DoId)
        {
            DhDbDeelobjectRelatie.VoegToe(new DhDbDeelobjectRelatie(BoId, AldeRenDictionary.ObjectType(DotKlasse).DeelobjectItemGuid, DoId), Zp);
        }

        /// <summary>Item containers of a BOT and its DOTs: every item and object of a class needs them.</summary>
        static Dictionary<DhDbKlasseEnum, Guid> Containers(DhDbKlasseEnum Bot, params DhDbKlasseEnum[] Dots)
        {
            var Ics = new Dictionary<DhDbKlasseEnum, Guid> { [Bot] = Ao(Bot, "IC " + Bot, DhDbAlgObjectType.ItemContainerBouwobject) };
            foreach (var Dot in Dots) Ics[Dot] = Ao(Dot, "IC " + Dot, DhDbAlgObjectType.ItemContainerDeelobject);
            return Ics;
        }

        static string BoNamen(List<iDhDbDatabaseZoekResultaat> Res)
        {
            var Lijst = new List<string>();
            foreach (var R in Res)
                if (R is DhDbDatabaseZoekResultaat Z)
                    foreach (var B in Z.BoZoekRes) if (B.BoId != Guid.Empty) Lijst.Add(Namen[B.BoId]);
            Lijst.Sort(StringComparer.Ordinal);
            return Lijst.Count == 0 ? "(geen)" : string.Join(", ", Lijst);
        }

        static DhBereikLijst Waarde(string W) { var L = new DhBereikLijst(); L.Waarden.Add(W); return L; }

        public static void Run(string[] args)
        {
            string Map = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "zoeken");
            if (Directory.Exists(Map)) Directory.Delete(Map, true);
            Directory.CreateDirectory(Map);

            DhDbDataManager.ApplicatieInit(DhDbDataManager.DhDbApplicatieType.TestApplicatie01);
            DhDbKluis2Manager.LoginUser("zoeken");
            Zp = DhDbKluis2Manager.OpenNieuweSinglePartitieFileDatabaseEnPartitie("zoeken", Map, DhDbKluis2Manager.DhDbDbPartitieType.Hoofd, DhDbKluis2Manager.eDhDbDatabaseUpgradenActie.NietUpgraden, 0);
            DhDbKluis2Manager.OpenPartitieMutatieReeksForceer(Zp);

            Ao(DhDbKlasseEnum.MOD, "model", DhDbAlgObjectType.ModelInfo);
            // Sfeer (SFN) objects: a kenmerk and a soort with a colour; the BO "sfeer blauw" overrides its colour.
            var SfnIcs = Containers(DhDbKlasseEnum.SFN, DhDbKlasseEnum.SFNSO, DhDbKlasseEnum.SFNKM);
            Guid Kleur = Guid.NewGuid();
            DhDbItem.VoegToe(new DhDbItem(Kleur, DhDbItemType.Eigenschap, "kleur", null, eItemWaardeType.DhString, true, true, AldeRenDictionary.ObjectType(DhDbKlasseEnum.SFNSO).KlasseId, null, null, null), Zp);
            Eig(SfnIcs[DhDbKlasseEnum.SFNSO], Kleur, null);
            Guid Km = Ao(DhDbKlasseEnum.SFNKM, "standaard", DhDbAlgObjectType.Deelobject);
            var Bos = new List<Guid>();
            var Sos = new List<Guid>();
            foreach (string K in new[] { "rood", "blauw", "groen" })
            {
                Guid So = Ao(DhDbKlasseEnum.SFNSO, "soort " + K, DhDbAlgObjectType.Deelobject);
                Eig(So, Kleur, K);
                Sos.Add(So);
                Guid Bo = Ao(DhDbKlasseEnum.SFN, "sfeer " + K, DhDbAlgObjectType.Bouwobject);
                Deel(Bo, DhDbKlasseEnum.SFNSO, So);
                Deel(Bo, DhDbKlasseEnum.SFNKM, Km);
                Bos.Add(Bo);
            }
            Eig(Bos[1], Kleur, "paars");

            // Product (BD) "wand" whose build-up holds a filter object: any sfeer of soort rood.
            var BdDots = new[] { DhDbKlasseEnum.BDKM, DhDbKlasseEnum.BDMS, DhDbKlasseEnum.BDSO, DhDbKlasseEnum.BDOPB, DhDbKlasseEnum.BDPA };
            var BdIcs = Containers(DhDbKlasseEnum.BD, BdDots);
            Guid OpbItem = Guid.NewGuid();
            DhDbItem.VoegToe(new DhDbItem(OpbItem, DhDbItemType.Opbouw, "sfeer", null, eItemWaardeType.DhOpbouw, false, false, AldeRenDictionary.ObjectType(DhDbKlasseEnum.BDOPB).KlasseId, null, null, null), Zp);
            DhDbOpbouwItemRelatie.VoegToe(new DhDbOpbouwItemRelatie(BdIcs[DhDbKlasseEnum.BDOPB], OpbItem, 1, false, false, false, false), Zp);
            Guid Filter = Ao(DhDbKlasseEnum.SFN, "filter soort rood", DhDbAlgObjectType.FilterBouwobject);
            Deel(Filter, DhDbKlasseEnum.SFNSO, Sos[0]);
            Guid Wand = Ao(DhDbKlasseEnum.BD, "wand", DhDbAlgObjectType.Bouwobject);
            Guid WandOpbouw = Guid.Empty;
            foreach (var K in BdDots)
            {
                Guid Do = Ao(K, "wand " + K, DhDbAlgObjectType.Deelobject);
                if (K == DhDbKlasseEnum.BDOPB) WandOpbouw = Do;
                Deel(Wand, K, Do);
            }
            DhDbOpbouwItemRelatie.VoegToe(new DhDbOpbouwItemRelatie(WandOpbouw, OpbItem, 1, false, false, false, false), Zp);
            DhDbOpbouwRelatie.VoegToe(new DhDbOpbouwRelatie(WandOpbouw, OpbItem, Filter, true), Zp);

            // Companies (BED): one with function, name and soort, one without parts (no EBO, so not listed).
            Containers(DhDbKlasseEnum.BED, DhDbKlasseEnum.BEDFNC, DhDbKlasseEnum.BEDNM, DhDbKlasseEnum.BEDSO);
            Guid Bed = Ao(DhDbKlasseEnum.BED, "Jansen BV", DhDbAlgObjectType.Bouwobject);
            Deel(Bed, DhDbKlasseEnum.BEDFNC, Ao(DhDbKlasseEnum.BEDFNC, "aannemer", DhDbAlgObjectType.Deelobject));
            Deel(Bed, DhDbKlasseEnum.BEDNM, Ao(DhDbKlasseEnum.BEDNM, "Jansen", DhDbAlgObjectType.Deelobject));
            Deel(Bed, DhDbKlasseEnum.BEDSO, Ao(DhDbKlasseEnum.BEDSO, "bv", DhDbAlgObjectType.Deelobject));
            Ao(DhDbKlasseEnum.BED, "Leeg BV", DhDbAlgObjectType.Bouwobject);
            Console.WriteLine("catalogus in " + Map + ": sfeer rood/blauw(paars)/groen, wand (opbouw: filter soort rood), Jansen BV, Leeg BV");

            Guid Groep = DhDbKluis2Manager.OpenDatabasePartitieGroep("zoeken", Zp);
            Guid Zs = DhDbKluis2Manager.OpenZoekSessieInDbPartitieGroep("zoeken", Groep, false, false);
            var Sfn = new DhDbZoekApi.DhDbGeefZoekResultaatZoekDeelOpdracht(new List<DhDbKlasseEnum> { DhDbKlasseEnum.SFN }, false, false);
            var Bd = new DhDbZoekApi.DhDbGeefZoekResultaatZoekDeelOpdracht(new List<DhDbKlasseEnum> { DhDbKlasseEnum.BD }, false, false);
            DhDbZoekApi.iDhDbZoekDeelOpdracht Reset() => new DhDbZoekApi.DhDbResetZoekDeelOpdracht();
            DhDbZoekApi.iDhDbZoekDeelOpdracht Kenmerk() => new DhDbZoekApi.DhDbDeelObjectCriteriumZoekDeelOpdracht(DhDbKlasseEnum.SFNKM, true, Km);
            DhDbZoekApi.iDhDbZoekDeelOpdracht Propageer() => new DhDbZoekApi.DhDbPropageerZoekDeelOpdracht();
            DhDbZoekApi.iDhDbZoekDeelOpdracht KleurIs(string W) => new DhDbZoekApi.DhDbBereikCriteriumMetSoortDosZoekDeelOpdracht(DhDbKlasseEnum.SFNSO, Kleur, Sos, Waarde(W), false);

            Console.WriteLine("kenmerk standaard:              " + BoNamen(DhDbZoekApi.VerwerkZoekDeelOpdrachten(Zs, Reset(), Kenmerk(), Propageer(), Sfn)));
            foreach (string W in new[] { "rood", "blauw", "paars" })
                Console.WriteLine(("kenmerk standaard, kleur " + W + ":").PadRight(32) + BoNamen(DhDbZoekApi.VerwerkZoekDeelOpdrachten(Zs, Reset(), Kenmerk(), Propageer(), KleurIs(W), Propageer(), Sfn)));
            foreach (var R in DhDbZoekApi.VerwerkZoekDeelOpdrachten(Zs, Reset(), Kenmerk(), Propageer(), new DhDbZoekApi.DhDbGeefEigenschapInfoZoekDeelOpdracht(DhDbKlasseEnum.SFNSO, Kleur, Sos, true)))
                if (R is DhDbDatabaseEigenschapInfo Info)
                    Console.WriteLine("waarden van kleur:              " + string.Join(", ", Info.WaardenLijst.Select(W => W.Waarde + " x" + W.Frequentie)));
            Console.WriteLine("sfeer rood heeft precies 1 EBO: " + DhDbZoekApi.BouwobjectHeeftExact1Ebo(Bos[0], Zp));

            for (int i = 0; i < 2; i++)
                Console.WriteLine(("producten met " + Namen[Bos[i]] + ":").PadRight(32) + BoNamen(DhDbZoekApi.VerwerkZoekDeelOpdrachten(Zs, Reset(), new DhDbZoekApi.DhDbZoekOmvattendeProductenZoekDeelOpdracht(Bos[i], 0, null), Bd)));
            Guid Nieuw = Ao(DhDbKlasseEnum.SFN, "sfeer rood 2", DhDbAlgObjectType.Bouwobject);
            Deel(Nieuw, DhDbKlasseEnum.SFNSO, Sos[0]);
            Deel(Nieuw, DhDbKlasseEnum.SFNKM, Km);
            Console.WriteLine("producten met sfeer rood 2 (na openen toegevoegd): " + BoNamen(DhDbZoekApi.VerwerkZoekDeelOpdrachten(Zs, Reset(), new DhDbZoekApi.DhDbZoekOmvattendeProductenZoekDeelOpdracht(Nieuw, 0, null), Bd)));

            DhDbZoekApi.GeefInitieleBedrijvenSet(out var Bedrijven, out var BedrijfDos, Zp);
            foreach (var B in Bedrijven.Where(B => B.BoId != Guid.Empty))
            {
                int Volgende = Bedrijven[Bedrijven.IndexOf(B) + 1].DoIndex;
                Console.WriteLine("bedrijf " + Namen[B.BoId] + ": " + string.Join(", ", BedrijfDos.Skip(B.DoIndex).Take(Volgende - B.DoIndex).Select(D => Namen[D.DoId])));
            }

            Guid Onbekend = Guid.NewGuid();
            try
            {
                DhDbZoekApi.VerwerkZoekDeelOpdrachten(Zs, Reset(), new DhDbZoekApi.DhDbZoekOmvattendeProductenZoekDeelOpdracht(Onbekend, 0, null), Bd);
                Console.WriteLine("producten met een onbekend BO: " + BoNamen(DhDbZoekApi.VerwerkZoekDeelOpdrachten(Zs, Bd)));
            }
            catch (DhDbException e) { Console.WriteLine("producten met een onbekend BO: " + e.Tag + ": " + e.Message); }
            try { DhDbZoekApi.BouwobjectHeeftExact1Ebo(Onbekend, Zp); }
            catch (DhDbException e) { Console.WriteLine("EBO's van een onbekend BO: " + e.Tag + " (" + e.InnerException?.Message + ")"); }

            DhDbKluis2Manager.CloseZoekSessie(Zs);
            DhDbKluis2Manager.CloseDatabasePartitieGroep(Groep);
            DhDbKluis2Manager.ClosePartitieMutatieReeksForceer(Zp);
            DhDbKluis2Manager.CloseDatabase(DhDbKluis2Manager.GeefDbIdVoorZPid(Zp));

            // The stored catalogue, read back into memory in search mode (read-only).
            Zp = DhDbKluis2Manager.OpenBestaandeSinglePartitieDatabaseEnPartitie("zoeken", Map, false, false, true, false, DhDbKluis2Manager.DhDbDbPartitieType.Hoofd, true,
                DhDbKluis2Manager.eDhDbDatabaseUpgradenActie.NietUpgraden, 0, out bool IsBinFile, out bool AlleenLezen);
            Groep = DhDbKluis2Manager.OpenDatabasePartitieGroep("zoeken", Zp);
            Zs = DhDbKluis2Manager.OpenZoekSessieInDbPartitieGroep("zoeken", Groep, false, false);
            Console.WriteLine("heropend (alleen lezen " + AlleenLezen + "), kenmerk standaard, kleur rood: " + BoNamen(DhDbZoekApi.VerwerkZoekDeelOpdrachten(Zs, Reset(), Kenmerk(), Propageer(), KleurIs("rood"), Propageer(), Sfn)));
            Console.WriteLine("heropend, producten met sfeer rood 2: " + BoNamen(DhDbZoekApi.VerwerkZoekDeelOpdrachten(Zs, Reset(), new DhDbZoekApi.DhDbZoekOmvattendeProductenZoekDeelOpdracht(Nieuw, 0, null), Bd)));
            DhDbKluis2Manager.CloseZoekSessie(Zs);
            DhDbKluis2Manager.CloseDatabasePartitieGroep(Groep);
            DhDbKluis2Manager.CloseDatabase(DhDbKluis2Manager.GeefDbIdVoorZPid(Zp));
        }
    }
}
