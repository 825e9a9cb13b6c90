using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DorviNo;
using DhDbData;
using DhDbData.Kluis2;

namespace Examples
{
    /// <summary>
    /// Kluis maak MAP             : creates an empty single-partition database (Opslag.sdf) in MAP from the definition script and opens it.
    /// Kluis schrijf MAP NAAM...  : opens the database in MAP (made when absent), makes the fill program its writer, adds the model info,
    ///                              the item container of class BD with property item "Kleur" once, and per NAAM a building object
    ///                              with colour "rood NAAM"; reads each back.
    /// Kluis lees MAP             : opens the database read-only and lists its objects and their colours.
    /// Kluis merge BRON DOEL NAAM...: merges the named building objects of BRON into DOEL, then lists DOEL.
    /// Kluis hc MAP CHECK...      : opens the database with the health checks DhDbGlobals.CHECK_... on and prints what they log.
    /// Kluis dump MAP FILE        : writes the partition dump of the database to MAP/FILE and prints it.
    /// Logs go to MAP/../kluislog/Logs.
    /// </summary>
    public static class Kluis
    {
        static readonly DhDbDBPartitieWriterInfo.eDhDbDBPartitieWriterGroep VUL = DhDbDBPartitieWriterInfo.eDhDbDBPartitieWriterGroep.VulProgramma;

        public static void Run(string[] args)
        {
            try
            {
                string map = Path.GetFullPath(args[1]);
                string log = Path.Combine(Path.GetDirectoryName(map), "kluislog");
                Directory.CreateDirectory(log);
                DhDbFiler.SupportDirPad = log;
                if (args[0] == "hc")
                    foreach (string check in args.Skip(2)) typeof(DhDbGlobals).GetField(check).SetValue(null, true);
                DhDbDataManager.ApplicatieInit(args[0] == "merge" ? DhDbDataManager.DhDbApplicatieType.MergeTool : DhDbDataManager.DhDbApplicatieType.TestApplicatie01);
                DhDbKluis2Manager.LoginUser("kluis");
                switch (args[0])
                {
                    case "maak": Sluit(Maak(map)); Console.WriteLine("gemaakt: " + string.Join(", ", Directory.GetFiles(map).Select(Path.GetFileName))); break;
                    case "schrijf": Schrijf(map, args.Skip(2)); break;
                    case "lees": Lees(map); break;
                    case "merge": Merge(map, Path.GetFullPath(args[2]), args.Skip(3)); break;
                    case "hc":
                        DateTime start = DateTime.Now;
                        Sluit(Open(map, true));
                        foreach (string f in Directory.GetFiles(Path.Combine(log, "Logs")).Where(f => File.GetLastWriteTime(f) >= start.AddSeconds(-1)))
                            foreach (string r in File.ReadLines(f).Where(r => r.Contains("CH") || r.Contains("HEALTCH")))
                                Console.WriteLine(r);
                        break;
                    case "dump":
                        Guid zp = Open(map, false);
                        DhDbKluis2Manager.OpenPartitieMutatieReeks(zp, VUL, Guid.Empty);
                        DhDbDatabaseBeheer.GenereerDbPartitieDump(zp, args[2], true);
                        DhDbKluis2Manager.ClosePartitieMutatieReeks(zp, VUL, Guid.Empty);
                        Sluit(zp);
                        Console.Write(File.ReadAllText(Path.Combine(map, args[2])));
                        break;
                }
            }
            catch (Exception e)
            {
                for (Exception x = e; x != null; x = x.InnerException) Console.WriteLine(x.GetType().Name + (x is DhDbException d ? " " + d.Tag : "") + ": " + x.Message);
            }
        }

        static Guid Maak(string map)
        {
            Directory.CreateDirectory(map);
            return DhDbKluis2Manager.OpenNieuweSinglePartitieFileDatabaseEnPartitie("kluis", map, DhDbKluis2Manager.DhDbDbPartitieType.Hoofd, DhDbKluis2Manager.eDhDbDatabaseUpgradenActie.NietUpgraden, 0);
        }

        static Guid Open(string map, bool alleenLezen)
        {
            return DhDbKluis2Manager.OpenBestaandeSinglePartitieDatabaseEnPartitie("kluis", map, false, true, alleenLezen, false, DhDbKluis2Manager.DhDbDbPartitieType.Hoofd, false,
                DhDbKluis2Manager.eDhDbDatabaseUpgradenActie.NietUpgraden, 0, out bool _, out bool _);
        }

        static void Sluit(Guid zp) { DhDbKluis2Manager.CloseDatabase(zp); }

        static Guid Klasse(DhDbKlasseType type, DhDbKlasseEnum klasse)
        {
            return DhDbKlasse.LeesLijst(type).First(k => k.Record.KlasseEnum == klasse).Record.Id;
        }

        // the library objects every database shares
        static readonly Guid KLEUR = new Guid("6d1b7a1c-4f0e-4a51-9d8e-2b7f0c3e9a11");
        static readonly Guid MODEL = new Guid("0b2e9d44-5c61-4f3a-8e7b-1a2b3c4d5e6f");
        static readonly Guid IC = new Guid("9a8b7c6d-5e4f-4a3b-9c2d-1e0f2a3b4c5d");

        static void Schrijf(string map, IEnumerable<string> namen)
        {
            bool nieuw = !File.Exists(Path.Combine(map, "Opslag.sdf"));
            Guid zp = nieuw ? Maak(map) : Open(map, false);
            DhDbKluis2Manager.ZetPartitieWriterGroep(zp, zp, VUL);
            DhDbKluis2Manager.OpenPartitieMutatieReeks(zp, VUL, Guid.Empty);
            try
            {
                Guid bd = Klasse(DhDbKlasseType.Bouwobject, DhDbKlasseEnum.BD);
                if (nieuw)
                {
                    Nieuw(Klasse(DhDbKlasseType.Modelinfo, DhDbKlasseEnum.MOD), "model", DhDbAlgObjectType.ModelInfo, zp, MODEL);
                    Guid ic = Nieuw(bd, "IC bouwdeel", DhDbAlgObjectType.ItemContainerBouwobject, zp, IC);
                    DhDbItem.VoegToe(new DhDbItem(KLEUR, DhDbItemType.Eigenschap, "Kleur", null, LorsaLin.eItemWaardeType.DhString, true, true, bd, null, null, null), zp);
                    DhDbEigenschap.VoegToe(Eigenschap(ic, null), zp);
                }
                foreach (string naam in namen)
                {
                    Guid id = Nieuw(bd, naam, DhDbAlgObjectType.Bouwobject, zp);
                    DhDbEigenschap.VoegToe(Eigenschap(id, "rood " + naam), zp);
                    Console.WriteLine("geschreven: " + DhDbAlgObject.Lees(id, zp).Record.Naam + " " + DhDbEigenschap.Lees(id, KLEUR, zp).Record.Waarde);
                }
            }
            finally
            {
                DhDbKluis2Manager.ClosePartitieMutatieReeks(zp, VUL, Guid.Empty);
                Sluit(zp);
            }
        }

        static Guid Nieuw(Guid klasse, string naam, DhDbAlgObjectType type, Guid zp, Guid id = default(Guid))
        {
            if (id == Guid.Empty) id = Guid.NewGuid();
            DhDbAlgObject.VoegToe(new DhDbAlgObject(id, klasse, naam, null, type, 10, true, true, true, null, Guid.Empty, Guid.Empty, Guid.Empty), zp);
            return id;
        }

        static DhDbEigenschap Eigenschap(Guid ao, string waarde)
        {
            return new DhDbEigenschap(ao, KLEUR, waarde, (byte[])null, DhDbEigWaardeStatus.DhOnbepaald, true, false, false, false, null, null, null, null);
        }

        static List<DhDbAlgObject> Objecten(Guid zp)
        {
            return DhDbAlgObject.LeesLijst(Klasse(DhDbKlasseType.Bouwobject, DhDbKlasseEnum.BD), DhDbAlgObjectType.Bouwobject, false, false, zp).Select(i => i.Record).OrderBy(a => a.Naam).ToList();
        }

        static void Lees(string map)
        {
            Guid zp = Open(map, true);
            foreach (DhDbAlgObject ao in Objecten(zp))
                Console.WriteLine(ao.Naam + " " + ao.AlgObjectType + " " + DhDbEigenschap.Lees(ao.Id, KLEUR, zp).Record.Waarde);
            Sluit(zp);
        }

        static void Merge(string bron, string doel, IEnumerable<string> namen)
        {
            Guid zp = Open(bron, true);
            List<Guid> ids = Objecten(zp).Where(a => namen.Contains(a.Naam)).Select(a => a.Id).ToList();
            Sluit(zp);
            DhDbDataManager.ZetCallbackGeefGebruikteBestandenInRecept((pad, lijst) => { });
            DhDbDataManager.MergeDatabasesEnFiles(bron, doel, ids, false);
            Lees(doel);
        }
    }
}
